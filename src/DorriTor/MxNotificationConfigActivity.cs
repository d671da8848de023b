/*
 * Provides a screen that turns push notifications on or off for one device, passed in as JSON in
 * the "device" intent extra. OnCreate builds a MxNotificationConfigAdapter around that device.
 * prepareUI then wires the checkbox row and a custom action bar, shows a loading indicator and
 * asks the adapter for the current status. The adapter answers through onNotificationStatusResult,
 * which hides the indicator and sets the checkbox image. Tapping the checkbox only flips the
 * adapter's pending flag; Save sends it through enableDisablePushNotification, and
 * onEnableDisableNotificationResult closes the screen on success. On Android 13 and later, a note
 * and an info dialog cover the notification permission.
 */
using System;
using System.Reflection;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Newtonsoft.Json;

using MeldaLor;
using AndroidX.Core.App;

namespace DorriTor
{
    /// <summary>
    /// Handling size and orientation changes here means rotation does not recreate the activity, so
    /// the adapter and any pending request survive.
    /// </summary>
    [Activity(Theme = "@style/Theme.Transparent", ConfigurationChanges = (ConfigChanges.ScreenSize | ConfigChanges.Orientation))]
    public class MxNotificationConfigActivity : MxBaseActivity, View.IOnClickListener, IMxNotificationConfigAdapterListener
    {
        private MxNotificationConfigAdapter mAdapter;
        private ActionBar mActionBar;
        private TextView mRightActionTV;
        private TextView tvActionTitle;
        private LinearLayout llActionTitle;
        private RelativeLayout mRlEnablePushNotification;
        private TextView mTvEnablePushNotification;
        private TextView mTvNotifPermissionNote;
        private ImageView mCheckBoxImg;

        public const String NOTE_NOTIFICATION_PERMISSION_REQUEIRED_MSG = "Note: BRILARIX SIGHT requires Notifications permisison to display notification.";

        public MxNotificationConfigActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MxNotificationConfigActivity()
        {
        }

