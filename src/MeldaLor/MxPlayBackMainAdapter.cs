using System;
using System.Collections.Generic;
using System.Reflection;
using DorriTor;
using static DorriTor.MxRPBPlayer;

namespace MeldaLor
{
    /// <summary>
    /// Callbacks from the channel manager and the clip download manager arrive on the methods in
    /// the last two regions, and every call out to the playback listener is posted through
    /// MxUtils.runOnMainUIThread.
    /// </summary>
    public class MxPlayBackMainAdapter : MxBaseAdapter, IMxRPBChannelManagerListener, IMxClipDownloadManagerListener
    {
        /// <summary>
        /// Backing store for mPlaybackListner; a WeakReference does not keep the listener alive, so
        /// it can disappear without any call on this adapter.
        /// </summary>
        private WeakReference _playbackListener;
        private MxPlayBackInfoModel mPlaybackInfoModel;
        /// <summary>
        /// Backing store for mRPBChnlManager, also weak: the manager is borrowed from the channel
        /// pool rather than created here.
        /// </summary>
        private WeakReference _rPBChnlManager;
        /// <summary>
        /// Returns null both when no listener was ever set and when the referenced object has been
        /// collected, which is why callers test it before posting to the UI thread.
        /// </summary>
        IMxPlayBackMainAdapter mPlaybackListner
        {
            get
            {
                if (_playbackListener != null)
                {
                    return _playbackListener.Target as IMxPlayBackMainAdapter;
                }
                return null;
            }
            set
            {
                // A null value is ignored rather than stored, so assigning null keeps the previous
                // reference; clearing has to go through _playbackListener directly, as dispose
                // does.
                if (value != null)
                {

                    _playbackListener = new WeakReference(value);
                }
            }
        }
        /// <summary>
        /// Same weak-reference rule as mPlaybackListner: reading gives null once the manager is
        /// collected, and assigning null changes nothing.
        /// </summary>
        MxRPBChannelManager mRPBChnlManager
        {
            get
            {
                if (_rPBChnlManager != null)
                {
                    return _rPBChnlManager.Target as MxRPBChannelManager;
                }
                return null;
            }
            set
            {
                if (value != null)
                {

                    _rPBChnlManager = new WeakReference(value);
                }
            }
        }



        /// <summary>
        /// Players for this session; created empty in the constructor, walked by terminatePlayback
        /// to stop each player's channel manager, and emptied again in unInitRPB.
        /// </summary>
        public List<MxRPBPlayer> mArryRPBPlayer { get; private set; }

        /// <summary>
        /// Created anew on each startClipDownload call and null before the first one, so the
        /// methods that call it without a check end in their catch blocks until then.
        /// </summary>
        private MxClipDownloadManager mClipDownloadManager { get; set; }

        /// <summary>
        /// Set true once a clip download starts and false when a stream is started or played; while
        /// true, didEnterForground skips resuming playback.
        /// </summary>
        private bool mIsClipDownloadOn { get; set; }


        //! Values on which trimming will happen
        public float mLowerValue { get; set; }
        /// <summary>
        /// Both bounds are offsets in seconds from the playback start command; startClipDownload
        /// adds them to the parsed start time to get the clip range.
        /// </summary>
        public float mUpperValue { get; set; }

