/*
 * Backs the general settings screen, whose only entry is the sequence time interval. The setting
 * is stored as an index into the application's mSequenceOptions list, while mSelectedSequence
 * exposes it as the value at that index. Reading converts the stored index to its value; writing
 * converts a value back to its index and passes it to the setting manager, which saves it.
 */
using System;
using System.Collections.Generic;
using MeldaLor;
using MatrixExtensions_New;

namespace MeldaLor
{
    public class MxGeneralSettingsAdapter : MxBaseAdapter
    {
        #region Contants

        public readonly string SequenceTimeSubTitle = "In seconds";
        public readonly string TITLE = "General Settings";

        #endregion

        #region Fields

        /// <summary>
        /// Taken from the application in the constructor, so this adapter shares that list instead
        /// of holding its own.
        /// </summary>
        private List<int> mSequenceOptions;

        #endregion

        #region Properties

        /// <summary>
        /// Display labels for the interval picker, filled in by the constructor.
        /// </summary>
        public string[] mArrSeqTimeOptions { get; set; }

        /// <summary>
        /// Example: if mSequenceOptions were [10, 20, 30, 60], assigning 30 stores index 2 and
        /// reading returns mSequenceOptions[2], which is 30. A value not in the list gives index
        /// -1, which is still passed on and saved, and reading index -1 then returns -1.
        /// </summary>
        public int mSelectedSequence
        {
            get => this.convertIndexToValue(this.mApplication.mSettingManager.mSettingInfoModal.mPreferredSequenceTimeIntervalIndex);
            set => this.mApplication.mSettingManager.setSequenceTimeInterval(this.convertValueToIndex(value));
        }

        #endregion

        #region Constructors

        public MxGeneralSettingsAdapter(MxApplication _app) : base(_app)
        {
            try
            {
                if (this.mArrSeqTimeOptions.IsNull())
                {
                    this.mArrSeqTimeOptions = new String[] { "10 Seconds", "20 Seconds", "30 Seconds", "60 Seconds" };
                }
                if (this.mSequenceOptions.IsNull())
                {
                    this.mSequenceOptions = this.mApplication.mSequenceOptions;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The finalizer runs dispose on the finalizer thread when the adapter is collected.
        /// </summary>
        ~MxGeneralSettingsAdapter()
        {
            this.dispose();
        }

        #endregion

        #region General

        /// <summary>
        /// Returns null only if building the list threw.
        /// </summary>
        public List<string> getListOfGeneralSettings()
        {
            List<string> tList = null;
            try
            {
                tList = new List<string>
                {
                    "Sequence Time Interval"
                };
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return tList;
        }

        /// <summary>
        /// An index out of range or a null option list throws; this is logged and -1 is returned.
        /// </summary>
        public int convertIndexToValue(int _index)
        {
            int value = -1;
            try
            {
                value = this.mSequenceOptions[_index];
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return value;
        }

        /// <summary>
        /// IndexOf returns the first match, and -1 when the value is absent or the list is empty.
        /// </summary>
        public int convertValueToIndex(int _value)
        {
            int index = -1;
            try
            {
                index = this.mSequenceOptions.IndexOf(_value);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return index;
        }

        #endregion

        public override void dispose()
        {
            try
            {
                base.dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