        ~MxNotificationConfigActivity()
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // If the extra is missing, empty or deserializes to null, mAdapter stays null; the
                // UI is still built, but no status is requested.
                string deviceInfoStr = this.Intent.GetStringExtra("device");
                if (!string.IsNullOrEmpty(deviceInfoStr))
                {
                    MxDeviceDBModel device = JsonConvert.DeserializeObject<MxDeviceDBModel>(deviceInfoStr);
                    if (device != null)
                    {
                        mAdapter = new MxNotificationConfigAdapter(this, device, SightApplication.mApplicationNew);
                    }
                }
                prepareUI();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Re-checked on every resume, so granting the permission in system settings and returning
        /// hides the note.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                // The notification permission is only checked at runtime from API 33 (Tiramisu);
                // on earlier versions the note is always hidden.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu &&
                   !MxPermissionManager.hasPermission(this, Android.Manifest.Permission.PostNotifications))
                {
                    mTvNotifPermissionNote.Visibility = ViewStates.Visible;
                }
                else
                {
                    mTvNotifPermissionNote.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void prepareUI()
        {
            try
            {
                this.SetContentView(Resource.Layout.activity_notification_configuration);
                mRlEnablePushNotification = this.FindViewById<RelativeLayout>(Resource.Id.rlPushNotification);
                mTvEnablePushNotification = this.FindViewById<TextView>(Resource.Id.tvEnablePushNotification);
                mCheckBoxImg = this.FindViewById<ImageView>(Resource.Id.imgNotifyCheckBox);
                mTvNotifPermissionNote = this.FindViewById<TextView>(Resource.Id.tv_SME_Notif_Permission_Note);

                mRlEnablePushNotification.SetOnClickListener(this);
                mTvEnablePushNotification.SetOnClickListener(this);
                mCheckBoxImg.SetOnClickListener(this);

                mTvNotifPermissionNote.Text = NOTE_NOTIFICATION_PERMISSION_REQUEIRED_MSG;

                mActionBar = this.ActionBar;
                // Setting DisplayOptions to ShowCustom alone replaces the other display flags, so
                // only the custom view appears.
                mActionBar!.DisplayOptions = ActionBarDisplayOptions.ShowCustom;
                mActionBar.SetDisplayHomeAsUpEnabled(false);
                mActionBar.SetDisplayShowHomeEnabled(false);
                mActionBar.SetDisplayShowTitleEnabled(false);
                // The custom bar's left title area acts as back, and its right text acts as Save;
                // both are handled in OnClick.
                View customView = (this.GetSystemService(Context.LayoutInflaterService) as LayoutInflater).Inflate(Resource.Layout.layout_actionbar, null);
                mRightActionTV = customView.FindViewById<TextView>(Resource.Id.tvActionRight);
                mRightActionTV.SetOnClickListener(this);
                tvActionTitle = customView.FindViewById<TextView>(Resource.Id.tvActionTitle);
                mRightActionTV.Text = "Save";
                tvActionTitle.Text = "Configuration";

                llActionTitle = customView.FindViewById<LinearLayout>(Resource.Id.llActionTitle);
                llActionTitle.SetOnClickListener(this);

                mActionBar.CustomView = customView;

                // The indicator stays up until the adapter calls onNotificationStatusResult.
                if (mAdapter != null)
                {
                    showIndicatorPopupWithMessage("Loading...", true);
                    mAdapter.getPushNotificationStatus();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void openNotificationPermissionInfoDialog()
        {
            try
            {
                // The rationale check is true when the user has denied the permission before but
                // can still be asked, which selects the in-app message; otherwise the settings
                // message is used.
                string notificationInfoMessage =
                    ActivityCompat.ShouldShowRequestPermissionRationale(this, Android.Manifest.Permission.PostNotifications) ?
                                        MxCommon.ALERT_NOTIFICATION_PERMISSION_REQUEIRED_MSG :
                                        MxCommon.ALERT_NOTIFICATION_PERMISSION_REQUEIRED_SETTINGS_MSG;
                // The permission manager receives the chosen message, the permission and a request
                // code for the dialog.
                getPermissionManager().showPermissionInfoDialog(notificationInfoMessage, Android.Manifest.Permission.PostNotifications, 510, null);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void OnClick(View v)
        {
            try
            {
                switch (v.Id)
                {
                    case Resource.Id.rlPushNotification:
                    case Resource.Id.tvEnablePushNotification:
                    case Resource.Id.imgNotifyCheckBox:
                        // The three checkbox views share one case and only flip the adapter's
                        // pending flag and the image; nothing is sent until Save.
                        mAdapter.mEnablePushFlagValue = !mAdapter.mEnablePushFlagValue; // Toggel push notification status
                        if (mAdapter.mEnablePushFlagValue)
                        {
                            mCheckBoxImg.SetImageResource(Resource.Drawable.checkbox_on);
                            // Checking the box without the permission on Android 13 and later
                            // opens the info dialog, and the flag stays on.
                            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu &&
                                !MxPermissionManager.hasPermission(this, Android.Manifest.Permission.PostNotifications))
                            {
                                openNotificationPermissionInfoDialog();
                            }
                        }
                        else
                        {
                            mCheckBoxImg.SetImageResource(Resource.Drawable.checkbox_off);
                        }
                        break;

                    case Resource.Id.llActionTitle:
                        this.OnBackPressed();
                        break;

                    // Save shows the indicator, which the adapter's
                    // onEnableDisableNotificationResult callback later hides.
                    case Resource.Id.tvActionRight:
                        showIndicatorPopupWithMessage("Loading...", true);
                        mAdapter.enableDisablePushNotification();
                        break;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        // Calback method of IMxNotificationConfigAdapterListener implementation
        public void onNotificationStatusResult(bool isSuccess, string errorMsg)
        {
            // The success flag alone decides the checkbox image; an error text is shown only when
            // it is not empty.
            try
            {
                hideIndicatorPopup();
                if (!isSuccess)
                {
                    if (!string.IsNullOrEmpty(errorMsg))
                    {
                        showErrorMsg(errorMsg);
                    }
                    mCheckBoxImg.SetImageResource(Resource.Drawable.checkbox_off);
                }
                else
                {
                    mCheckBoxImg.SetImageResource(Resource.Drawable.checkbox_on);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// On success the screen closes; on failure the image is reset from the device's stored
        /// mIsPushNotificationEnable rather than from the pending flag.
        /// </summary>
        public void onEnableDisableNotificationResult(bool isSuccess, string errorMsg)
        {
            try
            {
                hideIndicatorPopup();
                if (isSuccess)
                {
                    this.OnBackPressed();
                }
                else
                {
                    showErrorMsg(errorMsg);
                    if (mAdapter.mDevice.mIsPushNotificationEnable)
                    {
                        mCheckBoxImg.SetImageResource(Resource.Drawable.checkbox_on);
                    }
                    else
                    {
                        mCheckBoxImg.SetImageResource(Resource.Drawable.checkbox_off);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
