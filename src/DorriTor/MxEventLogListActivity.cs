/*
 * Shows a list of event-log entries, filled either from a push notification or from results handed
 * over by a search screen, and lets the user filter them, open playback or start live view. An
 * MxEventLogListAdapter created with this activity does the fetching and filtering and reports
 * back through the IMxEventLogListAdapterListener callbacks. An MxEventsListAdapter draws the rows
 * and reports icon clicks through IMxEventsListAdapterListener. OnCreate must build that adapter
 * before prepareUI, because the title comes from it, and prepareUI must run before the intent is
 * parsed. Every method logs and swallows its own exceptions.
 */
using System;
using System.Reflection;
using MeldaLor;
using Android.App;
using System.Collections.Generic;
using Android.OS;
using AndroidX.SwipeRefreshLayout.Widget;
using Android.Content;
using Android.Views;
using Newtonsoft.Json;
using Android.Widget;

namespace DorriTor
{
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize,
          LaunchMode = Android.Content.PM.LaunchMode.SingleTop,
          Exported = false)]
    [IntentFilter(new[] { "notification_search" }, Categories = new[] { "android.intent.category.DEFAULT" })]
    public class MxEventLogListActivity : MxBaseActivity, IMxEventLogListAdapterListener, View.IOnClickListener ,MxEventsListAdapter.IMxEventsListAdapterListener, IMxFilterViewListener
    {
        //Variables
        private MxEventLogListAdapter mAdapter;
        private ActionBar mActionBar;
        private TextView tvActionTitle;
        private LinearLayout llActionTitle;
        private ImageView ivFilter;
        private ListView mNotificationsList;
        private MxEventsListAdapter mNotificationsListAdapter;
        private SwipeRefreshLayout mRefreshLayout;
        // Set when the activity was opened from a notification, so that going back starts the
        // search screen instead of only closing this one.
        private bool fromNotificationClick;
        // Error text passed in as the third element of the "fromSearch" array, shown after the
        // search results are bound.
        private string errorMsg;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try { 
            // The adapter gets this activity so its results come back through the listener methods
            // below.
            mAdapter = new MxEventLogListAdapter(this, SightApplication.mApplicationNew);
            mAdapter.updateCurrentAdapter();
            // prepareUI needs mAdapter for the title, and parseIntentAndShowEventLog needs
            // ivFilter and mNotificationsListAdapter from prepareUI, so these three steps must
            // stay in this order.
            prepareUI();
            parseIntentAndShowEventLog(Intent);

            } catch (Exception e)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
			}
        }

        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                mAdapter.updateCurrentAdapter();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        // With SingleTop launch mode, a new launch while this activity is on top arrives here
        // instead of creating a new instance.
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            try
            {
                mAdapter.updateCurrentAdapter();
                // The notification branch of parseIntentAndShowEventLog reads its extras from the
                // Intent property, so the property is replaced before parsing.
                Intent = intent;
                parseIntentAndShowEventLog(intent);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public override void OnBackPressed()
        {
            try
            {
                // Coming from a notification, the search screen is started with "fromNotif" before
                // this activity finishes.
                if (fromNotificationClick)
                {
                    Intent mIntent = new Intent(this, typeof(MxEventLogSearchActivity)).PutExtra("fromNotif", true);
                    StartActivity(mIntent);
                }
                base.OnBackPressed();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public override bool DispatchKeyEvent(KeyEvent e)
        {
            try
            {
                // On TV, on key-up, D-pad left or right on the focused notifications list clicks
                // the live-view or playback icon of the selected row. prepareUI keeps left and
                // right focus on the list so these keys reach this handler. The event is always
                // passed on to the base class, even after an exception.
                if (MxApplication.mIsRunningOnTV && e.Action == KeyEventActions.Up)
                {
                    View currView = this.CurrentFocus;
                    if (currView.GetType() == typeof(ListView) && currView.Id == Resource.Id.exp_list_notification)
                    {
                        ListView lsParent = (ListView)currView;
                        View liveViewIcon = lsParent.SelectedView.FindViewById(Resource.Id.iv_pb_live);

                        if (e.KeyCode == Keycode.DpadLeft && liveViewIcon.Visibility == ViewStates.Visible)
                        {
                            liveViewIcon.PerformClick();
                        }
                        View playBackIcon = lsParent.SelectedView.FindViewById(Resource.Id.iv_pb_actn);
                        if (e.KeyCode == Keycode.DpadRight && playBackIcon.Visibility == ViewStates.Visible)
                        {
                            playBackIcon.PerformClick();
                        }
                    }
                }
            }
            catch (Exception ea)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ea.Message));
            }
            return base.DispatchKeyEvent(e);
        }

        private void prepareUI()
        {
            try
            {
                SetContentView(Resource.Layout.activity_event_search_results);
                mActionBar = ActionBar;
                // Only the custom title view is shown: no home, up arrow or default title.
                mActionBar.DisplayOptions = ActionBarDisplayOptions.ShowCustom;
                mActionBar.SetDisplayHomeAsUpEnabled(false);
                mActionBar.SetDisplayShowHomeEnabled(false);
                mActionBar.SetDisplayShowTitleEnabled(false);
                View viewCustomTitle = ((LayoutInflater)GetSystemService(LayoutInflaterService)).Inflate(Resource.Layout.event_custom_title, null);
                tvActionTitle = viewCustomTitle.FindViewById<TextView>(Resource.Id.tv_act_title);
                llActionTitle = viewCustomTitle.FindViewById<LinearLayout>(Resource.Id.ll_act_title);
                tvActionTitle.Text = mAdapter.mTitle;
                // Tapping the title area is handled in OnClick as going back.
                llActionTitle.SetOnClickListener(this);
                ivFilter = viewCustomTitle.FindViewById<ImageView>(Resource.Id.iv_filter);
                ivFilter.SetOnClickListener(this);
                // The filter icon stays hidden until events have been loaded, either from search
                // results or from a successful searchEventResult.
                ivFilter.Visibility = ViewStates.Gone;
                mActionBar.CustomView = viewCustomTitle;

                mNotificationsList = FindViewById<ListView>(Resource.Id.exp_list_notification);
                mNotificationsListAdapter = new MxEventsListAdapter(this,this);
                mNotificationsList.Adapter = mNotificationsListAdapter;
                mRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.refresh_layout);
                // The swipe spinner is turned off at once and replaced by the loading popup, which
                // searchEventResult hides when the fetch reports back.
                mRefreshLayout.Refresh += delegate
                {
                    mRefreshLayout.Refreshing = false;
                    showIndicatorPopupWithMessage("Loading...", false);
                    mAdapter.getEventsList();
                };
                // D-pad up from the list moves to the filter icon. Left and right point at the
                // list itself, so focus stays put and DispatchKeyEvent maps those keys to row icon
                // clicks.
                mNotificationsList.NextFocusUpId = ivFilter.Id;
                mNotificationsList.NextFocusLeftId = mNotificationsList.NextFocusRightId = mNotificationsList.Id;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        private void parseIntentAndShowEventLog(Intent intent)
        {
            try
            {
                // An intent with neither the notification extras nor "fromSearch" leaves the list
                // as it is.
                if (intent.Extras != null )
                {
					// Notification path: builds a notification model from the device MAC and event
					// time, and then looks up the device from it.
					if (intent.HasExtra("nvr_mac") && Intent.HasExtra("date_time"))
					{
						fromNotificationClick = true;
						MxPushNotificationDataModel notificationDataModel = new MxPushNotificationDataModel();
						notificationDataModel.mDeviceMAC = Intent.GetStringExtra("nvr_mac");
						notificationDataModel.mEventDate = Intent.GetStringExtra("date_time");
						mAdapter.mNotificationDataModel = notificationDataModel;

						if (mAdapter.getDeviceFromMAC())
						{
							showIndicatorPopupWithMessage("Loading...", false);
							mAdapter.mSearchEventsRequestModel = null; //need to be null for serch by notification
							// Events are requested only when the device's P2P status is
							// CONNECTED_DEVICE.
							if (mAdapter.mDevice.mP2PDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
							{
								mAdapter.getEventsList();
							}
						}
						else
						{
							// Unknown device: the message is left for the previous screen and this
							// one closes.
							MxApplication.msgToShowInPreviousPage = MxConstants.DEVICE_NOT_CONFIGURED;
							OnBackPressed();
						}
					}
					else if (intent.HasExtra("fromSearch"))
                    {
                        fromNotificationClick = false;
                        string[] fromSearchArr = intent.GetStringArrayExtra("fromSearch");
                        mAdapter.mDevice = JsonConvert.DeserializeObject<MxDeviceDBModel>(fromSearchArr[0]);
                        mAdapter.mSearchEventsRequestModel = JsonConvert.DeserializeObject<MxSearchEventsRequestModel>(fromSearchArr[1]);

                        errorMsg = fromSearchArr[2];
                        // Copies the results held statically by MxEventLogSearchAdapter into this
                        // adapter's own list, then builds the event-type filters and applies them
                        // before binding the filtered list.
                        mAdapter.searchedEventsList.Clear();
                        mAdapter.searchedEventsList.AddRange(MxEventLogSearchAdapter.searchedEventsList);
                        mAdapter.prepareEventTypeList();
                        mAdapter.filterEventList();
                        ivFilter.Visibility = ViewStates.Visible;
                        mNotificationsListAdapter.setEventsList(mAdapter.filteredEventsList);
						if (!string.IsNullOrEmpty(errorMsg))
						{
							showErrorMsg(errorMsg);
						}

					}
				}
			}
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

		public void OnClick(View v)
		{
			try
			{
				int viewID = v.Id;
				if (viewID == Resource.Id.iv_filter)
				{
					// The dialog opens only when there is at least one event type to filter on.
					// Its tag "Event" is the tag that onFilterSelectionChange checks.
					if (mAdapter.mEventFilterList != null && mAdapter.mEventFilterList.Count > 0)
					{
						MxFilterDialogFragment mxFilterDialogFragment = new MxFilterDialogFragment("Event", mAdapter.mEventFilterList);
						mxFilterDialogFragment.Show(SupportFragmentManager, "Event");
					}
				}
				else if (viewID == Resource.Id.ll_act_title)
				{
					OnBackPressed();
				}

			}
			catch (Exception e)
			{
               MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
			}
		}

		// selectedList holds filter indices. For example, with three filters and a selection of
		// [0, 2], filters 0 and 2 become selected and filter 1 does not. The list is then filtered
		// again and the rows are redrawn.
		public void onFilterSelectionChange(List<int> selectedList, string dailogTag)
		{

			try {
				if (dailogTag == "Event")
				{
					for (int i = 0; i < mAdapter.mEventFilterList.Count; i++)
					{
						mAdapter.mEventFilterList[i].isSelected = selectedList.Contains(i);
					}
					mAdapter.filterEventList();
					mNotificationsListAdapter.NotifyDataSetChanged();
				}
			} catch (Exception e)
			{
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
			}
		}

		#region IMxEventLogListAdapterListener

		// Success with a non-empty message still shows the events as well as the message. On
		// failure, the message is kept for the previous screen and this one closes.
		public void searchEventResult(bool isSuccess, string errorMsg)
        {

            try
            {
                hideIndicatorPopup();
                if (isSuccess)
                {
                    ivFilter.Visibility = ViewStates.Visible;
                    if (!string.IsNullOrEmpty(errorMsg))
                    {
                        showErrorMsg(errorMsg);
                    }
                    if (mNotificationsListAdapter != null)
                    {
                        mNotificationsListAdapter.setEventsList(mAdapter.filteredEventsList);
                    }
                }
                else
                {
                    MxApplication.msgToShowInPreviousPage = errorMsg;
                    OnBackPressed();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void searchPlaybackResult(bool isSuccess, string errorMsg,String playStartTime)
        {
            try
            {
                hideIndicatorPopup();
                if (isSuccess)
                {
                    // The playback model is serialized to JSON and passed as a single-element
                    // string array under KEY_PB_MODEL, with the start time under "KeyPBStartTime".
                    Intent mIntent = new Intent(this, typeof(MxPlayBackMainNewActivity));
                    var message = JsonConvert.SerializeObject(mAdapter.playback);
                    String[] data = { message };
                    mIntent.PutExtra(MxPlayBackListNewActivity.KEY_PB_MODEL, data);
                    mIntent.PutExtra("KeyPBStartTime",playStartTime);
                    StartActivity(mIntent);
                }
                else
                {
                    showErrorMsg(errorMsg);
                }
            }
			catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void startLiveViewResult(bool isSuccess, string errorMsg)
        {
            try
            {
                if (!isSuccess)
                {
                    showErrorMsg(errorMsg);
                }
                else {
                    // Once live view has started, this screen closes; if it was opened from a
                    // notification, OnBackPressed also starts the search screen.
                    OnBackPressed();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        #endregion

        #region IMxEventsListAdapterListener

        public void onLiveViewClick(int position)
        {
            try
            {
                mAdapter.startLiveView(position);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void onPlaybackActionClick(int position)
        {
            try
            {
                // The popup is hidden again in searchPlaybackResult.
                showIndicatorPopupWithMessage("Loading...", false);
                mAdapter.searchPlayback(position);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        #endregion
    }
}
