/*
 * Adapts the stored display settings for a settings screen. The three properties read their
 * current values from the application's setting manager model and write changes through that
 * manager's setter methods. The list methods supply the fixed labels that a view shows for each
 * setting.
 */
using System.Collections.Generic;
using MeldaLor;

namespace DorriTor
{
    public class MxDisplaySettingsAdapter : MxBaseAdapter
    {
        public readonly string TITLE = "Display";
        public readonly string CaptionSubTitle = "Show camera name on the live view";

        public MxDisplaySettingsAdapter(MxApplication app) : base(app)
        {
        }

        private MxSettingInfoManager mSettingManager
        {
            get { return mApplication.mSettingManager; }
        }

        /// <summary>
        /// Exposes the Default_View setting as an int by casting in both directions, so the caller
        /// only handles plain numbers.
        /// </summary>
        public int mSelectedView
        {
            get { return (int)mSettingManager.mSettingInfoModal.mDefaultview; }
            set { mSettingManager.setDefaultView((Default_View)value); }
        }

        /// <summary>
        /// Works like mSelectedView, but casts to and from MxPageMode and stores the value as the
        /// default page layout.
        /// </summary>
        public int mSelectedMode
        {
            get { return (int)mSettingManager.mSettingInfoModal.mDefaultMode; }
            set { mSettingManager.setDefaultPageLayout((MxPageMode)value); }
        }

        /// <summary>
        /// Setting this value goes through shouldCaptionWindowEnable, not straight into the model
        /// field.
        /// </summary>
        public bool mShowCaption
        {
            get { return mSettingManager.mSettingInfoModal.mIsCaptionWindowEnable; }
            set { mSettingManager.shouldCaptionWindowEnable(value); }
        }

        public List<string> getListOfDisplaySettings()
        {
            return new List<string> { "Default View", "Default Layout", "Caption Window" };
        }

        public List<string> getListOfDefaultViewsOptions()
        {
            return new List<string> { "Fit To Window", "Aspect Ratio" };
        }

        public List<string> getListOfDefaultLayoutOptions()
        {
            return new List<string> { "1 x 1", "2 x 2", "3 x 3", "4 x 4" };
        }
    }
}
