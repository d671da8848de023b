/*
 * Drives a screen where the user picks a date, a start and end time, a device and event types,
 * then searches an event log. The activity keeps no search state of its own. Every choice is
 * written into the adapter: its request model, selected device index and event type list. Picker
 * dialogs report back through listener callbacks that update both the adapter and the matching
 * label. Search adjusts a midnight end time, validates, shows a loading popup and asks the adapter
 * for events. searchEventResult then opens the results list or shows the error, and error banners
 * hide again after a 3.5-second timer.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Tabs;
using Newtonsoft.Json;
using MeldaLor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Timers;
using static MeldaLor.MxDateTimeUtil;

namespace DorriTor
{
    /// <summary>
    /// The listed configuration changes are handled by the activity itself instead of restarting
    /// it, so rotation keeps the fields, the adapter and any open picker dialogs.
    /// </summary>
    [Activity(Theme = "@style/Theme.Transparent", ParentActivity = typeof(MxHomeActivity), ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class MxEventLogSearchActivity : MxBaseActivity, View.IOnClickListener, MxDatePickerDialog.IMxOnDateSetListner, MxTimePickerDialog.IMxOnTimeSetListner, IMxDeviceModelFragment, IMxEventLogSearchAdapterListener, IMxFilterViewListener
    {
        /// <summary>
        /// Holds all search state (request model, device lists, event types, selected device
        /// index); created in OnCreate before prepareUI reads from it.
        /// </summary>
        MxEventLogSearchAdapter mAdapter;
        List<MxDeviceDBModel> mDeviceList;
        ActionBar mActionBar;
        TextView tvActionTitle;
        LinearLayout llActionTitle;
        LinearLayout mDateView;
        LinearLayout mStartTimeView;
        LinearLayout mEndTimeView;
        LinearLayout mDeviceView;
        LinearLayout mEventTypeView;
        LinearLayout mErrorView;

        TextView mTvDate;
        TextView mTvStartTime;
        TextView mTvEndTime;
        TextView mTvDevice;
        TextView mTvEventType;
        TextView mTvError;
        Button mSearchBtn;
        /// <summary>
        /// Hides the error banner after a delay; showError replaces it on every call.
        /// </summary>
        System.Timers.Timer mTimer;

        /// <summary>
        /// Fragment manager used to show every picker dialog; assigned in OnCreate.
        /// </summary>
        AndroidX.Fragment.App.FragmentManager fm;
        /// <summary>
        /// The two time-picker tags are also passed into the dialog, so onMxDialogTimeSet can tell
        /// the start time from the end time.
        /// </summary>
        const string TAG_DIALOG_DATEPICKER = "DATE PICKER";
        const string TAG_DIALOG_TIMEPICKER_START = "TIME PICKER START";
        const string TAG_DIALOG_TIMEPICKER_END = "TIME PICKER END";
        const string TAG_DIALOG_DEVICE = "DEVICE";

        /// <summary>
        /// Constructor used by the Xamarin runtime when it wraps an existing Java instance.
        /// </summary>
        public MxEventLogSearchActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MxEventLogSearchActivity()
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // The adapter receives this activity as its listener and must exist before
                // prepareUI, which reads its title and request model; an exception here is only
                // logged.
                mAdapter = new MxEventLogSearchAdapter(this, SightApplication.mApplicationNew);
                fm = SupportFragmentManager;
                prepareUI();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        protected override void OnStart()
        {
            try
            {
                base.OnStart();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                // A global flag asking for live view makes this screen leave straight away through
                // the back handling.
                if (MxApplication.wantToStartLiveView)
                {
                    OnBackPressed();
                }
                else
                {
                    // Device and event lists are rebuilt on every resume, so changes made on other
                    // screens show up here.
                    mAdapter.prepareDeviceNameAndEventList();
                    if (!string.IsNullOrEmpty(MxApplication.msgToShowInPreviousPage))
                    {
                        // A message left by another screen is shown once and then cleared, so it
                        // doesn't reappear on the next resume.
                        showError(MxApplication.msgToShowInPreviousPage);
                        MxApplication.msgToShowInPreviousPage = string.Empty;
                    }
                }

            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        public override void OnBackPressed()
        {
            try
            {
                // Home is started before the default back handling finishes this screen, so a user
                // who came in from a notification lands on the home screen.
                if (Intent.HasExtra("fromNotif") && Intent.GetBooleanExtra("fromNotif", false))
                {
                    StartActivity(typeof(MxHomeActivity));
                }
                base.OnBackPressed();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        private void prepareUI()
        {
            try
            {
                SetContentView(Resource.Layout.mx_activity_event_search);
                mActionBar = ActionBar;
                // Only the custom view is displayed; the inflated toolbar supplies its own title
                // and a back row, and the back row goes through OnClick.
                mActionBar.DisplayOptions = ActionBarDisplayOptions.ShowCustom;
                mActionBar.SetDisplayHomeAsUpEnabled(false);
                mActionBar.SetDisplayShowHomeEnabled(false);
                mActionBar.SetDisplayShowTitleEnabled(false);
                View customView = ((LayoutInflater)GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.item_mx_activities_back_toolbar, null);
                tvActionTitle = (TextView)customView.FindViewById(Resource.Id.tvTitle);
                llActionTitle = (LinearLayout)customView.FindViewById(Resource.Id.llBack);
                tvActionTitle.Text = mAdapter.mTitle;
                llActionTitle.SetOnClickListener(this);
                mActionBar.CustomView = customView;

                mDateView = FindViewById<LinearLayout>(Resource.Id.llDate);
                mStartTimeView = FindViewById<LinearLayout>(Resource.Id.llStartTime);
                mEndTimeView = FindViewById<LinearLayout>(Resource.Id.llEndTime);
                mDeviceView = FindViewById<LinearLayout>(Resource.Id.llDevice);
                mEventTypeView = FindViewById<LinearLayout>(Resource.Id.llEvents);

                mTvDate = FindViewById<TextView>(Resource.Id.tvSelectdDate);
                mTvStartTime = FindViewById<TextView>(Resource.Id.tvSelectdStart);
                mTvEndTime = FindViewById<TextView>(Resource.Id.tvSelectedEnd);
                mTvDevice = FindViewById<TextView>(Resource.Id.tvSelectedDevice);
                mTvEventType = FindViewById<TextView>(Resource.Id.tvSelectdEvent);
                mSearchBtn = FindViewById<Button>(Resource.Id.btnSearch);
                mErrorView = FindViewById<LinearLayout>(Resource.Id.llError);
                mTvError = FindViewById<TextView>(Resource.Id.tvError);
                mDateView.SetOnClickListener(this);
                mStartTimeView.SetOnClickListener(this);
                mEndTimeView.SetOnClickListener(this);
                mDeviceView.SetOnClickListener(this);
                mEventTypeView.SetOnClickListener(this);
                mSearchBtn.SetOnClickListener(this);

                // Labels are filled from the adapter's initial request values so the form opens
                // with its defaults shown.
                if (mAdapter != null)
                {
                    mTvDate.Text = MxDateTimeUtil.getStringFromDateWithFormate(mAdapter.mSearchEventsRequestModel.mDate, Mx_DateTime_Formate_e.dd_MMM_yyyy);

                    mTvStartTime.Text = MxDateTimeUtil.getStringFromDateWithFormate(mAdapter.mSearchEventsRequestModel.mStartTime, MxDateTimeUtil.Mx_DateTime_Formate_e.HHmm);

                    mTvEndTime.Text = MxDateTimeUtil.getStringFromDateWithFormate(mAdapter.mSearchEventsRequestModel.mEndTime, MxDateTimeUtil.Mx_DateTime_Formate_e.HHmm);

                    // The event label joins the titles of all selected event types, e.g. selected
                    // items A and C give "A, C"; none selected gives an empty label.
                    mTvEventType.Text = string.Join(", ", mAdapter.mEventTypeList.Where(i => i.isSelected).Select(evt => evt.mTitle));

                    // The count check keeps ElementAt from running past the end when the selected
                    // index is beyond the list; the label shows the Key of the entry at that
                    // index.
                    if (mAdapter.mDeviceNameList != null && mAdapter.mDeviceNameList.Count > mAdapter.mSelectedDeviceIndex)
                    {
                        mTvDevice.Text = mAdapter.mDeviceNameList.ElementAt(mAdapter.mSelectedDeviceIndex).Key;
                    }
                    else
                    {
                        mTvDevice.Text = string.Empty;
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so only one message is shown: devices
        /// present, then start not after end, then at least one event type.
        /// </summary>
        private bool validateData()
        {
            bool isValid = true;
            try
            {
                if ((mAdapter.mDeviceNameList == null) || (mAdapter.mDeviceNameList.Count == 0))
                {
                    isValid = false;
                    showErrorMsg(MxConstants.DEVICE_NOT_CONFIGURED);
                }
                else if (mAdapter.mSearchEventsRequestModel.mStartTime.CompareTo(mAdapter.mSearchEventsRequestModel.mEndTime) > 0)
                {
                    isValid = false;
                    showErrorMsg("Start time must be less than end time.");
                }
                else if (mAdapter.mEventTypeList.Find(evt => evt.isSelected) == null) // validating for atleast one event selection
                {
                    isValid = false;
                    showErrorMsg("Event Type: Mandatory"); 
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {e.Message}");
            }
            return isValid;
        }

        /// <summary>
        /// Runs on the UI thread, so it can be called from any thread.
        /// </summary>
        private void showError(string errorMsg)
        {
            MxUtils.runOnMainUIThread(() =>
            {
                try
                {
                    mErrorView.Visibility = ViewStates.Visible;
                    mTvError.Text = errorMsg;
                    // Any running timer is stopped before a new one starts, so an older timer
                    // can't hide a newer message early; each message gets the full 3500 ms.
                    disposeTimer();

                    mTimer = new System.Timers.Timer(3500);
                    mTimer.Elapsed += timerElapsed;
                    mTimer.Start();
                }
                catch (Exception e)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {e.Message}");
                }
            });
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the view changes are
        /// posted back to the UI thread.
        /// </summary>
        private void timerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                MxUtils.runOnMainUIThread(() =>
                {
                    mErrorView.Visibility = ViewStates.Gone;
                    mTvError.Text = string.Empty;
                    disposeTimer();
                });
            }
            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {exception.Message}");
            }
        }

        /// <summary>
        /// Only a timer that is still enabled is torn down, and the handler is detached first so no
        /// further Elapsed reaches this activity; the field itself keeps its reference.
        /// </summary>
        private void disposeTimer()
        {
            try
            {
                if (mTimer != null && mTimer.Enabled)
                {
                    mTimer.Elapsed -= timerElapsed;
                    mTimer.Stop();
                    mTimer.Close();
                    mTimer.Dispose();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Dispatches every click registered in prepareUI by view id; ids not listed are ignored.
        /// </summary>
        public void OnClick(View v)
        {
            try
            {
                switch (v.Id)
                {
                    case Resource.Id.llBack:
                        OnBackPressed();
                        break;

                    case Resource.Id.llDate:        //select searching event date
                        // Opens with the current search date; the chosen value returns through
                        // onMxDialogDateSet.
                        new MxDatePickerDialog(mAdapter.mSearchEventsRequestModel.mDate, this).Show(fm, TAG_DIALOG_DATEPICKER);
                        break;

                    case Resource.Id.llStartTime:   //select event start time
                        // The tag goes both to the dialog and to the fragment manager; the dialog
                        // hands it back with the chosen time.
                        new MxTimePickerDialog(mAdapter.mSearchEventsRequestModel.mStartTime, this, TAG_DIALOG_TIMEPICKER_START).Show(fm, TAG_DIALOG_TIMEPICKER_START);
                        break;

                    case Resource.Id.llEndTime: //select event end time
                        new MxTimePickerDialog(mAdapter.mSearchEventsRequestModel.mEndTime, this, TAG_DIALOG_TIMEPICKER_END).Show(fm, TAG_DIALOG_TIMEPICKER_END);
                        break;

                    case Resource.Id.llDevice: //select devices
                        // The device dialog opens only when devices exist; the result returns
                        // through onDeviceSelectionChange.
                        if (mAdapter.mDeviceNameList != null && mAdapter.mDeviceNameList.Count > 0)
                        {
                            var deviceFragment = new MxDeviceModelFragment(mAdapter.mDeviceNameList, "Device List")
                            {
                                mSelectedIndex = mAdapter.mSelectedDeviceIndex,
                            };
                            deviceFragment.Show(fm, TAG_DIALOG_DEVICE);
                        }
                        else
                        {
                            showErrorMsg(MxConstants.DEVICE_NOT_CONFIGURED);
                        }
                        break;

                    case Resource.Id.llEvents: //select event types
                        // The event dialog is given the selected device's product variant, read
                        // from mDeviceList at the selected device index; the result returns
                        // through onFilterSelectionChange with tag "EventType".
                        if (mAdapter.mEventTypeList != null && mAdapter.mEventTypeList.Count > 0) {
                            var eventList = new MxFilterDialogFragment("Event Type", mAdapter.mEventTypeList)
                            {
                                mSelectedIndex = mAdapter.mSelectedDeviceIndex,
                                mProductVariant = mAdapter.mDeviceList[mAdapter.mSelectedDeviceIndex].mProductVeriant
                            };
                            eventList.Show(fm, "EventType");
                        }
                        break;

                    case Resource.Id.btnSearch: //button for event search
                        // An end time of 00:00 is treated as midnight after the start day. For
                        // example, start day D 22:00 and end D 00:00: the end date D is before
                        // D+1, so the end becomes D+1 00:00 and validation passes. An end already
                        // at D+1 00:00 is left unchanged.
                        if (mAdapter.mSearchEventsRequestModel.mEndTime.Hour == 0 && mAdapter.mSearchEventsRequestModel.mEndTime.Minute == 0)
                        {
                            if (mAdapter.mSearchEventsRequestModel.mEndTime.Date.CompareTo(mAdapter.mSearchEventsRequestModel.mStartTime.AddDays(1).Date) < 0)
                                mAdapter.mSearchEventsRequestModel.mEndTime = mAdapter.mSearchEventsRequestModel.mEndTime.AddDays(1);
                        }

                        // Validation runs after the midnight adjustment so the start/end
                        // comparison sees the adjusted end.
                        if (validateData())
                        {
                            // The loading popup stays up until searchEventResult hides it.
                            showIndicatorPopupWithMessage("Loading...", true);
                            mAdapter.getEventsList();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Only dt is used; the separate year, month and day arguments are ignored.
        /// </summary>
        public void onMxDialogDateSet(int year, int monthOfYear, int dayOfMonth, DateTime dt)
        {
            try
            {
                mAdapter.mSearchEventsRequestModel.mDate = dt;
                mTvDate.Text = MxDateTimeUtil.getStringFromDateWithFormate(dt, MxDateTimeUtil.Mx_DateTime_Formate_e.dd_MMM_yyyy);
                // The adapter is notified after every date or time change, in this method and in
                // onMxDialogTimeSet.
                mAdapter.setSelectedDateInTimeFileds();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        public void onMxDialogTimeSet(DateTime dt, string tag)
        {
            try
            {
                // The tag picks which field and label change; any other tag changes neither, but
                // the adapter is still notified below.
                if (tag == TAG_DIALOG_TIMEPICKER_START)
                {
                    mAdapter.mSearchEventsRequestModel.mStartTime = dt;
                    mTvStartTime.Text = MxDateTimeUtil.getStringFromDateWithFormate(dt, MxDateTimeUtil.Mx_DateTime_Formate_e.HHmm);
                }
                else if (tag == TAG_DIALOG_TIMEPICKER_END)
                {
                    mAdapter.mSearchEventsRequestModel.mEndTime = dt;
                    mTvEndTime.Text = MxDateTimeUtil.getStringFromDateWithFormate(dt, MxDateTimeUtil.Mx_DateTime_Formate_e.HHmm);
                }

                mAdapter.setSelectedDateInTimeFileds();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Called by the device dialog with the chosen index.
        /// </summary>
        public void onDeviceSelectionChange(int index, string valueAtIndex)
        {
            try
            {
                mAdapter.mSelectedDeviceIndex = index;
                // Event types are rebuilt for the newly selected device, which resets their
                // selection before the label is refreshed.
                mAdapter.prepareEventTypeList();

                mTvEventType.Text = string.Join(", ", mAdapter.mEventTypeList.Where(i => i.isSelected).Select(evt => evt.mTitle));

                if (mAdapter.mDeviceNameList != null && mAdapter.mDeviceNameList.Count > mAdapter.mSelectedDeviceIndex)
                {
                    mTvDevice.Text = mAdapter.mDeviceNameList.ElementAt(mAdapter.mSelectedDeviceIndex).Key;
                }
                else
                {
                    mTvDevice.Text = string.Empty;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        public void onFilterSelectionChange(List<int> selectedList, string dailogTag)
        {
            try
            {
                // Only the "EventType" dialog is handled; other tags are ignored.
                if (dailogTag == "EventType")
                {
                    if (!selectedList.Any()) {
                        // An empty selection makes the adapter rebuild its event type list instead
                        // of leaving nothing selected.
                        mAdapter.prepareEventTypeList();
                    }
                    else
                    {
                        // Each item's flag is set from whether its index was returned, so anything
                        // not returned is deselected.
                        for (int i = 0; i < mAdapter.mEventTypeList.Count; i++)
                        {
                            mAdapter.mEventTypeList[i].isSelected = selectedList.Contains(i);
                        }
                    }
                    // Index 0 in the selection makes the label "ALL"; otherwise selected titles
                    // are joined, e.g. indexes 1 and 3 give their two titles separated by a comma.
                    var getStr = selectedList.Contains(0) ? "ALL" : string.Join(", ", mAdapter.mEventTypeList.Where(i => i.isSelected).Select(evt => evt.mTitle));
                    mTvEventType.Text = getStr;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Receives the search outcome from the adapter and always hides the loading popup first.
        /// </summary>
        public void searchEventResult(bool isSuccess, string errorMsg)
        {
            try
            {
                hideIndicatorPopup();
                if (isSuccess)
                {
                    Intent intent = new Intent(this, typeof(MxEventLogListActivity));
                    // The selected device and the full request are serialised to JSON so the list
                    // screen can rebuild them.
                    string deviceName = JsonConvert.SerializeObject(mAdapter.mDeviceList[mAdapter.mSelectedDeviceIndex]);
                    string requestModel = JsonConvert.SerializeObject(mAdapter.mSearchEventsRequestModel);
                    string[] array = new string[] { deviceName, requestModel, errorMsg };
                    // The "fromSearch" extra carries three strings in a fixed order: device JSON,
                    // request JSON, then errorMsg. The message is passed even on success, so the
                    // receiving screen must read them in that order.
                    intent.PutExtra("fromSearch", array);
                    StartActivity(intent);
                }
                else
                {
                    showErrorMsg(errorMsg);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {e.Message}");
            }
        }
    }
}
