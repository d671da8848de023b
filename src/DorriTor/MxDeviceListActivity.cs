/*
 * Shows devices as groups and their channels as children in an expandable list, and lets the user
 * select channels, start live view, add the selection to a favourite view or open configuration.
 * Data and device work come from an MxDeviceListAdapter built in OnCreate; OnResume asks it for
 * the device configuration and rebuilds the MxRSExpListAdapter from its prepared data. Channel
 * taps raised by that list adapter are forwarded to mDeviceListAdapter.channelDidSelect, and
 * selection counts come back through updateSelectionCount to change the action bar title and
 * icons. The flag mIsLiveViewSelected is shared between the live view actions and OnBackPressed so
 * a live view start is not undone. On TV, DispatchKeyEvent maps D-pad keys onto the buttons inside
 * list rows.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Newtonsoft.Json;

using MeldaLor;

namespace DorriTor
{
	/// <summary>
	/// Orientation, screen size and keyboard changes are listed as handled, so Android does not
	/// recreate the activity for them and the adapters and views built in OnCreate are kept.
	/// </summary>
	[Activity (Theme = "@style/Theme.Transparent", ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden))]			
	public class MxDeviceListActivity : MxBaseActivity, IMxDeviceListAdpter, IMxBaseAdapterListener, IMyViewPageListener,		
											View.IOnClickListener	
	{		
		public static string INTENT_CONF_DB_EDIT_KEY = "ConfEditDataRef";
		MxDeviceListAdapter mDeviceListAdapter = null;
		/// <summary>
		/// Held weakly so this activity does not keep the application's home adapter alive.
		/// </summary>
		WeakReference mHomeAdapterListener = null;
		ExpandableListView mExpListView = null;
		MxRSExpListAdapter mExpListAdapter = null;
		TextView mEmptyTxtView = null;
		RelativeLayout mEmptyView = null;
		IMenu mRSListMenu = null;
		IMenuItem mRefreshItem = null;
		/// <summary>
		/// Drives visibility of the live stream and add-to-view icons; false until myViewBtnEnable
		/// is called with a positive count, so both start hidden.
		/// </summary>
		bool hasCameras = false;

		/// <summary>
		/// Set by the live view actions just before they call OnBackPressed, so that OnBackPressed
		/// skips undoSelection; OnResume and OnBackPressed reset it.
		/// </summary>
		bool mIsLiveViewSelected = false;

		ActionBar mActionbar = null;
		TextView tvActionTitle = null;
		LinearLayout llActionTitle = null;

		ImageView mAddDeviceIcon = null;
		ImageView mStartLiveStreamIcon = null;
		ImageView mAddMyViewIcon = null;

		public MxDeviceListActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public MxDeviceListActivity ()
		{
		}

		~MxDeviceListActivity ()
		{
		}

		#region -------------Activity Life Cycle-------------------
		/// <summary>
		/// The weak listener must exist before the device adapter that takes it, and the device
		/// adapter must exist before prepareUI, because setActionbarItems reads its mTitle. Any
		/// exception is only logged, leaving later fields null.
		/// </summary>
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			try
			{
				mHomeAdapterListener = new WeakReference(SightApplication.mHomeAdapter);

				mDeviceListAdapter = new MxDeviceListAdapter(this, SightApplication.mApplicationNew, mHomeAdapterListener);				
				prepareUI();				
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}",
															   MethodBase.GetCurrentMethod().DeclaringType,
					                                           MethodBase.GetCurrentMethod().Name,
					                                           ex.Message));
			}
		}

		/// <summary>
		/// List content is rebuilt on every resume rather than in OnCreate, so returning from
		/// configuration shows current devices; the adapter is refreshed and its config list loaded
		/// before prepareExpList reads preparedData.
		/// </summary>
		protected override void OnResume ()
		{
			base.OnResume ();

			try
			{
				mIsLiveViewSelected = false;
				mDeviceListAdapter.updateCurrentAdapter();
				mDeviceListAdapter.getDeviceConfigList();				
				prepareExpList();
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}",
					MethodBase.GetCurrentMethod().DeclaringType,
					MethodBase.GetCurrentMethod().Name,
					ex.Message));
			}
		}

		protected override void OnPause ()
		{
			base.OnPause ();
		}

		#endregion
				
		#region ----------- ActionBar Implements -------------
		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			return base.OnCreateOptionsMenu(menu);
		}

		/// <summary>
		/// Handled items still fall through to the base call, so its return value is what Android
		/// receives.
		/// </summary>
		public override bool OnOptionsItemSelected (IMenuItem item) 
		{
			try
			{
				switch (item.ItemId)
				{
					case Resource.Id.menu_cfgbtn_action:
						this.StartActivity(typeof(MxConfigurationActivity));
						break;

					case Resource.Id.menu_add_to_fav:
						MxAddToFavouriteDialog addToFav = new MxAddToFavouriteDialog();

						addToFav.mChnlListFromRs = new List<MxChannelDBModel>();
						// This list replaces the empty one created on the line above; the dialog
						// gets the channels the device adapter reports for the view.
						addToFav.mChnlListFromRs = mDeviceListAdapter.addMyViewChannelList();

						// The dialog gets a weak reference back to this activity so it can report
						// results through the IMyViewPageListener methods without holding the
						// activity.
						addToFav.mMxAddToMyViewListener = new WeakReference(this);
						addToFav.Show(SupportFragmentManager,"AddToMyView");
						break;

					// Polling is stopped before live view starts; then the flag makes
					// OnBackPressed keep the selection while closing this screen.
					case Resource.Id.menu_liveview_btn_action:
						{   
							mIsLiveViewSelected = true;

							if(mDeviceListAdapter != null)
							{
								mDeviceListAdapter.stopDevicePolling();
							}

							if(mDeviceListAdapter != null)
							{
								mDeviceListAdapter.startLiveViewBtnAction();  
							}

							OnBackPressed();
						}
						break;
				}
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}",
					MethodBase.GetCurrentMethod().DeclaringType,
					MethodBase.GetCurrentMethod().Name,
					ex.Message));
			}

			return base.OnOptionsItemSelected(item);
		}

		public override bool OnPrepareOptionsMenu (IMenu menu)
		{
			return base.OnPrepareOptionsMenu(menu);
		}

		#endregion

		/// <summary>
		/// The base call runs first and finishes the activity; the selection is undone afterwards
		/// unless a live view action set the flag.
		/// </summary>
		public override void OnBackPressed ()
		{
			base.OnBackPressed ();

			try
			{
				if (!mIsLiveViewSelected)
				{
					mDeviceListAdapter.undoSelection();                   
				}

				mIsLiveViewSelected = false;
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}",
													   MethodBase.GetCurrentMethod().DeclaringType,
					                                   MethodBase.GetCurrentMethod().Name,
					                                   ex.Message));
			}
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();			
		}

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
		}

		#region -------- UI Updations -------		
		/// <summary>
		/// The list view must be looked up before setActionbarItems, which uses its Id to build the
		/// D-pad focus chain.
		/// </summary>
		void prepareUI()
		{    
			try
			{
				SetContentView(Resource.Layout.layout_rs_lists);

				mExpListView = FindViewById<ExpandableListView>(Resource.Id.explist_rs_lists);
				mEmptyTxtView = FindViewById<TextView>(Resource.Id.empty_tv);
				mEmptyView = FindViewById<RelativeLayout>(Resource.Id.some_error_view_rl);
				// With an empty adapter the list shows the error layout instead of rows.
				mExpListView.EmptyView = (View)mEmptyView;
				
				setActionbarItems();
				performStartUpTasks();
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}",
					MethodBase.GetCurrentMethod().DeclaringType,
					MethodBase.GetCurrentMethod().Name,
					ex.Message));
			}
		}

		/// <summary>
		/// Replaces the action bar with a custom layout whose title and icons all click into
		/// OnClick.
		/// </summary>
		void setActionbarItems()
		{
			try
			{
				mActionbar = this.ActionBar;
				mActionbar.SetDisplayUseLogoEnabled (false);
				mActionbar.SetDisplayShowHomeEnabled (false);
				mActionbar.DisplayOptions = ActionBarDisplayOptions.ShowCustom;

				View mActionBarView = ((LayoutInflater)GetSystemService(LayoutInflaterService)).Inflate(Resource.Layout.layout_my_view_actionbar, null);
				tvActionTitle = mActionBarView.FindViewById<TextView> (Resource.Id.tvActionTitle);
				llActionTitle = mActionBarView.FindViewById<LinearLayout> (Resource.Id.llActionTitle);

				tvActionTitle.Visibility =  ViewStates.Visible;
				mAddDeviceIcon = (ImageView)mActionBarView.FindViewById(Resource.Id.ivAddBtn);

				mStartLiveStreamIcon = (ImageView)mActionBarView.FindViewById(Resource.Id.ivStartLiveStreaming);
				mAddMyViewIcon = (ImageView)mActionBarView.FindViewById(Resource.Id.ivAddToMyView);

				mAddDeviceIcon.SetOnClickListener(this);
				mStartLiveStreamIcon.SetOnClickListener(this);
				mAddMyViewIcon.SetOnClickListener(this);
				llActionTitle.SetOnClickListener(this);

				mAddDeviceIcon.Visibility = ViewStates.Visible;
				// At first build hasCameras is still false, so these two icons stay hidden until a
				// selection count enables them.
				mStartLiveStreamIcon.Visibility = hasCameras ? ViewStates.Visible : ViewStates.Gone;
				mAddMyViewIcon.Visibility = hasCameras ? ViewStates.Visible : ViewStates.Gone;

				mActionbar.CustomView = mActionBarView;
				tvActionTitle.Text = mDeviceListAdapter.mTitle;

				// Pressing down from any action bar control moves focus into the list, and up from
				// the list returns to the add icon, which TV navigation needs.
				mAddDeviceIcon.NextFocusDownId = mExpListView.Id;
				mStartLiveStreamIcon.NextFocusDownId = mExpListView.Id;
				mAddMyViewIcon.NextFocusDownId = mExpListView.Id;
				llActionTitle.NextFocusDownId = mExpListView.Id;

				mExpListView.NextFocusUpId = mAddDeviceIcon.Id;
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}",
					MethodBase.GetCurrentMethod().DeclaringType,
					MethodBase.GetCurrentMethod().Name,
					ex.Message));
			}
		}
				
		/// <summary>
		/// Three outcomes: null data shows the empty view with count 0 and then also installs an
		/// empty adapter through the final else; an empty dictionary shows the empty view;
		/// otherwise a new list adapter is built and bound.
		/// </summary>
		void prepareExpList()
		{
			try
			{
				Dictionary<object, object> _listData = mDeviceListAdapter.preparedData();

				if(_listData == null)
				{
					loadNoLiveView();
					displayCount(0);
					mAddDeviceIcon.RequestFocus ();
				}

				if (_listData != null && _listData.Count >= 0)
				{
					hideIndicatorPopup();

					if (_listData.Count == 0)
					{
						loadNoLiveView();
						displayCount(0);
						mAddDeviceIcon.RequestFocus ();
					}
					else 
					{
						// this is to avoid multiple mexpadpter objects that may be causing multiple callbacks
						if (mExpListAdapter != null)
						{
							// A newly created delegate with the same target and method compares
							// equal, so this removes the handler attached to the old adapter.
							mExpListAdapter.didChannelSelect -= new MxRSExpListAdapter.channelDidSelectWith(mDeviceListAdapter.channelDidSelect);
							mExpListAdapter = null;
						}

						// preparedData is expected to hold the child map under "Child" and the
						// header list of devices under "Header"; a missing key throws and is
						// logged.
						mExpListAdapter = new MxRSExpListAdapter(_listData["Child"] as Dictionary<object, object>, _listData["Header"] as List<MxDeviceDBModel>, mExpListView, this);

						mExpListAdapter.didChannelSelect += new MxRSExpListAdapter.channelDidSelectWith(mDeviceListAdapter.channelDidSelect);
						// Counts are computed before the adapter is bound to the list view.
						mExpListAdapter.calculateCounts();

						mExpListView.SetAdapter(mExpListAdapter);
						mExpListView.RequestFocus ();
					}
				}
				else
				{
					// Reached only when preparedData returned null, since a non-null dictionary
					// always has Count of zero or more.
					clearTableDataSource();
				}
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}",
					MethodBase.GetCurrentMethod().DeclaringType,
					MethodBase.GetCurrentMethod().Name,
					ex.Message));
			}
		}
		
		/// <summary>
		/// InvalidateOptionsMenu makes Android call OnPrepareOptionsMenu again so menu items can
		/// reflect the new state.
		/// </summary>
		void myViewBtnEnable(bool enable)
		{
			try
			{				
				hasCameras = enable;

				InvalidateOptionsMenu();

				mStartLiveStreamIcon.Visibility =  hasCameras ? ViewStates.Visible : ViewStates.Gone;
				mAddMyViewIcon.Visibility = hasCameras ? ViewStates.Visible : ViewStates.Gone;
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}",
					MethodBase.GetCurrentMethod().DeclaringType,
					MethodBase.GetCurrentMethod().Name,
					ex.Message));
			}
		}
		
		/// <summary>
		/// Swaps in an adapter with no data, detaching the previous one first so a stale adapter
		/// does not keep raising channel selection callbacks.
		/// </summary>
		void clearTableDataSource()
		{            
			try
			{
				// this is to avoid multiple mexpadpter objects that may be causing multiple callbacks
				if (mExpListAdapter != null)
				{
					mExpListAdapter.didChannelSelect -= new MxRSExpListAdapter.channelDidSelectWith(mDeviceListAdapter.channelDidSelect);
					mExpListAdapter = null;
				}
				
				mExpListAdapter = new MxRSExpListAdapter(null, null, mExpListView, this);
				mExpListAdapter.didChannelSelect += new MxRSExpListAdapter.channelDidSelectWith(mDeviceListAdapter.channelDidSelect);
				mExpListView.SetAdapter(mExpListAdapter);
			}
			catch (Exception ex)
			{
				Console.WriteLine("{0}-{1}:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}		

		/// <summary>
		/// The menu and list view changes are posted to the main thread, since views may only be
		/// changed there.
		/// </summary>
		void setRefreshActionItemState (bool refreshing)
		{
			try
			{
				MxUtils.runOnMainUIThread(() =>
					{
						if (mRSListMenu != null && mRefreshItem == null && mRefreshItem != null)
						{
							if (refreshing)
							{							
								mExpListView.Enabled  = false;
								mRefreshItem.SetActionView(Resource.Layout.progress_wheel_view);
							}
							else
							{								
								mExpListView.Enabled = true;
								mRefreshItem.SetActionView(null);
							}
						}
					}, false);
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}",
					MethodBase.GetCurrentMethod().DeclaringType,
					MethodBase.GetCurrentMethod().Name,
					ex.Message));
			}
		}

		/// <summary>
		/// A positive count enables the view icons and shows the count against the maximum; zero
		/// hides them and restores the adapter's title. For example, a count of 3 shows "(3/"
		/// followed by MxConstants.MAX_CHANNEL_SUPPORTED and ")".
		/// </summary>
		void displayCount(int selectionCount)
		{
			try
			{
				MxUtils.runOnMainUIThread(() =>
					{
						string channelCount = selectionCount.ToString();

						//view action enables : only when channel selected
						myViewBtnEnable(selectionCount > 0 ? true : false);

						if (selectionCount > 0)
						{
							tvActionTitle.Text = "(" + channelCount + "/" + MxConstants.MAX_CHANNEL_SUPPORTED.ToString() + ")";
						}
						else
						{                        
							tvActionTitle.Text = mDeviceListAdapter.mTitle;
						}
					},false);
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}",
					MethodBase.GetCurrentMethod().DeclaringType,
					MethodBase.GetCurrentMethod().Name,
					ex.Message));
			}
		}
		#endregion

		#region ----------Implements View.IOnClickListener----------
		/// <summary>
		/// Click targets come from the custom action bar; the title acts as a back button and the
		/// other three mirror the options menu actions.
		/// </summary>
		public void OnClick (View v)
		{
			try
			{
				switch(v.Id)
				{
					case Resource.Id.llActionTitle :
						this.OnBackPressed();
					break;

					case Resource.Id.ivAddBtn:
						this.StartActivity(typeof(MxConfigurationActivity));
					break;

				   // Same sequence as the live view menu item: stop polling, start live view, then
				   // leave through OnBackPressed with the flag set.
				   case Resource.Id.ivStartLiveStreaming:
						{   
							mIsLiveViewSelected = true;

							if(mDeviceListAdapter != null)
							{
								mDeviceListAdapter.stopDevicePolling();
							}

							if(mDeviceListAdapter != null)
							{  
								mDeviceListAdapter.startLiveViewBtnAction();  
							}

							OnBackPressed();
						}
						break;

					case Resource.Id.ivAddToMyView:
						MxAddToFavouriteDialog addTomyView = new MxAddToFavouriteDialog();

						addTomyView.mChnlListFromRs = new List<MxChannelDBModel>();
						addTomyView.mChnlListFromRs = mDeviceListAdapter.addMyViewChannelList ();
						addTomyView.mMxAddToMyViewListener = new WeakReference (this);
						addTomyView.Show(SupportFragmentManager,"AddToMyView");
					break;
				}
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", 
						MethodBase.GetCurrentMethod().DeclaringType,
						MethodBase.GetCurrentMethod().Name,
						ex.Message));
			}
		}
		#endregion

		#region --------- Implements IMyViewPageListener ----------

		/// <summary>
		/// Called by the add-to-view dialog to show its result as a toast.
		/// </summary>
		public void showAddMyViewNotificationMessage(string message)
		{
			showToastMsg (message, 3500);
		}

		/// <summary>
		/// In MyView mode a count of zero only hides the view icons and leaves the title unchanged;
		/// in any other mode zero goes through displayCount and restores the title.
		/// </summary>
		public void updateSelectionCount(int selectionCount)
		{
			try
			{
				MxUtils.runOnMainUIThread(() =>
					{
						if (SightApplication.mApplicationNew.mCurrViewMode == MxConstants.ViewMode_e.ViewMode_MYVIEW)
						{
							if (selectionCount == 0)
							{
								myViewBtnEnable (false);
							}
							else
							{
								displayCount(selectionCount);
							}
						}
						else
						{
							displayCount(selectionCount);
						}
					}, false);
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", 
																 MethodBase.GetCurrentMethod().DeclaringType,
																 MethodBase.GetCurrentMethod().Name,
																 ex.Message));
			}
		}
		#endregion

		#region ------------ Implements IMxDeviceListAdpter -------------
		/// <summary>
		/// Called from prepareUI after the action bar is set up.
		/// </summary>
		public void performStartUpTasks()
		{
			
		}

		/// <summary>
		/// The list is only invalidated if an expandable adapter already exists; the passed list is
		/// not read here.
		/// </summary>
		public void loadDeviceCameraListSuccessfully(List<MxDeviceDBModel> rsList)
		{
			try
			{
				hideIndicatorPopup();

				if(mDeviceListAdapter != null && mExpListAdapter != null)
				{
					mExpListAdapter.invalidateExList();
				}
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}",
															   MethodBase.GetCurrentMethod().DeclaringType,
					                                           MethodBase.GetCurrentMethod().Name,
					                                           ex.Message));
			}
		}

		/// <summary>
		/// Load failures close the progress indicator and show the message through the base
		/// activity.
		/// </summary>
		public void loadDeviceCameraListFailed(String errorMsg)
		{
			try
			{
				hideIndicatorPopup();
				showErrorMsg(errorMsg);
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}",
																		   MethodBase.GetCurrentMethod().DeclaringType,
					                                                       MethodBase.GetCurrentMethod().Name,
					                                                       ex.Message));
			}
		}

		public void startLiveViewFinished()
		{
			
		}

		public void startLiveViewFailed(String errorMsg)
		{
			try
			{				
				showErrorMsg(errorMsg);
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}",
															   MethodBase.GetCurrentMethod().DeclaringType,
					                                           MethodBase.GetCurrentMethod().Name,
					                                           ex.Message));
			}
		}

		/// <summary>
		/// Clears the refreshing state of the refresh action item and re-enables the list.
		/// </summary>
		public void stopPullToRefresh()
		{
			try
			{
				setRefreshActionItemState(false);
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", 
																		   MethodBase.GetCurrentMethod().DeclaringType,
					                                                       MethodBase.GetCurrentMethod().Name,
					                                                       ex.Message));
			}
		}

		/// <summary>
		/// Only the text and empty view are set; the list shows this view itself whenever its
		/// adapter has no groups.
		/// </summary>
		public void loadNoLiveView()
		{
			try
			{
				if (mEmptyTxtView != null && mExpListView != null)
				{
					mEmptyTxtView.Text = "Add a Device to start";
					mExpListView.EmptyView = (View)mEmptyView;
				}
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}",
															   MethodBase.GetCurrentMethod().DeclaringType,
					                                           MethodBase.GetCurrentMethod().Name,
					                                           ex.Message));
			}
		}
		#endregion

		/// <summary>
		/// Applies only when running on TV and the focused view is exactly an ExpandableListView;
		/// other cases go to the base dispatcher.
		/// </summary>
		public override bool DispatchKeyEvent (KeyEvent e)
		{
			try
			{
				if(MxApplication.mIsRunningOnTV)
				{
					if(e.KeyCode == Keycode.Back)
					{
						OnBackPressed();
					}
					else 
					{
						View currentFocus = CurrentFocus;

						Console.WriteLine("DispatchKeyEvent : " + currentFocus);

						// Exact type comparison, so a subclass of ExpandableListView does not take
						// this path.
						if (currentFocus.GetType() == typeof(ExpandableListView))
						{
							ExpandableListView view = (ExpandableListView)currentFocus;

							View selectedView = view.SelectedView;

							if(e.Action == KeyEventActions.Down)
							{   
								// Up and down keep the list's normal movement between rows.
								if(e.KeyCode == Keycode.DpadUp || e.KeyCode == Keycode.DpadDown)
								{
									return base.DispatchKeyEvent (e);
								}
								else if(selectedView.Id == Resource.Id.channel_info_rl)
								{
									if(e.KeyCode == Keycode.DpadCenter || e.KeyCode == Keycode.DpadRight)
									{
										ImageView previewBtn = ((LinearLayout)selectedView).FindViewById<ImageView>(Resource.Id.ivPlayChannel);

										if(previewBtn != null)
										{
											previewBtn.PerformClick();
										}
									}
								}
								else if(selectedView.Id == Resource.Id.group_root_rl)
								{
									if(e.KeyCode == Keycode.DpadRight)
									{
										ImageView selectBtn = selectedView.FindViewById<ImageView>(Resource.Id.ivAddToDash);

										if(selectBtn != null)
										{
											selectBtn.PerformClick();
										}
									}
									else if(e.KeyCode == Keycode.DpadLeft)
									{
										selectedView.RequestFocus();

										if (selectedView.Id == Resource.Id.group_root_rl)
										{
											int gPosition = (int)view.SelectedId;

											if (view.IsGroupExpanded(gPosition))
											{
												view.CollapseGroup(gPosition);
											}
											else
											{
												view.ExpandGroup(gPosition);
											}
										}
									}
								}

								// Every other key-down on the list is consumed here so the list
								// does not handle it as well.
								return true;
							}
							else if(e.Action == KeyEventActions.Up)
							{   
								if(e.KeyCode == Keycode.DpadUp || e.KeyCode == Keycode.DpadDown)
								{
									return base.DispatchKeyEvent (e);
								}

								// On release, center on a group row presses its play button and
								// the key is consumed; other releases fall to the base call below.
								if(e.KeyCode == Keycode.DpadCenter)
								{
									if (selectedView.Id == Resource.Id.group_root_rl)
									{
										ImageView selectBtn = ((LinearLayout)selectedView).FindViewById<ImageView>(Resource.Id.ivPlayChannel);

										if(selectBtn != null)
										{
											selectBtn.PerformClick();
										}
									}

									return true;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", 
															   MethodBase.GetCurrentMethod().DeclaringType,
					                                           MethodBase.GetCurrentMethod().Name,
					                                           ex.Message));
			}

			// Reached for non-TV devices, other focused views, and keys not consumed above.
			return base.DispatchKeyEvent (e);
		}
	}
}
