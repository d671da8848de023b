using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using MeldaLor;

namespace DorriTor
{
    [Activity(Theme = "@style/Theme.Transparent", LaunchMode = LaunchMode.SingleTask, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MxHomeActivity : MxBaseActivity, IMxHomeAdapterListener
    {
        public MxHomeAdapter mHomeAdapter;
        public int widthComparator;
        public int heightComparator;
        public bool mIsAppActiveFromBg;
        private int mCurrentPageNo;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                updateComparators();
                mHomeAdapter = new MxHomeAdapter(this, SightApplication.mApplicationNew);
                SightApplication.mHomeAdapter = mHomeAdapter;
                if ((HomePageAction)Intent.GetIntExtra(MxConstants.KEY_HOME_ACTION, (int)HomePageAction.LIVE_VIEW_DEFAULT) == HomePageAction.DEVICE_LIST)
                {
                    StartActivity(typeof(MxDeviceListActivity));
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            updateComparators();
        }

        protected override void OnDestroy()
        {
            try
            {
                mHomeAdapter?.dispose();
                mHomeAdapter = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            base.OnDestroy();
        }

        private void updateComparators()
        {
            DisplayMetrics metrics = Resources.DisplayMetrics;
            widthComparator = metrics.WidthPixels;
            heightComparator = metrics.HeightPixels;
        }

        public void showStoragePermissionRequiredDialog()
        {
            getPermissionManager().showPermissionInfoDialog("Storage permission is required to save snapshots.", "android.permission.WRITE_EXTERNAL_STORAGE", MxPermissionManager.WRITE_EXTERNAL_STORAGE_PERMISSION_ID);
        }

        public void onChannelPollFailed(string message)
        {
            showMessage(message, true);
        }

        public void updatePageNumber(int pageNo)
        {
            mCurrentPageNo = pageNo;
        }

        public void makeCallWith(string phoneNumber)
        {
            StartActivity(new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + phoneNumber)));
        }

        public void startTwoWayCommunication(MxTwoWayCommModel commModel)
        {
            if (!SightApplication.mApplicationNew.mTwoWayAudioMgr.startTwoWayComm(commModel))
            {
                showMessage("Unable to start two-way audio", true);
            }
        }

        public void onNotificationEventReceived()
        {
        }
    }
}
