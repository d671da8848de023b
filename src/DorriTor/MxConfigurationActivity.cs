/*
 * Provides the screen for adding a device connection or for viewing, modifying and deleting a
 * stored one, while a MxDeviceConfigurationAdapter does the storing and connecting and reports
 * back through the public callback methods. The page runs in three modes: ADD when no serialized
 * model arrives in the intent, EDIT when one does, and EDIT_MODIFY after Edit is pressed. Back and
 * OnStop return EDIT_MODIFY to EDIT and restore the stored model. The field values, the
 * confirmation popups (Tag 1 for delete, Tag 2 for relay fallback) and the P2P versus other
 * layouts all read mDevConfigModel. On TV, some sections are hidden and focus chains are set by
 * hand.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Graphics;
using AndroidX.AppCompat.App;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Essentials;
using static MeldaLor.MxDeviceDBModel;
using static MeldaLor.MxDeviceManager;
using Android.Runtime;

namespace DorriTor
{
    /// <summary>
    /// Orientation and ScreenSize are listed as handled configuration changes, so rotating the
    /// device does not recreate the activity and the mode, model and popup fields keep their
    /// values.
    /// </summary>
    [Activity(Theme = "@style/Theme.Transparent", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MxConfigurationActivity : MxBaseActivity, MeldaLor.IMxDeviceConfigurationAdapterListener, MeldaLor.IMxBaseAdapterListener, IMxPopupControl,
        Android.Widget.CompoundButton.IOnCheckedChangeListener, Android.Runtime.IJavaObject, System.IDisposable, Java.Interop.IJavaPeerable, Android.Views.View.IOnClickListener, Android.Views.View.IOnFocusChangeListener,
        IMxDialogModelFragment
    {

        /// <summary>
        /// Does the device storage and connection work; it is built in OnCreate with a reference to
        /// mDevConfigModel, so both sides work on the same model.
        /// </summary>
        private MeldaLor.MxDeviceConfigurationAdapter mAdapter;
        private string mMacAddress = null;
        /// <summary>
        /// Set when the QR scanner is launched so that OnStop, which also runs while the scanner is
        /// in front, does not throw away unsaved edits in EDIT_MODIFY mode.
        /// </summary>
        private bool mIsQrScanInProgress = false;

        /// <summary>
        /// The preferred network mode picked on this screen, kept apart from the model until save.
        /// It is loaded from the model in updateUIForConnectionMode for non-P2P modes and changed
        /// by the picker dialog.
        /// </summary>
        private MeldaLor.MxPreferredNetworkMode mPreferredNetworkMode { get; set; }

        /// <summary>
        /// Starts in ADD; OnCreate switches it to EDIT when a stored configuration is passed in.
        /// rightActionButtonClick, OnBackPressed, OnStop and editConfigurationCallBack move it
        /// between the modes.
        /// </summary>
        public MeldaLor.MxDeviceConfigurationPageMode mCurrentMode = MeldaLor.MxDeviceConfigurationPageMode.MODE_ADD;
        /// <summary>
        /// The configuration being shown. It comes from the intent in edit mode; otherwise only the
        /// adapter constructor, which gets it by reference, can set it before prepareUI reads its
        /// fields.
        /// </summary>
        private MeldaLor.MxDeviceDBModel mDevConfigModel = null;

        public Android.App.ActionBar mActionBar = null;
        /// <summary>
        /// The toolbar action button, which shows "Save" in ADD and EDIT_MODIFY and "Edit" in EDIT.
        /// </summary>
        public TextView mRightActionTV = null;

        private EditText mDeviceNameED = null;
        private EditText mHostED = null;
        private EditText mPortED = null;
        private EditText mUsernameED = null;
        private EditText mPasswordED = null;
        private Button mTestConnectionBtn = null;
        private Button mDeleteBtn = null;
        private ImageView mConfigUtilityBtn = null;
        private TextView mModeTitleTV = null;
        TextView mPrivatenetworkTxt = null;
        View mPrivateNetworkLine = null;

        View mPushNotificationLine = null;
        View mPushNotificationBelowLine = null;

        RelativeLayout mPortLayout = null;
        RelativeLayout mPrivateIpLayout = null;
        RelativeLayout mPrivatePortLayout = null;
        RelativeLayout mNetworkModeLayout = null;
        RelativeLayout mConnectivityLayout = null;
        RelativeLayout mConnectivityOption = null;

        RelativeLayout mPushNotificationLayout;
        RelativeLayout mRelayLayout = null;
        ImageView mQrCode = null;
        ImageView mConnectivityStatusImgView = null;
        ImageView mPushNotificationImgView;

        TextView mPushNotificationTitle;
        TextView mRelayNote = null;
        /// <summary>
        /// Set from the model's P2P connection mode in updateUIFromModel and turned into UDP or TCP
        /// when the configuration is added or updated.
        /// </summary>
        bool mUseUDP = false;
        CheckBox mCheckBoxUseUdp;
        CheckBox mCheckBoxFallbackToRelay;

        /// <summary>
        /// The current confirmation popup, or null. Its Tag tells mxAlertButtonPressedWithIndex
        /// what is being confirmed: 1 for delete, 2 for turning on relay fallback.
        /// </summary>
        private MxPopupControlView alertPopup = null;

        private TextView tvActionTitle = null;
        private LinearLayout llActionTitle = null;
        private TextView mConnectinModeTitle = null;

        public ImageView mImgConnectionMode = null;
        public ImageView mImgNetworkMode = null;
        private EditText mEdtTextConnectionMode = null;
        private EditText mEdtTextPrivateIP = null;
        private EditText mEdtTextPrivatePort = null;
        private EditText mEdtTextPreferredNetworkMode = null;

        /// <summary>
        /// Dialog tags handed to MxDialogModelFragment.Show; onDialogSelectionChange compares the
        /// returned tag with these to route a selection.
        /// </summary>
        private const string TAG_DIALOG_PREFFERED_NET = "Preffered Network";
        private const string TAG_DIALOG_CONNECTION_MODE = "Connection Mode";

        /// <summary>
        /// Built in OnCreate; the index order (0 Auto, 1 Public, 2 Private) must match the index
        /// mapping in OnClick and onDialogSelectionChange.
        /// </summary>
        List<string> mPreferredModeList = null;

        /// <summary>
        /// Constructor used by the Xamarin runtime when it wraps an existing Java object, taking
        /// over or sharing its JNI handle as the transfer argument says.
        /// </summary>
        public MxConfigurationActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MxConfigurationActivity() : base()
        {
        }

        ~MxConfigurationActivity()
        {
        }

        /// <summary>
        /// Chooses add or edit mode from the intent, creates the adapter and builds the UI. Any
        /// exception is logged and the activity is left as far as it got.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                /* Get the Device Configuration from intent if activity is created for edit process */
                string[] serializeObject = Intent.GetStringArrayExtra(MxDeviceListActivity.INTENT_CONF_DB_EDIT_KEY);
                // When the array extra is present its first element is taken as the JSON of the
                // configuration to edit; a missing extra means a new device is being added.
                if (serializeObject != null)
                {
                    mDevConfigModel = JsonConvert.DeserializeObject<MeldaLor.MxDeviceDBModel>(serializeObject[0]);
                    mCurrentMode = MeldaLor.MxDeviceConfigurationPageMode.MODE_EDIT;
                }

                /* Initialize the Device Configuration adapter class */
                mAdapter = new MeldaLor.MxDeviceConfigurationAdapter(this, SightApplication.mApplicationNew, ref mDevConfigModel);

                // The picker labels; they also appear as literals in updateUIForConnectionMode.
                mPreferredModeList = new List<string>() { "Auto", "Public", "Private" };


                // Must run after the adapter and model exist, because prepareUI fills the fields
                // from the model and asks the adapter for the title and connection mode.
                prepareUI();

            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Refreshes the adapter, clears its pending-request flag so Save and Test act again, and
        /// subscribes the button click handlers.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                mAdapter.updateCurrentAdapter();
                mAdapter.mIsRequestOn = false;
                // These subscriptions are paired with the removals in OnPause; without that
                // pairing each resume would add another handler and a tap would run the action
                // more than once.
                mTestConnectionBtn.Click += testConnectionAction; mDeleteBtn.Click += deleteAction; mRightActionTV.Click += rightActionButtonClick; mQrCode.Click += qrCodeClicked;
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Unsubscribes the handlers added in OnResume and, if relay fallback was never confirmed,
        /// unchecks the relay box without showing the popup again.
        /// </summary>
        protected override void OnPause()
        {
            try
            {
                base.OnPause();
                mTestConnectionBtn.Click -= testConnectionAction; mDeleteBtn.Click -= deleteAction; mRightActionTV.Click -= rightActionButtonClick; mQrCode.Click -= qrCodeClicked;
                // If the box was checked but the Tag 2 popup was not answered Yes, the flag is
                // still false, so the visible check is undone here.
                if (mDevConfigModel.mIsFallbackToRelayEnable == false)
                {
                    changeFallbacktoRelayState(false);
                    mDevConfigModel.mIsFallbackToRelayEnable = false;
                }
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Dismisses popups and, unless the QR scanner caused the stop, drops unsaved modifications
        /// by going back to EDIT and reloading the original model.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            try
            {
                hideAlertPopup();
                MeldaLor.MxUtils.runOnMainUIThread(() => { hideIndicatorPopup(); }, false);
                // The flag is copied and then cleared so it covers a single scanner launch; the
                // next stop without a scan reverts as usual.
                bool isQrScanInProgress = mIsQrScanInProgress;
                mIsQrScanInProgress = false;
                if (mCurrentMode == MeldaLor.MxDeviceConfigurationPageMode.MODE_EDIT_MODIFY && isQrScanInProgress == false)
                {
                    /* Need to move back to edit mode */
                    mCurrentMode = MeldaLor.MxDeviceConfigurationPageMode.MODE_EDIT;
                    // Asks the adapter to restore the stored configuration before the UI is
                    // rebuilt from mDevConfigModel.
                    mAdapter.getOriginDeviceConfigModel();
                    setUpActionMode();
                    updateUIFromModel();
                }
                mAdapter.mIsRequestOn = false;
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// In ADD, resets the adapter's connection attempt and closes; in EDIT, only closes; in
        /// EDIT_MODIFY, stays on the page and discards the modifications instead.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                if (mCurrentMode == MeldaLor.MxDeviceConfigurationPageMode.MODE_ADD)
                {
                    mAdapter.resetDeviceConnection();
                    base.OnBackPressed();
                    Console.WriteLine("onBackPress : backpress call");
                }
                else if (mCurrentMode == MeldaLor.MxDeviceConfigurationPageMode.MODE_EDIT)
                {
                    base.OnBackPressed();

                    Console.WriteLine("onBackPress : backpress call");
                }
                else
                {
                    /* Revert to Edit mode */
                    mCurrentMode = MeldaLor.MxDeviceConfigurationPageMode.MODE_EDIT;
                    Console.WriteLine("onBackPress : MODE EDIT select");
                    // A visible Tag 2 popup means relay fallback was still waiting for
                    // confirmation, so the flag is cleared before the popup is removed.
                    if (alertPopup != null && alertPopup.Visibility == ViewStates.Visible && (int)alertPopup.Tag == 2)
                    {
                        mDevConfigModel.mIsFallbackToRelayEnable = false;
                    }
                    hideAlertPopup();
                    // Stops any connection made while modifying, then restores the original model
                    // and rebuilds buttons and fields for EDIT mode.
                    mAdapter.resetDeviceConnection();
                    hideIndicatorPopup();
                    mAdapter.getOriginDeviceConfigModel();
                    setUpActionMode();
                    updateUIFromModel();
                    mAdapter.mIsRequestOn = false;
                }
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Receives the QR scanner result started in qrCodeClicked with request code 2001 and puts
        /// the scanned "MacAddress" extra into the host field.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);
                if (requestCode == 2001 && resultCode == Result.Ok && data != null)
                {
                    string macAddress = data.GetStringExtra("MacAddress");
                    mHostED.Text = macAddress;
                }
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{this.GetType().Name} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// On TV only, runs on each key release: any popup is dismissed unless focus is on its OK
        /// or Cancel button, and the two picker fields get their whole text selected. The event is
        /// then passed to the base class in every case.
        /// </summary>
        public override bool DispatchKeyEvent(KeyEvent e)
        {
            try
            {
                if (MeldaLor.MxApplication.mIsRunningOnTV == true)
                {
                    View focus = CurrentFocus;
                    if (e.Action == KeyEventActions.Up)
                    {
                        if (focus.Id != Resource.Id.BtnOk && focus.Id != Resource.Id.BtnCancel)
                        {
                            // While relay fallback is unconfirmed, leaving the popup counts as
                            // pressing the second button (index 1), which for a Tag 2 popup
                            // unchecks the relay box.
                            if (mDevConfigModel.mIsFallbackToRelayEnable == false)
                            {
                                mxAlertButtonPressedWithIndex(1);
                            }
                            hideAlertPopup();
                        }

                        if (focus.Id == Resource.Id.et_connection_mode || focus.Id == Resource.Id.et_pref_n_m)
                        {
                            EditText editText = (EditText)focus;
                            editText.SetSelection(0, editText.Text.Length);
                        }
                    }
                }
            }

            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
            return base.DispatchKeyEvent(e);
        }

        /// <summary>
        /// Inflates the layout, binds every view, wires listeners, fills fields from the model,
        /// then builds the custom action bar and applies the current mode. Exceptions are logged,
        /// and the views after the failing step stay unbound.
        /// </summary>
        private void prepareUI()
        {
            try
            {
                SetContentView(Resource.Layout.layout_device_configuration);

                /* Initialize the UI Components */
                mDeviceNameED = FindViewById<EditText>(Resource.Id.ed_name);
                mHostED = FindViewById<EditText>(Resource.Id.ed_host);
                mPortED = FindViewById<EditText>(Resource.Id.ed_port);
                mUsernameED = FindViewById<EditText>(Resource.Id.ed_username);
                mPasswordED = FindViewById<EditText>(Resource.Id.ed_password);

                mTestConnectionBtn = FindViewById<Button>(Resource.Id.btn_test_conn);
                mDeleteBtn = FindViewById<Button>(Resource.Id.btn_delete);
                mModeTitleTV = FindViewById<TextView>(Resource.Id.tv_mode);
                mConnectinModeTitle = FindViewById<TextView>(Resource.Id.tv_connection_mode);
                mImgConnectionMode = FindViewById<ImageView>(Resource.Id.img_connection_mode);
                mImgNetworkMode = FindViewById<ImageView>(Resource.Id.img_network_mode);
                mImgConnectionMode.SetOnClickListener(this);
                mImgNetworkMode.SetOnClickListener(this);
                mEdtTextConnectionMode = FindViewById<EditText>(Resource.Id.et_connection_mode);
                mEdtTextConnectionMode.SetOnClickListener(this);
                // With no input type the connection mode field cannot be typed into; its value
                // changes only through the dialog opened by OnClick.
                mEdtTextConnectionMode.InputType = InputTypes.Null;

                mEdtTextPrivateIP = FindViewById<EditText>(Resource.Id.ed_pu_ip);
                mEdtTextPrivatePort = FindViewById<EditText>(Resource.Id.ed_pu_port);
                mEdtTextPreferredNetworkMode = FindViewById<EditText>(Resource.Id.et_pref_n_m);
                mEdtTextPreferredNetworkMode.SetOnClickListener(this);
                // The activity is the focus listener, so OnFocusChange can show or hide the soft
                // keyboard as focus moves.
                mTestConnectionBtn.OnFocusChangeListener = this; mDeleteBtn.OnFocusChangeListener = this;
                mModeTitleTV.OnFocusChangeListener = this; mConnectinModeTitle.OnFocusChangeListener = this;
                mEdtTextConnectionMode.OnFocusChangeListener = this;
                mEdtTextPreferredNetworkMode.SetOnClickListener(this);
                mEdtTextPreferredNetworkMode.OnFocusChangeListener = this;

                mPortLayout = FindViewById<RelativeLayout>(Resource.Id.rl_port);
                mConnectivityLayout = FindViewById<RelativeLayout>(Resource.Id.rl_conn);
                mPrivateIpLayout = FindViewById<RelativeLayout>(Resource.Id.rl_pu_ip);
                mPrivatePortLayout = FindViewById<RelativeLayout>(Resource.Id.rl_pu_port);
                mNetworkModeLayout = FindViewById<RelativeLayout>(Resource.Id.rl_n_m);
                mPushNotificationLayout = FindViewById<RelativeLayout>(Resource.Id.rl_push_noti);
                mPushNotificationLayout.SetOnClickListener(this);
                mPushNotificationImgView = FindViewById<ImageView>(Resource.Id.img_push_noti);
                mPushNotificationImgView.SetOnClickListener(this);
                mPushNotificationTitle = FindViewById<TextView>(Resource.Id.txt_push_noti);
                mPushNotificationBelowLine = FindViewById<View>(Resource.Id.line_below_push_noti);
                mPushNotificationLine = FindViewById<View>(Resource.Id.line_push_noti);
                mRelayLayout = FindViewById<RelativeLayout>(Resource.Id.rl_connectiov_relay);
                mRelayNote = FindViewById<TextView>(Resource.Id.tv_relay_note);
                mRelayNote.Visibility = ViewStates.Gone;
                mCheckBoxFallbackToRelay = FindViewById<CheckBox>(Resource.Id.cb_p2p_relay);

                // The activity handles relay checkbox changes in OnCheckedChanged;
                // changeFallbacktoRelayState takes this listener off for a moment when it sets the
                // box from code.
                mCheckBoxFallbackToRelay.SetOnCheckedChangeListener(this);

                mPrivatenetworkTxt = FindViewById<TextView>(Resource.Id.tv_private_n);
                mPrivateNetworkLine = FindViewById<View>(Resource.Id.line3);
                mQrCode = FindViewById<ImageView>(Resource.Id.qrCode);
                mConnectivityStatusImgView = FindViewById<ImageView>(Resource.Id.connectivity_status);

                mConfigUtilityBtn = FindViewById<ImageView>(Resource.Id.config_utility_btn);
                mConfigUtilityBtn.SetOnClickListener(this);
                mConnectivityOption = FindViewById<RelativeLayout>(Resource.Id.ll_conn_conn);
                mCheckBoxUseUdp = FindViewById<CheckBox>(Resource.Id.cb_use_udp);
                mCheckBoxUseUdp.SetOnCheckedChangeListener(this);

                // On TV, the connectivity options, the QR button and the whole push notification
                // section are removed from the layout.
                if (MeldaLor.MxApplication.mIsRunningOnTV == true)
                {
                    mConnectivityOption.Visibility = ViewStates.Gone;
                    mQrCode.Visibility = ViewStates.Gone;
                    mPushNotificationLayout.Visibility = ViewStates.Gone;
                    mPushNotificationBelowLine.Visibility = ViewStates.Gone;
                    mPushNotificationLine.Visibility = ViewStates.Gone;
                }

                // Runs before the action bar is set up; updateUIFromModel and the methods it calls
                // do not use mRightActionTV, which is still null here.
                updateUIFromModel();

                mActionBar = ActionBar;

                mActionBar.DisplayOptions = ActionBarDisplayOptions.ShowCustom;
                mActionBar.SetDisplayHomeAsUpEnabled(false);
                mActionBar.SetDisplayShowHomeEnabled(false);
                mActionBar.SetDisplayShowTitleEnabled(false);

                // The action bar shows only this inflated custom view, which holds the back area,
                // the title from the adapter and the right action button.
                var actionView = (LayoutInflater.From(this)).Inflate(Resource.Layout.action_title, null);
                mRightActionTV = actionView.FindViewById<TextView>(Resource.Id.toolbarActionButton);
                /* Adding the navigation icon */
                tvActionTitle = actionView.FindViewById<TextView>(Resource.Id.toolbarActionTitle);
                tvActionTitle.Text = mAdapter.getNavigationTitle();
                llActionTitle = actionView.FindViewById<LinearLayout>(Resource.Id.back_button);
                llActionTitle.SetOnClickListener(this);
                mActionBar.CustomView = actionView;


                /* Setuping Action buttons */
                mRightActionTV.NextFocusDownId = mDeviceNameED.Id;
                mDeviceNameED.NextFocusUpId = mRightActionTV.Id;

                // Needs mRightActionTV and llActionTitle, so it has to come after the custom
                // action view is bound.
                setUpActionMode();


                /* Hiding the soft key board when activity start */
                (GetSystemService(Android.Content.Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager).HideSoftInputFromWindow(mDeviceNameED.WindowToken, 0);
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Applies the current mode to the view: the action label, which inputs are enabled, which
        /// bottom buttons are shown and, on TV, focusability and focus order. It ends by refreshing
        /// the push notification section.
        /// </summary>
        private void setUpActionMode()
        {
            try
            {
                Console.WriteLine("mCurrentMode : " + mCurrentMode.ToString());
                // ADD and EDIT_MODIFY share one editable layout with Save; Delete and Test
                // Connection are hidden until the configuration is stored.
                if (mCurrentMode == MeldaLor.MxDeviceConfigurationPageMode.MODE_ADD || mCurrentMode == MeldaLor.MxDeviceConfigurationPageMode.MODE_EDIT_MODIFY)
                {
                    mRightActionTV.Text = "Save"; mDeviceNameED.Enabled = true; mHostED.Enabled = true; mPortED.Enabled = true; mUsernameED.Enabled = true; mPasswordED.Enabled = true;
                    mEdtTextPrivateIP.Enabled = true; mEdtTextPrivatePort.Enabled = true;
                    mImgConnectionMode.Enabled = true; mImgNetworkMode.Enabled = true;
                    mEdtTextConnectionMode.Enabled = true;
                    mEdtTextPreferredNetworkMode.Enabled = true;
                    mQrCode.Enabled = true;
                    mCheckBoxUseUdp.Enabled = true;
                    mDeleteBtn.Visibility = ViewStates.Gone;
                    mTestConnectionBtn.Visibility = ViewStates.Gone;
                    mCheckBoxFallbackToRelay.Enabled = true;



                    if (MeldaLor.MxApplication.mIsRunningOnTV == true)
                    {
                        mDeviceNameED.Focusable = true;
                        mHostED.Focusable = true;
                        mPortED.Focusable = true;
                        mUsernameED.Focusable = true;
                        mPasswordED.Focusable = true;
                        mEdtTextPrivateIP.Focusable = true;
                        mEdtTextPrivatePort.Focusable = true;
                        mImgConnectionMode.Focusable = true;
                        mImgNetworkMode.Focusable = true;
                        mEdtTextPreferredNetworkMode.Focusable = true;
                        mEdtTextConnectionMode.Focusable = true;
                        mCheckBoxFallbackToRelay.Focusable = true;

                        /* Requesting the Focus To Device name ED */
                        mDeviceNameED.RequestFocus();
                        /* Setting up the Next Focus for Action Button */
                        mRightActionTV.NextFocusUpId = mRightActionTV.NextFocusRightId = mRightActionTV.NextFocusDownId = mDeviceNameED.Id;
                        mPasswordED.NextFocusRightId = mPasswordED.NextFocusDownId = mEdtTextPreferredNetworkMode.Id;
                        mEdtTextPreferredNetworkMode.NextFocusForwardId = mEdtTextPreferredNetworkMode.NextFocusDownId = mRightActionTV.Id;
                        mEdtTextPreferredNetworkMode.NextFocusLeftId = mRightActionTV.Id;

                    }

                }
                else if (mCurrentMode == MeldaLor.MxDeviceConfigurationPageMode.MODE_EDIT)
                {
                    // EDIT is read-only: every input is disabled, the label becomes "Edit" and
                    // Delete is shown.
                    mRightActionTV.Text = "Edit"; mDeviceNameED.Enabled = false; mHostED.Enabled = false; mPortED.Enabled = false; mUsernameED.Enabled = false; mPasswordED.Enabled = false;
                    mEdtTextPrivateIP.Enabled = false; mEdtTextPrivatePort.Enabled = false;
                    mImgConnectionMode.Enabled = false; mImgNetworkMode.Enabled = false;
                    mEdtTextConnectionMode.Enabled = false;
                    mEdtTextPreferredNetworkMode.Enabled = false;
                    mQrCode.Enabled = false;
                    mCheckBoxUseUdp.Enabled = false;
                    mDeleteBtn.Visibility = ViewStates.Visible; mCheckBoxFallbackToRelay.Enabled = false;

                    if (MeldaLor.MxApplication.mIsRunningOnTV == true)
                    {
                        mDeviceNameED.ClearFocus();
                    }

                    // A P2P configuration gets no Test Connection button; focus and the up/down
                    // chain go to Delete instead of Test.
                    if (mDevConfigModel.mConnectionMode == MeldaLor.MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                    {
                        /* Requesting the Focus To Delete button */
                        mTestConnectionBtn.Visibility = ViewStates.Gone;
                        if (MeldaLor.MxApplication.mIsRunningOnTV == true)
                        {
                            mDeleteBtn.RequestFocus();
                            mRightActionTV.NextFocusDownId = mDeleteBtn.Id;
                            mDeleteBtn.NextFocusUpId = mRightActionTV.Id;
                            llActionTitle.NextFocusDownId = mDeleteBtn.Id;
                        }
                    }
                    else
                    {
                        /* Requesting the Focus To Test Connection button */
                        mTestConnectionBtn.Visibility = ViewStates.Visible;
                        if (MeldaLor.MxApplication.mIsRunningOnTV == true)
                        {

                            mTestConnectionBtn.RequestFocus();
                            mRightActionTV.NextFocusDownId = mTestConnectionBtn.Id;
                            mTestConnectionBtn.NextFocusUpId = mRightActionTV.Id;
                            llActionTitle.NextFocusDownId = mTestConnectionBtn.Id;
                        }
                    }

                    // The two picker fields are left out of this list, so their focusability stays
                    // as it was.
                    if (MeldaLor.MxApplication.mIsRunningOnTV == true)
                    {
                        mDeviceNameED.Focusable = false;
                        mHostED.Focusable = false;
                        mPortED.Focusable = false;
                        mUsernameED.Focusable = false;
                        mPasswordED.Focusable = false;
                        mEdtTextPrivateIP.Focusable = false;
                        mEdtTextPrivatePort.Focusable = false;
                        mImgConnectionMode.Focusable = false;
                        mImgNetworkMode.Focusable = false;
                        mCheckBoxFallbackToRelay.Focusable = false;
                    }

                }

                /* For P2P disable prefNetMode and connection mode for modify pressed case */
                if (mCurrentMode == MeldaLor.MxDeviceConfigurationPageMode.MODE_EDIT_MODIFY &&
                    mDevConfigModel.mConnectionMode == MeldaLor.MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                {
                    mImgConnectionMode.Enabled = false;
                    mImgNetworkMode.Enabled = false;
                    mEdtTextConnectionMode.Enabled = false;
                    mEdtTextPreferredNetworkMode.Enabled = false;
                    mPasswordED.NextFocusDownId = mPasswordED.NextFocusRightId = mRightActionTV.Id;
                }
                setUpPushNotificationSection();
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Sends no new request; it reports the adapter's current status through
        /// connectionCallback, as a success toast when connected and as an error naming the device
        /// otherwise.
        /// </summary>
        private void testConnectionAction(object sender, EventArgs e)
        {
            try
            {

                if (mAdapter.getConnectivityStatus() == MeldaLor.MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
                {
                    connectionCallback("Connection successful.", true);
                }
                else
                {
                    connectionCallback(mDevConfigModel.mDeviceName + " " + MeldaLor.MxConstants.MSG_DEVICE_DISCONNECTED, false);
                }
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Opens a Yes/No confirmation for deleting the shown device; the answer is handled in
        /// mxAlertButtonPressedWithIndex under Tag 1.
        /// </summary>
        private void deleteAction(object sender, EventArgs e)
        {
            try
            {
                // hideAlertPopup sets alertPopup to null, so the check below always finds it null
                // and a fresh popup carrying this message is created.
                hideAlertPopup();
                /* Execute this call where you want to show the alert popup view*/
                string message = string.Format("Are you sure want to delete {0}?", mDevConfigModel.mDeviceName);
                if (alertPopup == null)
                {
                    alertPopup = MxPopupControlView.sharedPopUp.initAlertWithMessage(message, this, "Yes", "No");
                }
                alertPopup.Tag = 1;
                // Focus moves to the OK button so a TV remote can answer straight away.
                alertPopup.showPopControl("", 3500);
                alertPopup.FindViewById<Button>(Resource.Id.BtnOk).RequestFocus();
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Starts the QR scanner with request code 2001, which OnActivityResult checks, and sets
        /// the flag that stops OnStop from reverting modifications.
        /// </summary>
        private void qrCodeClicked(object sender, EventArgs e)
        {
            try
            {
                StartActivityForResult(typeof(MxQRScanActivity), 2001);
                mIsQrScanInProgress = true;
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.DEBUG_INTERNAL, $"Open QR Scan Activity");
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.DEBUG, $"{this.GetType().Name} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Hides the push notification row on TV, in ADD mode, and when the device's communication
        /// version fails the support check. Otherwise it shows the row, clickable in EDIT and not
        /// clickable with a different background and text color in EDIT_MODIFY.
        /// </summary>
        private void setUpPushNotificationSection()
        {
            try
            {
                if (MeldaLor.MxApplication.mIsRunningOnTV == true || MeldaLor.MxUtils.isCommVrsnCompatibleForPushNotificationSupport(mDevConfigModel.mCommVersion) == false || mCurrentMode == MeldaLor.MxDeviceConfigurationPageMode.MODE_ADD)
                {
                    mPushNotificationLayout.Visibility = ViewStates.Gone;
                    mPushNotificationBelowLine.Visibility = ViewStates.Gone;
                    mPushNotificationLine.Visibility = ViewStates.Gone;
                    return;
                }
                mPushNotificationLayout.Visibility = ViewStates.Visible;
                mPushNotificationBelowLine.Visibility = ViewStates.Visible;
                mPushNotificationLine.Visibility = ViewStates.Visible;


                if (mCurrentMode == MeldaLor.MxDeviceConfigurationPageMode.MODE_EDIT_MODIFY)
                {  //Disbale
                    mPushNotificationLayout.Clickable = false;
                    mPushNotificationImgView.Clickable = false;
                    mPushNotificationLayout.SetBackgroundResource(Resource.Color.communibric_disabled);
                    mPushNotificationTitle.SetTextColor(Color.ParseColor("#70ffffff"));
                }
                else if (mCurrentMode == MeldaLor.MxDeviceConfigurationPageMode.MODE_EDIT)
                {    //enable
                    mPushNotificationLayout.Clickable = true;
                    mPushNotificationImgView.Clickable = true;

                    mPushNotificationLayout.SetBackgroundResource(Android.Resource.Color.Transparent);
                    mPushNotificationTitle.SetTextColor(Color.ParseColor("#dddddd"));

                }
            }

            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }

        }

        /// <summary>
        /// Handles taps from views that registered this activity as click listener, chosen by view
        /// id. The rest of the buttons use the C# Click events subscribed in OnResume.
        /// </summary>
        public void OnClick(View v)
        {
            try
            {
                int mViewID = v.Id;
                switch (mViewID)
                {
                    case Resource.Id.back_button:
                        {
                            // The custom action-bar back area goes through the same mode-dependent
                            // logic as the hardware back key.
                            OnBackPressed();
                            break;
                        }

                    case Resource.Id.img_connection_mode:
                    case Resource.Id.et_connection_mode:
                        {
                            // The dialog lists the adapter's connection modes with the current one
                            // preselected; the choice comes back through onDialogSelectionChange
                            // with TAG_DIALOG_CONNECTION_MODE.
                            List<string> mConnectionModelInString = mAdapter.mConnectionModeArray.ToList();

                            MxDialogModelFragment dialogConnectionMode = new MxDialogModelFragment(mConnectionModelInString, this.Resources.GetString(Resource.String.str_connection_mode))
                            {
                                mIsDataProvided = true,
                                mSelectedIndex = mAdapter.mCurrentConnectionModeIndex
                            };

                            dialogConnectionMode.Show(SupportFragmentManager, TAG_DIALOG_CONNECTION_MODE);
                            break;
                        }

                    case Resource.Id.et_pref_n_m:
                    case Resource.Id.img_network_mode:
                        {
                            MxDialogModelFragment dialogPrefNM = new MxDialogModelFragment(mPreferredModeList, this.Resources.GetString(Resource.String.preferred_network_mode))
                            {
                                mIsDataProvided = true
                            };

                            // Turns the current enum into a position in mPreferredModeList; any
                            // value other than AUTO or PUBLIC selects position 2, "Private".
                            int dialogSelectedIndex = -1;

                            if (mPreferredNetworkMode == MeldaLor.MxPreferredNetworkMode.AUTO)
                            {
                                dialogSelectedIndex = 0;
                            }
                            else if (mPreferredNetworkMode == MeldaLor.MxPreferredNetworkMode.PUBLIC)
                            {
                                dialogSelectedIndex = 1;
                            }
                            else
                            {
                                dialogSelectedIndex = 2;
                            }

                            dialogPrefNM.mSelectedIndex = dialogSelectedIndex;
                            dialogPrefNM.Show(SupportFragmentManager, TAG_DIALOG_PREFFERED_NET);
                            break;
                        }

                    case Resource.Id.img_push_noti:
                    case Resource.Id.rl_push_noti:
                        {
                            // Looks up the device by UUID in the application's device list;
                            // notification settings open only when the pool has a manager for it
                            // with CONNECTED_DEVICE status.
                            var linkedDevices = MeldaLor.MxApplication.mSharedInstance.mDeviceList.Find(device => device.mDeviceUUID.Equals(mDevConfigModel.mDeviceUUID));
                            if (MeldaLor.MxApplication.mSharedInstance.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(linkedDevices.mDeviceUUID, out MeldaLor.MxDeviceManager manager)
                                && manager.mDeviceStatus == DEVICE_STATUS.CONNECTED_DEVICE)
                            {
                                Intent intent = new Intent(this, typeof(MxNotificationConfigActivity));
                                // The target activity gets the whole device record as a JSON
                                // string under the "device" extra.
                                intent.PutExtra("device", Newtonsoft.Json.JsonConvert.SerializeObject(linkedDevices));
                                StartActivity(intent);
                            }
                            else
                            {

                                showErrorMsg("Unable to reach the Device");
                            }
                            break;
                        }
                    case Resource.Id.config_utility_btn:
                        {
                            // The utility screen opens only when the device pool holds a manager
                            // for this UUID; it gets just the UUID and otherwise the tap does
                            // nothing.
                            if (MeldaLor.MxApplication.mSharedInstance.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(mDevConfigModel.mDeviceUUID, out MeldaLor.MxDeviceManager deviceManager))
                            {
                                Intent intent = new Intent(this, typeof(MxConfigUtilityActivity));
                                intent.PutExtra("managerUUID", mDevConfigModel.mDeviceUUID);
                                StartActivity(intent);
                            }
                            break;
                        }
                }
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Runs only when a view gains focus. The exact-type check means EditText subclasses fall
        /// into the non-EditText branch.
        /// </summary>
        public void OnFocusChange(View v, bool hasFocus)
        {
            if (hasFocus)
            {
                if (v.GetType() == typeof(EditText))
                {
                    // The picker fields move the cursor to the end and hide the keyboard, since
                    // they are filled only by dialogs. An empty typed field forces the keyboard
                    // open, and a non-empty one leaves it unchanged.
                    if (v == mEdtTextConnectionMode || v == mEdtTextPreferredNetworkMode)
                    {
                        ((EditText)v).SetSelection(((EditText)v).Text.Length);
                        (GetSystemService(Android.Content.Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager).HideSoftInputFromWindow(v.WindowToken, 0);

                    }
                    else if (((EditText)v).Text == "")
                    {
                        (GetSystemService(Android.Content.Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager).ToggleSoftInputFromWindow(v.WindowToken, ShowSoftInputFlags.Forced, HideSoftInputFlags.None);
                    }
                }
                else
                {
                    (GetSystemService(Android.Content.Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager).HideSoftInputFromWindow(mDeviceNameED.WindowToken, 0);
                }
            }
        }

        /// <summary>
        /// The UDP box has no handling here. Checking the relay box asks for confirmation, and the
        /// model flag becomes true only when Yes is chosen; unchecking clears it at once.
        /// </summary>
        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            try
            {
                int buttonViewId = buttonView.Id;
                if (buttonViewId == Resource.Id.cb_use_udp)
                {
                    // use_udp_clicked
                }
                else if (buttonViewId == Resource.Id.cb_p2p_relay)
                {
                    if (isChecked == true)
                    {
                        // Any earlier popup is removed first, so the null check below always
                        // creates a new Tag 2 popup.
                        hideAlertPopup();
                        if (alertPopup == null)
                        {
                            alertPopup = MxPopupControlView.sharedPopUp.initAlertWithMessage("If P2P connection fails, Contoso Cloud Server will be used. Do you want to continue?", this, "Yes", "No");
                        }
                        alertPopup.Tag = 2;
                        alertPopup.showPopControl("", 3500);
                        alertPopup.FindViewById<Button>(Resource.Id.BtnOk).RequestFocus();
                    }
                    else
                    {
                        mDevConfigModel.mIsFallbackToRelayEnable = false;
                    }
                }
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Removes the popup view from its parent if it is attached and forgets it, so the next
        /// confirmation builds a new popup. Calling it with no popup does nothing.
        /// </summary>
        private void hideAlertPopup()
        {
            try
            {
                if (alertPopup != null)
                {
                    ViewGroup parent = (ViewGroup)alertPopup.Parent;
                    if (parent != null)
                    {
                        parent.RemoveView(alertPopup);
                    }
                    alertPopup = null;
                }
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Receives dialog choices and routes them by tag; any exception, for example an index
        /// outside 0 to 2 in mPreferredModeList, is dropped without logging.
        /// </summary>
        public void onDialogSelectionChange(int index, string valueAtIndex, string dailogTag, object receiveObject = null)
        {
            try
            {
                if (dailogTag == TAG_DIALOG_CONNECTION_MODE)
                {
                    mAdapter.mCurrentConnectionModeIndex = index;
                    string connectionPlaceHolder = null;
                    string connectionMode = null;
                    // The adapter fills the placeholder and mode name for the new index through
                    // the ref arguments; both are used as the host hint and host title, and the
                    // mode name picks the layout.
                    mAdapter.getCurrentConnectionMode(ref connectionPlaceHolder, ref connectionMode);
                    mEdtTextConnectionMode.Text = connectionMode;
                    mModeTitleTV.Text = connectionPlaceHolder;
                    mHostED.Hint = connectionPlaceHolder;
                    updateUIForConnectionMode(connectionMode);
                    mEdtTextConnectionMode.SetSelection(0, mEdtTextConnectionMode.Text.Length);
                }
                else if (dailogTag == TAG_DIALOG_PREFFERED_NET)
                {
                    // The position maps to the enum as 0 AUTO, 1 PUBLIC, 2 PRIVATE; the shown text
                    // comes from the same position in mPreferredModeList.
                    if (index == 0)
                    {
                        mPreferredNetworkMode = MeldaLor.MxPreferredNetworkMode.AUTO;
                    }
                    else if (index == 1)
                    {
                        mPreferredNetworkMode = MeldaLor.MxPreferredNetworkMode.PUBLIC;
                    }
                    else if (index == 2)
                    {
                        mPreferredNetworkMode = MeldaLor.MxPreferredNetworkMode.PRIVATE;
                    }
                    mEdtTextPreferredNetworkMode.Text = mPreferredModeList[index];
                    mEdtTextPreferredNetworkMode.SetSelection(0, mEdtTextPreferredNetworkMode.Text.Length);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Loads every form field from mDevConfigModel and lays out the connection mode sections.
        /// It is called at startup and whenever modifications are discarded.
        /// </summary>
        private void updateUIFromModel()
        {
            try
            {
                string connectionPlaceHolder = null;
                string connectionMode = null;
                // Gives the model's connection mode enum as an int and gets back the placeholder
                // and display name for it, which presumably also sets the adapter's current
                // connection mode.
                mAdapter.resetPreviousConnectionMode(ref connectionPlaceHolder, ref connectionMode, (int)(mDevConfigModel.mConnectionMode));
                mEdtTextConnectionMode.Text = connectionMode;
                mModeTitleTV.Text = connectionPlaceHolder;
                mHostED.Hint = connectionPlaceHolder;

                mDeviceNameED.Text = mDevConfigModel.mDeviceName;
                mHostED.Text = mDevConfigModel.mDeviceIdentifier;
                // The local port is always written as its number, so 0 shows as "0", unlike the
                // private port, which shows as empty when 0.
                mPortED.Text = mDevConfigModel.mLocalPort.ToString();

                mUsernameED.Text = mDevConfigModel.mUsrNm;
                mPasswordED.Text = mDevConfigModel.mPswd;
                mUseUDP = (mDevConfigModel.mP2PConnectionMode == MeldaLor.MxP2PConnectionMode.UDP);
                mCheckBoxUseUdp.Checked = mUseUDP;


                updateUIForConnectionMode(connectionMode);
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Switches between the P2P layout and the host/port layout using the display name. The
        /// text must equal "P2P" exactly; a null name throws and is logged at DEBUG level.
        /// </summary>
        private void updateUIForConnectionMode(string connectionMode)
        {
            try
            {
                mConnectivityOption.Visibility = ViewStates.Gone;

                if (connectionMode.Equals("P2P"))
                {
                    // P2P uses no port or private network fields; it shows the relay fallback row
                    // and the QR button, which stays hidden on TV.
                    mPortLayout.Visibility = ViewStates.Gone;
                    mQrCode.Visibility = (MeldaLor.MxApplication.mIsRunningOnTV ? ViewStates.Gone : ViewStates.Visible);
                    mRelayLayout.Visibility = ViewStates.Visible;
                    // Sets the relay box from the model without firing OnCheckedChanged, so no
                    // confirmation popup appears while the page is filled.
                    changeFallbacktoRelayState(mDevConfigModel.mIsFallbackToRelayEnable);
                    mPrivatenetworkTxt.Visibility = ViewStates.Gone;
                    mPrivateIpLayout.Visibility = ViewStates.Gone;
                    mPrivatePortLayout.Visibility = ViewStates.Gone;
                    mPrivateNetworkLine.Visibility = ViewStates.Gone;
                    mNetworkModeLayout.Visibility = ViewStates.Gone;

                    // With the port and private rows gone, focus from the host goes to the relay
                    // checkbox and back.
                    mHostED.NextFocusDownId = mHostED.NextFocusRightId = mUsernameED.NextFocusLeftId = mUsernameED.NextFocusUpId = mCheckBoxFallbackToRelay.Id;

                    // A device being added has no connection status yet, so the connectivity row
                    // is shown only for a stored device.
                    if (mCurrentMode == MeldaLor.MxDeviceConfigurationPageMode.MODE_ADD)
                    {
                        mConnectivityLayout.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        mConnectivityLayout.Visibility = ViewStates.Visible;
                    }

                    onP2PConnectivityStatus(mAdapter.getConnectivityStatus() == DEVICE_STATUS.CONNECTED_DEVICE);
                }
                else
                {
                    mPortLayout.Visibility = ViewStates.Visible;
                    mConnectivityLayout.Visibility = ViewStates.Gone;
                    mQrCode.Visibility = ViewStates.Gone;
                    mRelayLayout.Visibility = ViewStates.Gone;
                    mPrivatenetworkTxt.Visibility = ViewStates.Visible;
                    mPrivateIpLayout.Visibility = ViewStates.Visible;
                    mPrivatePortLayout.Visibility = ViewStates.Visible;
                    mPrivateNetworkLine.Visibility = ViewStates.Visible;
                    mNetworkModeLayout.Visibility = ViewStates.Visible;
                    mHostED.NextFocusDownId = mHostED.NextFocusRightId = mPortED.Id;
                    mUsernameED.NextFocusUpId = mUsernameED.NextFocusLeftId = mEdtTextPrivatePort.Id;

                    mEdtTextPrivateIP.Text = mDevConfigModel.mPrivateIP;
                    int privatePort = mDevConfigModel.mPrivatePort;
                    // A private port of 0 is shown as an empty field, for example 0 gives "" and
                    // 8080 gives "8080".
                    mEdtTextPrivatePort.Text = privatePort == 0 ? string.Empty : privatePort.ToString();

                    // The screen copy of the preferred mode is refreshed from the model here and
                    // only for non-P2P modes; the label follows the same three-way mapping as
                    // OnClick.
                    mPreferredNetworkMode = mDevConfigModel.mPreferredNetworkMode;

                    if (mPreferredNetworkMode == MeldaLor.MxPreferredNetworkMode.AUTO)
                    {
                        mEdtTextPreferredNetworkMode.Text = "Auto";
                    }
                    else if (mPreferredNetworkMode == MeldaLor.MxPreferredNetworkMode.PUBLIC)
                    {
                        mEdtTextPreferredNetworkMode.Text = "Public";
                    }
                    else
                    {
                        mEdtTextPreferredNetworkMode.Text = "Private";
                    }
                }

            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.DEBUG, $"{this.GetType().Name} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Sets the relay checkbox from code with its listener detached, so the Tag 2 confirmation
        /// is not shown for changes the page makes itself.
        /// </summary>
        private void changeFallbacktoRelayState(bool newState)
        {
            try
            {
                mCheckBoxFallbackToRelay.SetOnCheckedChangeListener(null);
                mCheckBoxFallbackToRelay.Checked = newState;
                mCheckBoxFallbackToRelay.SetOnCheckedChangeListener(this);
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.DEBUG, $"{this.GetType().Name} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// The toolbar action: ignored while a popup is visible. It hides the keyboard, then saves
        /// in ADD, enters EDIT_MODIFY from EDIT, or sends the update in EDIT_MODIFY, and finally
        /// reapplies the mode to the view.
        /// </summary>
        private void rightActionButtonClick(object sender, EventArgs e)
        {
            try
            {
                if (alertPopup != null && alertPopup.Visibility == ViewStates.Visible)
                {
                    return;
                }
                // The keyboard is hidden through the window of whatever view has focus; with no
                // focused view this step is skipped.
                using (InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService))
                {
                    View view = CurrentFocus;
                    if (view != null)
                    {
                        imm.HideSoftInputFromWindow(view.WindowToken, 0);
                    }
                }
                switch (mCurrentMode)
                {
                    case MeldaLor.MxDeviceConfigurationPageMode.MODE_ADD:
                        {
                            // The adapter's request flag blocks a second save while one is
                            // pending; OnResume, OnStop and back in EDIT_MODIFY clear it.
                            if (mAdapter.mIsRequestOn == false)
                            {
                                showIndicatorPopupWithMessage("Connecting.....", true);
                                // Every text field is trimmed before being passed. The UDP choice
                                // becomes UDP or TCP, and the relay value is the checkbox state at
                                // this moment.
                                mAdapter.addDeviceConfiguration(mDeviceNameED.Text.Trim(),
                                        mHostED.Text.Trim(),
                                        mPortED.Text.Trim(),
                                        mUsernameED.Text.Trim(),
                                        mPasswordED.Text.Trim(),
                                        mEdtTextPrivateIP.Text.Trim(),
                                        mEdtTextPrivatePort.Text.Trim(), mPreferredNetworkMode, (mUseUDP ? MeldaLor.MxP2PConnectionMode.UDP : MeldaLor.MxP2PConnectionMode.TCP),
                                        mCheckBoxFallbackToRelay.Checked);
                            }
                        }
                        break;
                    case MeldaLor.MxDeviceConfigurationPageMode.MODE_EDIT:
                        {
                            // Only the mode changes here; the setUpActionMode call below then
                            // enables the inputs and changes the label to Save.
                            mCurrentMode = MeldaLor.MxDeviceConfigurationPageMode.MODE_EDIT_MODIFY;
                        }
                        break;
                    case MeldaLor.MxDeviceConfigurationPageMode.MODE_EDIT_MODIFY:
                        {

                            if (mAdapter.mIsRequestOn == false)
                            {
                                showIndicatorPopupWithMessage("Connecting.....", true);
                                mAdapter.updateDeviceConfiguration(mDeviceNameED.Text.Trim(),
                                        mHostED.Text.Trim(),
                                        mPortED.Text.Trim(),
                                        mUsernameED.Text.Trim(),
                                        mPasswordED.Text.Trim(),
                                        mEdtTextPrivateIP.Text.Trim(),
                                        mEdtTextPrivatePort.Text.Trim(),
                                        mPreferredNetworkMode, (mUseUDP ? MeldaLor.MxP2PConnectionMode.UDP : MeldaLor.MxP2PConnectionMode.TCP),
                                        mCheckBoxFallbackToRelay.Checked);
                            }
                        }
                        break;
                }

                setUpActionMode();
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Called with the pressed button index; 0 is treated as confirmation and any other value
        /// as declining. The popup's Tag decides what is confirmed.
        /// </summary>
        public void mxAlertButtonPressedWithIndex(int index)
        {
            try
            {
                switch ((int)(alertPopup.Tag))
                {
                    // delete device
                    case 1:
                        // Yes asks the adapter to turn off push notifications if they are on and
                        // then delete the device; either way focus goes back to the action button.
                        if (index == 0)
                        {
                            mAdapter.disablePushNotiIfEnableAndDeleteDevice();
                        }
                        mRightActionTV.RequestFocus();
                        break;
                    // change to relay
                    case 2:
                        // Only Yes stores the fallback flag in the model; any other answer
                        // unchecks the box silently and clears the flag.
                        if (index == 0)
                        {
                            mDevConfigModel.mIsFallbackToRelayEnable = true;
                        }
                        else
                        {
                            changeFallbacktoRelayState(false);
                            mDevConfigModel.mIsFallbackToRelayEnable = false;
                        }
                        mCheckBoxFallbackToRelay.RequestFocus();
                        break;
                }
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Result of adding a configuration: on success the page closes and a toast shows the
        /// message; on failure an error is shown and the form stays open.
        /// </summary>
        public void saveConfigurationCallBack(string msg, bool isSuccessFullyDone)
        {
            try
            {
                hideIndicatorPopup();
                if (isSuccessFullyDone)
                {
                    // Finish is called before the toast, so the message appears as the page
                    // closes.
                    Finish();
                    showToastMsg(msg, 3500);
                }
                else
                {
                    showErrorMsg(msg);
                }
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Result of updating a configuration: success returns the page to read-only EDIT mode;
        /// failure shows the error and keeps the unsaved modifications.
        /// </summary>
        public void editConfigurationCallBack(string msg, bool isSuccessFullyDone)
        {
            try
            {
                hideIndicatorPopup();
                if (isSuccessFullyDone)
                {
                    mCurrentMode = MeldaLor.MxDeviceConfigurationPageMode.MODE_EDIT;
                    setUpActionMode();
                }
                else
                {
                    showErrorMsg(msg);
                }
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Closes the page whatever the result, so a failed delete gets no message on this screen.
        /// </summary>
        public void deleteConfigurationCallBack(string msg, bool isSuccessFullyDone)
        {
            try
            {
                Finish();
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Reports a connection result: a failure as an error message and a success as a toast,
        /// with any progress indicator hidden first.
        /// </summary>
        public void connectionCallback(string msg, bool isDoneSuccessfully)
        {
            try
            {
                hideIndicatorPopup();
                if (isDoneSuccessfully == false)
                {
                    showErrorMsg(msg);
                }
                else
                {
                    showToastMsg(msg, 3500);
                }
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        public void disconnectionCallback(string msg, bool isDoneSuccessfully)
        {
            try
            {
                hideIndicatorPopup();
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }
        }

        /// <summary>
        /// Sets the P2P status icon (relay, connected or disconnected) and the visibility of the
        /// configuration utility button. Test Connection's focus targets follow whichever of those
        /// is shown.
        /// </summary>
        public void onP2PConnectivityStatus(bool isConnnected)
        {
            try
            {
                MeldaLor.MxDeviceManager deviceManager = null;
                // connectionMgr tells whether the pool has a manager for this UUID; deviceManager
                // stays null when it does not.
                bool connectionMgr = MeldaLor.MxApplication.mSharedInstance.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(mDevConfigModel.mDeviceUUID, out deviceManager);
                if (isConnnected)
                {
                    // A manager without a model gets one from the application's device list, found
                    // by matching UUID, before its relay state is read.
                    if (deviceManager.mDeviceDBModel == null)
                    {
                        var data = MeldaLor.MxApplication.mSharedInstance.mDeviceList.Find(obj => obj.mDeviceUUID.Equals(deviceManager.mDeviceUUID));
                        deviceManager.updateDeviceModel(data);
                    }

                    // An active relay shows the relay icon; a direct connection shows the
                    // connected icon, and the utility button is hidden.
                    if (connectionMgr && deviceManager.mDeviceDBModel.mCurrentModeRelay)
                    {
                        mConnectivityStatusImgView.SetImageResource(Resource.Drawable.ic_p2prelay);
                    }
                    else
                    {
                        mConnectivityStatusImgView.SetImageResource(Resource.Drawable.ic_p2pconnected);
                    }
                    mConfigUtilityBtn.Visibility = ViewStates.Gone;
                    mTestConnectionBtn.NextFocusUpId = mTestConnectionBtn.NextFocusLeftId = mEdtTextPreferredNetworkMode.Id;

                }
                else
                {
                    mConnectivityStatusImgView.SetImageResource(Resource.Drawable.ic_p2pdisconnected);
                    // The utility button appears only when a manager exists and has logged login
                    // process entries; if not, its visibility is left unchanged.
                    if (connectionMgr && deviceManager.mLoginProcessStatus != null && deviceManager.mLoginProcessStatus.Count > 0)
                    {
                        mConfigUtilityBtn.Visibility = ViewStates.Visible;
                        mTestConnectionBtn.NextFocusUpId = mTestConnectionBtn.NextFocusLeftId = mConfigUtilityBtn.Id;
                    }
                }
            }
            catch (Exception exc)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {exc.Message}");
            }

        }

        /// <summary>
        /// Gives out the current page mode to code outside the activity.
        /// </summary>
        public MeldaLor.MxDeviceConfigurationPageMode getCurrentMode()
        {
            return mCurrentMode;
        }
    } //End of Class
} //End of Namespace
