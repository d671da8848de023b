using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using MeldaLor;

namespace DorriTor
{
    [Activity(Theme = "@style/Theme.Transparent", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MxPlayBackMainNewActivity : MxBaseActivity, IMxPlayBackMainAdapter
    {
        public int widthComparator;
        public int heightComparator;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            updateComparators();
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            updateComparators();
        }

        private void updateComparators()
        {
            DisplayMetrics metrics = Resources.DisplayMetrics;
            widthComparator = metrics.WidthPixels;
            heightComparator = metrics.HeightPixels;
        }

        public void onDownloadCompleted(int errorCode, List<MxClipDetailModel> filePaths)
        {
            if (errorCode == MxError.ERR_NONE)
            {
                showMessage("Clip downloaded", false);
            }
            else
            {
                showMessage(MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString()), true);
            }
        }

        public void onDownloadStopped()
        {
            showMessage("Clip download stopped", false);
        }

        public void onChannelPollFailed()
        {
            showMessage("Device disconnected", true);
        }
    }
}
