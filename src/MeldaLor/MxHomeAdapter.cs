/*
 * Drives the home live-view grid. It maps a flat list of channel slots
 * (mApplication.mSelectedChannelList) onto pages, where the integer value of the layout mode is
 * the number of cells on a page, and reuses the application's shared live-player views for
 * whichever page is shown. Swipes, page jumps and the sequence timer move
 * mApplication.mCurrentPage and mSelectedChannelIndex together, then call startLivePlayers.
 * startLivePlayers binds the players to the slots of that page and hands them to the pool manager
 * on a background task. Audio, PTZ, stream and two-way dialog actions are forwarded to the channel
 * manager or to application-level managers. Most methods catch and log every exception, so a
 * failure can leave page and selection state partly updated instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using Com.Arthenica.Ffmpegkit;
using DorriTor;
using static DorriTor.MxHomeActivity;
using static DorriTor.MxLivePlayer;

using Console = System.Console;
using Thread = System.Threading.Thread;
using Timer = System.Threading.Timer;
namespace MeldaLor
{
    /// <summary>
    /// Serves as the home-screen adapter and as both data source and delegate of the audio dialog.
    /// Its state is mostly the application's shared state, read and written through mApplication.
    /// </summary>
    public class MxHomeAdapter : MxBaseAdapter, IMxAudioDialogFragmentDelegate, IMxAudioDialogFragmentDataSource
	{
        /// <summary>
        /// Only a weak reference is held, so the adapter never keeps its listener alive. Once the
        /// listener is collected the getter returns null, which is why every callback below checks
        /// mListener for null first.
        /// </summary>
        private WeakReference _listener;
        public IMxHomeAdapterListener mListener {
            get { return _listener?.Target as IMxHomeAdapterListener; }
            set { _listener = new WeakReference(value); }
        }
        public string mLiveViewTitle = "Live View";
        public string mFavTitle = "Favourite";
        /// <summary>
        /// Points to the same list as mApplication.mListLivePlayer, not a copy. Entries are reused
        /// for each page by position, so index 0 is always the first cell on screen.
        /// </summary>
        public List<MxLivePlayer> mArrLivePlayer;
        /// <summary>
        /// Window number stored by setCurrentWindowNo and returned by getCurrentWindowNumber.
        /// Nothing else in this class reads it.
        /// </summary>
        private int mSelectedCurrentWindow { get; set; }
        /// <summary>
        /// Absolute slot index into mApplication.mSelectedChannelList across all pages, not a cell
        /// index. For example, with 4 cells per page, slot 9 is the second cell of the third page.
        /// </summary>
        public int mSelectedChannelIndex { get; set; }
        private int mCurrentPage;
        public MxConstants.LayoutMode_e mCurrentLayoutMode {get; set; }
        /// <summary>
        /// Non-null only while a live sequence is running. startLiveSequence creates it only when
        /// it is null, so repeated starts never stack timers.
        /// </summary>
        private Timer mSequenceTimer;
        /// <summary>
        /// Filled by getAudioList with the same three row names that getDialogCell builds.
        /// </summary>
        private List<string> mAudioList;
        /// <summary>
        /// Holds the last two-way request built in onSelectedItem, which is then passed to the
        /// listener.
        /// </summary>
        private MxTwoWayCommModel mCommModel;

        /// <summary>
        /// The base constructor runs first. Any failure in the assignments below is only logged, so
        /// the object still exists with whatever fields were set before the throw.
        /// </summary>
        public MxHomeAdapter(IMxHomeAdapterListener listener, MxApplication _app) : base(listener, _app)
        {
            try
            {
                this.mListener = listener;
                this.mSelectedChannelIndex = 0;
                // Shares the application's player list and starting layout, so the adapter resumes
                // where the application state left off.
                this.mArrLivePlayer = this.mApplication.mListLivePlayer;
                this.mCurrentLayoutMode = this.mApplication.mCurrLayoutMode;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Runs on the finalizer thread when the adapter is collected, and only drops the listener
        /// and lets the base clean up.
        /// </summary>
        ~MxHomeAdapter()
        {
            try
            {
                dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        //MARK: - MxBaseAdapter Methods

        public override void pollFailedForDevice(MxDeviceDBModel device)
        {
            try
            {
                // Null slots are filtered out first so the lambda in the Find below never
                // dereferences a null channel.
                List<MxChannelDBModel> list = mApplication.mSelectedChannelList.FindAll(delegate (MxChannelDBModel channel) { return channel != null; });
                // The user is only told about a failed poll when at least one assigned slot
                // belongs to that device. Polls for devices with no assigned channel are ignored.
                if (list != null && list.Count > 0 && list.Find(delegate (MxChannelDBModel obj) { return obj.mDeviceUUID == device.mDeviceUUID; }) != null)
                {
                    String errorMsg = device.mDeviceName + " " + MxConstants.MSG_DEVICE_DISCONNECTED;
                    // Marshals to the main thread because the listener updates UI and polling
                    // reports arrive on other threads.
                    MxUtils.runOnMainUIThread(
                    delegate ()
                    {
                        if (mListener != null) mListener.onChannelPollFailed(errorMsg);
                    }, true);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public override void updateCurrentLivePlayer()
        {
            try
			{
                base.updateCurrentLivePlayer();
                // FindAll is used only to visit each player; the predicate always returns true.
                // Only objects whose runtime type is exactly MxLivePlayer get their audio-record
                // button refreshed, each on the main thread.
                mArrLivePlayer.FindAll(delegate (MxLivePlayer l) { if (l != null && l.GetType() == typeof(MxLivePlayer))
                        { MxUtils.runOnMainUIThread(l.updateAudioRecordBtn); } return true; });
                
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public override void notificationEventReceived()
        {
            try
            {
                // Forwards the event to the listener on the main thread; nothing is changed in the
                // adapter itself.
                MxUtils.runOnMainUIThread(
                delegate ()
                {
                    if (mListener != null) mListener.onNotificationEventReceived();
                });
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public override void dispose()
        {
            try
            {
                // The listener is cleared before base.dispose so no callback can reach it during
                // or after teardown.
                mListener = null;
                base.dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }


        //MARK: - IMxAudioDialogFragmentDataSource And IMxAudioDialogFragmentDelegate
        public List<string> getAudioList()
        {
            // Reset first so that, if building the list throws, the caller gets null instead of a
            // stale list.
            mAudioList = null;
            try
            {
                // The order matches the dialog positions handled in onSelectedItem: 0 call, 1
                // device, 2 camera.
                mAudioList = new List<string>() { "Call", "Speak to Device", "Speak to Camera"};
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return mAudioList;
        }

        //MARK: - MxHomeAdapter
        public void onRightSwipe()
        {
            try
			{
               
                // Pages are zero-based. On any page after the first, moving back decrements the
                // page and shifts the selection back by one page.
                if (mApplication.mCurrentPage > 0)
                {
                    mApplication.mCurrentPage--;

                    // In the single-cell layout a page holds exactly one slot, so the page number
                    // is the slot index.
                    if (mCurrentLayoutMode == MxConstants.LayoutMode_e.LayoutMode_1X1)
                        mSelectedChannelIndex = mApplication.mCurrentPage;
                    else
                    {
                        // Because this branch is not 1X1, page always equals the cell count. For
                        // example, with 4 cells, going from page 2 with slot 9 selected ends on
                        // page 1 with slot 5, the same cell position.
                        int page = (int)(mCurrentLayoutMode == MxConstants.LayoutMode_e.LayoutMode_1X1 ? mApplication.mCurrentPage : (int)mCurrentLayoutMode);
                        mSelectedChannelIndex = mSelectedChannelIndex - page;
                    }
                    Console.WriteLine("mSelected Index and Current Page : {0} {1} Right Swipe ", mSelectedChannelIndex, mApplication.mCurrentPage);
                    // Passing true marks this as a swipe; the players of the new page are rebound
                    // and streamed.
                    startLivePlayers(true);
                }
                else
                    swipeRightFromStart();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

        }

        public void onLeftSwipe()
        {
            try
			{
                // Total pages rounded up, so a partly filled last page still counts. For example,
                // a limit of 10 slots with 4 cells gives ceil(2.5) = 3 pages.
                int noPage = (int)Math.Ceiling(MxConstants.MAX_CHANNEL_SUPPORTED * 1f / (int)mCurrentLayoutMode);
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Total Pages ::: {0}", noPage);
                // Advances only while a later page exists, moving the selection forward by one
                // page to keep the same cell; otherwise wraps to the first page.
                if (noPage > (mApplication.mCurrentPage + 1))
                {
                    mSelectedChannelIndex = mSelectedChannelIndex + (int)mCurrentLayoutMode;
                    mApplication.mCurrentPage++;
                    Console.WriteLine("mSelected Index and Current Page : {0} {1} Left Swipe ", mSelectedChannelIndex, mApplication.mCurrentPage);
                    startLivePlayers(true);
                }
                else
                    swipeLeftFromEnd();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void swipeLeftFromEnd()
        {
            try
			{ 
                // Setting -1 and then incrementing leaves the page at 0.
                mApplication.mCurrentPage = -1;
                // Moves the selection to the same cell on the first page. For example, with a
                // limit of 16 and 4 cells, slot 13 on the last page becomes 13 + 4 - 16 = 1.
                mSelectedChannelIndex = (mSelectedChannelIndex + (int)mCurrentLayoutMode) - MxConstants.MAX_CHANNEL_SUPPORTED;
                mApplication.mCurrentPage++;
                startLivePlayers(true);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void swipeRightFromStart()
        {
            try
			{
                // Starts one past the last zero-based page and is decremented below, so the result
                // is the last page.
                mApplication.mCurrentPage = getNoPageForCurrentLayoutMode();
                // Moves the selection to the same cell on the last page. For example, with a limit
                // of 16 and 4 cells, slot 1 becomes 16 + 1 - 4 = 13. This assumes the limit
                // divides evenly into pages.
                mSelectedChannelIndex = (MxConstants.MAX_CHANNEL_SUPPORTED + mSelectedChannelIndex) - (int)mCurrentLayoutMode;
                mApplication.mCurrentPage--;
                startLivePlayers(true);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// selectedPage is zero-based, compared directly with mApplication.mCurrentPage. The method
        /// parks one page before or after the target and lets a normal swipe step onto it, so the
        /// swipe code does the rebinding.
        /// </summary>
        public void redirectToselectedPage(int selectedPage)
        {
            try
			{
                // Keeps the cell position within the page so the same cell stays selected after
                // the jump.
                int diff = mSelectedChannelIndex % (int)mCurrentLayoutMode;
                if (selectedPage > mApplication.mCurrentPage)
                {
                    // For example, with 4 cells, page 0, slot 2 selected and target 3: the page
                    // becomes 2 and the slot 10, then onLeftSwipe moves to page 3 and slot 14.
                    mApplication.mCurrentPage = selectedPage-1;
                    mSelectedChannelIndex = mApplication.mCurrentPage * (int)mCurrentLayoutMode + diff;
                    onLeftSwipe();
                }
                else if (selectedPage != mApplication.mCurrentPage)
                {
                    // Mirror of the forward case: park one page after the target, then
                    // onRightSwipe steps back onto it.
                    mApplication.mCurrentPage = selectedPage+1;
                    mSelectedChannelIndex = mApplication.mCurrentPage * (int)mCurrentLayoutMode + diff;
                    onRightSwipe();
                }
                // Runs even when the target equals the current page, so highlighting and
                // mSelectedChannelIndex are always recomputed from the page and the cell.
                setSelectedChannel(mSelectedChannelIndex % (int)mCurrentLayoutMode);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Returns the inclusive range of absolute slots shown on the current page. If the
        /// calculation throws, both refs keep the values the caller passed in.
        /// </summary>
        public void getFirstLastIndex(ref int startIndex, ref int lastIndex)
        {
            try
			{
                startIndex = mApplication.mCurrentPage * (int)mCurrentLayoutMode;
                lastIndex = startIndex + (int)mCurrentLayoutMode - 1;
                // Clamps a partly filled last page. For example, with a limit of 10, 4 cells and
                // page 2, the range 8..11 becomes 8..9.
                lastIndex = lastIndex >= MxConstants.MAX_CHANNEL_SUPPORTED ? MxConstants.MAX_CHANNEL_SUPPORTED -1 : lastIndex;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void excludeAudio()
        {
            try
			{
                // Acts only when the audio player has a channel whose model has audio on.
                if (mApplication.mAudioPlayer.getChannelManager() != null
                    && mApplication.mAudioPlayer.getChannelManager().mChannelModel != null
                    && mApplication.mAudioPlayer.getChannelManager().mChannelModel.mIsAudioOn)
                {
                    ((MxChannelManager)mApplication.mAudioPlayer.getChannelManager()).excludeAudio();
                    // The model flag is left true while the audio state is set to OFF.
                    // onLivePlayerSingleTap reads that flag to decide whether to call includeAudio
                    // again later.
                    mApplication.mAudioPlayer.getChannelManager().mChannelModel.mIsAudioOn = true;
                    mApplication.mAudioPlayer.getChannelManager().setAudioState(MxConstants.Audio_state_e.OFF);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Binds the shared players to the slots of the current page, highlights the selected slot,
        /// and then starts streaming. It expects mArrLivePlayer to hold at least one player per
        /// cell of the current layout.
        /// </summary>
        public void startLivePlayers(Boolean isSwipeBhaviour = false)
        {
            try
			{
                int start_index = 0;
                int end_index = 0;
                getFirstLastIndex(ref start_index, ref end_index);

                List<MxLivePlayer> livePlayerList = new List<MxLivePlayer>();
                // The player index restarts at 0 for each page, so the first slot on the page
                // always goes to the first player view.
                byte p_index = 0;
                for (int i = start_index; i <= end_index; i++)
                {
                    MxLivePlayer livePlayer = null;
                    livePlayer = mArrLivePlayer[p_index++];
                    // Pinch and pan are allowed only in the single-cell layout; every multi-cell
                    // page disables them.
                    if (mCurrentLayoutMode == MxConstants.LayoutMode_e.LayoutMode_1X1)
                        livePlayer.getSurface().allowPinchAndPan(true);
                    else
                        livePlayer.getSurface().allowPinchAndPan(false);
                    // A slot may be null, and the player then carries no channel.
                    livePlayer.mChannelDbModel = mApplication.mSelectedChannelList[i];
                    // The watermark shows the one-based slot number, while mTag keeps the
                    // zero-based absolute slot.
                    livePlayer.setWaterMark("" + (i + 1));
                    livePlayer.mTag = i;
                    livePlayerList.Add(livePlayer);
                    if (i == mSelectedChannelIndex)
                    {
                        livePlayer.setSelected(true);
                    }
                    else
                    {
                        livePlayer.setSelected(false);
                    }
                }
               // Streaming runs on a thread-pool task so the caller (often the UI thread) is not
               // blocked. The two-way check runs after startLiveStream returns on that same task.
               System.Threading.Tasks.Task.Factory.StartNew(() => { startLiveStream(livePlayerList); mApplication.stopTwoWayIfChannelOrDeviceIsNotAssigned(); });
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

        }

        /// <summary>
        /// The argument is a cell index within the current page, not a slot. All players are
        /// unhighlighted except that cell.
        /// </summary>
        public void setSelectedChannel(int selectedLivePlayerIndex)
        {
            try
            {
                for (int i = 0; i < mArrLivePlayer.Count; i++)
                {
                    if (i == selectedLivePlayerIndex)
                    {
                        mArrLivePlayer[i].setSelected(true);
                    }
                    else
                    {
                        mArrLivePlayer[i].setSelected(false);
                    }
                }

                // Converts the cell back to an absolute slot. For example, page 2 with 4 cells and
                // cell 1 gives slot 9.
                mSelectedChannelIndex = (mApplication.mCurrentPage * (int)mCurrentLayoutMode) + selectedLivePlayerIndex;
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Layout mode ::: {0}", mSelectedChannelIndex.ToString());
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void setCurrentLayout(MxConstants.LayoutMode_e layoutMode)
        {
            try
			{
                // Stores the outgoing layout before switching, but only when it is not 1X1, so
                // entering single view does not overwrite the saved multi-cell layout.
                if (mCurrentLayoutMode != MxConstants.LayoutMode_e.LayoutMode_1X1)
                {
                    mApplication.setLayoutMode(mCurrentLayoutMode);
                }
                mCurrentLayoutMode = layoutMode;
                // Chooses the page that contains the selected slot under the new layout. For
                // example, switching to 4 cells with slot 9 selected gives page 2.
                mApplication.mCurrentPage = mSelectedChannelIndex / (int)mCurrentLayoutMode;

                foreach (MxLivePlayer livePlayer in mApplication.mListLivePlayer)
                {
                    // Stopped players are shown as connecting again; players in any other status
                    // keep it.
                    if (livePlayer.getPlayerStatus() == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_STOP)
                        livePlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void startLiveStream(List<MxLivePlayer> livePlayers)
        {
            try
			{
                // Converts the players into player models and hands them to the pool manager,
                // which decides which channels to start.
                mApplication.mPoolManager.startChannels(getPlayerList(livePlayers));
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void updateCurrentAdapter()
            {
                // Registers this adapter as the application's current adapter.
                mApplication.mCurrentAdapter = this;
            }

        public Surface_Screen_Mode_e getCurrentDisplayViewMode()
        {
            // A default view setting of 0 means full screen; any other value means 4:3.
            if (mApplication.mSettingManager.mSettingInfoModal.mDefaultview == 0)
                return Surface_Screen_Mode_e.SURFACE_SCREEN_MODE_FULL_SCREEN;
            else
                return Surface_Screen_Mode_e.SURFACE_SCREEN_MODE_4_IS_TO_3;
        }

        public MxConstants.LayoutMode_e getCurrentLayoutMode()
        {
            // Always returns the single-cell layout, whatever mCurrentLayoutMode holds.
            return MxConstants.LayoutMode_e.LayoutMode_1X1;
        }

        public int getCurrentPageNumber()
        {
            return 1;
        }

        public int getCurrentWindowNumber()
        {
            return mSelectedCurrentWindow;
        }

        public void setCurrentWindowNo(int windowNo)
        {
            mSelectedCurrentWindow = windowNo;
        }

        public MxConstants.ViewMode_e getCurrentViewMode()
        {
            // LIVE is returned if reading the application's view mode throws.
            MxConstants.ViewMode_e currViewMode = MxConstants.ViewMode_e.ViewMode_LIVE;
            try
            {
				currViewMode = mApplication.mCurrViewMode;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return currViewMode;
        }

        public int getNoPageForCurrentLayoutMode()
        {
            int pageCount = 0;
            try
            {
                // Same rounded-up page count that onLeftSwipe computes inline. It is 0 only if the
                // calculation throws.
                pageCount = (int)Math.Ceiling(MxConstants.MAX_CHANNEL_SUPPORTED * 1f / (int)mCurrentLayoutMode);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return pageCount;
        }

        public String[] getStreamType()
        {
            // Index 0 is the main stream and index 1 the sub stream.
            return new String[] { "Main Stream", "Sub Stream" };
        }

        public void onLivePlayerSingleTap(MxChannelManager channel)
        {
            try
			{
                // If other channnel is playing audio, or audio changed via audio control
                if ((mApplication.mAudioPlayer.getChannelManager() != null) &&
                    (mApplication.mAudioPlayer.getChannelManager().mChannelModel != null) &&
                    (mApplication.mAudioPlayer.getChannelManager().mChannelModel.mIsAudioOn) &&
                    (!mApplication.mAudioPlayer.getChannelManager().Equals(channel)))
                {
                    ((MxChannelManager)mApplication.mAudioPlayer.getChannelManager()).excludeAudio();
                    // The channel losing focus keeps its audio flag true after excludeAudio,
                    // matching excludeAudio above.
                    mApplication.mAudioPlayer.getChannelManager().mChannelModel.mIsAudioOn = true;
                }
                // If incoming channel is supposed to be playing audio
                if (channel.mChannelModel != null)
                {
                    // Audio is resumed only when the channel's flag asks for it and the channel is
                    // neither ON nor PLAY, so a channel already playing is not restarted.
                    if ((channel.mChannelModel.mIsAudioOn) && (channel.getAudioState() != MxConstants.Audio_state_e.ON
                        && channel.getAudioState() != MxConstants.Audio_state_e.PLAY))
                        channel.includeAudio();
                }
                // The tapped channel becomes the audio player's channel in every case, even when
                // its audio stays off.
                if (mApplication.mAudioPlayer != null) mApplication.mAudioPlayer.setAudioChannel(channel);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Records a local-recording event for the channel in the database, with the type argument
        /// stored as the event state.
        /// </summary>
        public void addEventToDb(MxChannelDBModel mChannelModel, byte type)
        {
            try
            {
                List<MxEventsLRCDBModel> events = new List<MxEventsLRCDBModel>();

                MxEventsLRCDBModel mNotification = new MxEventsLRCDBModel();
                DateTime now = DateTime.Now;
                // Formatting and reparsing the current time keeps it only to whole seconds;
                // sub-second precision is dropped.
                String dateTime = now.ToString("ddMMyyyyHHmmss");
                mNotification.mStartDateTime = MxDateTimeUtil.getDateTime(dateTime, "ddMMyyyyHHmmss");
                mNotification.mEventType = (MxEventType)Convert.ToInt16("1");
                mNotification.mEvent = Convert.ToInt32("99");
                mNotification.mDetails = mChannelModel.mChannelID;
                // The device name is stored in both the device and NVR fields, and
                // mChannelModel.mDeviceRefObj must be set or the method throws and only logs.
                mNotification.mDeviceName = mChannelModel.mDeviceRefObj.mDeviceName;
                mNotification.mNvrName = mChannelModel.mDeviceRefObj.mDeviceName;
                mNotification.mAdvanceDetail = mChannelModel.mChannelName;
                mNotification.mEventName = "Camera - Local Recording";
                mNotification.mDeviceUUID = mChannelModel.mDeviceUUID;
                // The event is stored as not new.
                mNotification.isNewEvent = "0";
                mNotification.mState = type;

                events.Add(mNotification);

                if (events != null && events.Count > 0)
                {
                    // Inserted as a one-item batch through the shared database helper.
                    MxSightDBHelper.sharedInstance.insertLocalRecordingEventList(events);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// camPosition is a zero-based slot, and the page it returns is one-based. For example,
        /// slot 9 with 4 cells gives page 3 and the range 8..11, clamped to the slot limit. The
        /// result is null on failure.
        /// </summary>
        public int[] getNewPageData(int camPosition, MxConstants.LayoutMode_e newLayoutMode)
        {
            try
            {
                int noOfCellInGrid = (int)newLayoutMode;
                int noPage = camPosition / noOfCellInGrid + 1;
                int[] data = getFirstLastItemFromPage(noPage, newLayoutMode);
                return new int[3] { noPage, data[0], data[1] };
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
                return null;
            }
        }


        /// <summary>
        /// pageNum is one-based. Returns the inclusive first and last slot, with the last clamped
        /// to the slot limit, or null on failure.
        /// </summary>
        public int[] getFirstLastItemFromPage(int pageNum, MxConstants.LayoutMode_e layoutMode)
        {
            try
            {
                int noOfCellInGrid = (int)layoutMode;
                int pageNo = pageNum;
                // (pageNo - 1) * cells. For example, page 3 with 4 cells starts at slot 8 and ends
                // at 11.
                int firstIndex = ((pageNo * noOfCellInGrid) - noOfCellInGrid);
                int lastIndex = (pageNo * noOfCellInGrid) - 1;
                lastIndex = lastIndex >= MxConstants.MAX_CHANNEL_SUPPORTED ? MxConstants.MAX_CHANNEL_SUPPORTED - 1 : lastIndex;
                return new int[2] { firstIndex, lastIndex };
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
                return null;
            }
        }

        public bool isLiveToolBarEnable()
        {
            bool status = false;
            try
            {
                // Always false in My View mode. Otherwise true when any slot holds an object whose
                // runtime type is exactly MxChannelDBModel.
                if (mApplication.mCurrViewMode != MxConstants.ViewMode_e.ViewMode_MYVIEW)
                    status = mApplication.mSelectedChannelList.FindAll(delegate (MxChannelDBModel channel) { return channel != null && channel.GetType() == typeof(MxChannelDBModel); }).Count > 0;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return status;
        }

        public bool ptzToolBarisSelected()
        {
            bool status = false;
            try
            {
                status = true;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return status;
        }

        /// <summary>
        /// Puts a camera into the selected slot.
        /// </summary>
        public void onAddCameraClick(MxChannelDBModel chnnelDbModel)
        {
            try
			{
                if (mSelectedChannelIndex != -1)
                {
                    // If the same camera, matched on device UUID and channel ID, already sits in
                    // another slot, that slot is emptied so one camera never occupies two slots.
                    int index = mApplication.mSelectedChannelList.FindIndex(delegate (MxChannelDBModel channel) { return channel != null && channel.mDeviceUUID == chnnelDbModel.mDeviceUUID && channel.mChannelID == chnnelDbModel.mChannelID; });
                    if (index > -1)
                    {
                        mApplication.mSelectedChannelList[index] = null;
                    }
                    mApplication.mSelectedChannelList[mSelectedChannelIndex] = chnnelDbModel;
                    chnnelDbModel.mIsSelected = true;
                    // Rebinds the page as a non-swipe update so the new camera starts streaming.
                    startLivePlayers(false);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void clearPage()
        {
            try
			{
                // getFirstLastItemFromPage is one-based, hence the +1 on the zero-based current
                // page.
                int[] currentPageIndex = getFirstLastItemFromPage(mApplication.mCurrentPage + 1, mCurrentLayoutMode);
                if (currentPageIndex != null && currentPageIndex.Length > 0)
                {
                    byte index = 0;
                    // Walks the page's absolute slots while taking the player views in on-screen
                    // order from index 0.
                    for (int j = currentPageIndex[0]; j <= currentPageIndex[currentPageIndex.Count() - 1]; j++)
                    {
                        MxLivePlayer livePlayer = null;
                        livePlayer = mArrLivePlayer[index++];
                        if (j != -1)
                        {
                            if (livePlayer.mChannelDbModel != null)
                            {
                                // The channel model's selection, audio and two-way flags are reset
                                // before the slot is emptied, so the model does not stay marked as
                                // in use.
                                livePlayer.mChannelDbModel.mIsSelected = false;
                                livePlayer.mChannelDbModel.mIsAudioOn = false;
                                livePlayer.mChannelDbModel.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_NONE_MODE;
                            }
                            mApplication.mSelectedChannelList[j] = null;
                            // Detaches the player from its channel manager and shows the watermark
                            // state for the now empty cell.
                            livePlayer.mChannelManager.mVideoPlayer = null;
                            livePlayer.mChannelManager.mChannelModel = null;
                            livePlayer.mChannelDbModel = null;
                            livePlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_WATER_MARK);
                        }
                    }
                }
                // Rebinds the page, which now has only empty slots, and then lets the application
                // refresh its selected-channel list.
                startLivePlayers();
                mApplication.updateSelectedChannelList();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Removes the camera in the selected slot. It assumes livePlayer is the player bound to
        /// mSelectedChannelIndex and that it has a channel model.
        /// </summary>
        public void onCloseCamera(MxLivePlayer livePlayer)
        {
            try
			{
                if (mSelectedChannelIndex != -1)
                {
                    livePlayer.mChannelDbModel.mIsSelected = false;
                    livePlayer.mChannelDbModel.mIsAudioOn = false;
                    livePlayer.mChannelDbModel.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_NONE_MODE;
                    mApplication.mSelectedChannelList[mSelectedChannelIndex] = null;
                    // The stream is stopped while the manager still holds its player and model,
                    // and only then are both cleared.
                    livePlayer.mChannelManager.stopLiveStream();
                    livePlayer.mChannelManager.mVideoPlayer = null;
                    livePlayer.mChannelManager.mChannelModel = null;
                    livePlayer.mChannelDbModel = null;
                    livePlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_WATER_MARK);
                }
                // Runs even when nothing was selected, so the two-way session is rechecked after
                // every close.
                mApplication.stopTwoWayIfChannelOrDeviceIsNotAssigned();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void stopAllChannels()
        {
            try
            {
                // Reports each device manager to the channel pool through deviceLoginFailed before
                // the slots are cleared.
                foreach (KeyValuePair<String, MxDeviceManager> device in mApplication.mPoolManager.mDevicePool.mDeviceMgrs)
                {
                    MxDeviceManager deviceMgr = device.Value;
                    mApplication.mPoolManager.mChannelPool.deviceLoginFailed(deviceMgr, 0, false);
                }
                // Every slot is emptied, and channels that were assigned have their audio flag
                // cleared first.
                for (int i = 0; i < mApplication.mSelectedChannelList.Count; i++)
                {
                    if (mApplication.mSelectedChannelList[i] != null)
                    {
                        mApplication.mSelectedChannelList[i].mIsAudioOn = false;
                        mApplication.mSelectedChannelList[i] = null;
                    }
                }
                // All is used only to visit every element; the lambdas always return true, so no
                // device or channel is skipped. Every channel of every device is left unselected
                // with no two-way mode.
                mApplication.mDeviceList.All(dev =>
                {
                    dev.mChannelList.All(chnl =>
                    {
                        chnl.mIsSelected = false;
                        chnl.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_NONE_MODE;
                        return true;
                    });
                    return true;
                });
                foreach (MxLivePlayer livePlayer in mArrLivePlayer)
                {
                    livePlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_WATER_MARK);
                }

                // Run last, after all slots are empty, so the two-way check sees no assigned
                // channel.
                mApplication.stopTwoWayIfChannelOrDeviceIsNotAssigned();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }


        public void startLiveSequence()
        {
            try
            {
                // If all selected cameras are on one page dont proceed
                bool isNoNeedForSequence = true;
                int pageIndex = -1;
                // Sequencing is needed only when slots span more than one page. The page of the
                // first entry is compared with later entries, and the loop stops at the first
                // entry on a later page. IndexOf returns the first match, so repeated values, null
                // included, all map to their first position.
                foreach (MxChannelDBModel channel in mApplication.mSelectedChannelList)
                {
                    int position = mApplication.mSelectedChannelList.IndexOf(channel);
                    if (pageIndex == -1)
                        pageIndex = position / (int)mCurrentLayoutMode;
                    if (pageIndex < (position / (int)mCurrentLayoutMode))
                    {
                        isNoNeedForSequence = false;
                        break;
                    }
                }
                if (isNoNeedForSequence)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "SEQUENCE NOT START");
                    return;
                }
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "SEQUENCE START");

                // The stored preference is an index into the application's sequence options, which
                // hold seconds. For example, an option of 5 gives a 5000 ms first delay and
                // period.
                int index = mApplication.mSettingManager.mSettingInfoModal.mPreferredSequenceTimeIntervalIndex;
                int _actualTime = mApplication.mSequenceOptions[index] * 1000;
                // A running timer is kept as is, so to apply a new interval it must be stopped
                // first, as resumeSequencingOnDoubleTap does.
                if (mSequenceTimer == null)
                    mSequenceTimer = new Timer(state => timerTriggedForSequence(), null, _actualTime, _actualTime);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public int getCurrentPage()
        {
            int page = -1;
            try
            {
                // -1 is returned only if reading the application's page throws.
                page = mApplication.mCurrentPage;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return page;

        }

        /// <summary>
        /// Timer callback: runs on a thread-pool thread and moves all work to the main thread,
        /// because the swipes it calls rebind views.
        /// </summary>
        private void timerTriggedForSequence()
        {
            try
			{
                MxUtils.runOnMainUIThread(
                    delegate ()
                    {
                        int first_index = -1;
                        int last_index = -1;
                        int pageNumber = -1;
                        // Finds the first and last assigned slots. last_index stays -1 when only
                        // one slot is assigned.
                        for (int i = 0; i < MxConstants.MAX_CHANNEL_SUPPORTED; i++)
                        {
                            MxChannelDBModel channel = mApplication.mSelectedChannelList[i];
                            if (channel != null && channel.GetType() == typeof(MxChannelDBModel))
                            {
                                if (first_index == -1)
                                {
                                    first_index = i;
                                }
                                else
                                {
                                    last_index = i;
                                }
                            }
                        }
                        // Zero-based page of the first assigned slot.
                        pageNumber = first_index / (int)mCurrentLayoutMode;

                        // Zero-based page of the last assigned slot. With last_index -1, integer
                        // division gives 0.
                        int deviceIndex = (last_index / (int)mCurrentLayoutMode);
                       
                        // At or past the last occupied page, it wraps to the first occupied page.
                        // Setting the page to first page + 1 makes onRightSwipe step back onto it.
                        // For example, with 4 cells and slots 1 and 13 assigned on page 3, the
                        // page is set to 1 and onRightSwipe moves it to 0. Otherwise it advances
                        // one page.
                        if (deviceIndex <= mApplication.mCurrentPage)
                        {
                            mApplication.mCurrentPage = (pageNumber + 1);
                            onRightSwipe();
                        }
                        else
                            onLeftSwipe();

                        // The listener gets the page after the swipe so it can update the page
                        // indicator.
                        if (mListener != null) mListener.updatePageNumber(mApplication.mCurrentPage);
                    });
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void stopLiveSequence()
        {
            try
            {
                if (mSequenceTimer != null)
                {
                    // Disposing stops further callbacks; clearing the field lets startLiveSequence
                    // create a fresh timer.
                    mSequenceTimer.Dispose();
                    mSequenceTimer = null;
                }
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// mPageNo is one-based, while redirectToselectedPage takes a zero-based page.
        /// </summary>
        public void goToSearchedCamera(MxChannelDBModel chnnl)
        {
            try
            {
                redirectToselectedPage(chnnl.mPageNo - 1);
                // Finds the camera's slot by device UUID and channel ID, using the same exact-type
                // check on the model as isLiveToolBarEnable.
                int index = mApplication.mSelectedChannelList.FindIndex(delegate (MxChannelDBModel channel) { return channel != null && channel.GetType() == typeof(MxChannelDBModel) && (channel.mDeviceUUID.Equals(chnnl.mDeviceUUID) && channel.mChannelID.Equals(chnnl.mChannelID)); });
                // The slot is turned into a cell on the current page so the camera is highlighted.
                setSelectedChannel(index % (int)mCurrentLayoutMode);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void resumeSequencingOnDoubleTap()
        {
            try
            {
                // Stop then start resets the timer and rereads the preferred interval; a plain
                // start would keep the existing timer.
                stopLiveSequence();
                startLiveSequence();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void stopCurrentPageChannnels()
        {
            try
            {
                // Every shared player, not only those on the current page, loses its channel
                // model.
                foreach (MxLivePlayer livePlayer in mArrLivePlayer)
                {
                    livePlayer.mChannelDbModel = null;
                }
                // Unlike startLivePlayers, this hands the now-empty players to the pool
                // synchronously on the calling thread.
                startLiveStream(mArrLivePlayer);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        internal void removePTZCommands()
        {
            try
            {
                MxDeviceManager deviceManager = null;
                // Picks the player in the selected cell (slot modulo the cell count) and looks up
                // its device manager by the channel's device UUID.
                MxApplication.mSharedInstance.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(mArrLivePlayer[mSelectedChannelIndex % (int)mCurrentLayoutMode].getChannelManager().mChannelModel.mDeviceUUID, out deviceManager);
                if (deviceManager != null)
                {
                    // Only P2P connections have their queued PTZ commands cleared; other
                    // connection modes are left as they are.
                    if (deviceManager.mDeviceDBModel?.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                        deviceManager.mP2PManager.removePTZCommandsFromQueue();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void onLiveToolbarItemClicked(MxLiveToolBarType_e toolBarType, MxChannelManager channelManager)
        {
            try
            {
                switch (toolBarType)
                {
                    case MxLiveToolBarType_e.LIVE_TOOLBAR_START:
                        if (channelManager != null)
                        {
                            channelManager.playLiveView();
                        }
                        break;

                    case MxLiveToolBarType_e.LIVE_TOOLBAR_STOP:
                        if (channelManager != null)
                        {
                            channelManager.stopLiveView();
                            // Stopping live view also clears the channel's audio flag, so tapping
                            // the cell later does not resume audio.
                            channelManager.mChannelModel.mIsAudioOn = false;
                        }
                        break;

                    case MxLiveToolBarType_e.LIVE_TOOLBAR_AUDIO_ON:
                        channelManager.includeAudio();
                        break;

                    case MxLiveToolBarType_e.LIVE_TOOLBAR_AUDIO_OFF:
                        channelManager.excludeAudio();
                        break;

                    // Sequence toggles act on this adapter's timer and not on the channel manager.
                    case MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_ON:
                        startLiveSequence();
                        break;

                    case MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_OFF:
                        stopLiveSequence();
                        break;
                }
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void onPTZToolbarItemClicked(MxPTZToolBarType_e toolBarType, MxChannelManager channelManager)
        {
            try
            {
                switch (toolBarType)
                {
                    case MxPTZToolBarType_e.PTZ_TOOLBAR_ZOOM_IN:
                        // Zoom and tour commands go straight to the given channel manager.
                        channelManager.setPTZZoom(PTZ_ZOOM_TYPE_e.PTZ_ZOOM_IN);
                        break;

                    case MxPTZToolBarType_e.PTZ_TOOLBAR_ZOOM_OUT:
                        channelManager.setPTZZoom(PTZ_ZOOM_TYPE_e.PTZ_ZOOM_OUT);
                        break;

                    case MxPTZToolBarType_e.PTZ_TOOLBAR_PTZ_TOUR:
                        channelManager.resumePTZTour();
                        break;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void onPTZUpSwipe(int velocity, MxChannelManager channelManager)
        {
            try
            {
                // Pan is NONE and tilt is UP; velocity is passed through unchanged. The other
                // swipe handlers differ only in direction.
                if (channelManager != null)
                    channelManager.ptzPanTilt(MxPTZSetPanTiltTask.PTZ_PAN_TYPE_e.PTZ_PAN_NONE, MxPTZSetPanTiltTask.PTZ_TILT_TYPE_e.PTZ_TILT_UP, velocity);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

        }

        public void onPTZpDownSwipe(int velocity, MxChannelManager channelManager)
        {
            try
            {
                if (channelManager != null)
                    channelManager.ptzPanTilt(MxPTZSetPanTiltTask.PTZ_PAN_TYPE_e.PTZ_PAN_NONE, MxPTZSetPanTiltTask.PTZ_TILT_TYPE_e.PTZ_TILT_DOWN, velocity);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void onPTZLeftSwipe(int velocity, MxChannelManager channelManager)
        {
            try
            {
                if (channelManager != null)
                    channelManager.ptzPanTilt(MxPTZSetPanTiltTask.PTZ_PAN_TYPE_e.PTZ_PAN_LEFT, MxPTZSetPanTiltTask.PTZ_TILT_TYPE_e.PTZ_TILT_NONE, velocity);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void onPTZRightSwipe(int velocity, MxChannelManager channelManager)
        {
            try
            {
                if (channelManager != null)
                    channelManager.ptzPanTilt(MxPTZSetPanTiltTask.PTZ_PAN_TYPE_e.PTZ_PAN_RIGHT, MxPTZSetPanTiltTask.PTZ_TILT_TYPE_e.PTZ_TILT_NONE, velocity);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void changeStreamOfChannel(MxChannelManager channelManager, ChannelStream channelStream)
        {
            try
            {
                if (channelManager != null)
                {
                    // Returns early when the requested stream is already current, so the stream is
                    // not restarted.
                    if (channelStream == channelManager.mChannelModel.mCurrentStream)
                    {
                        return;
                    }
                    channelManager.changeStreamType(channelStream);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #region UTILITY METHODS

        /// <summary>
        /// Wraps each player with its current channel model for the pool manager, keeping player
        /// order. A model may be null for an empty cell. If wrapping throws, the items built so far
        /// are returned.
        /// </summary>
        private List<MxChannelVideoPlayerModel> getPlayerList(List<MxLivePlayer> livePlayers)
        {
            List<MxChannelVideoPlayerModel> playerList = null;
            try
            {
                playerList = new List<MxChannelVideoPlayerModel>();
                foreach (MxLivePlayer channel in livePlayers)
                {
                    MxChannelVideoPlayerModel mPlayerModel = new MxChannelVideoPlayerModel(channel.mChannelDbModel, channel);
                    playerList.Add(mPlayerModel);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return playerList;
        }

		#endregion //UTILITY METHODS

        #region -ToolBarHelper

        /// <summary>
        /// position follows the row order of getDialogCell. For the speak rows, an Enable cell
        /// starts two-way audio, and any other cell type (such as the Selected row shown while
        /// already speaking) stops it.
        /// </summary>
        public void onSelectedItem(int position, MxDialogCellModel selectedModel)
        {
            try
			{
                // The highlighted player is the one the dialog acts on.
                MxLivePlayer livePlayer = mArrLivePlayer.Find(delegate (MxLivePlayer l) { return l.isVideoPlayerSelected(); });
                switch (position)
                {
                    // Make a call
                    case 0:
                        // Any running two-way session is stopped before the listener is asked to
                        // call the channel's mobile number.
                        mApplication.mTwoWayAudioMgr.stopTwoWayComm();
                        String phone = livePlayer.mChannelManager.mChnlMobileNo;
                        if (mListener != null) mListener.makeCallWith(phone);
                        break;

                    // Speak to device
                    case 1:
                        // Start or stop 
                        if (selectedModel.mType == DialogCellType_e.DialogCellType_Enable)
                        {
                            mCommModel = new MxTwoWayCommModel();
                            mCommModel.mChannelModel = livePlayer.mChannelDbModel;
                            // If the channel model lacks its device, it is looked up in the global
                            // device list by UUID so the comm model carries the device.
                            if (livePlayer.mChannelDbModel != null && livePlayer.mChannelDbModel.mDeviceRefObj == null)
                            {
                                livePlayer.mChannelDbModel.mDeviceRefObj = MxApplication.mSharedInstance.mDeviceList.Find(delegate (MxDeviceDBModel obj) { return obj.mDeviceUUID.Equals(livePlayer.mChannelDbModel.mDeviceUUID); });
                            }
                            mCommModel.mDeviceModel = livePlayer.mChannelDbModel.mDeviceRefObj;
                            mCommModel.mCommMode = MxTwoWayCommMode_e.TWO_WAY_DEVICE_MODE;
                            // The request is sent only when the listener's runtime type is exactly
                            // MxHomeActivity.
                            if (mListener != null && mListener.GetType() == typeof(MxHomeActivity)) mListener.startTwoWayCommunication(mCommModel);
                        }
                        else
                        {
                            // Tapping the row while not Enable ends the current two-way session.
                            mApplication.mTwoWayAudioMgr.stopTwoWayComm();
                        }
                        break;

                    // Speak to chanmel
                    case 2:
                        // Start or stop 
                        if (selectedModel.mType == DialogCellType_e.DialogCellType_Enable)
                        {
                            mCommModel = new MxTwoWayCommModel();
                            mCommModel.mChannelModel = livePlayer.mChannelDbModel;
                            if (livePlayer.mChannelDbModel != null && livePlayer.mChannelDbModel.mDeviceRefObj == null)
                            {
                                livePlayer.mChannelDbModel.mDeviceRefObj = MxApplication.mSharedInstance.mDeviceList.Find(delegate (MxDeviceDBModel obj) { return obj.mDeviceUUID.Equals(livePlayer.mChannelDbModel.mDeviceUUID); });
                            }
                            mCommModel.mDeviceModel = livePlayer.mChannelDbModel.mDeviceRefObj;
                            mCommModel.mCommMode = MxTwoWayCommMode_e.TWO_WAY_CHANNEL_MODE;
                            if (mListener != null && mListener.GetType() == typeof(MxHomeActivity)) mListener.startTwoWayCommunication(mCommModel);
                        }
                        else
                        {
                            mApplication.mTwoWayAudioMgr.stopTwoWayComm();
                        }
                        break;
                }
            }
            catch (Exception ex)
			{
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

        }

        /// <summary>
        /// Builds the three audio dialog rows for the highlighted player. Their labels and states
        /// depend on its current two-way mode.
        /// </summary>
        public List<MxDialogCellModel> getDialogCell()
        {
            List<MxDialogCellModel> list = null;
            try
            {
                MxLivePlayer livePlayer = mArrLivePlayer.Find(delegate (MxLivePlayer l) { return l.isVideoPlayerSelected(); });
                list = new List<MxDialogCellModel>(3);
                // Call starts disabled and camera speech enabled, then the checks below adjust
                // both.
                DialogCellType_e callSoundActionType = DialogCellType_e.DialogCellType_Disable;
                DialogCellType_e channelSoundActionType = DialogCellType_e.DialogCellType_Enable;
                // The call row is enabled only when the channel has a non-empty mobile number.
                if (livePlayer != null && livePlayer.mChannelManager != null && !string.IsNullOrEmpty(livePlayer.mChannelManager.mChnlMobileNo))
                {
                    callSoundActionType = string.IsNullOrEmpty(livePlayer.mChannelManager.mChnlMobileNo) ? DialogCellType_e.DialogCellType_Disable : DialogCellType_e.DialogCellType_Enable;
                }
                if (livePlayer != null && livePlayer.mChannelDbModel != null)
                {
                    // Cameras of type MOBILIX1080H never get the speak-to-camera row enabled.
                    channelSoundActionType = livePlayer.mChannelDbModel.mCameraType == MxConstants.MXCamera_Type.MOBILIX1080H ? DialogCellType_e.DialogCellType_Disable : DialogCellType_e.DialogCellType_Enable;
                }
                MxTwoWayCommMode_e mode = livePlayer.mChannelDbModel.mTwoWayMode;
                switch (mode)
                {
                    case MxTwoWayCommMode_e.TWO_WAY_NONE_MODE:
                        DialogCellType_e deviceSoundActionType = DialogCellType_e.DialogCellType_Enable;
                        // With no active session, both speak rows are disabled when the
                        // application reports two-way unsupported for the channel.
                        if (livePlayer != null && livePlayer.mChannelDbModel != null && !MxApplication.isTwoWayCommSupported(livePlayer.mChannelDbModel))
                        {
                            deviceSoundActionType = DialogCellType_e.DialogCellType_Disable;
                            channelSoundActionType = DialogCellType_e.DialogCellType_Disable;
                        }
                        list.Add(new MxDialogCellModel("Call", callSoundActionType));
                        list.Add(new MxDialogCellModel("Speak to Device", deviceSoundActionType));
                        list.Add(new MxDialogCellModel("Speak to Camera", channelSoundActionType));
                        break;

                    case MxTwoWayCommMode_e.TWO_WAY_DEVICE_MODE:
                        list.Add(new MxDialogCellModel("Call", callSoundActionType));
                        // While speaking to the device, that row reads Speaking and is Selected,
                        // so tapping it in onSelectedItem stops the session.
                        list.Add(new MxDialogCellModel("Speaking to Device", DialogCellType_e.DialogCellType_Selected));
                        list.Add(new MxDialogCellModel("Speak to Camera", channelSoundActionType));
                        break;

                    case MxTwoWayCommMode_e.TWO_WAY_CHANNEL_MODE:
                        list.Add(new MxDialogCellModel("Call", callSoundActionType));
                        // While speaking to the camera, the device row is always Enable and the
                        // camera row is Selected.
                        list.Add(new MxDialogCellModel("Speak to Device", DialogCellType_e.DialogCellType_Enable));
                        list.Add(new MxDialogCellModel("Speaking to Camera", DialogCellType_e.DialogCellType_Selected));
                        break;
                }
            }
            catch (Exception ex)
			{
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return list;
        }

        public void startTwoWayAudioCommunication(MxTwoWayCommModel mCommunicationModel)
        {
            try
			{
                // A null model is ignored. Otherwise the two-way audio manager starts the session
                // described by the model.
                if (mCommunicationModel != null) mApplication.mTwoWayAudioMgr.startTwoWayComm(mCommunicationModel);
            }
            catch (Exception ex)
			{
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #endregion // -ToolBarHelper
    }
}
