/*
 * Runs the live-view screen, which shows a grid of camera players and drives them through
 * toolbars, swipes, a layout overlay and a search box. OnCreate builds one MxHomeAdapter,
 * registers it on SightApplication and wires each view's delegate back to this activity, so most
 * user actions arrive here and are forwarded to the adapter. After each state change, refreshGrid
 * recomputes the column count, page title and toolbar binding. The players live in
 * SightApplication.mApplicationNew.mListLivePlayer and are shared with the adapter. They are
 * paused in OnPause, resumed in OnResume and detached in OnDestroy. The one-shot flag
 * mHasCameraStarted, set in OnCreate, makes the next OnResume reset to page 0 and start the
 * players.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Telephony;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeldaLor;

namespace DorriTor
{
    [Activity(Theme = "@style/Theme.Transparent", LaunchMode = LaunchMode.SingleTask, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MxHomeActivity : MxBaseActivity, IMxHomeAdapterListener, IMxVideoPlayerDelegate, IMxLiveToolBarDelegate, IMxPTZToolBarDelegate,
        IMxLayoutChangeListener, IMxCameraSearchListener, MxGridView.IMxGridViewDelegate, IMxDialogModelFragment, IMyViewPageListener, View.IOnClickListener
    {
        /// <summary>
        /// Fragment tag for the stream picker; onDialogSelectionChange acts only on selections
        /// whose tag equals this value.
        /// </summary>
        private const string TAG_DIALOG_STREAM = "dialog_stream";
        private const string TAG_DIALOG_AUDIO = "dialog_audio";
        public MxHomeAdapter mHomeAdapter;
        /// <summary>
        /// Screen width in pixels, refreshed on create and on every configuration change.
        /// </summary>
        public int widthComparator;
        /// <summary>
        /// Screen height in pixels, refreshed together with widthComparator.
        /// </summary>
        public int heightComparator;
        public bool mIsAppActiveFromBg;
        private MxGridView mGridView;
        private MxGridLiveAdapter mGridAdapter;
        private MxLiveToolBar mLiveToolBar;
        private MxPTZToolBar mPTZToolBar;
        private MxLayoutOverlay mLayoutOverlay;
        private MxClearableAutoCompleteTextView mSearchView;
        private ImageView mLayoutBtn;
        private MxPhoneStateListener mPhoneStateListener;
        /// <summary>
        /// True while the PTZ toolbar is showing; it turns swipes on the selected camera into
        /// pan/tilt commands instead of page changes.
        /// </summary>
        private bool mIsPTZMode;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // Screen metrics are read before the layout is inflated.
                updateComparators();
                setUpActionBar();
                // The layout must be set before any FindViewById call below, or those lookups
                // return null.
                SetContentView(Resource.Layout.activity_home);
                mHomeAdapter = new MxHomeAdapter(this, SightApplication.mApplicationNew);
                // Shares this adapter application-wide; OnDestroy clears the matching application
                // reference only if it still points at this instance.
                SightApplication.mHomeAdapter = mHomeAdapter;
                mHomeAdapter.updateCurrentAdapter();

                mGridView = FindViewById<MxGridView>(Resource.Id.gridLive);
                mGridView.setDelegate(this);
                // The column count is the integer square root of the layout mode's value. For
                // example, a value of 9 gives 3 columns, and a non-square value such as 6
                // truncates to 2.
                int span = (int)Math.Sqrt((int)mHomeAdapter.mCurrentLayoutMode);
                mGridView.SetNumColumns(span);
                mGridAdapter = new MxGridLiveAdapter(this, SightApplication.mApplicationNew.mListLivePlayer, this, span, SightApplication.mApplicationNew.mCurrentPage);
                mGridView.Adapter = mGridAdapter;

                mLiveToolBar = FindViewById<MxLiveToolBar>(Resource.Id.liveToolbar);
                mLiveToolBar.mDelegate = this;
                mPTZToolBar = FindViewById<MxPTZToolBar>(Resource.Id.ptzToolbar);
                mPTZToolBar.mDelegate = this;
                // The PTZ toolbar starts hidden and is shown only when PTZ mode is toggled on.
                mPTZToolBar.Visibility = ViewStates.Gone;

                mLayoutBtn = FindViewById<ImageView>(Resource.Id.ivLayoutMode);
                mLayoutBtn.SetOnClickListener(this);
                mLayoutOverlay = new MxLayoutOverlay(this);
                mLayoutOverlay.setListener(this);

                mSearchView = FindViewById<MxClearableAutoCompleteTextView>(Resource.Id.searchView);
                mSearchView.setListener(this);
                mSearchView.setLayoutMode(mHomeAdapter.mCurrentLayoutMode);

                mPhoneStateListener = new MxPhoneStateListener();
                mPhoneStateListener.onCallStateChangedEvent += onCallStateChanged;
                ((TelephonyManager)GetSystemService(TelephonyService)).Listen(mPhoneStateListener, PhoneStateListenerFlags.CallState);

                // A DEVICE_LIST action opens the device list on top of this screen. Any other
                // value, including the default, marks the cameras as started so the next OnResume
                // starts the live players.
                if ((HomePageAction)Intent.GetIntExtra(MxConstants.KEY_HOME_ACTION, (int)HomePageAction.LIVE_VIEW_DEFAULT) == HomePageAction.DEVICE_LIST)
                {
                    StartActivity(typeof(MxDeviceListActivity));
                }
                else
                {
                    SightApplication.mApplicationNew.mHasCameraStarted = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure during setup is logged with the class and method name and not
                // rethrown, so fields assigned before the failure stay set.
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                MxApplication app = SightApplication.mApplicationNew;
                // Re-registers this screen's adapter each time it comes to the front.
                mHomeAdapter.updateCurrentAdapter();
                if (app.mHasCameraStarted)
                {
                    // The flag is cleared first so the start-up branch runs once per request, not
                    // on every resume.
                    app.mHasCameraStarted = false;
                    app.mCurrentPage = 0;
                    mHomeAdapter.mSelectedChannelIndex = 0;
                    mSearchView.reLoadData();
                    mHomeAdapter.startLivePlayers();
                    refreshGrid();
                }
                foreach (MxLivePlayer player in app.mListLivePlayer)
                {
                    // Every shared player is resumed in the current display mode, whether or not
                    // it was started above.
                    player.resumeLivePlayer(mHomeAdapter.getCurrentDisplayViewMode());
                }
                bindToolbars(selectedPlayer());
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        protected override void OnPause()
        {
            try
            {
                // Sequencing is stopped on the adapter, the toolbar and each player before
                // pausing, so no player is left cycling in the background.
                mHomeAdapter.stopLiveSequence();
                mLiveToolBar.setSequenceOff();
                foreach (MxLivePlayer player in SightApplication.mApplicationNew.mListLivePlayer)
                {
                    player.liveSquence(false);
                    player.pauseLivePlayer();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            // base.OnPause runs outside the try block, so it is reached even when pausing a player
            // throws.
            base.OnPause();
        }

        /// <summary>
        /// Because the Activity attribute declares orientation and screen-size changes, rotation
        /// comes here instead of recreating the activity.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            updateComparators();
            // The null-conditional covers the case where OnCreate failed before the grid adapter
            // was created.
            mGridAdapter?.NotifyDataSetChangeWithSpan((int)Math.Sqrt((int)mHomeAdapter.mCurrentLayoutMode));
        }

        protected override void OnDestroy()
        {
            try
            {
                ((TelephonyManager)GetSystemService(TelephonyService)).Listen(mPhoneStateListener, PhoneStateListenerFlags.None);
                mHomeAdapter?.stopLiveSequence();
                mGridView.Adapter = null;
                foreach (MxLivePlayer player in SightApplication.mApplicationNew.mListLivePlayer)
                {
                    // Clears each shared player's delegate, so callbacks from players that outlive
                    // this activity no longer reach it.
                    player.mDelegate = null;
                }
                // Only this activity's adapter is cleared; an adapter registered by another screen
                // is left in place.
                if (SightApplication.mApplicationNew.mCurrentAdapter == mHomeAdapter)
                {
                    SightApplication.mApplicationNew.mCurrentAdapter = null;
                }
                mHomeAdapter?.dispose();
                mHomeAdapter = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Stores the current display size in pixels in the two public comparator fields.
        /// </summary>
        private void updateComparators()
        {
            DisplayMetrics metrics = Resources.DisplayMetrics;
            widthComparator = metrics.WidthPixels;
            heightComparator = metrics.HeightPixels;
        }

        /// <summary>
        /// Maps the adapter's selected channel index onto a player slot by taking it modulo the
        /// layout mode's value. For example, index 5 with a value of 4 gives slot 1. The shared
        /// player list must hold at least that many entries.
        /// </summary>
        private MxLivePlayer selectedPlayer()
        {
            int index = mHomeAdapter.mSelectedChannelIndex % (int)mHomeAdapter.mCurrentLayoutMode;
            return SightApplication.mApplicationNew.mListLivePlayer[index];
        }

        /// <summary>
        /// Points both toolbars at the same player, so live and PTZ commands target one camera.
        /// </summary>
        private void bindToolbars(MxLivePlayer player)
        {
            mLiveToolBar.setVideoPlayer(player);
            mPTZToolBar.setVideoPlayer(player);
        }

        /// <summary>
        /// Call after any change to layout, page or selection. The order is: column count, adapter
        /// data at that span, title with page number, then toolbar binding.
        /// </summary>
        private void refreshGrid()
        {
            int span = (int)Math.Sqrt((int)mHomeAdapter.mCurrentLayoutMode);
            mGridView.SetNumColumns(span);
            mGridAdapter.NotifyDataSetChangeWithSpan(span);
            updatePageNumber(SightApplication.mApplicationNew.mCurrentPage);
            bindToolbars(selectedPlayer());
        }

        private void onCallStateChanged(object sender, EventArgs e)
        {
            // The sender carries the new call state. Ringing or an active call stops two-way audio
            // and removes audio through the adapter; Idle does nothing.
            if ((CallState)sender != CallState.Idle)
            {
                SightApplication.mApplicationNew.mTwoWayAudioMgr.stopTwoWayComm();
                mHomeAdapter.excludeAudio();
            }
        }

        public void OnClick(View v)
        {
            if (v.Id == Resource.Id.ivLayoutMode)
            {
                // The overlay opens with the current layout preselected, anchored to the tapped
                // button with no offset.
                mLayoutOverlay.setSelectedLayout(mHomeAdapter.mCurrentLayoutMode);
                mLayoutOverlay.show(v, 0, 0);
            }
        }

        #region IMxHomeAdapterListener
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
            MxApplication app = SightApplication.mApplicationNew;
            // The title is the favourite view's name in MyView mode, otherwise the live view
            // title, followed by a one-based page count. For example, pageNo 1 of 3 pages gives
            // "Name 2/3".
            Title = (app.mCurrViewMode == MxConstants.ViewMode_e.ViewMode_MYVIEW ? app.mFavouriteViewName : mHomeAdapter.mLiveViewTitle) + " " + (pageNo + 1) + "/" + mHomeAdapter.getNoPageForCurrentLayoutMode();
        }

        public void makeCallWith(string phoneNumber)
        {
            // ActionDial opens the dialer with the number filled in; it does not place the call.
            StartActivity(new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + phoneNumber)));
        }

        public void startTwoWayCommunication(MxTwoWayCommModel commModel)
        {
            // A false return from the two-way audio manager is reported to the user as an error
            // message.
            if (!SightApplication.mApplicationNew.mTwoWayAudioMgr.startTwoWayComm(commModel))
            {
                showMessage("Unable to start two-way audio", true);
            }
        }

        public void onNotificationEventReceived()
        {
        }
        #endregion

        #region IMxVideoPlayerDelegate
        public void onAddCamera()
        {
            StartActivity(typeof(MxDeviceListActivity));
        }

        public void onRemoveCamera(MxLivePlayer livePlayer)
        {
            // Selects the player's channel before closing it, so the adapter acts on the slot
            // being removed.
            mHomeAdapter.setSelectedChannel(SightApplication.mApplicationNew.mListLivePlayer.IndexOf(livePlayer));
            mHomeAdapter.onCloseCamera(livePlayer);
        }

        public void onCameraError(string errorMsg)
        {
            showMessage(errorMsg, true);
        }

        public void onCameraDoubleTap(MxLivePlayer livePlayer)
        {
            onCameraSingleTap(livePlayer);
            // Double tap selects the camera, then toggles between single-camera view and the
            // layout stored on the application. In 1X1 mode it restores that stored layout; in any
            // other mode it switches to 1X1.
            onLayoutChange(mHomeAdapter.mCurrentLayoutMode == MxConstants.LayoutMode_e.LayoutMode_1X1 ? SightApplication.mApplicationNew.mCurrLayoutMode : MxConstants.LayoutMode_e.LayoutMode_1X1);
        }

        public void onCameraSingleTap(MxLivePlayer livePlayer)
        {
            mHomeAdapter.setSelectedChannel(SightApplication.mApplicationNew.mListLivePlayer.IndexOf(livePlayer));
            bindToolbars(livePlayer);
            // The toolbars are rebound even for an empty slot, but the adapter only hears of taps
            // on players that have a channel.
            if (livePlayer.mChannelManager != null)
            {
                mHomeAdapter.onLivePlayerSingleTap(livePlayer.mChannelManager);
            }
        }

        public void onCallThisPhoneNum(string phoneNum, MxLivePlayer livePlayer)
        {
            // The home adapter serves as both arguments to the audio dialog.
            new MxAudioDialogFragment(mHomeAdapter, mHomeAdapter).Show(SupportFragmentManager, TAG_DIALOG_AUDIO);
        }

        /// <summary>
        /// Routes a swipe either to PTZ control or to grid paging. PTZ applies only when PTZ mode
        /// is on, the player is selected and it has a channel. Otherwise only left and right swipes
        /// page the grid, and up/down are ignored.
        /// </summary>
        private void onSwipe(EventArgs e, MxLivePlayer player, bool left, bool right, bool up, bool down)
        {
            MxChannelManager channel = player.mChannelManager;
            if (mIsPTZMode && player.isVideoPlayerSelected() && channel != null)
            {
                MxEventArgs args = e as MxEventArgs;
                // Speed is the larger absolute axis velocity. For example, X = -300 and Y = 120
                // give 300. Events that are not MxEventArgs give 0.
                int velocity = args == null ? 0 : (int)Math.Max(Math.Abs(args.mVelocityX), Math.Abs(args.mVelocityY));
                if (left)
                {
                    mHomeAdapter.onPTZLeftSwipe(velocity, channel);
                }
                if (right)
                {
                    mHomeAdapter.onPTZRightSwipe(velocity, channel);
                }
                if (up)
                {
                    mHomeAdapter.onPTZUpSwipe(velocity, channel);
                }
                if (down)
                {
                    mHomeAdapter.onPTZpDownSwipe(velocity, channel);
                }
                // Returning here keeps a PTZ swipe from also changing the grid page.
                return;
            }
            if (left)
            {
                onSwipeLeftGrid(player, e);
            }
            if (right)
            {
                onSwipeRightGrid(player, e);
            }
        }

        public void onSwipeLeftDetect(object sender, EventArgs e, MxLivePlayer ptzPlayer)
        {
            onSwipe(e, ptzPlayer, true, false, false, false);
        }

        public void onSwipeRightDetect(object sender, EventArgs e, MxLivePlayer ptzPlayer)
        {
            onSwipe(e, ptzPlayer, false, true, false, false);
        }

        public void onSwipeUpDetect(object sender, EventArgs e, MxLivePlayer ptzPlayer)
        {
            onSwipe(e, ptzPlayer, false, false, true, false);
        }

        public void onSwipeDownDetect(object sender, EventArgs e, MxLivePlayer ptzPlayer)
        {
            onSwipe(e, ptzPlayer, false, false, false, true);
        }
        #endregion

        #region MxGridView.IMxGridViewDelegate
        /// <summary>
        /// The adapter moves to the next page first, then the grid is redrawn for it.
        /// </summary>
        public void onSwipeLeftGrid(object sender, EventArgs e)
        {
            mHomeAdapter.onLeftSwipe();
            refreshGrid();
        }

        public void onSwipeRightGrid(object sender, EventArgs e)
        {
            mHomeAdapter.onRightSwipe();
            refreshGrid();
        }
        #endregion

        #region IMxLiveToolBarDelegate
        public void onLiveToolBarItemClicked(MxLiveToolBarType_e toolBarType, MxChannelManager channel)
        {
            try
            {
                // Commands act on the player the toolbar is currently bound to, which bindToolbars
                // sets on selection.
                MxLivePlayer player = mLiveToolBar.getToolbarLivePlayer();
                switch (toolBarType)
                {
                    case MxLiveToolBarType_e.LIVE_TOOLBAR_SNAP:
                        player.getSurface().mCameraNameForSnapShort = channel.mChannelModel.mChannelName;
                        // Removing before adding keeps exactly one snapshot handler attached,
                        // however many snapshots are taken.
                        player.getSurface().onSnapShortCompleted -= onSnapshotCompleted;
                        player.getSurface().onSnapShortCompleted += onSnapshotCompleted;
                        player.getSurface().setSnapShotFlag();
                        break;

                    case MxLiveToolBarType_e.LIVE_TOOLBAR_PTZ:
                        mIsPTZMode = !mIsPTZMode;
                        mPTZToolBar.Visibility = mIsPTZMode ? ViewStates.Visible : ViewStates.Gone;
                        // The pan/tilt hint is shown only the first time PTZ mode is entered,
                        // tracked by a flag on the application.
                        if (mIsPTZMode && !SightApplication.mApplicationNew.mIsPTZHintUsed)
                        {
                            SightApplication.mApplicationNew.mIsPTZHintUsed = true;
                            showMessage("Swipe on the camera to pan and tilt", false);
                        }
                        if (!mIsPTZMode)
                        {
                            // Leaving PTZ mode clears any PTZ commands still held by the adapter.
                            mHomeAdapter.removePTZCommands();
                        }
                        break;

                    case MxLiveToolBarType_e.LIVE_TOOLBAR_STREAMCHANGE:
                        // The picker opens with the channel's current stream selected; the choice
                        // comes back through onDialogSelectionChange under TAG_DIALOG_STREAM.
                        new MxDialogModelFragment(null, "Stream")
                        {
                            mListType = MxDialogModelFragment.MODEL_LIST_TYPE.LIST_TYPE_STREAM,
                            mStreamOfChannel = channel,
                            mSelectedIndex = (int)channel.mChannelModel.mCurrentStream
                        }.Show(SupportFragmentManager, TAG_DIALOG_STREAM);
                        break;

                    case MxLiveToolBarType_e.LIVE_TOOLBAR_ADD_TO_FAV:
                        MxAddToFavouriteDialog addToFav = new MxAddToFavouriteDialog();
                        // Only non-null entries of the selected channel list are offered for the
                        // favourite view.
                        addToFav.mChnlListFromRs = SightApplication.mApplicationNew.mSelectedChannelList.FindAll(c => c != null);
                        // The dialog reaches this activity through a WeakReference, so the dialog
                        // does not keep the activity from being collected.
                        addToFav.mMxAddToMyViewListener = new WeakReference(this);
                        addToFav.Show(SupportFragmentManager, "AddToMyView");
                        break;

                    case MxLiveToolBarType_e.LIVE_TOOLBAR_INFO:
                        if (channel != null && channel.mChannelModel != null)
                        {
                            // The stream label is found by using the channel's current stream
                            // value as an index into the adapter's stream-type array.
                            showMessage(channel.mChannelModel.mChannelName + " - " + mHomeAdapter.getStreamType()[(int)channel.mChannelModel.mCurrentStream], false);
                        }
                        break;

                    case MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_PAGE:
                        mHomeAdapter.clearPage();
                        refreshGrid();
                        break;

                    case MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_ALL:
                        mHomeAdapter.stopAllChannels();
                        refreshGrid();
                        break;

                    case MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_ON:
                    case MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_OFF:
                        // Both sequence items share this branch. The flag decides the toolbar
                        // state and each player's sequencing, and only turning on also
                        // reconfigures the toolbar.
                        bool on = toolBarType == MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_ON;
                        mLiveToolBar.mIsSequenceOn = on;
                        if (on)
                        {
                            mLiveToolBar.updateToolBarForSequencing();
                        }
                        foreach (MxLivePlayer p in SightApplication.mApplicationNew.mListLivePlayer)
                        {
                            p.liveSquence(on);
                        }
                        // The adapter is told after the toolbar and players have been updated.
                        mHomeAdapter.onLiveToolbarItemClicked(toolBarType, channel);
                        break;

                    default:
                        mHomeAdapter.onLiveToolbarItemClicked(toolBarType, channel);
                        break;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void onSnapshotCompleted(Java.Lang.Error error, Android.Graphics.Bitmap bitmap, Android.Net.Uri uri, string title, bool isClip)
        {
            showMessage("Snapshot saved: " + title, false);
        }
        #endregion

        public void onPTZToolBarItemClicked(MxPTZToolBarType_e toolBarType, MxChannelManager channel)
        {
            mHomeAdapter.onPTZToolbarItemClicked(toolBarType, channel);
        }

        /// <summary>
        /// Applies a new layout in order: the adapter's layout, the search view's layout and data,
        /// player start-up, then a grid refresh that recomputes the column count from the new mode.
        /// </summary>
        public void onLayoutChange(MxConstants.LayoutMode_e mode)
        {
            mHomeAdapter.setCurrentLayout(mode);
            mSearchView.setLayoutMode(mode);
            mSearchView.reLoadData();
            mHomeAdapter.startLivePlayers();
            refreshGrid();
        }

        public void searchBarCancelClicked()
        {
            // Clears the query and closes any open suggestion list.
            mSearchView.Text = "";
            mSearchView.DismissDropDown();
        }

        public void searchRowClick(MxChannelDBModel chnnl)
        {
            // The adapter moves to the camera's page and channel before the search is cleared and
            // the grid is redrawn.
            mHomeAdapter.goToSearchedCamera(chnnl);
            searchBarCancelClicked();
            refreshGrid();
        }

        public void onDialogSelectionChange(int index, string valueAtIndex, string dailogTag, object receiveObject = null)
        {
            if (dailogTag == TAG_DIALOG_STREAM)
            {
                // The index is cast to ChannelStream, and receiveObject must be the
                // MxChannelManager the stream dialog was opened for.
                mHomeAdapter.changeStreamOfChannel((MxChannelManager)receiveObject, (ChannelStream)index);
            }
        }

        public void showAddMyViewNotificationMessage(string message)
        {
            showMessage(message, false);
        }
    }
}
