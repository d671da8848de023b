/*
 * Hosts the top-level settings list, where each fixed position opens the display or general
 * settings screen, starts a NAT type check, or emails logs. MxSettingAdapter is built with this
 * activity as its listener and supplies the row names, the title and the stored app settings.
 * onNATTypeResult receives the result of a NAT check. The enable-log toggle is saved through
 * MxSightDBHelper, applied to MxLogger, and copied into MxSettingListAdapter.mEnableLogs, which
 * gates the log email. A custom action bar view carries the title and a back area.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content.PM;
using Android.Widget;
using Android.Views;
using Android.OS;
using MeldaLor;
using Android.Runtime;

namespace DorriTor
{
    [Activity(Theme = "@style/Theme.Transparent", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MxSettingsActivity : MxBaseActivity, AdapterView.IOnItemClickListener, CompoundButton.IOnCheckedChangeListener, IMxSettingAdapterListener, View.IOnClickListener
    {
        MxSettingAdapter mSettingAdapter;
        /// <summary>
        /// Row names, indexed by list position in OnItemClick.
        /// </summary>
        string[] mSettingPages;

        ListView mSettingsListView;
        /// <summary>
        /// Also holds mEnableLogs, the flag that gates row 3.
        /// </summary>
        MxSettingListAdapter mSettingListAdapter;

        public ActionBar mActionBar;
        TextView tvActionTitle;
        LinearLayout llActionTitle;


        public MxSettingsActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public MxSettingsActivity() : base()
        {
        }

        ~MxSettingsActivity()
        {
            
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // The activity is passed as the adapter's IMxSettingAdapterListener; the adapter
                // must exist before prepareUI, which reads its rows, settings and title.
                mSettingAdapter = new MxSettingAdapter(SightApplication.mApplicationNew, this);
                prepareUI();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        protected override void OnResume()
        {
            try
            {
                base.OnResume();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        protected override void OnPause()
        {
            try
            {
                base.OnPause();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Calls the override below directly with false; that value is only passed on to the
            // base class, so the adapter cleanup runs either way.
            Dispose(false);
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // If base disposal throws, the catch skips the cleanup below.
                base.Dispose(disposing);

                if(mSettingListAdapter != null)
                {
                    mSettingListAdapter.Dispose();
                    mSettingListAdapter = null;
                }

                if (mSettingAdapter != null)
                {
                    mSettingAdapter.dispose();
                    mSettingAdapter = null;
                }

                mSettingPages = null;
                mSettingsListView = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            bool value = false;

            try
            {
                // Home is treated as back navigation and consumed.
                if (item.ItemId == Android.Resource.Id.Home)
                {
                    OnBackPressed();
                    value = true;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }

            // True only when Home was handled; otherwise the base class decides.
            if (value)
            {
                return value;
            }

            return base.OnOptionsItemSelected(item);
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            try
            {
                // Indexing here throws for a position beyond mSettingPages, and the catch then
                // skips every action below.
                System.Console.WriteLine("click on {0}", mSettingPages[position]);

                // Positions are fixed: 0 display settings, 1 general settings, 2 and 4 NAT check,
                // 3 log email; any other position does nothing.
                switch (position)
                {
                   
	                case 0:
						StartActivity(typeof(MxDisplaySettingsActivity));
                        break;
                    case 1:
                        StartActivity(typeof(MxGeneralSettingsActivity));
                        break;
                    case 2:
						// Row 2 starts the NAT check only when running on TV; elsewhere the tap
						// has no effect.
						if (MxApplication.mIsRunningOnTV)
						{
							// The indicator shown here is hidden again in onNATTypeResult.
							showIndicatorPopupWithMessage("Checking...", false);
							mSettingAdapter.checkNATType();
						}

                        break;
                    case 3:
                        // Logs are emailed only while mEnableLogs is true, which OnCheckedChanged
                        // keeps in step with the toggle.
                        if(mSettingListAdapter.mEnableLogs == true)
                        {
                            MxLogger.showEmail();
                        }
                        break;
                    case 4:
						// Same NAT check as row 2, but without the TV condition.
						showIndicatorPopupWithMessage("Checking...", false);
						mSettingAdapter.checkNATType();
                        break;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        private void prepareUI()
        {
            try
            {
                SetContentView(Resource.Layout.mx_setting_activity);

                mSettingsListView = FindViewById<ListView>(Resource.Id.lv_setting);
                
                // Taken before the list adapter is built, since the adapter receives this array.
                mSettingPages = mSettingAdapter.getListOfSettings().ToArray() ;

                // Logging starts off when no app settings record exists; otherwise the stored
                // enableLog value is used.
                bool b = false;
                MxDBAppSettingsModel gSettingModel = mSettingAdapter.getAppSettings();
                if(gSettingModel != null)
                {
                    b = gSettingModel.enableLog;
                }

                // The list adapter gets this activity, the row names and the initial log flag.
                mSettingListAdapter = new MxSettingListAdapter(this, mSettingPages, b);

                mSettingsListView.Adapter = mSettingListAdapter;
                mSettingsListView.OnItemClickListener = this;

                mActionBar = ActionBar;
                // Only the custom view is shown; home, up and title are hidden, so back navigation
                // goes through ll_settings_back and OnClick.
                mActionBar.DisplayOptions = ActionBarDisplayOptions.ShowCustom;
                mActionBar.SetDisplayHomeAsUpEnabled( false );
                mActionBar.SetDisplayShowHomeEnabled( false );
                mActionBar.SetDisplayShowTitleEnabled(false);

				LayoutInflater mInflater = (LayoutInflater)GetSystemService(Android.Content.Context.LayoutInflaterService);
				View view = mInflater.Inflate(Resource.Layout.mx_actionbar_templet, null);

				tvActionTitle = view.FindViewById<TextView>(Resource.Id.tvAbTitle);
				tvActionTitle.Text = mSettingAdapter.TITLE;

				llActionTitle = view.FindViewById<LinearLayout>(Resource.Id.ll_settings_back);
				llActionTitle.SetOnClickListener(this);

                mActionBar.CustomView = view;;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            try
            {
                // The flag is saved only when a settings record exists; MxLogger and the list
                // adapter are updated either way.
                MxDBAppSettingsModel gSettingModel = mSettingAdapter.getAppSettings();

                if (gSettingModel != null)
                {
                    gSettingModel.enableLog = isChecked;
                    MxSightDBHelper.sharedInstance.saveAppSettingsInformation(gSettingModel);
                }

                // Applies the choice to the logger at once, independent of whether it was saved.
                MxLogger.shouldSaveLog(isChecked);
                // Keeps the list adapter's flag in step, which row 3 in OnItemClick checks before
                // emailing logs.
                mSettingListAdapter.mEnableLogs = isChecked;

                // Redraws the rows from the updated mEnableLogs.
                mSettingListAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void OnClick(View v)
        {
			try
			{
                if(v.Id == Resource.Id.ll_settings_back)
                {
                   OnBackPressed();
                }
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
			}
        }

        public void onNATTypeResult(bool success, sbyte error, STUN.STUNNATType tcpNATType, STUN.STUNNATType udpNATType)
        {
            try
            {
                // All UI work is posted through MxUtils.runOnMainUIThread; the catch below covers
                // only the posting, not the body, which runs later.
                MxUtils.runOnMainUIThread(() =>
                {
                    hideIndicatorPopup();
                    if (success)
                    {
                        // Both NAT types are formatted by name, one per line, with TCP first.
                        var NATType = string.Format("TCP NAT Type : {0}\nUDP NAT Type : {1}", tcpNATType, udpNATType);
						showToastMsg(NATType,5000);
                    }
                    else
                    {
                        // The sbyte error is looked up by its decimal string, so error -3 uses the
                        // key "-3".
                        showErrorMsg(MxErrorCodeHelper.getSharedInstance().getErrorMsg(error.ToString()));
                    }
                }, false);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }
    }
}
