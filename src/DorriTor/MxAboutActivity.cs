/*
 * Shows an about screen with the installed version and the stored device identifier. It also turns
 * taps on three text links and on the custom action bar title into outside intents or a back
 * navigation. OnCreate loads the layout, builds the action bar through setupActionBar, finds the
 * views and registers the activity as their click listener, so a single OnClick gets every tap and
 * dispatches on the view id. Both methods catch any exception and log the declaring type and
 * method name instead of letting it propagate.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using MeldaLor;
using static MeldaLor.MxLogger;
using static MeldaLor.MxUtils;


namespace DorriTor
{
    /// <summary>
    /// Because these configuration changes are listed, the activity handles rotation, keyboard and
    /// screen-size changes itself and is not recreated, so OnCreate does not rerun for them.
    /// </summary>
    [Activity(Theme = "@style/Theme.Transparent", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.Navigation | ConfigChanges.ScreenSize)]
    public class MxAboutActivity : MxBaseActivity, View.IOnClickListener
    {
        /// <summary>
        /// Views from activity_about, assigned in OnCreate; they stay null if OnCreate fails before
        /// reaching them.
        /// </summary>
        private TextView mVersionName, mCustomerCare, mSupport, mWebsiteLink, mUUID;
        public ActionBar mActionBar;
        private TextView tvActionTitle;
        private LinearLayout llActionTitle;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                // The layout must be set before the FindViewById calls below, or they return null
                // and the first SetOnClickListener throws into the catch, leaving the screen
                // unwired.
                SetContentView(Resource.Layout.activity_about);
                setupActionBar();
                mVersionName = FindViewById<TextView>(Resource.Id.tv_version_id);
                mUUID = FindViewById<TextView>(Resource.Id.tv_uuid);

                mCustomerCare = FindViewById<TextView>(Resource.Id.tvCustCare);
                mCustomerCare.SetOnClickListener(this);
                mSupport = FindViewById<TextView>(Resource.Id.tvSupport);
                mSupport.SetOnClickListener(this);
                mWebsiteLink = FindViewById<TextView>(Resource.Id.tvWebsiteLink);
                mWebsiteLink.SetOnClickListener(this);

                // Flag 0 asks for the basic package info only, which is enough to read
                // VersionName.
                PackageInfo _packageInfo = PackageManager.GetPackageInfo(PackageName, 0);
                mVersionName.Text = generateVersionNameText(_packageInfo.VersionName);
                // Cleared first so that when no settings model exists, the field shows empty text
                // rather than whatever the layout held.
                mUUID.Text = "";

                MxDBAppSettingsModel _appSettingsModel = SightApplication.mApplicationNew.getAppSettingsInfoModel();

                if (_appSettingsModel != null)
                {
                    // Produces two lines, the label "DeviceId : " and then the stored UUID beneath
                    // it.
                    mUUID.Text = "DeviceId : " + "\n" + _appSettingsModel.mDeviceUUID;
                }
            }
            catch (Exception Ex)
            {
                // Logged as "declaring type - OnCreate, message"; steps after the failing one are
                // skipped, so later views may stay unset or empty.
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, Ex.Message));
            }
        }

        /// <summary>
        /// Replaces the standard bar with the inflated action_bar_title view: only ShowCustom is
        /// set, and home, up and title are turned off so nothing else is drawn. It must run after
        /// SetContentView.
        /// </summary>
        private void setupActionBar()
        {
            mActionBar = ActionBar;
            ActionBarDisplayOptions flags = ActionBarDisplayOptions.ShowCustom;
            mActionBar.DisplayOptions = flags;
            mActionBar.SetDisplayHomeAsUpEnabled(false);
            mActionBar.SetDisplayShowHomeEnabled(false);
            mActionBar.SetDisplayShowTitleEnabled(false);
            // Inflated with no parent because the view is handed to the action bar as its
            // CustomView rather than added to a layout.
            View _actionbarlayout = ((LayoutInflater)GetSystemService(LayoutInflaterService))
                                .Inflate(Resource.Layout.action_bar_title, null);

            tvActionTitle = _actionbarlayout.FindViewById<TextView>(Resource.Id.actionbar_textview);
            tvActionTitle.Text = "About";
            llActionTitle = _actionbarlayout.FindViewById<LinearLayout>(Resource.Id.ll_title);
            // A tap on the title area reaches OnClick as ll_title and acts as back.
            llActionTitle.SetOnClickListener(this);
            mActionBar.CustomView = _actionbarlayout;
        }

        public void OnClick(View v)
        {
            try
            {
                int _Id = v.Id;
                // Ids other than the four cases are ignored.
                switch (_Id)
                {
                    case Resource.Id.tvWebsiteLink:
                        Intent viewIntent = new Intent("android.intent.action.VIEW", Android.Net.Uri.Parse("http://www.vendor.example"));
                        StartActivity(viewIntent);
                        break;

                    case Resource.Id.tvSupport:
                        // ActionSend with the recipient in ExtraEmail; the chooser, shown with an
                        // empty title, lets the user pick the app that sends it.
                        Intent emailIntent = new Intent(Android.Content.Intent.ActionSend);
                        emailIntent.SetType("plain/text");
                        emailIntent.PutExtra(Android.Content.Intent.ExtraEmail, new String[] { "support@vendor.example" });
                        StartActivity(Intent.CreateChooser(emailIntent, ""));
                        break;

                    case Resource.Id.tvCustCare:
                        Intent sendIntent = new Intent(Android.Content.Intent.ActionSend);
                        sendIntent.SetType("plain/text");
                        sendIntent.PutExtra(Android.Content.Intent.ExtraEmail, new String[] { "customer.care@vendor.example" });
                        StartActivity(Intent.CreateChooser(sendIntent, ""));
                        break;

                    case Resource.Id.ll_title:
                        OnBackPressed();
                        break;
                }
            }
            catch (Exception Ex)
            {
                // Here the runtime type name is logged, which can differ from the declaring type
                // if the activity is subclassed.
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, Ex.Message));
            }
        }
    }
}
