/*
 * Holds the viewer settings that get persisted: default view, page mode, caption toggle, favourite
 * id and an index into a fixed list of sequence intervals. The parameterless constructor leaves
 * these at type defaults. The other constructor sets starting values and links the owning manager
 * through a weak reference, which JSON serialization skips.
 */
using Newtonsoft.Json;
using System;

namespace MeldaLor
{
    public class MxSettingInfoDBModal : MxBaseDBClass
    {
        public Default_View mDefaultview { get; set; }
     
        public string mMostFavouriteId { get; set; }
        public MxPageMode mDefaultMode { get; set; }
        
        /// <summary>
        /// The weak reference lets this model hold its manager without keeping it alive.
        /// </summary>
        [JsonIgnore]
        private WeakReference _settingInfoManager;

        public bool mIsCaptionWindowEnable { get; set; }

        
        /// <summary>
        /// This indexes mSequenceTimeIntervalList, so 0 selects 10 and 5 selects 60.
        /// </summary>
        public int mPreferredSequenceTimeIntervalIndex { get; set; }
        
        [JsonIgnore]
        public MxSettingInfoManager mSettingInfoManager
        {
            // Returns null once the manager has been collected or if it was never set.
            get { return _settingInfoManager?.Target as MxSettingInfoManager; }
            set { _settingInfoManager = new WeakReference(value); }
        }

        public int [] mSequenceTimeIntervalList = new int[] { 10, 20, 30, 40, 50, 60 };


        public MxSettingInfoDBModal()
        {


        }

        public MxSettingInfoDBModal(MxSettingInfoManager settingInfoManager) {
            try
            {
                mDefaultview = Default_View.FIT_TO_WINDOW;
                mDefaultMode = MxPageMode.TWOXTWO;
                mIsCaptionWindowEnable = false;
                mPreferredSequenceTimeIntervalIndex = 0;
                mSettingInfoManager = settingInfoManager;
                mMostFavouriteId = string.Empty;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the fields set before the failure
                // stay as they are.
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
