/*
 * Plays back a recorded stream for one channel. It asks the server for a stream ID and then starts
 * a streaming task. The task's frame callbacks fill a video queue and an audio queue. Two
 * long-running loops dequeue those frames, decode them, pace them and hand them to the video and
 * audio players. Play, reverse, seek, stop, audio and forward speed commands all go through
 * executeCommandWithStop, which tears down local decoding and sends a stop request;
 * onRPBStopStreamTaskResult then either restarts play from the current request model or resets
 * that model. The download callback pauses the server once the queued size reaches the upper
 * limit, and the video loop resumes it once the size drops below the lower limit.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using static MeldaLor.MxConstants;
using static MeldaLor.MxVideoPlayerStatus_e;

namespace MeldaLor
{
    //*----------------------------RPBCHannelManager------------------------------*
    /*
        RPBChannelManager will handle all RPB Avtivity
    */
    //*------------------------------------------------------------------*
    public class MxRPBChannelManager : MxBaseChannelManager, IMxRPBPlayStrmIDTaskListener,
        IMxRPBStreamPlayListener, IMxRPBClearStrmTaskListener, IMxRPBStopStrmTaskListener,
        IMxRPBPauseStrmTaskListener, IMxRPBResumeStrmTaskListener
    {
        /// <summary>
        /// Held weakly so this manager does not keep its listener alive. Once the listener has been
        /// collected the getter returns null and callbacks such as the stream ID result are
        /// skipped.
        /// </summary>
        private WeakReference _listener;

        //*--------------this function is for to assgin listener-----------------*
        public IMxRPBChannelManagerListener mListener
        {
            // Assigning null still creates a WeakReference whose Target is null, so the getter
            // then returns null through the cast.
            set => _listener = new WeakReference(value);
            get
            {
                if (_listener != null)
                    return (IMxRPBChannelManagerListener) _listener.Target;
                return null;
            }
        }

        //************************ Audio on/off ****************************/

        private volatile bool _isAudioDecoderOn;

        /// <summary>
        /// An audio loop sets this to true once it has stored its own token and sets it to false
        /// when it exits. A newly started loop polls this flag, so it does not begin decoding until
        /// the earlier loop has left.
        /// </summary>
        private bool mIsAudioDecoderOn
        {
            set
            {
                lock (mVideoDecoderLock)
                {
                    _isAudioDecoderOn = value;
                }
            }
            get
            {
                lock (mVideoDecoderLock)
                {
                    return _isAudioDecoderOn;
                }
            }
        }

        /// <summary>
        /// Starts as true, and the video loop's finally block sets it back to true, so a fresh loop
        /// begins in the decoding state. stopVideoDecoding clears it to park the loop.
        /// </summary>
        private          volatile  bool                    _isVideoDecoderOn = true;
        /// <summary>
        /// Cancellation source of the most recent audio loop. Each loop creates its own after
        /// waiting for the previous one, and stopAudioDecoding cancels whichever one is stored
        /// here.
        /// </summary>
        private volatile CancellationTokenSource _audioDecoderToken;


        /// <summary>
        /// Like the other flag properties, this locks mVideoDecoderLock, so it can be used only
        /// after a constructor has created that lock object.
        /// </summary>
        private         CancellationTokenSource mAudioDecoderToken
        {
            set
            {
                lock (mVideoDecoderLock)
                {
                    _audioDecoderToken = value;
                }
            }
            get
            {
                lock (mVideoDecoderLock)
                {
                    return _audioDecoderToken;
                }
            }
        }


        /// <summary>
        /// Created once by startVideoDecoding. Later starts reuse the running loop and only switch
        /// it back on.
        /// </summary>
        private Task mVideoDecodingTask;
        /// <summary>
        /// Cancelled by dispose to end the video loop. The loop checks it at the end of each
        /// iteration and before parking on the monitor.
        /// </summary>
        private CancellationTokenSource mVideoDecodingToken;

        //Object for lock
        private object mVideoDecoderLock;
        /// <summary>
        /// True while a decodingVideo loop is running. The loop sets it at its start and clears it
        /// in its finally block.
        /// </summary>
        private volatile bool _videoDecoderOff;

        private Boolean      mVideoDecoderOff
        {
            set
            {
                lock (mVideoDecoderLock)
                {
                    _videoDecoderOff = value;
                }
            }
            get
            {
                lock (mVideoDecoderLock)
                {
                    return _videoDecoderOff;
                }
            }
        }

        /// <summary>
        /// Cleared to park the video loop at the top of its next iteration. It is set again,
        /// together with a monitor pulse, to wake the loop.
        /// </summary>
        private Boolean mIsVideoDecoderOn
        {
            set
            {
                lock (mVideoDecoderLock)
                {
                    _isVideoDecoderOn = value;
                }
            }
            get
            {
                lock (mVideoDecoderLock)
                {
                    return _isVideoDecoderOn;
                }
            }
        }

        /// <summary>
        /// Held weakly so the pool's lifetime is not tied to this manager. getAudioPlayer walks
        /// through it; once the pool is gone that walk throws, is logged and yields null.
        /// </summary>
        private WeakReference _channelPool;

        public MxChannelPool mChannelPool
        {
            get
            {
                if (_channelPool != null)
                    return _channelPool.Target as MxChannelPool;
                return null;
            }
            set => _channelPool = new WeakReference(value);
        }

        /// <summary>
        /// Last buffer size reported by the video queue. The download callback refreshes it for the
        /// pause check, and the video loop refreshes it for the resume check.
        /// </summary>
        private long mCurrBufferSz;


        /*---------------------- RPB stream/play variables ---------------------------------*/
        private                MxConstants.Audio_state_e           mAudioState;
        /// <summary>
        /// Each command sets this before its stop request. onRPBStopStreamTaskResult restarts play
        /// for every value except RPB_TOOLBAR_STOP, and onStartLiveTaskStarted sets it back to
        /// NONE.
        /// </summary>
        private                MxRPBToolBarType                           mPerformRPBOperation = MxRPBToolBarType.RPB_TOOLBAR_NONE;
        /// <summary>
        /// Written by the video loop, by the overflow check and by playStream. The retry callback
        /// restarts play only while this is still at the not-sent value.
        /// </summary>
        public volatile byte   mIsPause;
        // 0  = no command send
        // 1 = RPB command for Pause is send it (Jitter/Other reason if needs to be paused )
        // 2 = Got the response


        /*---* Request Model containing playback parameters *---*/
        private MxRPBRequestModel  mRPBRequestModel;

        /*---* RPB Play Task for getting play/streamID *---*/
        private MxRPBGetPlayStrmIDTask mGetPlayStrmIdTask;

        /*---* RPB Stream Play Task for a particular streamID (fetching each frame pack) *---*/
        private MxRPBStreamPlayTask mStrmPlayTask;

        /*---* RPB Stream Stop Task for stopping to fetch frame pack for a particular streamID *---*/
        private MxRPBStreamStopTask mStrmStopTask;

        /*---* RPB Stream Pause Task for pausing to fetch frame pack for a particular streamID *---*/
        private MxRPBStreamPauseTask mStrmPauseTask;

        /*---* RPB Stream Resume Task for resuming to fetch frame pack for a particular streamID *---*/
        private MxRPBStreamResumeTask mStrmResumeTask;

        /*---* RPB Stream clear Task for clearing the streamID not currently need of server *---*/
        private MxRPBStreamIdClearTask mStrmIDClearTask;

        /// <summary>
        /// The mapped speed produced by setPlaybackSpeed, negative for reverse. CalcIdealSleep
        /// divides or multiplies the frame gap by its magnitude plus one.
        /// </summary>
        public int mPlaybackSpeed;

        public long mLastFrameTime;
        /// <summary>
        /// Target gap in milliseconds between displayed frames, derived from frame header times by
        /// CalcIdealSleep.
        /// </summary>
        public int  mIdealSleep;

        /// <summary>
        /// Blocks the video loop while paused. An AutoResetEvent releases one waiter per Set.
        /// clearStreamID closes and nulls this event, and getPlayStreamID creates a new one.
        /// </summary>
        private AutoResetEvent mPauseEvent = new AutoResetEvent(false);
        /// <summary>
        /// Does the same for the audio loop. Every pause and play command sets or resets it
        /// together with the video event.
        /// </summary>
        private AutoResetEvent mAudioPauseEvent = new AutoResetEvent(false);

        /// <summary>
        /// Header time of the previous paced frame in milliseconds (seconds times 1000 plus
        /// milliseconds). Zero means the next frame becomes the reference and gives a zero gap.
        /// </summary>
        public  long           mLastFrmHdrTime;
        /// <summary>
        /// Wall-clock time of the last pacing point. calculateRealSleep subtracts it from now to
        /// find how much of the ideal gap has already passed.
        /// </summary>
        private DateTime mPreviousTime;


        /// <summary>
        /// When set, the next dequeued frame is shown without waiting and only records
        /// mPreviousTime. This keeps the first frame after a start or wake-up from being measured
        /// against an old reference time.
        /// </summary>
        private volatile bool mSkipSleep;


        //*----------------seek variables-------------*/
        public volatile MxRPB_State_e mRPBState;
        /// <summary>
        /// onSeekAndPlay sets this. It is cleared when the new play task reports that it has
        /// started, or when the stream ID is cleared.
        /// </summary>
        public volatile bool mSeekOperationOn;

        /// <summary>
        /// calculateRealSleep waits on this token's handle, so when playStream cancels it, a pacing
        /// wait ends at once. A new source then replaces it.
        /// </summary>
        private CancellationTokenSource mSeekToken = new CancellationTokenSource();



        /// <summary>
        /// False until the first video-stream frame of type 0 without video loss arrives after a
        /// restart. Until then the download callback drops ordinary video frames.
        /// </summary>
        private volatile bool mGotIFrame;

        /// <summary>
        /// getBmpTrimInfo returns non-zero trim rows only when this is true.
        /// </summary>
        private bool mbNeedFrameTrimming;
        /// <summary>
        /// Header second of the last dequeued video frame. Together with videoFPS and
        /// videoFrameCountForSecond it is passed to the audio queue, so audio is released in step
        /// with the video being shown.
        /// </summary>
        private int videoFrameTime;
        private DateTime startTimeOfFirstFrameDequed;

        private byte videoFPS;
        /// <summary>
        /// Counts the frames seen within the current header second. The count restarts at 1 when
        /// the second changes.
        /// </summary>
        private int  videoFrameCountForSecond;

        //for onPause,onResume
        internal bool mIsPauseDueToBackground = false;

        //*----------------------------------------------------------*
        //*------------constructor-------------*/
        //*----------------------------------------------------------*
        public MxRPBChannelManager(MxChannelPool channelPool)
        {
            // Any exception here is only logged, and the object is still returned with whatever
            // fields were set before the failure.
            try
            {
                mVideoQueue = new MxMediaQueue(MxMediaQueue.MEDIA_QUEUE_TYPE_e.MEDIA_QUEUE_TYPE_VIDEO);
                mAudioQueue = new MxMediaQueue(MxMediaQueue.MEDIA_QUEUE_TYPE_e.MEDIA_QUEUE_TYPE_AUDIO);

                mVideoDecoderLock = new object();
                // Stored through the weak-reference property, so the caller must keep the pool
                // alive for audio output to reach a player.
                mChannelPool = channelPool;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /**
     * This constructor for Thumbnail Request
     */
        public MxRPBChannelManager()
        {

            // Sets up only the queues and the lock. No channel model or pool is set, so tasks
            // created later receive a null channel model and getAudioPlayer yields null.
            mVideoQueue = new MxMediaQueue(MxMediaQueue.MEDIA_QUEUE_TYPE_e.MEDIA_QUEUE_TYPE_VIDEO);
            mAudioQueue = new MxMediaQueue(MxMediaQueue.MEDIA_QUEUE_TYPE_e.MEDIA_QUEUE_TYPE_AUDIO);

            mVideoDecoderLock = new object();
        }

        //Channel Model be passed here
        public MxRPBChannelManager(MxChannelDBModel channelModel)
        {
            try
            {
                // Keeps the channel model that every stream task is built with, and leaves the
                // pool unset.
                mChannelModel = channelModel;
                mVideoQueue = new MxMediaQueue(MxMediaQueue.MEDIA_QUEUE_TYPE_e.MEDIA_QUEUE_TYPE_VIDEO);
                mAudioQueue = new MxMediaQueue(MxMediaQueue.MEDIA_QUEUE_TYPE_e.MEDIA_QUEUE_TYPE_AUDIO);
                mVideoDecoderLock = new object();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*----------------------------------------------------------*
        //*------------destructor-------------*/
        //*----------------------------------------------------------*
        ~MxRPBChannelManager()
        {
            // The finalizer runs the full dispose on the finalizer thread, so an object that was
            // already disposed explicitly goes through dispose again when it is collected.
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, $"{GetType().Name} - {MxUtils.getCallerName()}");
            dispose();
        }

        //*----------------------------------------------------------*
        //*------------Dispose-------------*/
        //*----------------------------------------------------------*
        public override void dispose()
        {
            try
            {
                //*--------Break the RPB connection---------*
                startTaskDispose(false);

                // After startTaskDispose has switched the video loop off, cancelling its token and
                // pulsing the monitor wakes a loop parked in Monitor.Wait. The loop then reaches
                // its loop condition, sees the cancellation and exits. Setting the pause event
                // releases a loop that is blocked while paused.
                if (mVideoDecodingToken != null)
                    mVideoDecodingToken.Cancel();
                lock (mVideoDecoderLock)
                {
                    Monitor.Pulse(mVideoDecoderLock);
                }
                if (mPauseEvent != null)
                    mPauseEvent.Set();

                // getRequestObj creates a model when none exists, so there is always a model to
                // dispose here. The field is then dropped, and a later call starts from a fresh
                // model.
                if (getRequestObj() != null)
                    getRequestObj().dispose();

                mRPBRequestModel = null;


                // startTaskDispose has already nulled the decoder under the lock, so freeDecoder
                // runs only if a loop created a new decoder in between.
                if (mVideoDecoder != null)
                    mVideoDecoder.freeDecoder();

                mVideoDecoder = null;

                if (mAudioQueue != null)
                    mAudioQueue.Dispose();
                mAudioQueue = null;

                if (mVideoQueue != null)
                    mVideoQueue.Dispose();
                mVideoQueue = null;

                // Clearing the raw field and then assigning null through the property leaves a
                // WeakReference with a null target, so the getter keeps returning null.
                _listener = null;
                mListener = null;

                mVideoPlayer = null;


                /*---------*
                 *------------SHOULD BE LAST--------*
                 *----------*/
                base.dispose();


            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*----------------------------------------------------------*
        //*------------resetRequestModel-------------*/
        //*----------------------------------------------------------*
        private void resetRequestModel()
        {
            // Called after a completed stop for RPB_TOOLBAR_STOP and from clearStreamID. The field
            // is used directly rather than through getRequestObj, so after dispose has nulled it
            // the first assignment throws and the exception is only logged.
            try
            {
                /*---------------------------------------------------------------------*
                 *--Reshuffling of variables should be done before starting play-----*
                 *-For CMD 'PLAY'/Speed update- start time/framer heder time needs to be updated for subsequent request---*
                 *---For CMD 'seek' start time/framer heder time needs to be updated for subsequent request----*
                 *----------------------------------------------------------------------*/
                mRPBRequestModel.playTime = mRPBRequestModel.mStartTime;
                mRPBRequestModel.audio = 0; //audio should be reset always
                // Direction, speed and play mode go back to forward, 0 and 0. playStream reads
                // speed 0 as normal speed with the audio state set to PLAY.
                mRPBRequestModel.dir = MxConstants.RPB_Direction_Forward;
                mRPBRequestModel.speed = 0;
                mRPBRequestModel.playMode = 0;
                ((DorriTor.MxRPBPlayer)mVideoPlayer).setPlayerStateStop(true);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*------------------------------------------------------------------*
        //*---settting mPlaybackSpeed from the request speed-----------*
        //*------------------------------------------------------------------*
        private void setPlaybackSpeed(int speed)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "SetPlaybackSpeed : {0}", speed);

                // The sign is set aside so that the table maps magnitudes only and reverse keeps
                // its direction. For example, -3 becomes 3, maps to 7 and is stored as -7.
                byte isReverse = 0;
                if (speed < 0)
                {
                    isReverse = 1;
                    speed *= -1;
                }
                // Magnitudes 0 to 4 map to 0, 1, 3, 7 and 15. CalcIdealSleep's speed-plus-one
                // factor therefore becomes 1, 2, 4, 8 or 16. Any other magnitude passes through
                // unchanged, so 6 stays 6.
                switch (speed)
                {
                    case 0:
                        speed = 0;
                        break;
                    case 1:
                        speed = 1;
                        break;
                    case 2:
                        speed = 3;
                        break;
                    case 3:
                        speed = 7;
                        break;
                    case 4:
                        speed = 15;
                        break;
                }

                if (isReverse == 1)
                    speed *= -1;

                mPlaybackSpeed = speed;

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "SetPlaybackSpeed : {0}", mPlaybackSpeed);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }


        //*----------------------------------------------------------*
        //*------------taskDispose-------------*
        //* dispose tasks for RPB-------------*/
        //*----------------------------------------------------------*
        private void taskDispose()
        {
            // Each task is disposed and nulled. The next play, stop, pause or resume then builds a
            // fresh task through the null check in the method that starts it.
            try
            {
                //get playstream id
                if (mGetPlayStrmIdTask != null)
                    mGetPlayStrmIdTask.Dispose();
                mGetPlayStrmIdTask = null;
                if (mStrmPlayTask != null)
                    mStrmPlayTask.Dispose();
                mStrmPlayTask = null;

                //stop rpb frame pack collection
                if (mStrmStopTask != null)
                    mStrmStopTask.Dispose();
                mStrmStopTask = null;

                //pause rpb frame pack
                if (mStrmPauseTask != null)
                    mStrmPauseTask.Dispose();
                mStrmPauseTask = null;

                //resume rpb frame pack
                if (mStrmResumeTask != null)
                    mStrmResumeTask.Dispose();
                mStrmResumeTask = null;

                //don't stop play task for this as clearing is only done when stopping the stream
                mStrmIDClearTask = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }


        //*----------------------------------------------------------*
        //*------------startTaskDispose-------------*/
        //*----------------------------------------------------------*
        protected override void startTaskDispose(bool closeTask = false)
        {
            try
            {
                // Runs before every restart and on dispose. It halts both loops' work, drops the
                // tasks, empties the queues and frees the decoders, and leaves the state at STOP.
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "start task dispose Started----------");

                //stop the video and audio decoding
                stopVideoDecoding();
                // Stopping video only switches its flag off, and the loop parks on its next pass.
                // Stopping audio cancels that loop's token, so the loop ends and a later
                // startAudioDecoding starts a new one.
                stopAudioDecoding();

                //dispose rpb tasks
                taskDispose();

                /*-----------Clean the queues--------*/
                if (mVideoQueue != null)
                    mVideoQueue.resetQueue();
                if (mAudioQueue != null)
                    mAudioQueue.resetQueue();

                /*--------reset variables--------*/
                lock (mVideoDecoderLock)
                {
                    // The decoders are released under the same lock the video loop holds while it
                    // decodes and displays. A frame already in progress therefore finishes before
                    // the decoder is flushed and dropped. Each loop creates a new decoder on its
                    // next frame.
                    if (mVideoDecoder != null)
                    {
                        mVideoDecoder.flushDecoder(); //flush the decoder
                        mVideoDecoder.UninitVidDecoder(); //flush the decoder
                    }
                    if (mAudioDecoder != null)
                        mAudioDecoder.uinitAudioDecoder(); //flush the decoder

                    mVideoDecoder = null;
                    mAudioDecoder = null;
                }

                // Clearing this makes the download callback drop video frames until a type-0 frame
                // without video loss arrives from the next stream.
                mGotIFrame = false;
                mRPBState = MxRPB_State_e.RPB_State_STOP;
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "start task dispose Done----------");

                if (mChannelModel != null)
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG,
                        $"Channel {mChannelModel.mChannelID} start task dispose.");
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }


        //*----------------------------------------------------------*
        //*------------startDecoding-------------*/
        //*----------------------------------------------------------*
        //THIS WILL START AUDIO THREAD.
        private void startAudioDecoding()
        {
            try
            {


                // A new long-running task is started on every call. decodingAudio itself waits
                // until any earlier loop has cleared mIsAudioDecoderOn before it starts decoding.
                Task.Factory.StartNew(decodingAudio, TaskCreationOptions.LongRunning);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //This will start a new Thread for video decoder
        private void startVideoDecoding()
        {
            try
            {
                // The video loop is created only once. When it already exists, this method only
                // switches it back on.
                if (mVideoDecodingTask == null)
                {
                    CancellationTokenSource token = new CancellationTokenSource();
                    mVideoDecodingToken = token;
                    mVideoDecodingTask = Task.Factory.StartNew(decodingVideo, token.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
                }
                mIsVideoDecoderOn = true;

                // The skip flag makes the first frame after wake-up display without pacing. The
                // pulse then wakes a loop that is parked in Monitor.Wait.
                mSkipSleep = true;
                lock (mVideoDecoderLock)
                {
                    Monitor.Pulse(mVideoDecoderLock);
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*----------------------------------------------------------*
        //*------------stopAudioDecoding-------------*/
        //*----------------------------------------------------------*
        private void stopAudioDecoding()
        {
            try
            {
                //Set audio player off

                if (mAudioDecoderToken != null)
                    mAudioDecoderToken.Cancel();
                // With the state OFF, a loop that is still running would decode without sending
                // samples to the player until playStream or onSpeedChange sets the state again.
                mAudioState = MxConstants.Audio_state_e.OFF;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        private void stopVideoDecoding()
        {
            try
            {
                // Only the flag changes. The loop parks itself on the monitor at the top of its
                // next iteration, so a decode already in progress completes first.
                mIsVideoDecoderOn = false;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }


        //*----------------------------------------------------------*
        //*------------decodingAudio-------------*/
        //*----------------------------------------------------------*
        private void decodingAudio()
        {
            try
            {
                // Polls every 250 ms while an earlier loop still holds the flag, so this loop does
                // not start decoding until that one has exited.
                while (mIsAudioDecoderOn)
                    Task.Delay(250).Wait();
                // The token is created after the wait, so stopAudioDecoding cancels whichever loop
                // most recently stored its token.
                mAudioDecoderToken = new CancellationTokenSource();
                mIsAudioDecoderOn = true;
                while (!mAudioDecoderToken.IsCancellationRequested)
                {
                    try
                    {
                        var mediaInfo = new MxMediaFrame();

                        long audioChannelID;
                        long qLength;
                        long audioPhyChnlNo;
                        // dequeStatus is reused for the dequeue, init and decode results, so each
                        // step runs only when the step before it returned ERR_NONE.
                        int dequeStatus = MxError.ERR_FAILED;

                        /* wait till mRPBState = RPB_State_PLAY (play)*/
                        if (mRPBState == MxRPB_State_e.RPB_State_PAUSE)
                            mAudioPauseEvent.WaitOne();

                        //*------------get frames from the queue-------------*/
                        dequeStatus = mAudioQueue.dequeAudioFrameIfTimeMatched(videoFrameTime, videoFPS,
                            videoFrameCountForSecond, out mediaInfo, out audioPhyChnlNo, out qLength, out audioChannelID);

                        // The queue releases an audio frame only when it matches the video second,
                        // fps and per-second count that the video loop recorded, so audio follows
                        // the displayed video. On any other status the loop tries again at once.
                        if (dequeStatus == MxError.ERR_NONE)
                        {
                            /*---------------------------Check if frames available for playback----------------------*/
                            if (mAudioDecoder == null)
                            {
                                // The decoder is created from the first frame's codec type and
                                // rebuilt when a frame arrives with a different codec type, so a
                                // codec change mid-stream is handled inside the loop.
                                mAudioDecoder = new MxDecoderAudio();
                                dequeStatus = mAudioDecoder.InitAudDecoder(mediaInfo.frameHeader.codecType);
                            }
                            else if (mAudioDecoder.m_nCodecID != mediaInfo.frameHeader.codecType)
                            {
                                mAudioDecoder.uinitAudioDecoder();
                                dequeStatus = mAudioDecoder.InitAudDecoder(mediaInfo.frameHeader.codecType);
                            }

                            if (dequeStatus == MxError.ERR_NONE)
                            {
                                uint samples;
                                uint totalAudioBufferLength;
                                // The payload length passed to the decoder is the frame length
                                // minus the frame header length FSH_LEN.
                                dequeStatus = mAudioDecoder.DecodeChunk(mediaInfo.payload,
                                    mediaInfo.frameHeader.mediaFrmLen - MxConstants.FSH_LEN, out samples, out totalAudioBufferLength);

                                if (dequeStatus == MxError.ERR_NONE)
                                {
                                    if (samples > 0)
                                    {
                                        // The buffer is sized from the total length returned by
                                        // DecodeChunk and filled by LoadAudioData. LoadAudioData
                                        // also reports the sample rate, channel count and format
                                        // that the player needs.
                                        var audioBuffer = new short[totalAudioBufferLength];

                                        for (var i = 0; i < audioBuffer.Length; i++)
                                            audioBuffer[i] = 0;

                                        int samplesPerSec;
                                        int channels;
                                        int audioFormat;
                                        mAudioDecoder.LoadAudioData(audioBuffer, out samplesPerSec, out channels, out audioFormat);

                                        // Read Data From Buffer

                                        var numberOfAudioSamplesObtained =
                                            (int) (totalAudioBufferLength / samples);

                                        // The decoded buffer is handed over in blocks of samples
                                        // values. With a total of 960 and 160 samples there are
                                        // 960 / 160 = 6 copies; any remainder left by the integer
                                        // division is not sent.
                                        var audioTempBuffer = new short[samples];
                                        for (var k = 0; k < numberOfAudioSamplesObtained; k++)
                                        {
                                            Array.Copy(audioBuffer, k * samples, audioTempBuffer, 0, samples);
                                            if (getAudioPlayer() != null)
                                            {
                                                // Audio is decoded in every state but reaches the
                                                // player only when audio is ON or PLAY and the
                                                // stream is in PLAY. Any non-zero speed sets the
                                                // audio state to PAUSE, so those speeds stay silent.
                                                if (mAudioState == Audio_state_e.ON || mAudioState == Audio_state_e.PLAY)
                                                {
                                                    if (mRPBState == MxRPB_State_e.RPB_State_PLAY)
                                                    {
                                                        getAudioPlayer().processAudio(audioTempBuffer, (int) samples, samplesPerSec, channels,
                                                            audioFormat);
                                                       
                                                    }
                                                }
                                            }
                                        }

                                        // Both buffers are zeroed and dropped before the next
                                        // frame is taken.
                                        for (int i = 0; i < audioTempBuffer.Length; i++)
                                        {
                                            audioTempBuffer[i] = 0;
                                        }

                                        audioTempBuffer = null;

                                        if (audioBuffer != null)
                                        {
                                            for (var i = 0; i < audioBuffer.Length; i++)
                                                audioBuffer[i] = 0;
                                            audioBuffer = null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one frame is logged, and the loop carries on with the next
                        // frame until its token is cancelled.
                        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                            $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                // In either case the flag is cleared after the catch, which releases any new loop
                // waiting in the polling step.
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }

            //This statement cant be in finally block
            mIsAudioDecoderOn = false;
        }


        //*----------------------------------------------------------*
        //*------------getAudioPlayer-------------*/
        //*----------------------------------------------------------*
        private IMxAudioPlayer getAudioPlayer()
        {
            IMxAudioPlayer mAudioPlayer = null;
            try
            {
                // Walks from the channel pool to its device pool, to that pool's listener (which
                // must be an MxPoolManager), and on to the application's audio player. A collected
                // pool, a null link or a listener of another type throws, is logged, and null is
                // returned.
                mAudioPlayer = ((MxPoolManager) mChannelPool.mDevicePool.mDevicePoolListener).mApplication.mAudioPlayer;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }

            return mAudioPlayer;
        }

        //*----------------------------------------------------------*
        //*------------decodingVideo-------------*/
        //*----------------------------------------------------------*
        /*
     This can run in Task
     1)  This will take frame pack header from the queue (if queue is available..blocking call)
     2)  After that it will draw using the player (Blocking call)
     3)  If buffer size goes beyond lower limit isPause bit is set for the license , server will stream the content at its originam fps
     4)  If buffer contents are received at the same fps , after delivery of each frame , If bitfie goues down to less than lower limit , then "isPause" is reset
     */
        private void decodingVideo()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "-----> DecodeVideo Line 1  {0} - {1}", GetType().Name,
                    MxUtils.getCallerName());
                // The buffer size starts at zero and the pause state at not sent, so the first
                // resume check does nothing until this loop or the overflow check sends a pause.
                mCurrBufferSz = 0;
                mIsPause = MxConstants.RPB_PAUSE_CMD_NOT_SENT;

                if (mChannelModel != null)
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "startVideoDecoding For channel -" + mChannelModel.mChannelID);

                mVideoDecoderOff = true;
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "-----> DecodeVideo Line 2  {0} - {1}", GetType().Name,
                    MxUtils.getCallerName());
                do
                {
                    try
                    {
                        // When switched off, the loop parks on the monitor unless cancellation has
                        // already been requested. startVideoDecoding and dispose pulse it awake,
                        // after which the iteration continues to the dequeue.
                        if (!mIsVideoDecoderOn)
                        {
                            lock (mVideoDecoderLock)
                            {
                                if (!mVideoDecodingToken.IsCancellationRequested)
                                    Monitor.Wait(mVideoDecoderLock);
                            }
                        }

                        // The buffer size is sampled before the dequeue and used by the resume
                        // check at the end of the iteration.
                        if (mVideoQueue != null)
                            mCurrBufferSz = mVideoQueue.getLastBufSz();
                        MxMediaFrame videoFrameInfo = null;
                        long videoPhyChnlNo;
                        long qLength;
                        long channelID;

                        //*--------wait till mRPBState = RPB_State_PLAY (play)------*/
                        if (mRPBState == MxRPB_State_e.RPB_State_PAUSE)
                        {
                            // In PAUSE the server is asked to pause once. The loop then blocks
                            // until play, resume, clear or dispose sets the event.
                            if (mIsPause == MxConstants.RPB_PAUSE_CMD_NOT_SENT)
                            {
                                pauseStream();
                                mIsPause = MxConstants.RPB_PAUSE_CMD_SENT;
                            }
                            mPauseEvent.WaitOne();
                        }

                        //*---------------call deque to get the video frame--------*/
                        int dequeueStatus =
                            mVideoQueue.deque(out videoFrameInfo, out videoPhyChnlNo, out qLength, out channelID);

                        byte[][] bitmapData = null;
                        int[] flippedBitmapData = null;

                        //*-----------proceed for displaying the bitmap-------*/

                        if (dequeueStatus == MxError.ERR_NONE)
                        {
                            // The audio loop reads these three fields. The count restarts at 1
                            // when the header second changes, so headers at seconds 100, 100, 100
                            // and 101 give counts 1, 2, 3 and 1.
                            videoFPS = videoFrameInfo.frameHeader.fps;
                            if (videoFrameInfo.frameHeader.timeStampSec != videoFrameTime)
                            {
                                videoFrameTime = (int) videoFrameInfo.frameHeader.timeStampSec;
                                startTimeOfFirstFrameDequed = DateTime.Now;
                                videoFrameCountForSecond = 1;
                            }
                            else
                            {
                                videoFrameCountForSecond++;
                            }
                            var videoLoss = videoFrameInfo.frameHeader.vidLoss != 0;

                            // Pacing applies to video-loss frames and to frames with a payload.
                            // Empty frames pass through without waiting.
                            if (!mSkipSleep)
                            {
                                if (videoLoss || (videoFrameInfo.payload != null && videoFrameInfo.payload.Length != 0))
                                {
                                    int[] intHolder =
                                    {
                                        mIdealSleep
                                    };

                                    // CalcIdealSleep takes the current gap in a one-element array
                                    // and writes the new gap back into it. That value is copied to
                                    // mIdealSleep before calculateRealSleep waits out the rest.
                                    if (CalcIdealSleep(videoFrameInfo.frameHeader, intHolder) != MxError.ERR_NONE)
                                    {
                                        mIdealSleep = intHolder[0];
                                        return;
                                    }

                                    mIdealSleep = intHolder[0];
                                    calculateRealSleep();
                                }
                            }
                            else
                            {
                                // A skipped frame only sets the reference time, so the next
                                // frame's wait is measured from this moment.
                                mPreviousTime = DateTime.Now;
                            }

                            mSkipSleep = false;

                            // Video-loss frames are reported to the player with ERR_VIDEO_LOSS and
                            // never reach the decoder.
                            if (videoLoss)
                            {
                                mVideoPlayer.displayFrame(null, null, 0, 0, (int) videoFrameInfo.frameHeader.timeStampSec,
                                    MxError.ERR_VIDEO_LOSS, null);
                                continue;
                            }

                            var timeStamp = videoFrameInfo.frameHeader.timeStampSec;

                            var playBackStatus = videoFrameInfo.frameHeader.playBackStatus;
                            // Status 0 goes straight on to decoding. Statuses 1, 5, 6 and 7 are
                            // first passed to the player as the display status and are still
                            // decoded if a payload is present. Any other status drops the frame.
                            switch (playBackStatus)
                            {
                                case 0:
                                    break;

                                case 1:
                                case 5:
                                case 6:
                                case 7:
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "MxVideoDataSource going To Terminate PushMediaThrd playbackStatus = {0}",
                                        playBackStatus);
                                    if (mVideoPlayer != null && mIsVideoDecoderOn)
                                        mVideoPlayer.displayFrame(bitmapData, flippedBitmapData, 0, 0, (int) timeStamp, playBackStatus,
                                            null);

                                    break;

                                default:
                                    continue;
                            }

                            if (videoFrameInfo.payload != null)
                            {
                                // The decoder is created on the first payload, with the frame's
                                // codec type mapped to a decoder codec ID. If initialisation
                                // fails, the decoder is discarded, the error is reported and the
                                // frame is dropped, so the next frame tries again.
                                if (mVideoDecoder == null)
                                {
                                    mVideoDecoder = new MxDecoder();
                                    var codecID = mVideoDecoder.getFFCodecIdFromFshID(videoFrameInfo.frameHeader.codecType);
                                    var returnVal = mVideoDecoder.InitVidDecoder(codecID);
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Init Check 1");
                                    if (returnVal != MxError.ERR_NONE)
                                    {
                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "MxVideoDataSource : InitVidDecoder Failed : {0}",
                                            returnVal);
                                        mVideoDecoder = null;
                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "MxVideoDataSource : Clear Payload 1");
                                        videoFrameInfo.payload = null;
                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "MxVideoDataSource : Clear Payload 2");
                                        setError(returnVal, false);
                                        continue;
                                    }
                                    mVideoDecoder.nCurrFshCodecId = videoFrameInfo.frameHeader.codecType;
                                }
                                else if (mVideoDecoder.nCurrFshCodecId != videoFrameInfo.frameHeader.codecType)
                                {
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "nCurrFshCodecId : {0}, frameHeaderCodecType : {1}",
                                        mVideoDecoder.nCurrFshCodecId, videoFrameInfo.frameHeader.codecType);
                                    // On a codec change, a type that maps to -1 drops the frame
                                    // and is reported as the error. Otherwise the decoder is
                                    // reinitialised in place. If that fails, the frame is dropped
                                    // and the stored codec type stays unchanged, so the next frame
                                    // tries the switch again.
                                    var codecID = mVideoDecoder.getFFCodecIdFromFshID(videoFrameInfo.frameHeader.codecType);
                                    if (codecID == -1)
                                    {
                                        videoFrameInfo.payload = null;
                                        setError(codecID, false);
                                        continue;
                                    }
                                    mVideoDecoder.UninitVidDecoder();
                                    var returnVal = mVideoDecoder.InitVidDecoder(codecID);

                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Init Check 2");

                                    if (returnVal != MxError.ERR_NONE)
                                    {
                                        videoFrameInfo.payload = null;
                                        setError(returnVal, false);
                                        continue;
                                    }

                                    mVideoDecoder.nCurrFshCodecId = videoFrameInfo.frameHeader.codecType;
                                }
                                uint width = 0, height = 0;
                                // Decoding needs a payload longer than the header. Flush and
                                // decode run under mVideoDecoderLock, so startTaskDispose cannot
                                // free the decoder in the middle of a call. The payload is
                                // released afterwards in either case.
                                if (videoFrameInfo.frameHeader.mediaFrmLen > MxConstants.FSH_LEN && videoFrameInfo.payload != null)
                                {
                                    lock (mVideoDecoderLock)
                                    {
                                        // A type-0 frame on the video stream flushes the decoder
                                        // before that frame is decoded, which discards state left
                                        // from earlier frames.
                                        if (mVideoDecoder != null && videoFrameInfo.frameHeader.streamType == 0 && videoFrameInfo.frameHeader.frmType == 0)
                                            mVideoDecoder.flushDecoder();
                                        if (mIsVideoDecoderOn && mVideoDecoder != null)
                                        {
                                            dequeueStatus = mVideoDecoder.DecodeOneFrame(ref videoFrameInfo.payload,
                                                videoFrameInfo.frameHeader.mediaFrmLen - MxConstants.FSH_LEN, out width, out height);
                                        }
                                    }
                                    videoFrameInfo.payload = null;
                                }

                                // dequeueStatus now holds the decode result. If no decode was
                                // attempted, it still holds ERR_NONE and takes the second branch,
                                // which reports ERR_DECODE_FAIL while the decoder flag is on.
                                if (dequeueStatus == MxError.ERR_DECODE_SUCCESS)
                                {
                                    var topTrimRawCnt = 0;
                                    var bottomTrimRawCnt = 0;

                                    // Trimming changes only the reported height. For a 176 x 128
                                    // frame with trimming on, 128 - (3 + 9) = 116 rows are shown.
                                    getBmpTrimInfo((int) width, (int) height, out topTrimRawCnt, out bottomTrimRawCnt);

                                    var trimmedBMPHeight = (int) height - (topTrimRawCnt + bottomTrimRawCnt);

                                    // The decoder object itself is handed to the player. The lock
                                    // keeps startTaskDispose from freeing it while the player
                                    // reads the frame.
                                    lock (mVideoDecoderLock)
                                    {
                                        if (mVideoPlayer != null && mVideoDecoder != null)
                                            mVideoPlayer.displayFrame(null, null, (int) width, trimmedBMPHeight,
                                                (int) videoFrameInfo.frameHeader.timeStampSec,
                                                MxError.ERR_NONE, mVideoDecoder);
                                    }
                                }
                                else if (mIsVideoDecoderOn && mVideoPlayer != null)
                                    mVideoPlayer.displayFrame(null, null, (int) width, (int) height,
                                        (int) videoFrameInfo.frameHeader.timeStampSec,
                                        MxError.ERR_DECODE_FAIL,
                                        null);
                            }
                        }
                        else
                        {
                            // When the queue is empty, the loop waits 200 ms while it is on, so
                            // polling does not spin.
                            if (mIsVideoDecoderOn) Task.Delay(200).Wait();
                        }

                        videoFrameInfo = null;

                        //*---------give pause resume notification to server----*/
                        if (mCurrBufferSz < MxConstants.MAX_QUEUE_LOWER_LIMIT &&
                            mIsPause > MxConstants.RPB_PAUSE_CMD_NOT_SENT)
                        {
                            // Resume is sent only after a pause was sent and the sampled size has
                            // dropped below the lower limit. The gap between the upper pause
                            // threshold and this lower one keeps the server from being switched on
                            // every frame.
                            resumeStream();
                            mIsPause = MxConstants.RPB_PAUSE_CMD_NOT_SENT;
                        }
                    }
                    catch (Exception ex)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                            $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
                        // After an exception the loop waits 200 ms while on, so a failure that
                        // keeps repeating is not retried in a tight loop.
                        if (mIsVideoDecoderOn) Task.Delay(200).Wait();
                    }
                } while (!mVideoDecodingToken.IsCancellationRequested);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
            finally
            {

                // Restores the flags to their initial values: decoder on and loop not running.
                mIsVideoDecoderOn = true;
                mVideoDecoderOff = false;

                if (mChannelModel != null)
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "decodingVideo finish- " + mChannelModel.mChannelID);
            }
        }

        //*-----------------------------------------------------------------------*
        //*------------getCmdStringFromTimeStamp-------------*/
        //*-----------------------------------------------------------------------*
        private string getCmdStringFromTimeStamp(uint frameTime)
        {
            string timeString = null;
            try
            {
                // The seconds are added to midnight, 1 January 1970, and formatted as day, month,
                // year, hour, minute and second, each with at least two digits. So 0 gives
                // 01011970000000 and 86400 gives 02011970000000.
                var start = new DateTime(1970, 1, 1);

                var dt = start.AddSeconds(frameTime);

                timeString = dt.Day.ToString("D2") + dt.Month.ToString("D2") + dt.Year.ToString("D2")
                             + dt.Hour.ToString("D2") + dt.Minute.ToString("D2") + dt.Second.ToString("D2");
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }

            return timeString;
        }

        //*--------------------------------------------------------------------*/
        //*-------------Pause The stream in case buffer overlfows--------------*/
        //*--------------------------------------------------------------------*/
        /*
    Method is called when queue has been filled and play is in progress
     */
        private void pauseRPBStreamIfOverflowBuffer()
        {
            try
            {
                if (mVideoQueue != null)
                    mCurrBufferSz = mVideoQueue.getLastBufSz();
                // The pause is sent once per cycle. mIsPause moves to sent and stays there until
                // the video loop's resume check resets it.
                if (mCurrBufferSz >= MxConstants.MAX_QUEUE_UPPER_LIMIT &&
                    mIsPause == MxConstants.RPB_PAUSE_CMD_NOT_SENT)
                {
                    if (mVideoQueue != null)
                        mCurrBufferSz = mVideoQueue.getLastBufSz();
                    pauseStream();
                    mIsPause = MxConstants.RPB_PAUSE_CMD_SENT;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*----------------------------------------------------------*
        //*------------getRequestObj-------------*/
        //*----------------------------------------------------------*
        public MxRPBRequestModel getRequestObj()
        {
            // Created lazily and shared by every task start. A change made to it, such as onStop
            // clearing audio, is what the next request sends.
            if (mRPBRequestModel == null)
                mRPBRequestModel = new MxRPBRequestModel();
            return mRPBRequestModel;
        }

        //*----------------------------------------------------------*
        //*--------------this function is for to Get Audio state-----------------*/
        //*----------------------------------------------------------*
        public override Audio_state_e getAudioState()
        {
            Audio_state_e audioState = Audio_state_e.OFF;
            try
            {
                audioState = mAudioState;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }

            return audioState;
        }

        //*----------------------------------------------------------*
        //*--------------this function is for to Set Audio state-----------------*/
        //*----------------------------------------------------------*
        public override void setAudioState(Audio_state_e audioState)
        {
            try
            {
                mAudioState = audioState;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*----------------------------------------------------------*
        //*--------------implements : IMxRPBStreamPlayListener-----------------------------*/
        //*----------------------------------------------------------*
        //*----------------------------------------------------------*

        //*------------------------------------------------------------------*
        //*---stopStreamTask Use to stop play task-----------*
        //*------------------------------------------------------------------*
        public void stopStreamTask()
        {
            // Tears everything down locally without sending a stop request to the server.
            startTaskDispose(false);
        }

        //*------------------------------------------------------------------*
        //*---getPlayStreamID  for RPB -----------*
        //*------------------------------------------------------------------*
        public void getPlayStreamID()
        {
            try
            {
                // When the background flag is set, that call skips the request and only clears the
                // flag. Any later call requests a stream ID again.
                if (!mIsPauseDueToBackground)
                {
                    // The events are recreated here because clearStreamID closes and nulls them.
                    if (mPauseEvent == null)
                    {
                        mPauseEvent = new AutoResetEvent(false);
                    }

                    if (mAudioPauseEvent == null)
                    {
                        mAudioPauseEvent = new AutoResetEvent(false);
                    }

                    // Pacing state and speed start from zero, so the first frame of the new stream
                    // becomes the timing reference.
                    mLastFrmHdrTime = 0;
                    mIdealSleep = 0;
                    mPlaybackSpeed = 0;
                    if (mGetPlayStrmIdTask == null)
                        mGetPlayStrmIdTask = new MxRPBGetPlayStrmIDTask(mChannelModel, this);
                    // The result arrives in onRPBGetStreamIDTaskResult, which passes it to the
                    // listener.
                    mGetPlayStrmIdTask.startRPBGetPlayStremID(getRequestObj());
                }

                mIsPauseDueToBackground = false;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*------------------------------------------------------------------*
        //*---play stream of HISTORY playback -----------*
        //*( HISTORY playback play Task has both Live and Playback function)
        //*------------------------------------------------------------------*
        private void playStream()
        {
            try
            {
                // Cancelling the old source ends any pacing wait in calculateRealSleep at once.
                // The new source gives later waits a handle that is not yet signalled.
                if (mSeekToken != null)
                {
                    mSeekToken.Cancel();
                }
                mSeekToken = new CancellationTokenSource();

                // Any non-zero requested speed pauses audio output, so only play at speed 0 is
                // audible.
                if (getRequestObj().speed != 0)
                {
                    setAudioState(Audio_state_e.PAUSE);
                }
                else
                {
                    setAudioState(Audio_state_e.PLAY);
                }

                // The requested speed is mapped before the state goes to PLAY; for example, 2
                // becomes 3 and -4 becomes -15.
                setPlaybackSpeed(getRequestObj().speed);
                mRPBState = MxRPB_State_e.RPB_State_PLAY;
                if (mStrmPlayTask == null)
                    mStrmPlayTask = new MxRPBStreamPlayTask(mChannelModel, this);
                var strmReqObj = getRequestObj();

                // Video frames are dropped until a type-0 frame arrives, and the pause state
                // starts at not sent, so the new stream starts clean.
                mGotIFrame = false;
                mIsPause = MxConstants.RPB_PAUSE_CMD_NOT_SENT;

                // Frames then arrive through onStartLiveTaskMediaDownload, and
                // onStartLiveTaskStarted starts the decoding loops.
                mStrmPlayTask.startRPBPlayTask(getRequestObj());
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*------------------------------------------------------------------*
        //*---pause stream for RPB overlloaw buffer-----------*
        //*------------------------------------------------------------------*
        private void pauseStream()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Pause RPB Stream called");
                // The pause task is created on first use and reused until taskDispose drops it.
                // Its result callback does nothing, so the reply changes no state.
                if (mStrmPauseTask == null)
                    mStrmPauseTask = new MxRPBStreamPauseTask(mChannelModel, this);
                mStrmPauseTask.startRPBPauseTask(getRequestObj());
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*------------------------------------------------------------------*
        //*---resume stream for RPB overlloaw buffer-----------*
        //*------------------------------------------------------------------*
        private void resumeStream()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Resume RPB stream called");
                // Like pause, the resume task is reused and its result is ignored. Callers update
                // mIsPause themselves.
                if (mStrmResumeTask == null)
                    mStrmResumeTask = new MxRPBStreamResumeTask(mChannelModel, this);
                mStrmResumeTask.startRPBResumeTask(getRequestObj());
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*------------------------------------------------------------------*
        //*---stop playback ----------------*
        //*------------------------------------------------------------------*
        private void stopStream()
        {
            try
            {
                // The reply goes to onRPBStopStreamTaskResult, which decides whether to restart
                // play, reset the request model or send the stop again.
                if (mStrmStopTask == null)
                    mStrmStopTask = new MxRPBStreamStopTask(mChannelModel, this);
                mStrmStopTask.startRPBStopTask(getRequestObj());
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*------------------------------------------------------------------*
        //*---clear playback -*
        //*------------------------------------------------------------------*
        public void clearStreamID()
        {
            try
            {
                // Asks the server to drop the stream ID, then resets local play state, the request
                // model and the player assignment. The clear task disposes itself when its result
                // arrives.
                if (mStrmIDClearTask == null)
                    mStrmIDClearTask = new MxRPBStreamIdClearTask(mChannelModel, this);
                mStrmIDClearTask.startRPBClearStrmIDTask(getRequestObj());

                mSkipSleep = false;
                mRPBState = MxRPB_State_e.RPB_State_STOP;
                mSeekOperationOn = false;
                resetRequestModel();
                assignChannelVideoPlayer(
                    new MxChannelVideoPlayerModel((MxChannelDBModel) null, mVideoPlayer), true);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
            finally
            {
                // Each event is set first so a blocked decoding loop is released before the handle
                // is closed. getPlayStreamID creates new events before the next stream.
                if (mPauseEvent != null)
                {
                    mPauseEvent.Set();
                    mPauseEvent.Close();
                    mPauseEvent.Dispose();
                    mPauseEvent = null;
                }

                if (mAudioPauseEvent != null)
                {
                    mAudioPauseEvent.Set();
                    mAudioPauseEvent.Close();
                    mAudioPauseEvent.Dispose();
                    mAudioPauseEvent = null;
                }
            }
        }

        //*------------------------------------------------------------------*
        //*---handle initial play for RPB-----------*
        //*------------------------------------------------------------------*
        public void initialPlay()
        {
            try
            {
                // Starts play directly, without the stop round trip that the other commands make.
                mPerformRPBOperation = MxRPBToolBarType.RPB_TOOLBAR_FORWARD_PLAY;
                playStream();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*------------------------------------------------------------------*
        //*---handle onPlay for RPB-----------*
        //*------------------------------------------------------------------*
        public void onPlay()
        {
            try
            {
                mPerformRPBOperation = MxRPBToolBarType.RPB_TOOLBAR_FORWARD_PLAY;
                // From STOP the player shows connecting. The events are released before the
                // stop-and-restart so that paused loops are not left blocked.
                if (mRPBState == MxRPB_State_e.RPB_State_STOP)
                {
                    mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING);
                }

                mRPBState = MxRPB_State_e.RPB_State_PLAY;
                mPauseEvent.Set();
                mAudioPauseEvent.Set();

                executeCommandWithStop();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*------------------------------------------------------------------*
        //*---handle onReversePlay for RPB-----------*
        //*------------------------------------------------------------------*
        public void onReversePlay()
        {
            try
            {
                mPerformRPBOperation = MxRPBToolBarType.RPB_TOOLBAR_REVERSE_PLAY;
                if (mRPBState == MxRPB_State_e.RPB_State_STOP)
                {
                    mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING);
                }

                // Here the stop round trip is sent before the events are released, and the state
                // is not set to PLAY. playStream sets it once the stop completes.
                executeCommandWithStop();
                mPauseEvent.Set();
                mAudioPauseEvent.Set();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*------------------------------------------------------------------*
        //*---handle onSeekAndPlay for RPB-----------*
        //*------------------------------------------------------------------*
        public void onSeekAndPlay()
        {
            try
            {
                // NONE rather than STOP means the stop result restarts play with whatever the
                // request model now holds. The seek flag stays set until the new task reports that
                // it has started.
                mPerformRPBOperation = MxRPBToolBarType.RPB_TOOLBAR_NONE;
                mSeekOperationOn = true;
                executeCommandWithStop();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*------------------------------------------------------------------*
        //*---handle onPause for RPB-----------*
        //*------------------------------------------------------------------*
        public void onPause(bool isForClip = false)
        {
            try
            {
                // Resetting the events before the state change makes both loops block on their
                // next pass. The video loop also sends the server pause itself if none was sent,
                // and isForClip sends one straight away.
                mPauseEvent.Reset();
                mAudioPauseEvent.Reset();
                mRPBState = MxRPB_State_e.RPB_State_PAUSE;
                if (isForClip)
                    pauseStream();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*------------------------------------------------------------------*
        //*---handle onResume for RPB activity-----------*
        //*------------------------------------------------------------------*
        public void onResume(bool isForClip = false)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "RPBChannel Manager - onResume");
                // The null checks cover events that clearStreamID has closed. mIsPause is left as
                // it is, so without isForClip, a server pause sent by the loop is lifted by its
                // buffer check once the queue falls below the lower limit.
                mRPBState = MxRPB_State_e.RPB_State_PLAY;
                if (mPauseEvent != null)
                {
                    mPauseEvent.Set();
                }
                if (mAudioPauseEvent != null)
                {
                    mAudioPauseEvent.Set();
                }
                if (isForClip)
                    resumeStream();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*------------------------------------------------------------------*
        //*---handle onStop for RPB-----------*
        //*------------------------------------------------------------------*
        public void onStop()
        {
            try
            {
                // STOP makes onRPBStopStreamTaskResult reset the request model instead of
                // restarting play.
                mPerformRPBOperation = MxRPBToolBarType.RPB_TOOLBAR_STOP;
                if (mVideoPlayer != null)
                {
                    mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_DISCONNECT);
                }

                getRequestObj().audio = 0;
                executeCommandWithStop();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void onSpeedChange()
        {
            try
            {
                // A reverse speed only updates the local speed without restarting the stream;
                // reverse pacing then comes from CalcIdealSleep multiplying the frame gap. Forward
                // speeds go through the stop-and-restart, where playStream maps the new speed.
                if (getRequestObj().speed < 0)
                {
                    setPlaybackSpeed(getRequestObj().speed);
                }
                else
                {
                    executeCommandWithStop();
                }

                // Audio output follows the new speed: paused for any non-zero speed and playing at
                // 0.
                if (getRequestObj().speed != 0)
                {
                    setAudioState(Audio_state_e.PAUSE);
                }
                else
                {
                    setAudioState(Audio_state_e.PLAY);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*------------------------------------------------------------------*
        //*---handle onAudioOn for RPB-----------*
        //*------------------------------------------------------------------*
        public void onAudioOn()
        {
            try
            {
                // The stream is restarted through stop and play. The next play request carries
                // whatever audio value the request model holds.
                executeCommandWithStop();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*------------------------------------------------------------------*
        //*---handle onAudioOff for RPB-----------*
        //*------------------------------------------------------------------*
        public void onAudioOff()
        {
            try
            {
                // The same stop-and-restart as onAudioOn; only the audio value in the request
                // model sets them apart.
                executeCommandWithStop();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*------------------------------------------------------------------*
        //*---common command execution-----------*
        //*------------------------------------------------------------------*
        private void executeCommandWithStop()
        {
            try
            {
                // Local teardown runs first, so decoding and the queues are idle before the server
                // stop is sent. The restart happens only when the stop result comes back.
                startTaskDispose(false);
                //*------------stop the stsream-------------*/
                stopStream();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*----------------------------------------------------------*
        //*----------calculateRealSleep------------*
        //*----------------------------------------------------------*
        private void calculateRealSleep()
        {
            try
            {
                // The time already spent since the last pacing point is subtracted from the ideal
                // gap, and the rest is scaled by 0.94. An ideal gap of 40 ms with 10 ms elapsed
                // gives 30 x 0.94 = 28.2, so the wait is 28 ms.
                var timeDifference = DateTime.Now - mPreviousTime;

                var remainingSleepTime = (mIdealSleep - timeDifference.TotalMilliseconds);
                remainingSleepTime = 0.94f * remainingSleepTime;

                if (remainingSleepTime > 0)
                {
                    // Waiting on the seek token's handle instead of sleeping lets playStream cut
                    // the wait short by cancelling the token.
                    mSeekToken.Token.WaitHandle.WaitOne((int)remainingSleepTime);
                }

                // The reference time is taken after the wait, so the next frame's elapsed time
                // includes decoding and display.
                mPreviousTime = DateTime.Now;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*-----------------------------------------------------------*
        //*------CalcIdealSleep from frame header time and speed---------*
        //*-----------------------------------------------------------*
        private int CalcIdealSleep(MxFrameHeader frameHeader, int[] idealSleep)
        {
            // Header times are in milliseconds. The first frame after a reset sets the reference,
            // so its gap is zero.
            if (mLastFrmHdrTime == 0)
            {
                mLastFrmHdrTime = frameHeader.timeStampSec * 1000 + frameHeader.timeStampMsec;
            }

            var crntFrmHdrTime = frameHeader.timeStampSec * 1000 + frameHeader.timeStampMsec;

            // The absolute value keeps the gap non-negative when header times decrease.
            var overAllVariableTime = Math.Abs(crntFrmHdrTime - mLastFrmHdrTime);

            mLastFrmHdrTime = crntFrmHdrTime;

            var playbackSpeed = mPlaybackSpeed;

            if (playbackSpeed >= 0)
            {
                // Forward play uses gap / (speed + 1), with a minimum of 1 ms. Frames 40 ms apart
                // at mapped speed 3 wait 40 / 4 = 10 ms; at speed 0 they wait the full 40 ms.
                playbackSpeed = playbackSpeed + 1;
                idealSleep[0] = (int) (overAllVariableTime / playbackSpeed);

                if (idealSleep[0] < 1)
                {
                    idealSleep[0] = 1;
                }

                return MxError.ERR_NONE;
            }

            if (playbackSpeed < 0)
            {
                // Reverse play uses gap x (|speed| + 1), with no lower bound. Frames 40 ms apart
                // at speed -1 wait 80 ms, and a zero gap gives zero.
                playbackSpeed = playbackSpeed * -1;
                playbackSpeed = playbackSpeed + 1;
                idealSleep[0] = (int) (overAllVariableTime * (playbackSpeed));
                return MxError.ERR_NONE;
            }

            return MxError.ERR_VIDEO_LOSS;
        }

        //*-----------------------------------------------------------*
        //*------startTask for RPB to handle recp callbacks---------*
        //*-----------------------------------------------------------*
        public void onRPBGetStreamIDTaskResult(MxRPBGetPlayStrmIDTask task, MxChannelDBModel chnlModel, int errorCode,
            string errorMsg)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Seesion ID received");

                // An error is reported on the channel, but the listener is told in either case. It
                // receives the channel model held here, not the one passed in.
                if (errorCode != MxError.ERR_NONE)
                    setError(errorCode, false);

                if (mListener != null)
                {
                    mListener.onRPBSessionIdCompletion(mChannelModel, errorCode, errorMsg);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*-----------------------------------------------------------*
        //*------callback for start RPB live task to handle recp callbacks---------*
        //*-----------------------------------------------------------*
        public void onStartLiveTaskMediaDownload(MxRPBStreamPlayTask startTask, MxChannelDBModel chnlDbModel, int errorCode,
            MxMediaFrame downloadedFrame)
        {
            try
            {
                // Stream type 1 frames go straight to the audio queue. Any stream type other than
                // 0 or 1 is ignored.
                long subs = 0;
                // On stream type 0, frames are dropped until the first type-0 frame without video
                // loss. Video-loss frames still pass, so the video loop can report the loss.
                if (downloadedFrame.frameHeader.streamType == 0)
                {
                    if (!mGotIFrame && downloadedFrame.frameHeader.frmType == 0 && downloadedFrame.frameHeader.vidLoss == 0)
                    {
                        mGotIFrame = true;
                    }

                    if (mGotIFrame || downloadedFrame.frameHeader.vidLoss != 0)
                    {
                        // A type-0 frame with the G711 audio codec type is split by the helper
                        // into video and audio parts, and only the audio part is queued. Other
                        // frames go to the video queue.
                        if (downloadedFrame.frameHeader.frmType == 0 &&
                            downloadedFrame.frameHeader.codecType == (int) MxDecoder.eMainDecoderType.AUD_DECODER_G711)
                        {
                            MxMediaFrame videoFrame = null;
                            MxMediaFrame audioFrame = null;
                            getMobotixVideoAudio(ref downloadedFrame, ref videoFrame, ref audioFrame);

                            if (audioFrame != null)
                                mAudioQueue.enque(audioFrame, out subs);
                        }
                        else
                            mVideoQueue.enque(downloadedFrame, out subs);
                    }

                    // The overflow check runs after every stream type 0 frame, including dropped
                    // ones.
                    pauseRPBStreamIfOverflowBuffer();
                }
                else if (downloadedFrame.frameHeader.streamType == 1)
                    mAudioQueue.enque(downloadedFrame, out subs);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void onStartLiveTaskError(MxRPBStreamPlayTask startTask, MxChannelDBModel chnlDbModel, int errorCode,
            string errorMsg)
        {
            try
            {
                // Errors from the play task are only reported; nothing is retried or torn down
                // here.
                setError(errorCode, false);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void onStartLiveTaskStarted(MxRPBStreamPlayTask startTask, MxChannelDBModel chnlDbModel)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "onStartLiveTaskStarted - " + chnlDbModel.mChannelID);

                // Marks the pending command as done. It then starts or wakes the video loop and
                // starts an audio loop, which waits for any previous audio loop to exit.
                mPerformRPBOperation = MxRPBToolBarType.RPB_TOOLBAR_NONE;
                mSeekOperationOn = false;

                startVideoDecoding();
                startAudioDecoding();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void onStartLiveTaskRetry(MxRPBStreamPlayTask startTask, MxChannelDBModel chnlDbModel)
        {
            try
            {
                // A retry restarts play only while a player is assigned and no server pause is
                // outstanding, so a stream paused for a full buffer is not restarted.
                if (mVideoPlayer != null && mIsPause == MxConstants.RPB_PAUSE_CMD_NOT_SENT)
                {
                    playStream();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        //*-----------------------------------------------------------*
        //*------Result callback for RPB play stop task to handle recp callbacks---------*
        //*-----------------------------------------------------------*
        //Will only be called for RPB stop stream tasks
        public void onRPBStopStreamTaskResult(MxRPBStreamStopTask task, MxChannelDBModel chnlModel, int errorCode, string errorMsg)
        {
            try
            {
                if (errorCode == MxError.ERR_NONE)
                {
                    // A successful stop clears the header reference so pacing starts over with the
                    // new stream. Every operation except STOP then restarts play.
                    mLastFrmHdrTime = 0;
                    if (mPerformRPBOperation != MxRPBToolBarType.RPB_TOOLBAR_STOP)
                    {
                        playStream();
                    }
                    else
                    {
                        resetRequestModel();
                    }
                }
                else
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "onRPBStreamTaskResult Error received: {0}", errorCode);
                    setError(errorCode, false);
                    // Any error other than 501 sends the stop again. The stop is repeated until it
                    // succeeds or returns 501, and each failure is also reported.
                    if (501 != errorCode)
                    {
                        stopStream();
                    }

                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Pause and resume replies are ignored. mIsPause already records locally that the command
        /// was sent.
        /// </summary>
        public void onRPBStrmPauseTaskResult(MxRPBStreamPauseTask task, MxChannelDBModel chnlModel, int errorCode,
            string errorMsg)
        {
            //--- DO NOTHING HERE----
        }

        public void onRPBClearStreamTaskResult(MxRPBStreamIdClearTask task, MxChannelDBModel chnlModel, int errorCode,
            string errorMsg)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "onRPBClearStreamTaskResult-----");
                // The clear task is disposed from its own result callback, because taskDispose
                // only drops the reference to it.
                task.Dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void onRPBResumeStreamTaskResult(MxRPBStreamResumeTask task, MxChannelDBModel chnlModel, int errorCode,
            string errorMsg)
        {
            //--- DO NOTHING HERE----
        }

        //pass by refrence
        private void getBmpTrimInfo(int bmpWidth, int bmpHeight, out int topTrimRawCnt, out int bottomTrimRawCnt)
        {
            // Both counts default to zero, so without trimming, or after an exception, the full
            // height is shown.
            topTrimRawCnt = 0;
            bottomTrimRawCnt = 0;

            try
            {
                if (mbNeedFrameTrimming)
                {
                    // A 176 x 128 frame loses 3 top and 9 bottom rows, leaving 116. 720 x 576 and
                    // 720 x 480 lose 3 top rows and half the height at the bottom, leaving 576 -
                    // 291 = 285 or 480 - 243 = 237 rows. Any other size loses only 3 top rows.
                    if (bmpWidth == 176 && bmpHeight == 128)
                    {
                        topTrimRawCnt = 3;
                        bottomTrimRawCnt = 9; //128/2 - 55 taken from CIF video

                    }
                    else if ((bmpWidth == 720 && bmpHeight == 576) || (bmpWidth == 720 && bmpHeight == 480))
                    {
                        topTrimRawCnt = 3;
                        bottomTrimRawCnt = bmpHeight / 2; //128/2 - 55 taken from CIF video
                    }
                    else
                    {
                        topTrimRawCnt = 3;
                        bottomTrimRawCnt = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        private Boolean bitmapNeedsTrimming()
        {
            // True only when mModelDeviceTypeNo is 0, mModelDeviceCat equals "L" and mModelCatNo
            // is 1. A null channel model or a null category throws, is logged and gives false.
            var retVal = false;

            try
            {
                if (mChannelModel.mDeviceRefObj != null)
                {
                    var deviceModel = mChannelModel.mDeviceRefObj;
                    var logoCheck = (deviceModel.mModelDeviceTypeNo == 0);
                    var logoCheck1 = (deviceModel.mModelDeviceCat.Equals("L"));
                    var logoCheck2 = (deviceModel.mModelCatNo == 1);
                    if (logoCheck && logoCheck1 && logoCheck2)
                    {
                        retVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }

            return retVal;
        }
    }
}