        /// <summary>
        /// When not empty, replaces the play time that onRPBSessionIdCompletion would otherwise
        /// take from the start command, so the first play can begin part way into the range.
        /// </summary>
        public string playStartTime = string.Empty;
        /*!
         * @brief : Initialization for the RPB
         * @param : listener, playback info model, application
         * @return : void
         */
        public MxPlayBackMainAdapter(IMxPlayBackMainAdapter baseType,MxPlayBackInfoModel playbackInfoModel,MxApplication _app) : base(baseType,_app)
        {
            // Stored through the weak setter; a null listener leaves none registered, and every UI
            // notification is then skipped.
            mPlaybackListner = baseType;
            mPlaybackInfoModel = playbackInfoModel;
            // Must run before any stream call because it binds the channel manager and writes the
            // request fields that several play methods only partly overwrite; it reads
            // mPlaybackInfoModel, so the assignment above has to come first.
            prepareRequestModel();
            mArryRPBPlayer = new List<MxRPBPlayer>();
            // Two-way audio is stopped on entry to playback when the application has a manager for
            // it; a null application skips this without error.
            if(_app != null && _app.mTwoWayAudioMgr != null)
            _app.mTwoWayAudioMgr.stopTwoWayComm();
            // A new adapter starts with no clip download, so the first foreground return may
            // resume playback.
            mIsClipDownloadOn = false;

        }
        /// <summary>
        /// The finalizer reaches the same dispose body as an explicit call, so dispose can run
        /// twice; each step only clears references, and any exception is logged.
        /// </summary>
        ~MxPlayBackMainAdapter()
        {
            dispose();
        }
        public override void dispose()
        {
            try
            {
                // The backing fields are nulled first because the property setters below ignore
                // null and would leave the weak references in place.
                _playbackListener = null;
                mPlaybackListner = null;
                mPlaybackInfoModel = null;
                _rPBChnlManager = null;
                mRPBChnlManager = null;
                // Base cleanup runs last, inside the same try, so an exception there is logged
                // like the others.
                base.dispose();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

        }
        /// <summary>
        /// Marks this adapter as the application's current one, replacing whichever adapter held
        /// that slot.
        /// </summary>
        public void updateCurrentAdapter()
        {
            mApplication.mCurrentAdapter = this;
        }

        /*!
         * @brief : Preparation of request Model which is needed for REST request
         * @param : void
         * @return : void
         */
        void prepareRequestModel()
        {
            // Any failure in here, such as an empty pool list or a null playback model, is logged
            // and leaves the request object only partly filled.
            try
            {
                //get info about RPB channel manager
                if (mRPBChnlManager == null)
                {                    
                    // Binding happens once per adapter: the first manager in the pool's RPB list
                    // is taken, and later calls skip this block while the weak reference still
                    // resolves.
                    mRPBChnlManager = (MxRPBChannelManager)mApplication.mPoolManager.mChannelPool.mRPBChannelManagerList[0];
                    // Registering as listener is what routes onRPBSessionIdCompletion and
                    // unInitRPB back to this adapter.
                    mRPBChnlManager.mListener = this;
                    mRPBChnlManager.mChannelModel = mPlaybackInfoModel.mchannelModel;
                    // Find returns null when no device in the application's list has the channel's
                    // device UUID, so mDeviceRefObj may be null afterwards.
                    mRPBChnlManager.mChannelModel.mDeviceRefObj = mApplication.mDeviceList.Find(d => d.mDeviceUUID == mPlaybackInfoModel.mchannelModel.mDeviceUUID);
                }
                // Cleared on every prepare so a pause left from an earlier background entry does
                // not carry into this session.
                mRPBChnlManager.mIsPauseDueToBackground = false;

                // The request object is filled in place; onPlay and resetRequestParamas later
                // write the same fields again together with direction, mode, speed and play time.
                MxRPBRequestModel rBPRequestModelObj = mRPBChnlManager.getRequestObj();
                rBPRequestModelObj.mStartTime = mPlaybackInfoModel.mStartTimeCmd;
                rBPRequestModelObj.mEndTime = mPlaybackInfoModel.mEndTimeCmd;
                rBPRequestModelObj.mchannelID = mPlaybackInfoModel.mchannelModel.mChannelID;
                rBPRequestModelObj.mType = mPlaybackInfoModel.mType;
                rBPRequestModelObj.mOverlapIndicator = mPlaybackInfoModel.mOverlapIndicator;
                rBPRequestModelObj.mHDDIndicator = mPlaybackInfoModel.mHDDIndicator;
                rBPRequestModelObj.mHDDPartitionIndicator = mPlaybackInfoModel.mHDDPartitionIndicator;
                rBPRequestModelObj.mPlaybackSrc = mPlaybackInfoModel.mPlaybackSource;
                rBPRequestModelObj.mIndex = mPlaybackInfoModel.mIndex;
                rBPRequestModelObj.mIsDVRTiModel = mPlaybackInfoModel.mIsDVRTiModel;
                // The playback model's device model value is cast straight to the device type
                // enum, so both must use the same numbering.
                rBPRequestModelObj.mDeviceType = (MxDeviceDBModel.MxDeviceType_e)mPlaybackInfoModel.mDeviceModel;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /*!
        * @brief : This function is used to return added player list
        * @param :
        * @return : arryRPBPlayer(list of players)
        */
        public List<MxRPBPlayer> getArrayOfPlayers()
        {
            return mArryRPBPlayer;
        }

        /// <summary>
        /// Resolves the weak reference on each call and can return null; stream methods handed that
        /// null fail into their catch blocks.
        /// </summary>
        public MxRPBChannelManager getRpbChnlManager()
        {
            return mRPBChnlManager;
        }



        //! Start the stream for particular channel
        public void startRPBStream(List<MxRPBPlayer> playerList)
        {
            try
            {
                //! If START & END time are different..!!
                if(!mPlaybackInfoModel.mStartTimeCmd.Equals(mPlaybackInfoModel.mEndTimeCmd))

                {
                    // Only reached when start and end commands differ, so an empty range starts
                    // nothing; the static flag raised here is cleared again in unInitRPB.
                    MxApplication.mIsRPBManager = true;

                    //! Start Channel
                    mApplication.mPoolManager.startChannels(getPlayerList(playerList));
                }
                // Runs whether or not channels were started, so the foreground-resume block is
                // lifted even for an empty range.
                mIsClipDownloadOn = false;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /*!
         * @brief : This function is used to terminate Playback
         * @param : void
         * @return : void
         */
        public void terminatePlayback()
        {
            try
            {
                // Walks the adapter's own player list, not a list passed in; an exception on one
                // player skips the remaining players and the clip download termination below.
                foreach (MxRPBPlayer player in mArryRPBPlayer)
                {
                    // Each player's own channel manager is stopped and its stream id cleared, and
                    // the player's channel model is dropped.
                    player.mRPBChannelManager.onStop();
                    player.mRPBChannelManager.clearStreamID();
                    player.mChannelDbModel = null;
                }
                // Also callable on its own; it does nothing when no clip download was ever
                // started.
                terminateClipDownloadManager();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /*!
         * @brief : Terminate Clip Download Manager
         * @param : void
         * @return : void
         */
        public void terminateClipDownloadManager()
        {
            try
            {
                // Covers the case where startClipDownload has never run.
                if (mClipDownloadManager != null)
                {
                    mClipDownloadManager.terminateClipDwnlodManager();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /*!
         * @brief : Convert List of Players into List of Player Models
         * @param : list of RPB players
         * @return : list of player models
         */
        List<MxChannelVideoPlayerModel> getPlayerList(List<MxRPBPlayer> rpbPlayers)
        {
            // Declared outside the try so the return below has a value whatever happens inside it.
            List<MxChannelVideoPlayerModel> mPlayerList = null;
            try
            {
                mPlayerList = new List<MxChannelVideoPlayerModel>();
                // An empty input gives an empty list; a null input throws here and the empty list
                // created above is returned; if a model constructor throws midway, the models
                // built so far are returned.
                foreach (MxRPBPlayer player in rpbPlayers)
                {
                    MxChannelVideoPlayerModel playerModel = new MxChannelVideoPlayerModel(player.mChannelDbModel, player);
                    mPlayerList.Add(playerModel);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return mPlayerList;
        }

        /*!
         * @brief : Reset Request Params for RPB REST Call 
         * @param : void
         * @return : void
         */
        void resetRequestParamas()
        {
            try
            {
                // Called only from onRPBSessionIdCompletion, so every new session starts from a
                // forward, default-mode, default-speed request.
                MxRPBChannelManager rpbChnlMgr = getRpbChnlManager();
                rpbChnlMgr.getRequestObj().dir = MxConstants.RPB_Direction_Forward;
                rpbChnlMgr.getRequestObj().playMode = (int)MxRPBRequestModel.DEFAULT_RPB_PARAM_VAL;
                rpbChnlMgr.getRequestObj().speed = (int)MxRPBRequestModel.DEFAULT_RPB_PARAM_VAL;
                rpbChnlMgr.getRequestObj().mStartTime = mPlaybackInfoModel.mStartTimeCmd;
                // The play time is set to the start command here; the caller may then override it
                // with playStartTime, so this has to run first.
                rpbChnlMgr.getRequestObj().playTime = mPlaybackInfoModel.mStartTimeCmd;
                rpbChnlMgr.getRequestObj().mEndTime = mPlaybackInfoModel.mEndTimeCmd;
                rpbChnlMgr.getRequestObj().mchannelID = mPlaybackInfoModel.mchannelModel.mChannelID;
                rpbChnlMgr.getRequestObj().mType = mPlaybackInfoModel.mType;
                rpbChnlMgr.getRequestObj().mOverlapIndicator = mPlaybackInfoModel.mOverlapIndicator;
                rpbChnlMgr.getRequestObj().mHDDIndicator = mPlaybackInfoModel.mHDDIndicator;
                rpbChnlMgr.getRequestObj().mHDDPartitionIndicator = mPlaybackInfoModel.mHDDPartitionIndicator;
                rpbChnlMgr.getRequestObj().mDeviceType = (MxDeviceDBModel.MxDeviceType_e)mPlaybackInfoModel.mDeviceModel;
                rpbChnlMgr.getRequestObj().mIsDVRTiModel = mPlaybackInfoModel.mIsDVRTiModel;
                rpbChnlMgr.getRequestObj().mIndex = mPlaybackInfoModel.mIndex;


            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        #region ApplicationEvents
        /// <summary>
        /// The flag is raised before pausing so the pause is marked as caused by backgrounding;
        /// prepareRequestModel and unInitRPB clear it.
        /// </summary>
        public void didEnterBackground()
        {
            try
            {
                getRpbChnlManager().mIsPauseDueToBackground = true;
                onPause(getRpbChnlManager(), false);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        /// <summary>
        /// Resume is skipped while a clip download is marked as running; otherwise it is requested
        /// on every foreground entry, whatever state playback was in.
        /// </summary>
        public void didEnterForground()
        {
            try
            {
                if (mIsClipDownloadOn == false)
                {
                    onResume(getRpbChnlManager(), false);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Maps the stored default view setting to a surface mode: FIT_TO_WINDOW gives full screen,
        /// and every other value gives the 4:3 mode.
        /// </summary>
        public Surface_Screen_Mode_e getCurrentDisplayViewMode()
        {
            if (mApplication.mSettingManager.mSettingInfoModal.mDefaultview == Default_View.FIT_TO_WINDOW)
            {
                return Surface_Screen_Mode_e.SURFACE_SCREEN_MODE_FULL_SCREEN;
            }
            else
            {
                return Surface_Screen_Mode_e.SURFACE_SCREEN_MODE_4_IS_TO_3;
            }
        }
        #endregion
        #region Rpb Stream Calls

        //! Play
        /*!
         * @brief This function is used to play the stream
         * @return : void
         */
        public void onPlay(MxRPBChannelManager rpbChnlMgr, string time)
        {
            try
            {
                //! If START & END time are different..!!
                if(!mPlaybackInfoModel.mStartTimeCmd.Equals(mPlaybackInfoModel.mEndTimeCmd))
                {
                    // Rebuilds the whole request, not only the play time, so a play after reverse,
                    // speed or seek goes back to forward direction at default mode and speed.
                    rpbChnlMgr.getRequestObj().dir = MxConstants.RPB_Direction_Forward;
                    rpbChnlMgr.getRequestObj().playMode = (int)MxRPBRequestModel.DEFAULT_RPB_PARAM_VAL;
                    rpbChnlMgr.getRequestObj().speed = (int)MxRPBRequestModel.DEFAULT_RPB_PARAM_VAL;
                    rpbChnlMgr.getRequestObj().mStartTime = mPlaybackInfoModel.mStartTimeCmd;
                    // A null time starts from the beginning of the range; any non-null string,
                    // even an empty one, is passed on as given.
                    rpbChnlMgr.getRequestObj().playTime = time ?? mPlaybackInfoModel.mStartTimeCmd;
                    rpbChnlMgr.getRequestObj().mEndTime = mPlaybackInfoModel.mEndTimeCmd;
                    rpbChnlMgr.getRequestObj().mchannelID = mPlaybackInfoModel.mchannelModel.mChannelID;
                    rpbChnlMgr.getRequestObj().mType = mPlaybackInfoModel.mType;
                    rpbChnlMgr.getRequestObj().mOverlapIndicator = mPlaybackInfoModel.mOverlapIndicator;
                    rpbChnlMgr.getRequestObj().mHDDIndicator = mPlaybackInfoModel.mHDDIndicator;
                    rpbChnlMgr.getRequestObj().mHDDPartitionIndicator = mPlaybackInfoModel.mHDDPartitionIndicator;
                    rpbChnlMgr.getRequestObj().mDeviceType = (MxDeviceDBModel.MxDeviceType_e)mPlaybackInfoModel.mDeviceModel;
                    rpbChnlMgr.getRequestObj().mIsDVRTiModel = mPlaybackInfoModel.mIsDVRTiModel;
                    rpbChnlMgr.getRequestObj().mIndex = mPlaybackInfoModel.mIndex;
                    rpbChnlMgr.onPlay();
                    // Playing clears the clip download flag, so foreground resume works again
                    // after a clip was taken.
                    mIsClipDownloadOn = false;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        //! Reverse Play
        /*!
         * @brief This function is used to play the stream in reverse direction
         * @return : void
         */
        public void onReversePlay(MxRPBChannelManager rpbChnlMgr, string time)
        {
            try
            {
                //! If START & END time are different..!!
                if(!mPlaybackInfoModel.mStartTimeCmd.Equals(mPlaybackInfoModel.mEndTimeCmd))

                {
                    // Only play time, direction, mode and speed are written; the other request
                    // fields keep whatever prepareRequestModel, resetRequestParamas or onPlay last
                    // set, and with equal start and end commands nothing is sent.
                    rpbChnlMgr.getRequestObj().playTime = time ?? mPlaybackInfoModel.mStartTimeCmd;
                    rpbChnlMgr.getRequestObj().dir = MxConstants.RPB_Direction_Reverse;
                    rpbChnlMgr.getRequestObj().playMode = (int)MxRPBRequestModel.DEFAULT_RPB_PARAM_VAL;
                    rpbChnlMgr.getRequestObj().speed = (int)MxRPBRequestModel.DEFAULT_RPB_PARAM_VAL;
                    rpbChnlMgr.onReversePlay();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        //! Pause
        /*!
         * @brief This function is used to pause the stream
         * @return : void
         */
        public void onPause(MxRPBChannelManager rpbChnlMgr, bool isForClip = false)
        {
            try
            {
                // The isForClip flag is passed through unchanged; background entry passes false.
                rpbChnlMgr.onPause(isForClip);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        //! Resume
        /*!
         * @brief This function is used to resume the stream
         * @return : void
         */
        public void onResume(MxRPBChannelManager rpbChnlMgr, bool isForClip = false)
        {
            try
            {
                // Forwards the resume to the channel manager; a null manager is caught and logged.
                rpbChnlMgr.onResume(false);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        //! Stop
        /*!
         * @brief This function is used to stop the stream
         * @return : void
         */
        public void onStop(MxRPBChannelManager rpbChnlMgr, string time)
        {
            try
            {
                // The play time is rewound to the request's start time before stopping, so the
                // request no longer carries the position where playback stopped.
                rpbChnlMgr.getRequestObj().playTime = rpbChnlMgr.getRequestObj().mStartTime;
                rpbChnlMgr.onStop();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        //! Speed change
        /*!
         * @brief This function is used to change the speed of stream
         * @return : void
         */
        public void onSpeedChange(MxRPBChannelManager rpbChnlMgr, int speed, string time)
        {
            try
            {
                rpbChnlMgr.getRequestObj().playTime = time ?? mPlaybackInfoModel.mStartTimeCmd;
                // The speed value is written without any range check; with a null time the play
                // time falls back to the start command, as in the other stream calls.
                rpbChnlMgr.getRequestObj().speed = speed;
                rpbChnlMgr.getRequestObj().playMode = (int)MxRPBRequestModel.DEFAULT_RPB_PARAM_VAL;
                rpbChnlMgr.onSpeedChange();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        //! Start Audio
        /*!
         * @brief This function is used to start audio on RPB
         * @return : void
         */
        public void onAudioOn(MxRPBChannelManager rpbChnlMgr, string time)
        {
            try
            {
                rpbChnlMgr.getRequestObj().playTime = time ?? mPlaybackInfoModel.mStartTimeCmd;
                // Audio calls leave direction and speed as they were and reset only play mode
                // alongside the audio value and play time.
                rpbChnlMgr.getRequestObj().audio = (int)RPB_AUDIO_VAL.AUDIO_ON;
                rpbChnlMgr.getRequestObj().playMode = (int)MxRPBRequestModel.DEFAULT_RPB_PARAM_VAL;
                rpbChnlMgr.onAudioOn();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        //! Stop Audio
        /*!
         * @brief This function is used to stop audio on RPB
         * @return : void
         */
        public void onAudioOff(MxRPBChannelManager rpbChnlMgr, string time)
        {
            try
            {
                rpbChnlMgr.getRequestObj().playTime = time ?? mPlaybackInfoModel.mStartTimeCmd;
                // Mirror of onAudioOn with the off value.
                rpbChnlMgr.getRequestObj().audio = (int)RPB_AUDIO_VAL.AUDIO_OFF;
                rpbChnlMgr.getRequestObj().playMode = (int)MxRPBRequestModel.DEFAULT_RPB_PARAM_VAL;
                rpbChnlMgr.onAudioOff();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        //! Seek At Time & Play
        /*!
         * @brief This function is used to seek at particluar time and then play the stream
         * @return : void
         */
        public void seekAndPlay(MxRPBChannelManager rpbChnlMgr, string time)
        {
            try
            {
                rpbChnlMgr.getRequestObj().playTime = time ?? mPlaybackInfoModel.mStartTimeCmd;
                // Unlike the other stream calls, play mode is set to the seek value; the next
                // onPlay, speed or audio call sets it back to the default.
                rpbChnlMgr.getRequestObj().playMode = (int)MxRPBRequestModel.PLAY_MODE_VAL.PLAY_MODE_SEEK;
                rpbChnlMgr.onSeekAndPlay();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion
        #region Clip Download Calls

        /*!
         * @brief : used to Start Clip Download
         * @param : clip download file name
         * @return : void
         */
        public void startClipDownload(string clipName)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Clip Dialog Start Adapter");

                //! Min, max value usually is playback start time and end time.
                DateTime startTime = getDateTimeFromString(mPlaybackInfoModel.mStartTimeCmd);

                //! Convert UI values in Seconds
                DateTime startValue = startTime.AddSeconds(Convert.ToSingle(mLowerValue));
                // Example: with a start of 10:00:00, mLowerValue 30 and mUpperValue 90, startValue
                // is 10:00:30 and endValue 10:01:30; a fractional offset such as 30.6 stays in the
                // DateTime, but the format below shows only whole seconds.
                DateTime endValue = startTime.AddSeconds(Convert.ToSingle(mUpperValue));

                // The download gets three times: the unmodified start command, the trimmed end and
                // the trimmed start, all in the ddMMyyyyHHmmss form that getDateTimeFromString
                // reads.
                string startTimeStr = mPlaybackInfoModel.mStartTimeCmd;
                string endTimeStr = endValue.ToString("ddMMyyyyHHmmss");
                string startValueStr = startValue.ToString("ddMMyyyyHHmmss");

                // Built from the result of copy() on the current playback request, so it starts
                // with the same channel, type and indicator fields as playback.
                mClipDownloadManager = new MxClipDownloadManager(mRPBChnlManager.getRequestObj().copy());
                mClipDownloadManager.mChannelModel = mRPBChnlManager.mChannelModel;
                mClipDownloadManager.mChannelModel.mDeviceRefObj = mRPBChnlManager.mChannelModel.mDeviceRefObj;
                // An exception anywhere above, such as an unparsable start command thrown from
                // getDateTimeFromString, is logged and leaves mIsClipDownloadOn unchanged.
                mClipDownloadManager.startClipDownload(startTimeStr, endTimeStr, startValueStr, clipName);
                mClipDownloadManager.mListener = this;
                // From here on didEnterForground does not resume playback until onPlay or
                // startRPBStream clears the flag; stopClipDownload does not clear it.
                mIsClipDownloadOn = true;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /*!
         * @brief : used to Stop Clip Download
         * @param : shouldTerminate
         * @return : void
         */
        public void stopClipDownload(bool shouldTerminate = false)
        {
            try
            {
                // True ends the whole download manager and tells the listener; false removes the
                // downloaded files and stops the clip stream but sends no UI notice.
                if (shouldTerminate)
                {
                    if (mClipDownloadManager != null)
                    {
                        mClipDownloadManager.terminateClipDwnlodManager();
                    }
                    // With no live listener the termination still happens, only without a notice.
                    if (mPlaybackListner != null)
                    {
                        MxUtils.runOnMainUIThread(() =>
                        {

                            mPlaybackListner.onDownloadStopped();
                        });
                    }
                }
                else
                {
                    // This branch calls the manager directly, so before any startClipDownload it
                    // ends in the catch block and does nothing.
                    mClipDownloadManager.deleteFiles();
                    mClipDownloadManager.onStop();
                    mClipDownloadManager.clearStreamID();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /*!
        * @brief : used to Stop the clip download stream
        * @param : void
        * @return : void
        */
        public void stopRPBStreamTaskOnInterruption()
        {
            try
            {
                // Stops only the clip download stream; the playback stream is not touched, and a
                // missing manager is logged.
                mClipDownloadManager.stopStream();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /*!
        * @brief : used to create clips in case download stopped due to force kill/terminate
        * @param : void
        * @return : void
        */
        public void createClipOnAppResumeAfterInterruption()
        {
            try
            {
                // Asks the existing clip download manager to build clips; with no manager the call
                // is logged and skipped.
                mClipDownloadManager.createClips();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /*!
         * @brief : function to convert ddMMyyyyHHmmss string to object
         * @param : date time string
         * @return : DateTime
         */
        public DateTime getDateTimeFromString(string mStartTimeCmd)
        {
            //! stringDate is in ddMMyyyyHHmmss format
            int day = int.Parse(mStartTimeCmd.Substring(0, 2));
            // Fixed positions: day 0–1, month 2–3, year 4–7, hour 8–9, minute 10–11, second 12–13;
            // any characters after the fourteenth are ignored.
            int month = int.Parse(mStartTimeCmd.Substring(2, 2));
            int year = int.Parse(mStartTimeCmd.Substring(4, 4));
            int hour = int.Parse(mStartTimeCmd.Substring(8, 2));
            int minute = int.Parse(mStartTimeCmd.Substring(10, 2));
            int second = int.Parse(mStartTimeCmd.Substring(12, 2));
            // There is no try here: a short string, non-digits or an out-of-range field such as
            // month 13 throws to the caller, which in this file is the catch in startClipDownload.
            return new DateTime(year, month, day, hour, minute, second);
        }
        #endregion
        #region RPB Stream Listener Methods

        //! When Channel Poll Fails
        /*!
         * @brief This function is used to notify UI when channel poll gets failed
         * @param : device Model
         * @return : void
         */
        public override void pollFailedForDevice(MxDeviceDBModel device)
        {
            try
            {
                // Base handling runs first for any device; the listener is told only when the
                // failed device is the one this playback's channel belongs to.
                base.pollFailedForDevice(device);

                if (mPlaybackInfoModel.mchannelModel.mDeviceUUID.Equals(device.mDeviceUUID) && mPlaybackListner != null)
                {
                    MxUtils.runOnMainUIThread(() =>
                    {
                        mPlaybackListner.onChannelPollFailed();
                    });
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /*
         * @brief : This function is the callback function when RPB gets uninitialized
         * @param : rpbchnlmanager
         * @return : void
         */
        public void unInitRPB(MxRPBChannelManager chngMgr)
        {
            try
            {
                // Emptying the player list means a later terminatePlayback has no players to stop.
                mArryRPBPlayer.Clear();
                getRpbChnlManager().mIsPauseDueToBackground = false;
                // Clears the static flag raised in startRPBStream; the pause flag is reset as well
                // so a later session starts unpaused.
                MxApplication.mIsRPBManager = false;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /*!
         * @brief : This function is the callback function when session id has been received for RPB
         * @param : channel model, errorcode, errormsg
         * @return : void
         */
        public void onRPBSessionIdCompletion(MxChannelDBModel chnlModel, int errorCode, string errorMsg)
        {
            try
            {
                // Only a success code proceeds; any other code is logged at debug level and no
                // play starts.
                if (errorCode == MxError.ERR_NONE)
                {
                    // Resetting before initialPlay makes each new session start forward at default
                    // mode and speed, whatever commands were sent in an earlier one.
                    resetRequestParamas();
                    // Must come after resetRequestParamas, which would otherwise overwrite this
                    // play time with the start command.
                    if (string.IsNullOrEmpty(playStartTime) == false)
                    {
                        getRpbChnlManager().getRequestObj().playTime = playStartTime;
                    }
                    // Uses the weak property directly; if the manager was collected, the null call
                    // is caught and logged.
                    mRPBChnlManager.initialPlay();

                }
                else
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Error in : {0} - {1}", GetType().Name, MxUtils.getCallerName("onRPBSessionIdCompletion"));
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion
        #region Clip Download Stream Listeners
        //! When clip download successfully download all files
        /*!
         * @brief This function is used to notify UI when clip download has been completed
         * @param : error code
         * @param : downloaded clip details
         * @return : void
         */
        public void onClipDownloadCompletion(int errorCode, List<MxClipDetailModel> filePaths)
        {
            try
            {
                // Without a live listener the download result is dropped.
                if (mPlaybackListner != null)
                {
                    MxUtils.runOnMainUIThread(() =>
                    {
                        // File details are passed only on success; any error code reaches the
                        // listener with a null list.
                        if (errorCode == MxError.ERR_NONE)
                        {
                            mPlaybackListner.onDownloadCompleted(errorCode, filePaths);
                        }
                        else
                        {
                            mPlaybackListner.onDownloadCompleted(errorCode, null);
                        }
                    });
                }

            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        //! Convert seconds into hours, minutes & seconds HH:MM:SS
        /*!
         * @brief This function is used to convert seconds to hours, minutes, seconds
         * @return : String
         */
        string getHHMMSSFromSecond(double second)
        {
            // Stays null if the conversion throws, and that null is returned.
            string sRetVal = null;

            try
            {
                // The fixed base date only serves to borrow DateTime's split into hours, minutes
                // and seconds; the date part is discarded.
                DateTime time = new DateTime(1970, 1, 1);
                time = time.AddSeconds(second);
                // Example: 3725 seconds gives 01:02:05; whole days are dropped, so 90000 seconds
                // gives 01:00:00, and fractions of a second are cut off.
                sRetVal = (time.Hour).ToString("D2") + ":" + (time.Minute).ToString("D2") + ":" + (time.Second).ToString("D2");
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return sRetVal;
        }
        #endregion
    }
}
