/*
 * Shows a list of received event notifications and lets the user refresh, filter, clear, or open
 * an event in live view or playback. mAdapter owns the data (full and filtered event lists, filter
 * lists, playback model), and mLiveEventsListAdapter draws rows from mAdapter.filteredEventsList.
 * OnCreate builds mAdapter and loads it before prepareUI wires the custom action bar, list, empty
 * text and swipe refresh. User actions call into mAdapter, which answers through the listener
 * callbacks; after each data change the row adapter is notified and
 * showHideEmptyView/showHideDeleteBtn recompute visibility. On TV, DispatchKeyEvent turns D-pad
 * left/right on a row into clicks on that row's buttons.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Firebase.Messaging;
using Newtonsoft.Json;
using MeldaLor;
using static MeldaLor.IMxBaseAdapterListener;
using static MeldaLor.MxEventsDBModel;
using static MeldaLor.MxEventType;
using static MeldaLor.MxApplication;
using Xamarin.Essentials;
using static MeldaLor.MxEventNotificationListAdapter;

namespace DorriTor
{
    /// <summary>
    /// Declaring keyboard, orientation and screen-size changes as handled means the activity is not
    /// recreated on rotation, so mAdapter, the views and alertPopup keep their state.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, Theme = "@style/Theme.Transparent")]
    public class MxEventNotificationListActivity : MxBaseActivity, IMxEventNotificationListAdapterListener, View.IOnClickListener, MxReceiveEventsListAdapter.IMxReceiveEventsListAdapterListener,IMxReceiveEventFilterViewListener, IMxPopupControl
    {
        /// <summary>
        /// Data and logic for the screen; it reports results back through this activity's
        /// IMxEventNotificationListAdapterListener methods.
        /// </summary>
        private MxEventNotificationListAdapter mAdapter;
        private ActionBar mActionBar;
        private TextView tvActionTitle;
        private LinearLayout llActionTitle;
        private ImageView ivFilter;
        private ImageView ivDelete;
        private ImageView ivRefresh;
        private TextView tvEmptyView;
        private ListView mLiveEventsList;
        /// <summary>
        /// Holds the same list object as mAdapter.filteredEventsList from prepareUI on; later
        /// refreshes only call NotifyDataSetChanged, so changes show only if mAdapter updates that
        /// object in place.
        /// </summary>
        private MxReceiveEventsListAdapter mLiveEventsListAdapter;
        private SwipeRefreshLayout mRefreshLayout;
        /// <summary>
        /// Clear-all confirmation, created on the first delete click and reused while non-null; set
        /// back to null whenever it is detached from its parent.
        /// </summary>
        private MxPopupControlView alertPopup = null;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Order matters: prepareUI reads mAdapter.mTitle, receiveEventsList and
            // filteredEventsList, so the adapter must be created and loaded first. An exception
            // here is logged and leaves the rest of the UI unbuilt.
            try
            {
                mAdapter = new MxEventNotificationListAdapter(this, SightApplication.mApplicationNew);
                mAdapter.updateCurrentAdapter();
                prepareUI();
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
        }

        ~MxEventNotificationListActivity()
        {
        }

        /// <summary>
        /// The base back handling runs first; afterwards a visible confirmation popup is detached
        /// and dropped. A hidden popup keeps its reference and is reused. Also reached from the
        /// title tap and a successful live-view start.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            try
            {
                if (alertPopup != null)
                {
                    if (alertPopup.Visibility == ViewStates.Visible)
                    {
                        ViewGroup parentPopup = (ViewGroup)alertPopup.Parent;
                        if (parentPopup != null)
                        {
                            parentPopup.RemoveView(alertPopup);
                        }
                        alertPopup = null;
                    }
                }
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
        }



        public override bool DispatchKeyEvent(KeyEvent e)
        {
            try
            {
                // Only on TV and only on key-down. The type check is exact equality, so a ListView
                // subclass would not match. A null CurrentFocus or SelectedView throws, which is
                // caught and logged.
                if (mIsRunningOnTV && e.Action == KeyEventActions.Down)
                {
                    View v = CurrentFocus;
                    if (v.GetType() == typeof(ListView))
                    {
                        if (v.Id == Resource.Id.lvLiveEvents)
                        {
                            ListView listView = (ListView)v;
                            // Both buttons are looked up whatever the key; left fires live view
                            // and right fires playback, each only when that row shows the button.
                            View buttonPressed = listView.SelectedView.FindViewById(Resource.Id.btnLiveView);
                            if (e.KeyCode == Keycode.DpadLeft)
                            {
                                if (buttonPressed.Visibility == ViewStates.Visible)
                                {
                                    buttonPressed.PerformClick();
                                }
                            }   
                            View buttonPressed1 = listView.SelectedView.FindViewById(Resource.Id.btnPlayback);
                            if (e.KeyCode == Keycode.DpadRight)
                            {
                                if (buttonPressed1.Visibility == ViewStates.Visible)
                                {
                                    buttonPressed1.PerformClick();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
            // The key is always passed on afterwards, so the list still gets its normal D-pad
            // handling.
            return base.DispatchKeyEvent(e);
        }


        private void prepareUI()
        {
            try
            {
                SetContentView(Resource.Layout.ll_event_notification_list);
                mActionBar = ActionBar;
                // Only the custom view is shown in the action bar; the default home, up and title
                // elements are turned off.
                mActionBar.DisplayOptions = ActionBarDisplayOptions.ShowCustom;
                mActionBar.SetDisplayHomeAsUpEnabled(false);
                mActionBar.SetDisplayShowHomeEnabled(false);
                mActionBar.SetDisplayShowTitleEnabled(false);
                View customActionBarView = ((LayoutInflater)GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.mx_customactionbar, null);
                tvActionTitle = customActionBarView.FindViewById<TextView>(Resource.Id.mxactionBarTitle);
                llActionTitle = customActionBarView.FindViewById<LinearLayout>(Resource.Id.mxactionBar);
                tvActionTitle.Text = mAdapter.mTitle;
                // Tapping the title area goes back through OnClick.
                llActionTitle.SetOnClickListener(this);

                ivFilter = customActionBarView.FindViewById<ImageView>(Resource.Id.ivFilter);
                ivFilter.SetOnClickListener(this);

                ivDelete = customActionBarView.FindViewById<ImageView>(Resource.Id.ivDelete);
                ivDelete.SetOnClickListener(this);
                // Sets delete and filter visibility from the unfiltered list before the custom
                // view is attached.
                showHideDeleteBtn();
                // The refresh icon exists only on TV; elsewhere ivRefresh stays null, and
                // showHideEmptyView touches it only under the same TV check.
                if (mIsRunningOnTV)
                {
                    ivRefresh = customActionBarView.FindViewById<ImageView>(Resource.Id.ivRefresh);
                    ivRefresh.Visibility = ViewStates.Visible;
                    ivRefresh.SetOnClickListener(this);
                }

                if (mAdapter.receiveEventsList != null && mAdapter.receiveEventsList.Count > 0)
                {
                    ivDelete.Visibility = ViewStates.Visible;
                }
                else
                {
                    ivDelete.Visibility = ViewStates.Gone;
                }

                mActionBar.CustomView = customActionBarView;


                mLiveEventsList = FindViewById<ListView>(Resource.Id.lvLiveEvents);
                // The activity is both the row adapter's context and the receiver of its live-view
                // and playback clicks.
                mLiveEventsListAdapter = new MxReceiveEventsListAdapter(this, this);
                mLiveEventsListAdapter.setEventsList(mAdapter.filteredEventsList);
                mLiveEventsList.Adapter = mLiveEventsListAdapter;

                tvEmptyView = FindViewById<TextView>(Resource.Id.tvEmpty);
                // Hidden first; showHideEmptyView then decides from the filtered list.
                tvEmptyView.Visibility = ViewStates.Gone;
                tvEmptyView.Text = "You have no notification yet";
                showHideEmptyView();

                mRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
                // Pull-to-refresh clears the spinner at once, then reloads and refreshes the list
                // and icons in the same order as the TV refresh button.
                mRefreshLayout.Refresh += (sender, e) =>
                {
                    mRefreshLayout.Refreshing = false;
                    mAdapter.getLiveEventsList();
                    mLiveEventsListAdapter.NotifyDataSetChanged();
                    showHideEmptyView();
                    showHideDeleteBtn();
                };
                // Up from the list reaches the filter icon. Left and right keep focus on the list
                // itself, so DispatchKeyEvent can turn them into row button clicks.
                mLiveEventsList.NextFocusUpId = ivFilter.Id;
                mLiveEventsList.NextFocusLeftId = mLiveEventsList.NextFocusRightId = mLiveEventsList.Id;
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
        }


        /// <summary>
        /// Uses the filtered list, so the empty text also appears when the filter hides every
        /// event. On TV focus moves to the list when it has rows, otherwise to the refresh button.
        /// </summary>
        private void showHideEmptyView()
        {
            try
            {
                if ((mAdapter.filteredEventsList != null) && (mAdapter.filteredEventsList.Count > 0))
                {
                    tvEmptyView.Visibility = ViewStates.Gone;
                    if (mIsRunningOnTV)
                    {
                        mLiveEventsList.RequestFocus();
                    }
                }
                else
                {
                    tvEmptyView.Visibility = ViewStates.Visible;
                    if (mIsRunningOnTV)
                    {
                        ivRefresh.RequestFocus();
                    }
                }
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
        }

        /// <summary>
        /// Uses the unfiltered list, so delete and filter stay visible when a filter matches
        /// nothing, and the user can still change the filter.
        /// </summary>
        private void showHideDeleteBtn()
        {
            try
            {
                if (mAdapter.receiveEventsList != null && mAdapter.receiveEventsList.Count > 0)
                {
                    ivDelete.Visibility = ViewStates.Visible;
                    ivFilter.Visibility = ViewStates.Visible;
                }
                else
                {
                    ivDelete.Visibility = ViewStates.Gone;
                    ivFilter.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
        }


        // Onclick
        #region
        public void OnClick(View v)
        {
            try
            {
                switch (v.Id)
                {
                    // The title tap behaves like the back key.
                    case Resource.Id.mxactionBar:
                        OnBackPressed();
                        break;
                    case Resource.Id.ivRefresh:
                        // Any open confirmation is hidden before reloading so it does not sit over
                        // the refreshed list.
                        if (alertPopup != null)
                        {
                            alertPopup.hidePopUpControl();
                        }
                        mAdapter.getLiveEventsList();
                        mLiveEventsListAdapter.NotifyDataSetChanged();
                        showHideEmptyView();
                        showHideDeleteBtn();
                        mLiveEventsList.RequestFocus();
                        break;
                    case Resource.Id.ivFilter:
                        if (alertPopup != null)
                        {
                            alertPopup.hidePopUpControl();
                        }
                        // The dialog edits copies of the selection; the result comes back through
                        // onReceiveEventFilterSelectionChange with the same "Filter" tag, which
                        // that method checks.
                        var receiveEventFilterView = new MxReceiveEventFilterDialogFragment("Filter", mAdapter.mDeviceFilterList, mAdapter.mEventFilterList);
                        receiveEventFilterView.Show(SupportFragmentManager, "Filter");
                        break;
                    case Resource.Id.ivDelete:
                        var clearAllMessage = string.Format("Are you sure want to clear all events?");
                        // Created once and reused on later delete clicks; the answer arrives in
                        // mxAlertButtonPressedWithIndex.
                        if (alertPopup == null)
                            alertPopup = MxPopupControlView.sharedPopUp.initAlertWithMessage(clearAllMessage, this, "Yes", "No");
                        alertPopup.showPopControl("", 3500);
                        // Focus starts on Yes so a TV remote can answer straight away.
                        alertPopup.FindViewById<Button>(Resource.Id.BtnOk).RequestFocus();
                        // The popup hides once focus leaves both Yes and No, for example when the
                        // D-pad moves off the dialog. Each handler checks the other button, so
                        // moving between them keeps it open.
                        alertPopup.FindViewById<Button>(Resource.Id.BtnOk).FocusChange += (sender, e) => {
                            if (alertPopup != null)
                            {
                                if (!e.HasFocus && !alertPopup.FindViewById<Button>(Resource.Id.BtnCancel).HasFocus)
                                {
                                    alertPopup.hidePopUpControl();
                                }
                            }
                        };
                        alertPopup.FindViewById<Button>(Resource.Id.BtnCancel).FocusChange += (sender, e) => {
                            if (alertPopup != null)
                            {
                                if (!e.HasFocus && !alertPopup.FindViewById<Button>(Resource.Id.BtnOk).HasFocus)
                                {
                                    alertPopup.hidePopUpControl();
                                }
                            }
                        };
                        break;
                }
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
        }
        #endregion OnClick

        // IMxEventNotificationListAdapterListener
        public void searchPlaybackResult(bool isSuccess, string errorMsg, string playStartTime)
        {
            // Result of mAdapter.searchPlayback started by onPlaybackActionClick.
            try
            {
                // Removes the "Loading..." indicator shown in onPlaybackActionClick, on success
                // and on failure.
                hideIndicatorPopup();
                if (isSuccess)
                {
                    var intent = new Intent(this, typeof(MxPlayBackMainNewActivity));
                    // The playback model found by the search is passed as JSON inside a
                    // one-element string array under KEY_PB_MODEL, with the start time as a
                    // separate extra.
                    string serialisedMap = JsonConvert.SerializeObject(mAdapter.playback);
                    String[] storageMap = { serialisedMap };
                    intent.PutExtra(MxPlayBackListNewActivity.KEY_PB_MODEL, storageMap);
                    intent.PutExtra("KeyPBStartTime", playStartTime);
                    StartActivity(intent);
                }
                else
                {
                    showErrorMsg(errorMsg);
                }
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
        }

        public void startLiveViewResult(bool isSuccess, string errorMsg)
        {
            try
            {
                // On success this screen is left through OnBackPressed; on failure it stays open
                // and shows the error.
                if (isSuccess)
                {
                    OnBackPressed();
                }
                else
                {
                    showErrorMsg(errorMsg);
                }
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
        }

        public void onNotificationEventReceived()
        {
            // Called after mAdapter has taken in a new event; only the row list and icon/empty
            // visibility are refreshed here.
            try
            {
                mLiveEventsListAdapter.NotifyDataSetChanged();
                showHideEmptyView();
                showHideDeleteBtn();
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
        }

        // IMxReceiveEventsListAdapterListener
        public void onLiveViewClick(int position)
        {
            // position is the row's index in the filtered list the rows are drawn from; mAdapter
            // resolves it.
            try
            {
                mAdapter.startLiveView(position);
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
        }


        public void onPlaybackActionClick(int position)
        {
            try
            {
                // Shown before the search starts and cleared in searchPlaybackResult.
                showIndicatorPopupWithMessage("Loading...", false);
                mAdapter.searchPlayback(position);
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
        }

        public void onReceiveEventFilterSelectionChange(List<int> deviceSelectedList, List<int> eventSelectedList, string dailogTag)
        {
            try
            {
                // The lists hold indices into mAdapter's filter lists. For example, with three
                // devices and deviceSelectedList {0, 2}, devices 0 and 2 become selected and
                // device 1 is cleared.
                if (dailogTag == "Filter")
                {
                    for (int i = 0; i < mAdapter.mDeviceFilterList.Count; i++)
                    {
                        mAdapter.mDeviceFilterList[i].isSelected = deviceSelectedList.Contains(i);
                    }
                    for (int i = 0; i < mAdapter.mEventFilterList.Count; i++)
                    {
                        mAdapter.mEventFilterList[i].isSelected = eventSelectedList.Contains(i);
                    }
                    // Rebuilds the filtered list from the new selection. The delete and filter
                    // icons are not recomputed because the unfiltered list is unchanged.
                    mAdapter.filterLiveEventList();
                    mLiveEventsListAdapter.NotifyDataSetChanged();
                    showHideEmptyView();
                }
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
        }

        public void mxAlertButtonPressedWithIndex(int index)
        {
            try
            {
                // Index 0 confirms clearing; any other index does nothing here.
                if (index == 0)
                {
                    if (alertPopup != null)
                    {
                        // Detached and nulled before clearing, so the next delete click builds a
                        // fresh popup.
                        ViewGroup parentPopup = (ViewGroup)alertPopup.Parent;
                        if (parentPopup != null)
                        {
                            parentPopup.RemoveView(alertPopup);
                        }
                        alertPopup = null;
                    }
                    mAdapter.clearAllEvent();
                    mLiveEventsListAdapter.NotifyDataSetChanged();
                    showHideEmptyView();
                    showHideDeleteBtn();
                    showToastMsg("All events have been deleted successfully.", 3500);

                }
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
        }
    }
}
