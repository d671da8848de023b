/*
 * Runs a playback search form. Six list rows show the date, device, camera, start time, end time
 * and playback type, and tapping a row opens a picker dialog. Each choice is stored on the search
 * adapter in mAdapter, and the list adapter redraws each row from that adapter and from the
 * activity's cached option lists. The search button calls mAdapter.searchPlayBack, and the result
 * comes back through searchPlaybackCallback, which serializes it to JSON and opens
 * MxPlayBackListNewActivity. prepareUI must run before OnResume, because OnResume subscribes to
 * the button that prepareUI finds. MxGridLayoutManager is a grid layout manager whose horizontal
 * scrolling can be switched off at run time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using AndroidX.SwipeRefreshLayout.Widget;

namespace DorriTor
{
    /// <summary>
    /// Declaring ScreenSize and Orientation in ConfigurationChanges keeps Android from recreating
    /// the activity on rotation, so mAdapter and the selections already made stay in place.
    /// </summary>
    [Activity(Theme = "@style/Theme.Transparent", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MxPlayBackNewActivity : MxBaseActivity, MeldaLor.IMxPlayBackSelectionAdapterListener, MeldaLor.IMxBaseAdapterListener, AdapterView.IOnItemClickListener, IMxDialogModelFragment, MxDatePickerDialog.IMxOnDateSetListner, MxTimePickerDialog.IMxOnTimeSetListner, View.IOnClickListener
    {
        /// <summary>
        /// Intent extra key for the JSON search result. The value is put as a one-element string
        /// array, so the receiving activity must read a string array under this same key.
        /// </summary>
        public static String KEY_PB_LIST = "KeyPBlist";

        /// <summary>
        /// These tags serve as fragment-manager tags and also tell the dialogs apart in
        /// onDialogSelectionChange, which compares them with Equals, so the values must stay
        /// distinct.
        /// </summary>
        private const String TAG_DIALOG_DEVICE = "DEVICE";
        private const String TAG_DIALOG_CAMERA = "CAMERA";
        private const String TAG_DIALOG_TYPE = "TYPE";

        /// <summary>
        /// The two time-picker tags are also passed into MxTimePickerDialog and come back in
        /// onMxDialogTimeSet, which uses them to choose between start and end time.
        /// </summary>
        private const String TAG_DIALOG_DATEPICKER = "DATE PICKER";
        private const String TAG_DIALOG_TIMEPICKER_START = "TIME PICKER START";
        private const String TAG_DIALOG_TIMEPICKER_END = "TIME PICKER END";

        /// <summary>
        /// Row positions used by OnItemClick. They must match the order of titles returned by
        /// getTableTitle and the literal cases 0 to 5 in MxPlayBackListAdapter.GetView.
        /// </summary>
        private const int iDate = 0;
        private const int iDevice = 1;
        private const int iCamera = 2;
        private const int iStartTime = 3;
        private const int iEndTime = 4;
        private const int iPBtype = 5;

        private LinearLayout mParent;
        private ListView mListView;
        private String[] mPlayBackTitleList;
        private MxPlayBackListAdapter mPBListAdapter;

        /// <summary>
        /// Holds the search state (date, start and end time, selected indices) and runs the search.
        /// It is public because MxPlayBackListAdapter reads it when it draws rows.
        /// </summary>
        public MeldaLor.MxPlayBackSearchAdapter mAdapter;
        /// <summary>
        /// Option lists cached from mAdapter and read by the dialogs and by GetView. They are null
        /// until configurePBListData runs, and both readers check for null before indexing.
        /// </summary>
        public List<string> mDefaultDevice;
        public List<string> mDefaultCamera;
        public List<string> mDefaultType;

        /// <summary>
        /// On TV these refer to the layout's own footer. Otherwise prepareUI points them at the
        /// copy it inflates into the list footer.
        /// </summary>
        public TextView mSearchBtnTV;
        private LinearLayout mFooterView;
        public Button mSearchBtn;

        public ActionBar mActionBar;
        private TextView tvActionTitle;
        private LinearLayout llActionTitle;
      
        public MxPlayBackNewActivity() { }

        /// <summary>
        /// JNI constructor that the Xamarin runtime uses when it wraps an existing Java instance.
        /// </summary>
        public MxPlayBackNewActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        ~MxPlayBackNewActivity()
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                // The search adapter is created only once and receives this activity, which
                // implements the adapter listener interfaces declared on the class.
                if (mAdapter == null)
                {
                   mAdapter= new MeldaLor.MxPlayBackSearchAdapter(this, SightApplication.mApplicationNew);
                }
                prepareUI();
            }
            catch (Exception ex)
            {
                // Every method in this file catches its exception and logs it with the type and
                // method name, so a failure ends that method quietly without reaching Android.
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                // Subscribing here and unsubscribing in OnPause keeps exactly one handler attached
                // over repeated pause and resume cycles. If prepareUI failed and mSearchBtn is
                // null, the exception is caught and logged.
                mSearchBtn.Click += onSearchPlayback;
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");

            }
        }

        protected override void OnPause()
        {
            try
            {
                base.OnPause();
                mSearchBtn.Click -= onSearchPlayback;
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        private void prepareUI()
        {
            try
            {
                // The content view has to be set before any FindViewById call below can find the
                // views.
                SetContentView(Resource.Layout.fr_dlg_playback_new);

                mParent = FindViewById<LinearLayout>(Resource.Id.llFragmentHome);
                mListView = FindViewById<ListView>(Resource.Id.lvPlayBack);
                mSearchBtnTV = FindViewById<TextView>(Resource.Id.tvBottomButtonText);

                mFooterView = FindViewById<LinearLayout>(Resource.Id.llAccountSettingsandSearchPlayback);
                mSearchBtn = FindViewById<Button>(Resource.Id.btnPlaybackSearch);

                LayoutInflater layoutInflater = (LayoutInflater)GetSystemService(Context.LayoutInflaterService);
                // On phones and tablets the fixed footer is removed and a footer with the search
                // button is added to the list instead, so the button scrolls with the rows.
                // mSearchBtn and mSearchBtnTV are then pointed at the inflated copy so that
                // OnResume subscribes to the button the user sees.
                if (!MeldaLor.MxApplication.mIsRunningOnTV)
                {
                    mParent.RemoveView(mFooterView);

                    View viewPlayBackSearchFooter = layoutInflater.Inflate(Resource.Layout.ls_footer_playback_search_button, null);
                    // The footer is added before the list adapter is assigned further down, which
                    // older ListView implementations require.
                    mListView.AddFooterView(viewPlayBackSearchFooter);

                    mSearchBtn = viewPlayBackSearchFooter.FindViewById<Button>(Resource.Id.btnPlaybackSearch);
                    mSearchBtnTV = viewPlayBackSearchFooter.FindViewById<TextView>(Resource.Id.tvBottomButtonText);

                }

                // The titles become the row labels, and their count becomes the adapter's Count.
                List<String> mTitleList = new List<String>();
                mTitleList = mAdapter.getTableTitle();
                mPlayBackTitleList = mTitleList.ToArray();


                // The option lists are loaded before the list adapter is created, so the first
                // GetView already has device, camera and type values to show.
                configurePBListData();

                mPBListAdapter = new MxPlayBackListAdapter(this, mPlayBackTitleList, this);
                mListView.Adapter = mPBListAdapter;
                mListView.OnItemClickListener = this;

                // The action bar shows only the custom header. Tapping its title area reaches
                // OnClick, which goes back.
                mActionBar = ActionBar;
                mActionBar.DisplayOptions = ActionBarDisplayOptions.ShowCustom;
                mActionBar.SetDisplayHomeAsUpEnabled(false);
                mActionBar.SetDisplayShowHomeEnabled(false);
                mActionBar.SetDisplayShowTitleEnabled(false);

                View viewCustomTab = layoutInflater.Inflate(Resource.Layout.actionbar_header_playback, null);

                tvActionTitle = viewCustomTab.FindViewById<TextView>(Resource.Id.tvViewTitlePlayback);
                tvActionTitle.Text = mAdapter.mPageTitle;
                llActionTitle = viewCustomTab.FindViewById<LinearLayout>(Resource.Id.llActionTitlePlayback);
                llActionTitle.SetOnClickListener(this);

                mActionBar.CustomView = viewCustomTab;
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        private void configurePBListData()
        {
            try
            {
                // With no search adapter the previous lists are left as they are rather than
                // cleared.
                if (mAdapter != null)
                {
                    mDefaultDevice = mAdapter.getListOfDevices();
                    mDefaultCamera = mAdapter.getListOfCameras();
                    mDefaultType = mAdapter.getRecordPlaybackType();
                }
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");

            }
        }

        private void onSearchPlayback(object sender, EventArgs e)
        {
            try
            {
                // The indicator stays up until searchPlaybackCallback hides it, whether the search
                // succeeds or fails.
                showIndicatorPopupWithMessage("Loading...", false);
                mAdapter.searchPlayBack();
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Dispatch uses only position, because GetItemId always returns 0. Any position outside 0
        /// to 5 matches no case and does nothing.
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            try
            {
                var ft = SupportFragmentManager;
                switch (position)
                {
                    case iDate:
                        // The dialog opens on the current search date and reports the chosen date
                        // back through onMxDialogDateSet.
                        MxDatePickerDialog datePickerDialog = new MxDatePickerDialog(mAdapter.mPlaybackDate, this);
                        datePickerDialog.Show(ft, TAG_DIALOG_DATEPICKER);
                        break;

                    case iDevice:
                        // A selection dialog opens only for a non-empty list, preselects the
                        // current index, and returns the choice through onDialogSelectionChange
                        // under its tag. An empty device list shows an error instead.
                        if (mDefaultDevice != null && mDefaultDevice.Count > 0)
                        {
                            new MxDialogModelFragment(mDefaultDevice, mAdapter.mDeviceListTitle)
                            {
                                mIsDataProvided = true,
                                mSelectedIndex = mAdapter.mSelectedDeviceIndex
                            }.Show(ft, TAG_DIALOG_DEVICE);
                        }
                        else
                        {
                            showErrorMsg(MeldaLor.MxConstants.DEVICE_NOT_CONFIGURED);
                        }
                        break;

                    case iCamera:
                      
                        if (mDefaultCamera != null && mDefaultCamera.Count > 0)
                        {
                            new MxDialogModelFragment(mDefaultCamera, mAdapter.mCameraListTitle)
                            {
                                mIsDataProvided = true,
                                mSelectedIndex = mAdapter.mSelectedCameraIndex
                            }.Show(ft, TAG_DIALOG_CAMERA);
                        }
                        else
                        {
                            showErrorMsg(MeldaLor.MxConstants.NO_CAMERAS_CONFIURED_ON_DEVICE);
                        }
                        break;

                    case iStartTime:
                 
                        // The start tag goes to the dialog and comes back in onMxDialogTimeSet,
                        // which is how the shared callback knows which time to set.
                        MxTimePickerDialog startTimePickerDialog = new MxTimePickerDialog(mAdapter.mStartTime, this, TAG_DIALOG_TIMEPICKER_START);
                        startTimePickerDialog.Show(ft, TAG_DIALOG_TIMEPICKER_START);
                        break;

                    case iEndTime:
                   
                        MxTimePickerDialog endTimePickerDialog = new MxTimePickerDialog(mAdapter.mEndTime, this, TAG_DIALOG_TIMEPICKER_END);
                        endTimePickerDialog.Show(ft, TAG_DIALOG_TIMEPICKER_END);
                        break;

                    case iPBtype:
                        // If the type list is empty, nothing is shown here, and unlike device and
                        // camera no error message appears.
                        if (mDefaultType != null && mDefaultType.Count > 0)
                        {
                            new MxDialogModelFragment(mDefaultType, mAdapter.mPlaybackTypeTitle)
                            {
                                mIsDataProvided = true,
                                mSelectedIndex = mAdapter.mSelectedplaybackTypeIndex
                            }.Show(ft, TAG_DIALOG_TYPE);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void OnClick(View v)
        {
            try
            {
                // The btnPlaybackSearch case follows the same path as onSearchPlayback. The action
                // bar title case leaves the screen.
                switch (v.Id)
                {
                    case Resource.Id.btnPlaybackSearch:
                        showIndicatorPopupWithMessage("Loading...", false);
                        mAdapter.searchPlayBack();
                        break;
                    case Resource.Id.llActionTitlePlayback:
                        OnBackPressed();
                        break;

                }
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void onDialogSelectionChange(int index, string valueAtIndex, string dailogTag, object receiveObject = null)
        {
            try
            {
                // When the device changes, its index is written first, then the camera and type
                // lists are fetched again. This means any use of the selected index inside those
                // calls sees the new device. The camera index is reset to 0, for example from 3 to
                // 0, so it cannot point past a shorter camera list.
                if (dailogTag.Equals(TAG_DIALOG_DEVICE))
                {
                    mAdapter.mSelectedDeviceIndex = index;
                    mDefaultCamera = mAdapter.getListOfCameras();
                    mDefaultType = mAdapter.getRecordPlaybackType();
                    mAdapter.mSelectedCameraIndex = 0;
                }
                else if (dailogTag.Equals(TAG_DIALOG_CAMERA))
                {
                    mAdapter.mSelectedCameraIndex = index;
                }
                else if (dailogTag.Equals(TAG_DIALOG_TYPE))
                {
                    // The type index is not reset on a device change. If it ends up past the new
                    // list, GetView shows that row as empty.
                    mAdapter.mSelectedplaybackTypeIndex = index;
                }

                // The list is redrawn even when the tag matches none of the three, in which case
                // no value changes.
                mPBListAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Reloads the option lists and redraws the rows. The null check covers a call that arrives
        /// before prepareUI has created the list adapter.
        /// </summary>
        public void deviceListAvailable()
        {
            try
            {
                configurePBListData();
                if (mPBListAdapter != null)
                {
                    mPBListAdapter.NotifyDataSetChanged();
                }
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void searchPlaybackCallback(Boolean isSucess, String errMsg, MeldaLor.MxPlaybackInfoListHelperModel playbackinfoModel)
        {
            try
            {
                // The loading indicator is hidden first, so it goes away on both success and
                // failure.
                hideIndicatorPopup();               
                if (isSucess)
                {
                    // A null model on success throws here. The exception is caught and logged, and
                    // no navigation happens.
                    Console.WriteLine("data: " +  playbackinfoModel.mPlaybackInfoList.Count.ToString());
                    Intent activityPlayback = new Intent(this, typeof(MxPlayBackListNewActivity));
                    // The whole result model is serialized with Newtonsoft.Json, so the receiving
                    // activity must deserialize it into the same model type.
                    var serializedResultListString = Newtonsoft.Json.JsonConvert.SerializeObject(playbackinfoModel);
                    String[] dummy = { serializedResultListString };
                    activityPlayback.PutExtra(KEY_PB_LIST, dummy);
                    StartActivity(activityPlayback);
                }
                else
                {
                    showErrorMsg(errMsg);
                }
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void onMxDialogDateSet(int year, int monthOfYear, int dayOfMonth, DateTime dt)
        {
            try
            {
                // Only dt is stored. Redrawing makes row 0 reformat the new date as dd MMM yyyy.
                mAdapter.mPlaybackDate = dt;
                mPBListAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void onMxDialogTimeSet(DateTime dt, String tag)
        {
            try
            {
                // A tag that is neither time-picker tag changes nothing, but the list is still
                // redrawn.
                if (tag == TAG_DIALOG_TIMEPICKER_START)
                {
                    mAdapter.mStartTime = dt;
                }
                else if (tag == TAG_DIALOG_TIMEPICKER_END)
                {
                    mAdapter.mEndTime = dt;
                }
                mPBListAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }
    }

    /// <summary>
    /// Draws the form rows from the activity's live state on every GetView call, so any change to
    /// mAdapter or to the option lists must be followed by NotifyDataSetChanged to appear.
    /// </summary>
    class MxPlayBackListAdapter : BaseAdapter
    {
        private string[] mList;
        private MxPlayBackNewActivity mActivityContext;
        private View.IOnClickListener listner;

        public MxPlayBackListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public MxPlayBackListAdapter(MxBaseActivity context, string[] list, View.IOnClickListener listner)
        {
            try
            {
                WeakReference mWeakReferCActivity = new WeakReference(context);
                // The context must be an MxPlayBackNewActivity. Any other MxBaseActivity leaves
                // mActivityContext null, and GetView then fails in its catch block and returns the
                // unchanged convertView.
                mActivityContext = mWeakReferCActivity.Target as MxPlayBackNewActivity;
                mList = list;
                this.listner = listner;
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        ~MxPlayBackListAdapter()
        {
        }

        public override int Count
        {
            get
            {
                int c = 0;
                try
                {
                    // A null title array gives zero rows.
                    if (mList != null)
                        c = mList.Count();
                }
                catch (Exception ex)
                {
                    MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
                }
                return c;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            Java.Lang.Object rv = null;
            try
            {
                // The string converts implicitly to Java.Lang.Object. An out-of-range position
                // throws, which is caught, and null is returned.
                if (mList != null)
                    rv = mList[position];
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
            return rv;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                // A new row is inflated for every position other than 6. For position 6 the
                // incoming convertView is returned as it is.
                if (position != 6)
                {
                    convertView = mActivityContext.LayoutInflater.Inflate(Resource.Layout.ls_item_playback_section, null);
                    convertView.FindViewById<TextView>(Resource.Id.tvTitlePlayBack).Text = mList[position];

                    TextView tvValue = convertView.FindViewById<TextView>(Resource.Id.tvValue);
                    Button btnSearch = convertView.FindViewById<Button>(Resource.Id.btnPlaybackSearch);
                    // Each row starts with an empty value and its search button hidden, and the
                    // matching case below fills the value in.
                    tvValue.Text = "";
                    btnSearch.Visibility = ViewStates.Gone;

                    switch (position)
                    {
                        case 0:
                            DateTime dtDate = mActivityContext.mAdapter.mPlaybackDate;
                            // The date is shown in the dd_MMM_yyyy format of MxDateTimeUtil, and
                            // start and end times use HHmm.
                            tvValue.Text = MeldaLor.MxDateTimeUtil.getStringFromDateWithFormate(dtDate, MeldaLor.MxDateTimeUtil.Mx_DateTime_Formate_e.dd_MMM_yyyy);
                            break;

                        case 1:
                            // A selected entry is shown only when the list has more items than the
                            // index. For example, with 2 devices and index 2 the row shows empty.
                            if (mActivityContext.mDefaultDevice != null && mActivityContext.mDefaultDevice.Count > mActivityContext.mAdapter.mSelectedDeviceIndex)
                            {
                                tvValue.Text = mActivityContext.mDefaultDevice[mActivityContext.mAdapter.mSelectedDeviceIndex];
                            }
                            else
                            {
                                tvValue.Text = String.Empty;
                            }
                            break;

                        case 2:
                            if (mActivityContext.mDefaultCamera != null && mActivityContext.mDefaultCamera.Count > mActivityContext.mAdapter.mSelectedCameraIndex)
                            {
                                tvValue.Text = mActivityContext.mDefaultCamera[mActivityContext.mAdapter.mSelectedCameraIndex];
                            }
                            else
                            {
                                tvValue.Text = String.Empty;
                            }
                            break;

                        case 3:
                            DateTime dtStart = mActivityContext.mAdapter.mStartTime;
                            tvValue.Text = MeldaLor.MxDateTimeUtil.getStringFromDateWithFormate(dtStart, MeldaLor.MxDateTimeUtil.Mx_DateTime_Formate_e.HHmm);
                            break;

                        case 4:
                            DateTime dtEnd = mActivityContext.mAdapter.mEndTime;
                            tvValue.Text = MeldaLor.MxDateTimeUtil.getStringFromDateWithFormate(dtEnd, MeldaLor.MxDateTimeUtil.Mx_DateTime_Formate_e.HHmm);
                            break;

                        case 5:
                            if (mActivityContext.mDefaultType != null && mActivityContext.mDefaultType.Count > mActivityContext.mAdapter.mSelectedplaybackTypeIndex)
                            {
                                tvValue.Text = mActivityContext.mDefaultType[mActivityContext.mAdapter.mSelectedplaybackTypeIndex];
                            }
                            else
                            {
                                tvValue.Text = String.Empty;
                            }
                            break;

                    }
                }

                return convertView;
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
                return convertView;
            }
        }

        /// <summary>
        /// After the base dispose, the title array and activity references are dropped so the
        /// adapter no longer holds the activity.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);
                mList = null;
                mActivityContext = null;
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }
    }

    /// <summary>
    /// The grid scrolls horizontally only when the base manager allows it and the flag is true.
    /// With a vertical orientation the base returns false, so the result is false whatever the flag
    /// says.
    /// </summary>
    public class MxGridLayoutManager : AndroidX.RecyclerView.Widget.GridLayoutManager
    {
        Context mContext;
        Boolean isScrollHorizontally;

        public MxGridLayoutManager(Context context, int spanCount) : base(context, spanCount)
        {
            mContext = context;
            // Every constructor calls Initialize, so the flag starts as true until
            // setIsScrollHorizontally changes it.
            Initialize();
        }
        public MxGridLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            mContext = context;
            Initialize();
        }
        public MxGridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, spanCount, orientation, reverseLayout)
        {
            mContext = context;
            Initialize();
        }
        /// <summary>
        /// The JNI constructor sets the flag but leaves mContext unset.
        /// </summary>
        protected MxGridLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Initialize(); }
        public override bool CanScrollHorizontally()
        {
            return base.CanScrollHorizontally() && isScrollHorizontally;
        }

        private void Initialize()
        {
            try
            {
                isScrollHorizontally = true;
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// The new value applies the next time RecyclerView asks CanScrollHorizontally, for example
        /// on the next touch scroll.
        /// </summary>
        public void setIsScrollHorizontally(Boolean isScroll)
        {
            isScrollHorizontally = isScroll;
        }

        public Boolean getIsScrollHorizontally()
        {
            return isScrollHorizontally;
        }
    }
}
