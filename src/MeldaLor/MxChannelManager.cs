using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.IO;
using Android.Content;
using System.Linq;
using DorriTor;
using System.Timers;
using System.Net;
using System.Reflection;
using Android.App;
using Android.Media;
using Java.Interop;

namespace MeldaLor
{
    /// <summary>
    /// Implements one result-listener interface per command task, so every task object created
    /// below is given this instance and reports its outcome back through the matching callback
    /// method further down.
    /// </summary>
    public class MxChannelManager : MxBaseChannelManager, IMxStartLiveStreamTaskListner, IMxStopLiveStreamTaskListner, IMxGetMobileNoTaskListner, IMxChangeLiveStreamTaskListener, IMxPTZResumeTourTaskListener, IMxPTZSetZoomTaskListener, IMxIncAudioTaskListener, IMxExcAudioTaskListener, IMxPTZPanTiltTaskListener
    {
        /// <summary>
        /// The listener is held through a WeakReference, so the getter returns null both when no
        /// listener was ever set and when the listener object has since been collected; callers
        /// that use the ?. operator survive either case.
        /// </summary>
        public IMxChannelManagerListener mListener
        {
            get
            {
                if (_listener is null)
                {
                    return null;
                }
                return _listener.Target as IMxChannelManagerListener;
            }

            set
            {
                _listener = new WeakReference(value);
            }
        }
        /// <summary>
        /// Backing weak reference for mListener; each assignment replaces it with a new
        /// WeakReference wrapping the given value.
        /// </summary>
        private WeakReference _listener;
        public MxChannelStatus mChannelStatus { get; private set; }



        /// <summary>
        /// Holds the stream type requested by changeStreamType until changeLiveStreamTaskResult
        /// arrives, which copies it into the channel model and the start task only when the change
        /// succeeded.
        /// </summary>
        ChannelStream mChangedStream;

        public enum MxChannelStatus
        {
            STARTING,
            STARTED,
            STOPPING,
            STOPPED
        }
        public enum LEN_SUB_TYPE
        {
            LEN_SUB_TYPE_HEADER,
            LEN_SUB_TYPE_PAYLOAD,
            LEN_SUB_TYPE_MAX
        }
        /// <summary>
        /// Each member takes its byte value from the matching MxCommandBuilder.MxRPBCommand member,
        /// so a value can be cast between the two enums without a lookup table.
        /// </summary>
        public enum MxChannelTask : byte
        {
            PLAY_RPB_STREAM = (byte)MxCommandBuilder.MxRPBCommand.PLAY_RPB_STREAM,
            PAUSE_RPB = (byte)MxCommandBuilder.MxRPBCommand.PAUSE_RPB_STREAM,
            RESUME_RPB = (byte)MxCommandBuilder.MxRPBCommand.RESUME_PLAY_RPB_STREAM,
            STOP_RPB_STREAM = (byte)MxCommandBuilder.MxRPBCommand.STOP_RPB_STREAM,
            STOP_STREAM_ID = (byte)MxCommandBuilder.MxRPBCommand.CLEAR_RPB_STREAM_ID
        }

        /// <summary>
        /// Every read and write goes through mVideoDecoderLock, the same object the decoding loop
        /// uses with Monitor.Wait and startVideoDecoding uses with Monitor.Pulse, so the flag and
        /// the wake-up share one monitor.
        /// </summary>
        private bool mIsVideoDecoderOn
        {
            get
            {
                lock (mVideoDecoderLock)
                {
                    return _isVideoDecoderOn;
                }
            }

            set
            {
                lock (mVideoDecoderLock)
                {
                    _isVideoDecoderOn = value;
                }
            }
        }

        /// <summary>
        /// Shares mVideoDecoderLock with the video flag; decodingAudio bypasses this property and
        /// tests and sets the backing field inside its own lock block so the check and the set
        /// happen as one step.
        /// </summary>
        private bool mIsAudioDecoderOn
        {
            get
            {
                lock (mVideoDecoderLock)
                {
                    return _isAudioDecoderOn;
                }
            }

            set
            {
                lock (mVideoDecoderLock)
                {
                    _isAudioDecoderOn = value;
                }
            }
        }

        /// <summary>
        /// Token source for the running audio loop; decodingAudio creates a fresh one each time it
        /// starts, and stopAudioDecoding cancels whichever one is current.
        /// </summary>
        private CancellationTokenSource mAudioDecoderToken
        {
            get
            {
                lock (mVideoDecoderLock)
                {
                    return _audioDecoderToken;
                }
            }

            set
            {

                lock (mVideoDecoderLock)
                {
                    _audioDecoderToken = value;
                }
            }
        }

        /// <summary>
        /// Single lock object for both decoder flags, the audio token and the video loop's
        /// wait/pulse handshake; it is created by the pool and model constructors.
        /// </summary>
        object mVideoDecoderLock;
        MxStartLiveStreamTask mStartLiveTask;

        MxStopLiveStreamTask mStopLiveTask;

        MxGetMobileNoTask mGetMobileNoTask;

        MxChangeLiveStreamTask mChngStreamTask;

        MxPTZResumeTourTask mPTZResumeTourTask;

        MxPTZSetZoomTask mPTZSetZoomTask;

        MxIncAudioTask mIncAudioTask;

        MxExcAudioTask mExcAudioTask;

        MxPTZSetPanTiltTask mPTZPanTiltTask;

        /// <summary>
        /// Long-running task that runs decodingVideo; it is created on the first startVideoDecoding
        /// call and never replaced, so later starts reuse the same loop by waking it rather than
        /// starting another.
        /// </summary>
        Task mVideoDecodingTask;

        private volatile bool _isVideoDecoderOn;


        private volatile bool _isAudioDecoderOn;

        /// <summary>
        /// Like mListener, the pool is referenced weakly, so the getter yields null once the pool
        /// is gone or when it was never set.
        /// </summary>
        public MxChannelPool mChannelPool
        {
            get
            {
                if (_channelPool is null)
                {
                    return null;
                }
                return _channelPool.Target as MxChannelPool;
            }
            set
            {
                _channelPool = new WeakReference(value);
            }
        }
        private WeakReference _channelPool;

        /// <summary>
        /// Pending recording segments: one entry per raw video file opened by createVideoFile, each
        /// carrying its audio segments; createClips converts and removes them, and access is locked
        /// on the list itself.
        /// </summary>
        private List<MxClipDetailModel> mClipDetailModelList;
        /// <summary>
        /// Filled by createClips with every segment it converted in the current run and passed to
        /// the listener as the completion result.
        /// </summary>
        private List<MxClipDetailModel> mClipOutputPathsList;
        /// <summary>
        /// Number of raw video files opened in the current recording session; zero means the next
        /// recordable video frame opens the first file.
        /// </summary>
        private int mFileCount = 0;
        private int mAudioFileCount = 0;
        /// <summary>
        /// Timestamp in seconds of the last audio frame written while recording; zero means no
        /// audio has been written yet in this session, which selects the first-audio branch in the
        /// frame callback.
        /// </summary>
        private UInt32 timeStamp;
        bool mAudioCodecChanged = false;
        string mClipName;
        /// <summary>
        /// Set when audio arrives during recording before any video file exists, so the first audio
        /// after the video file appears attaches to the first clip without creating a new file.
        /// </summary>
        bool audioDataReceived = false;
        private int currentVideoFileIndex = 0;
        private FileStream mVideoFileStream = null;
        private FileStream mAudioFileStream = null;
        byte mVideoCodecType;
        byte mAudioCodecType;
        int mFPS;
        string mRawFiles;
        string mDocDir = null;
        /// <summary>
        /// Current audio state; set ON by includeAudio, OFF by excludeAudio, stopAudioDecoding and
        /// a failed include, and read by the audio loop to decide whether decoded packets reach the
        /// player.
        /// </summary>
        private volatile MxConstants.Audio_state_e mAudioState = MxConstants.Audio_state_e.OFF;

        private volatile CancellationTokenSource _audioDecoderToken;
        private volatile int mVideoDecoderthrdId;
        /// <summary>
        /// Starts signalled; the video loop resets and waits on it whenever the queue is empty, and
        /// the frame callback sets it after queuing a video frame.
        /// </summary>
        ManualResetEvent mManualResetEvent;
        private readonly object mTokenCancelLock = new object();
        /// <summary>
        /// RGBA copy of the first frame decoded after the buffer was last cleared, sized width ×
        /// height × 4 bytes, and handed to the listener with the finished clips.
        /// </summary>
        public byte[] mFirstFrameBufferForClip = null;
        public int mFirstFrameBufferForClipHeight;
        public int mFirstFrameBufferForClipWidth;
        /// <summary>
        /// Video frames are not queued until an I-frame has been seen since the last start or
        /// retry, which resets this to false.
        /// </summary>
        private volatile bool mGotIFrame = false;
        private string mClipDownloadTime;
        /// <summary>
        /// One-shot style timer of CLIP_END_WAIT_TIME milliseconds that builds clips if
        /// mClipEndReceived is still false when it fires.
        /// </summary>
        private System.Timers.Timer mClipEndTimer;
        private const int CLIP_END_WAIT_TIME = 5000;
        private bool mClipEndReceived;
        private System.Threading.Timer mTimer;
        /// <summary>
        /// Chosen by bitmapNeedsTrimming when the live task starts; when true, getBmpTrimInfo
        /// removes rows from the top and bottom of decoded frames before display.
        /// </summary>
        private bool mbNeedFrameTrimming = false;
        private readonly object mRetryLock = new object();
        private volatile bool _isPollFailed;
        private bool mIsVideoStopped;
        private bool mShouldStop;
        /// <summary>
        /// Guarded by mRetryLock; while true, onStartLiveTaskRetry neither resends the start
        /// command nor schedules another offline retry. startLiveStream clears it.
        /// </summary>
        public bool mIsPollFailed
        {
            get
            {
                lock (mRetryLock)
                {
                    return _isPollFailed;
                }
            }
            set
            {
                lock (mRetryLock)
                {
                    _isPollFailed = value;
                }
            }
        }
        /// <summary>
        /// Second-level timestamp of the frame group currently being counted by the video loop;
        /// together with videoFrameCountForSecond it gives how many frames were dequeued within
        /// that second.
        /// </summary>
        private int videoFrameTime;
        private DateTime startTimeOfFirstFrameDequed;
        /// <summary>
        /// Time of the last successful video dequeue, or of the last (re)start; the watchdog
        /// compares it with now and restarts the stream after 9 seconds of silence.
        /// </summary>
        private DateTime lastFrameDequeTime;
        private byte videoFPS;
        private int videoFrameCountForSecond;
        /// <summary>
        /// Watchdog timer: created when decoding starts and torn down whenever a start, restart or
        /// stop begins, so it only runs while the decoder is active.
        /// </summary>
        private System.Timers.Timer mRetryStreamDownloadTimer;
        private bool isRequiredToStartStream;
        /// <summary>
        /// Clip that audio segments are currently attached to during recording; audio arriving
        /// later in the same clip is added to its mAudioDetailList.
        /// </summary>
        private MxClipDetailModel clipDetailModel;
        /// <summary>
        /// Audio segment currently being written; its end time is advanced with every recorded
        /// audio frame.
        /// </summary>
        private MxAudioClipDetailModel audioClipDetailModel;

        /// <summary>
        /// Sets only the listener; queues, lists, the lock and the reset event are left unset by
        /// this constructor.
        /// </summary>
        public MxChannelManager(IMxChannelManagerListener mList)
        {
            mListener = mList;
        }

        /// <summary>
        /// Pool-owned constructor: creates both queues, the clip lists, the decoder lock and a
        /// signalled reset event, then records the pool and channel number. The final
        /// startStreamWaitTimer(false) only clears a watchdog, so with none yet it has no effect.
        /// Any exception is logged and the object is left partly built.
        /// </summary>
        public MxChannelManager(MxChannelPool channelPool, byte channelNo)
        {
            try
            {
                mVideoQueue = new MxMediaQueue(MxMediaQueue.MEDIA_QUEUE_TYPE_e.MEDIA_QUEUE_TYPE_VIDEO);
                mClipOutputPathsList = new List<MxClipDetailModel>();
                mClipDetailModelList = new List<MxClipDetailModel>();
                clipDetailModel = new MxClipDetailModel();
                mAudioQueue = new MxMediaQueue(MxMediaQueue.MEDIA_QUEUE_TYPE_e.MEDIA_QUEUE_TYPE_AUDIO);
                mVideoDecoderLock = new object();
                mChannelPool = channelPool;
                mManualResetEvent = new ManualResetEvent(true);
                mIsVideoStopped = false;
                mChannelNumber = channelNo;
                startStreamWaitTimer(false);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Model-based constructor: same queues, lists, lock and reset event as the pool
        /// constructor, but the channel pool and channel number are left unset, so calls that reach
        /// the pool (audio player, application) find it null.
        /// </summary>
        public MxChannelManager(MxChannelDBModel channelModel)
        {
            mChannelModel = channelModel;
            mVideoDecoderLock = new object();
            mManualResetEvent = new ManualResetEvent(true);
            mClipOutputPathsList = new List<MxClipDetailModel>();
            mClipDetailModelList = new List<MxClipDetailModel>();
            mVideoQueue = new MxMediaQueue(MxMediaQueue.MEDIA_QUEUE_TYPE_e.MEDIA_QUEUE_TYPE_VIDEO);
            mAudioQueue = new MxMediaQueue(MxMediaQueue.MEDIA_QUEUE_TYPE_e.MEDIA_QUEUE_TYPE_AUDIO);
        }

        /// <summary>
        /// Finalizer only logs the type name, so collection of a channel manager can be seen in the
        /// debug log.
        /// </summary>
        ~MxChannelManager()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", this.GetType().Name, MxUtils.getCallerName("Finalize"));
        }

        /// <summary>
        /// Full teardown: the frame download object and the video decoder are released first, then
        /// startTaskDispose stops both decoding loops and empties the queues before the queues
        /// themselves are disposed and nulled. Command tasks follow, then the player and model
        /// references are dropped and the base class disposes last. Any exception stops the
        /// sequence at that point and is only logged.
        /// </summary>
        public override void dispose()
        {
            try
            {
                if (mdownloadMediaFrame is not null)
                {
                    mdownloadMediaFrame.Dispose();
                }
                mdownloadMediaFrame = null;
                if (mVideoDecoder is not null)
                {
                    mVideoDecoder.freeDecoder();
                }
                mVideoDecoder = null;
                startTaskDispose();
                if (mAudioQueue != null)
                {
                    mAudioQueue.Dispose();
                }
                mAudioQueue = null;
                if (mVideoQueue != null)
                {
                    mVideoQueue.Dispose();
                }
                mVideoQueue = null;
                if (mStartLiveTask is not null)
                {
                    mStartLiveTask.Dispose();
                }
                mStartLiveTask = null;
                if (mStopLiveTask is not null)
                {
                    mStopLiveTask.Dispose();
                }
                mStopLiveTask = null;
                if (mGetMobileNoTask is not null)
                {
                    mGetMobileNoTask.Dispose();
                }
                mGetMobileNoTask = null;
                if (mChngStreamTask is not null)
                {
                    mChngStreamTask.Dispose();
                }
                mChngStreamTask = null;
                if (mPTZResumeTourTask is not null)
                {
                    mPTZResumeTourTask.Dispose();
                }
                mPTZResumeTourTask = null;
                if (mPTZSetZoomTask is not null)
                {
                    mPTZSetZoomTask.Dispose();
                }
                mPTZSetZoomTask = null;
                if (mIncAudioTask is not null)
                {
                    mIncAudioTask.Dispose();
                }
                mIncAudioTask = null;
                if (mExcAudioTask is not null)
                {
                    mExcAudioTask.Dispose();
                }
                mExcAudioTask = null;
                mVideoPlayer = null;
                mChannelModel = null;
                base.dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Shows the connecting state on the player before sending the start command, so the
        /// surface updates even if the start takes time or fails.
        /// </summary>
        public void playLiveView()
        {
            try
            {
                if (mVideoPlayer is not null)
                {
                    mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING);
                }
                startLiveStream();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));

            }
        }

        /// <summary>
        /// Disposes the live session and then marks the player surface as stopped; the flag set
        /// first is read later by onStopLiveStreamResult to decide whether to refresh the player
        /// status.
        /// </summary>
        public void stopLiveView()
        {
            try
            {
                mIsVideoStopped = true;
                stopLiveStream();
                if (mVideoPlayer is not null)
                {
                    mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_STOP);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Used by onStopLiveStreamResult to show the stopped surface once the device confirms the
        /// stop.
        /// </summary>
        public void updateStatus()
        {
            if (mVideoPlayer is not null)
            {
                mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_STOP);
            }
        }

        /// <summary>
        /// Plain read of the volatile audio state; OFF is returned if reading fails.
        /// </summary>
        public override MxConstants.Audio_state_e getAudioState()
        {
            MxConstants.Audio_state_e audioState = MxConstants.Audio_state_e.OFF;

            try
            {
                audioState = mAudioState;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return audioState;
        }

        public override void setAudioState(MxConstants.Audio_state_e audioState)
        {
            try
            {
                mAudioState = audioState;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Reports whether the video decoding loop is currently enabled, read under the decoder
        /// lock.
        /// </summary>
        public bool checkDecoderIsOn()
        {
            bool retVal = false;

            try
            {
                retVal = mIsVideoDecoderOn;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return retVal;
        }

        /// <summary>
        /// Passing false makes the frame callback drop video frames again until the next I-frame
        /// arrives.
        /// </summary>
        public void setIFrameVariable(bool gotIFrame)
        {
            mGotIFrame = gotIFrame;
        }

        /// <summary>
        /// Tears down one live session without disposing the object: the start task gets closeTask
        /// (true asks it to close its P2P task as well), the other command tasks are disposed and
        /// nulled, both decoding loops are stopped and both queues emptied, and the cached mobile
        /// number is cleared. Because mStartLiveTask ends up null, the next startLiveStream creates
        /// a new start task.
        /// </summary>
        protected override void startTaskDispose(bool closeTask = false)
        {
            try
            {
                mIsVideoStopped = false;
                if (mStartLiveTask is not null)
                {
                    mStartLiveTask.disPoseData(closeTask);
                    mStartLiveTask = null;
                }
                if (mChngStreamTask is not null)
                {
                    mChngStreamTask.Dispose();
                }
                mChngStreamTask = null;
                if (mPTZResumeTourTask is not null)
                {
                    mPTZResumeTourTask.Dispose();
                }
                mPTZResumeTourTask = null;
                if (mPTZSetZoomTask is not null)
                {
                    mPTZSetZoomTask.Dispose();
                }
                mPTZSetZoomTask = null;
                if (mIncAudioTask is not null)
                {
                    mIncAudioTask.Dispose();
                }
                mIncAudioTask = null;
                if (mExcAudioTask is not null)
                {
                    mExcAudioTask.Dispose();
                }
                mExcAudioTask = null;
                if (mGetMobileNoTask is not null)
                {
                    mGetMobileNoTask.Dispose();
                }
                mGetMobileNoTask = null;

                // Stopping video also finalises any active recording into clips, and this happens
                // before the queues are reset below.
                stopVideoDecoding();
                stopAudioDecoding();


                if (mVideoQueue is not null)
                {
                    mVideoQueue.resetQueue();
                }
                if (mAudioQueue is not null)
                {
                    mAudioQueue.resetQueue();
                }

                if (mChannelModel is not null)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Channel {0} start task dispose.", mChannelModel.mChannelID);
                }
                mChnlMobileNo = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Stopping first nulls mStartLiveTask, so the start inside playLiveView always takes the
        /// branch that creates a new task and sends a new start command.
        /// </summary>
        public void forceStartLiveStream()
        {

            try
            {
                stopLiveStream();
                playLiveView();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));

            }
        }

        /// <summary>
        /// The stream sent to the device comes from mChannelModel.mCurrentStream, which
        /// changeLiveStreamTaskResult updates after a successful stream change.
        /// </summary>
        public void startLiveStream(ChannelStream streamType = ChannelStream.SUB_STREAM)
        {

            try
            {
                mIsPollFailed = false;
                // A new start command is sent only when no start task exists; when one is already
                // running, the call only brings the audio state in line with the model.
                if (mStartLiveTask is null)
                {
                    // The device reference is looked up by UUID in the application's device list
                    // when missing; Find returns null when no device matches, leaving it null for
                    // the task.
                    if (mChannelModel.mDeviceRefObj is null)
                    {
                        mChannelModel.mDeviceRefObj = MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(mChannelModel.mDeviceUUID));
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Device Ref obj found Null in chnl mngr");
                    }
                    // The watchdog is stopped here and restarted by startVideoDecoding, so it does
                    // not fire while a start is still pending.
                    startStreamWaitTimer(false);
                    // Resetting the last-frame time gives the new start a full 9 seconds before
                    // the watchdog can consider the stream stalled.
                    lastFrameDequeTime = DateTime.Now;
                    mStartLiveTask = new MxStartLiveStreamTask(mChannelModel, this);
                    mGotIFrame = false;
                    mStartLiveTask.startLiveStreamTask(Convert.ToByte(mChannelModel.mCurrentStream));
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Channel {0} start Live Stream CMD: ", mChannelModel.mChannelID);
                }
                else
                {
                    // Covers the case where the model says audio is off while the audio state is
                    // PAUSE or PLAY; ON is not part of this check.
                    if (!mChannelModel.mIsAudioOn)
                    {
                        if (mAudioState == MxConstants.Audio_state_e.PAUSE || mAudioState == MxConstants.Audio_state_e.PLAY)
                        {
                            excludeAudio();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// shouldCloseP2PTask is passed through to the start task's dispose; the watchdog restart
        /// passes true.
        /// </summary>
        public void stopLiveStream(bool shouldCloseP2PTask = false)
        {
            try
            {
                startTaskDispose(shouldCloseP2PTask);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The mobile number task is created once and reused, so each call resends the query on the
        /// same task object.
        /// </summary>
        public void getMobileNo()
        {
            try
            {
                if (mGetMobileNoTask is null)
                {
                    if (mChannelModel.mDeviceRefObj is null)
                    {
                        mChannelModel.mDeviceRefObj = MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(mChannelModel.mDeviceUUID));
                    }
                    mGetMobileNoTask = new MxGetMobileNoTask(mChannelModel, this);
                }
                mGetMobileNoTask.startGetMobileNoTask();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The requested stream is recorded before the command goes out, because the result
        /// callback reads mChangedStream to apply the change.
        /// </summary>
        public void changeStreamType(ChannelStream streamType)
        {
            try
            {
                mChangedStream = streamType;
                // Any previous change task is disposed first, so the check below always finds null
                // and a fresh task is built for each change request.
                if (mChngStreamTask is not null)
                {
                    mChngStreamTask.Dispose();
                    mChngStreamTask = null;
                }

                if (mChngStreamTask is null)
                {
                    if (mChannelModel.mDeviceRefObj is null)
                    {
                        mChannelModel.mDeviceRefObj = MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(mChannelModel.mDeviceUUID));
                    }
                    mChngStreamTask = new MxChangeLiveStreamTask(mChannelModel, this);
                }
                mChngStreamTask.startChngStreamTask(Convert.ToByte(streamType));
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Same pattern as changeStreamType: the previous resume-tour task is disposed and a new
        /// one is created for every call.
        /// </summary>
        public void resumePTZTour()
        {
            try
            {
                if (mPTZResumeTourTask is not null)
                {
                    mPTZResumeTourTask.Dispose();
                    mPTZResumeTourTask = null;
                }
                if (mPTZResumeTourTask is null)
                {
                    if (mChannelModel.mDeviceRefObj is null)
                    {
                        mChannelModel.mDeviceRefObj = MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(mChannelModel.mDeviceUUID));
                    }
                    mPTZResumeTourTask = new MxPTZResumeTourTask(mChannelModel, this);
                }
                mPTZResumeTourTask.startPTZResumeTourTask();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// A new zoom task is built for every call after disposing the previous one; the result
        /// comes back through onPTZSetZoomTaskResult.
        /// </summary>
        public void setPTZZoom(PTZ_ZOOM_TYPE_e zoomType)
        {
            try
            {
                if (mPTZSetZoomTask is not null)
                {
                    mPTZSetZoomTask.Dispose();
                    mPTZSetZoomTask = null;
                }
                if (mPTZSetZoomTask is null)
                {
                    if (mChannelModel.mDeviceRefObj is null)
                    {
                        mChannelModel.mDeviceRefObj = MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(mChannelModel.mDeviceUUID));
                    }
                    mPTZSetZoomTask = new MxPTZSetZoomTask(mChannelModel, this);
                }
                mPTZSetZoomTask.startSetZoomTask(zoomType);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Enables enqueueing on the audio queue and sets the state to ON before the include
        /// command is sent; the audio decoding loop starts only when onIncAudioTaskResult reports
        /// success, and a failure there sets the state back to OFF. The task is reused and
        /// refreshed with the current device model on later calls.
        /// </summary>
        public void includeAudio()
        {
            try
            {
                mAudioQueue.mEnableEnqueF = true;
                if (mChannelModel.mDeviceRefObj is null)
                {
                    mChannelModel.mDeviceRefObj = MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(mChannelModel.mDeviceUUID));
                }
                if (mIncAudioTask is null)
                {
                    mIncAudioTask = new MxIncAudioTask(mChannelModel, this);
                }
                else
                {
                    mIncAudioTask.updateDeviceDBModel(mChannelModel.mDeviceRefObj);
                }
                mAudioState = MxConstants.Audio_state_e.ON;
                mIncAudioTask.startIncAudioTask(Convert.ToByte(mChannelModel.mCurrentStream));
                // Only when this channel's player is the selected one does the shared audio player
                // get pointed at this channel; the pool listener is cast to MxPoolManager to reach
                // the application.
                if (mVideoPlayer is not null && mVideoPlayer.isVideoPlayerSelected())
                {
                    ((MxPoolManager)mChannelPool.mDevicePool.mDevicePoolListener).mApplication.mAudioPlayer.setAudioChannel(this);
                }
                mChannelModel.mIsAudioOn = true;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Enqueueing is disabled and the audio queue emptied before the exclude command, so no
        /// stale audio is decoded while the command is in flight; the loop itself is stopped and
        /// the player released in onExcAudioTaskResult.
        /// </summary>
        public void excludeAudio()
        {
            try
            {
                mAudioQueue.mEnableEnqueF = false;
                mAudioQueue.resetQueue();
                if (mChannelModel.mDeviceRefObj is null)
                {
                    mChannelModel.mDeviceRefObj = MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(mChannelModel.mDeviceUUID));
                }
                if (mExcAudioTask is null)
                {
                    mExcAudioTask = new MxExcAudioTask(mChannelModel, this);
                }
                else
                {
                    mExcAudioTask.updateDeviceDBModel(mChannelModel.mDeviceRefObj);
                }
                mAudioState = MxConstants.Audio_state_e.OFF;
                mExcAudioTask.startExcAudioTask(Convert.ToByte(mChannelModel.mCurrentStream));
                mChannelModel.mIsAudioOn = false;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// A fresh pan/tilt task is built for each call with the requested pan, tilt and speed;
        /// errors come back through onPTZPanTiltTaskResult.
        /// </summary>
        public void ptzPanTilt(MxPTZSetPanTiltTask.PTZ_PAN_TYPE_e panType, MxPTZSetPanTiltTask.PTZ_TILT_TYPE_e tiltType, int speed)
        {
            try
            {
                if (mPTZPanTiltTask is not null)
                {
                    mPTZPanTiltTask.Dispose();
                    mPTZPanTiltTask = null;
                }
                if (mPTZPanTiltTask is null)
                {
                    if (mChannelModel.mDeviceRefObj is null)
                    {
                        mChannelModel.mDeviceRefObj = MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(mChannelModel.mDeviceUUID));
                    }
                    mPTZPanTiltTask = new MxPTZSetPanTiltTask(mChannelModel, this);
                }
                mPTZPanTiltTask.startPTZPanTiltTask(panType, tiltType, speed);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The first call starts decodingVideo as a long-running task; later calls only set the
        /// flag and pulse the lock, which wakes the loop if it is sitting in Monitor.Wait after a
        /// stop. The watchdog is started here so stall detection only runs while decoding.
        /// </summary>
        private void startVideoDecoding()
        {
            try
            {
                if (mVideoDecodingTask is null)
                {
                    CancellationTokenSource token = new CancellationTokenSource();
                    mVideoDecodingTask = Task.Factory.StartNew(decodingVideo, token.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
                }
                startStreamWaitTimer(true);
                mIsVideoDecoderOn = true;
                lock (mVideoDecoderLock)
                {
                    Monitor.Pulse(mVideoDecoderLock);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Stops the watchdog and clears the decoder flag; the loop notices the flag on its next
        /// pass, flushes the decoder and waits. If recording was on, it is switched off and the
        /// pending raw files are turned into clips.
        /// </summary>
        private void stopVideoDecoding()
        {
            try
            {
                startStreamWaitTimer(false);
                mIsVideoDecoderOn = false;
                Console.WriteLine("Stop Video Here///");
                if (mChannelModel != null && mChannelModel.mIsEnableRecording)
                {
                    mListener.showProgressDialog("Stop");
                    mChannelModel.mIsEnableRecording = false;
                    startVideoClipDownload(false);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Body of the long-running video task; the loop has no exit and keeps the thread for the
        /// life of the manager. Each pass waits while decoding is off, dequeues one frame, tracks
        /// per-second frame counts, (re)initialises the decoder on codec changes, decodes,
        /// optionally captures a thumbnail and hands the result to the player. An empty queue
        /// blocks on mManualResetEvent until the next video frame is queued.
        /// </summary>
        private void decodingVideo()
        {

            try
            {
                if (mChannelModel != null)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "startVideoDecoding For channel -" + mChannelModel.mChannelID);
                }

                while (true)
                {
                    try
                    {
                        // Monitor.Wait releases the lock while waiting and returns after
                        // startVideoDecoding pulses it; the decoder is flushed first so stale
                        // frames are not shown when decoding resumes.
                        if (!mIsVideoDecoderOn)
                        {
                            lock (mVideoDecoderLock)
                            {
                                if (mVideoDecoder is not null)
                                {
                                    mVideoDecoder.flushDecoder();
                                }
                                Monitor.Wait(mVideoDecoderLock);
                            }
                        }

                        MxMediaFrame mPlayVideoFrame = null;
                        long put_pkts = 0;
                        long put_bytes = 0;
                        long put_pkts_tot_since_flush = 0;
                        // Any result other than ERR_NONE is treated as an empty queue and leads to
                        // the wait on the reset event below.
                        int retVal = mVideoQueue.deque(out mPlayVideoFrame, out put_pkts, out put_pkts_tot_since_flush, out put_bytes);


                        if (retVal == MxError.ERR_NONE)
                        {
                            lastFrameDequeTime = DateTime.Now;
                            videoFPS = mPlayVideoFrame.frameHeader.fps;
                            // Counts frames dequeued within the same header second: frames stamped
                            // 100, 100, 100 give counts 1, 2, 3, and a frame stamped 101 restarts
                            // the count at 1. These values only feed the log written when an
                            // I-frame clears the queues.
                            if (mPlayVideoFrame.frameHeader.timeStampSec != videoFrameTime)
                            {
                                videoFrameTime = (int)mPlayVideoFrame.frameHeader.timeStampSec;
                                startTimeOfFirstFrameDequed = DateTime.Now;
                                videoFrameCountForSecond = 1;
                            }
                            else
                            {
                                videoFrameCountForSecond = videoFrameCountForSecond + 1;
                            }

                            // Only frames with a payload and no video-loss flag are decoded;
                            // everything else is shown as video loss.
                            if (mPlayVideoFrame.payload is not null && mPlayVideoFrame.frameHeader.vidLoss == 0)
                            {
                                // The decoder is created lazily from the first frame's codec; if
                                // initialisation fails, decoding is stopped, the decoder dropped
                                // and a decode error raised, which (as a non-video error) also
                                // stops the live stream.
                                if (mVideoDecoder == null)
                                {
                                    mVideoDecoder = new MxDecoder();
                                    int videoSource = mVideoDecoder.getFFCodecIdFromFshID(mPlayVideoFrame.frameHeader.codecType);
                                    int ret = mVideoDecoder.InitVidDecoder(videoSource);
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Init Check 1");
                                    if (ret != MxError.ERR_NONE)
                                    {
                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "MxVideoDataSource : InitVidDecoder Failed : {0}", ret);
                                        stopVideoDecoding();

                                        mVideoDecoder = null;
                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "MxVideoDataSource : Clear Payload 1");
                                        mPlayVideoFrame.payload = null;
                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "MxVideoDataSource : Clear Payload 2");
                                        setError(MxError.ERR_DECODE_FAIL, false);
                                        continue;
                                    }
                                    mVideoDecoder.nCurrFshCodecId = mPlayVideoFrame.frameHeader.codecType;
                                }
                                else if (this.mVideoDecoder.nCurrFshCodecId != mPlayVideoFrame.frameHeader.codecType)
                                {
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "nCurrFshCodecId : {0}, frameHeaderCodecType : {1}", mVideoDecoder.nCurrFshCodecId, mPlayVideoFrame.frameHeader.codecType);

                                    int videoSource = mVideoDecoder.getFFCodecIdFromFshID(mPlayVideoFrame.frameHeader.codecType);
                                    if (videoSource == -1)
                                    {
                                        mPlayVideoFrame.payload = null;
                                        stopVideoDecoding();
                                        mVideoDecoder = null;
                                        setError(MxError.ERR_DECODE_FAIL, false);
                                        continue;
                                    }
                                    // Uninitialising under the decoder lock keeps it from
                                    // overlapping the flushDecoder call made under the same lock
                                    // when the loop pauses.
                                    lock (mVideoDecoderLock)
                                    {
                                        mVideoDecoder.UninitVidDecoder();
                                    }
                                    int ret = mVideoDecoder.InitVidDecoder(videoSource);
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Init Check 2");
                                    if (ret != MxError.ERR_NONE)
                                    {
                                        mPlayVideoFrame.payload = null;

                                        stopVideoDecoding();

                                        mVideoDecoder = null;

                                        setError(MxError.ERR_DECODE_FAIL, false);
                                        continue;
                                    }
                                    mVideoDecoder.nCurrFshCodecId = mPlayVideoFrame.frameHeader.codecType;
                                }

                                uint tmpCurrWidth = 0;
                                uint tmpCurrHeight = 0;
                                // Decoding only happens when the frame is longer than the frame
                                // header, and the length passed is mediaFrmLen − FSH_LEN, i.e. the
                                // payload without the header.
                                if (mPlayVideoFrame.frameHeader.mediaFrmLen > MxConstants.FSH_LEN && mPlayVideoFrame.payload != null)
                                {
                                    // A video frame with frmType 0, the same type the frame
                                    // callback treats as an I-frame, flushes the decoder so
                                    // earlier frames do not carry into the new sequence.
                                    if (mPlayVideoFrame.frameHeader.streamType == 0 && mPlayVideoFrame.frameHeader.frmType == 0)
                                    {
                                        mVideoDecoder.flushDecoder();
                                    }
                                    retVal = mVideoDecoder.DecodeOneFrame(ref mPlayVideoFrame.payload,
                                         mPlayVideoFrame.frameHeader.mediaFrmLen - (int)MxConstants.FSH_LEN,
                                         out tmpCurrWidth, out tmpCurrHeight);
                                    // The payload reference is dropped right after decoding so the
                                    // frame's data can be collected.
                                    mPlayVideoFrame.payload = null;
                                }

                                if (retVal == MxError.ERR_DECODE_SUCCESS)
                                {
                                    int topTrimRawCnt = 0; int bottomTrimRawCnt = 0;
                                    // With trimming on, a 720 × 576 frame gets 3 top and 288
                                    // bottom rows removed, so displayHeight = 576 − 291 = 285;
                                    // with trimming off both counts stay 0 and the full height is
                                    // shown.
                                    getBmpTrimInfo((int)tmpCurrWidth, (int)tmpCurrHeight, out topTrimRawCnt, out bottomTrimRawCnt);

                                    //currHeight: total full frame height of camera
                                    //displayHeight: full height without the trimmed top and bottom rows
                                    int displayHeight = (int)tmpCurrHeight - (topTrimRawCnt + bottomTrimRawCnt);

                                    // The thumbnail is taken only while the buffer is null; the
                                    // frame callback clears it whenever a new recording file
                                    // starts, so each clip set gets the first frame decoded after
                                    // that. A 640 × 360 frame needs 640 × 360 × 4 = 921,600 bytes.
                                    if (mFirstFrameBufferForClip == null)
                                    {
                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, Live Recording First frame capture start", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name));
                                        mFirstFrameBufferForClipWidth = (int)tmpCurrWidth;
                                        mFirstFrameBufferForClipHeight = (int)tmpCurrHeight;
                                        mFirstFrameBufferForClip = new byte[(int)tmpCurrWidth * (int)tmpCurrHeight * 4];
                                        mVideoDecoder.yuvToRgb(ref mFirstFrameBufferForClip, (ushort)tmpCurrWidth, (ushort)tmpCurrHeight);
                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, Live Recording First frame capture stop", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name));
                                    }
                                    // The decoder itself is handed to the player with null
                                    // buffers, so the player pulls the decoded picture from it;
                                    // nothing is displayed once decoding has been switched off.
                                    if (mVideoPlayer is not null && mIsVideoDecoderOn)
                                    {
                                        mVideoPlayer.displayFrame(null, null, (int)tmpCurrWidth, displayHeight, (int)mPlayVideoFrame.frameHeader.timeStampSec, MxError.ERR_NONE, mVideoDecoder);
                                    }

                                }
                                else if (mIsVideoDecoderOn && mVideoPlayer is not null)

                                {
                                    // A failed decode is reported to the player with the decoder's
                                    // last width and height and no decoder reference.
                                    mVideoPlayer.displayFrame(null, null, (int)tmpCurrWidth, (int)tmpCurrHeight, (int)mPlayVideoFrame.frameHeader.timeStampSec, MxError.ERR_DECODE_FAIL, null);
                                }
                            }
                            else if (mIsVideoDecoderOn && mVideoPlayer is not null)
                            {
                                // Video-loss frames are reported with a 0 × 0 size so the player
                                // can show the loss state instead of a picture.
                                mVideoPlayer.displayFrame(null, null, 0, 0, (int)mPlayVideoFrame.frameHeader.timeStampSec, MxError.ERR_VIDEO_LOSS, null);
                            }
                        }
                        else if (mIsVideoDecoderOn)
                        {
                            // Reset followed by WaitOne blocks until the frame callback calls Set
                            // after queuing a video frame, instead of polling the empty queue.
                            mManualResetEvent.Reset();
                            mManualResetEvent.WaitOne();
                        }
                        mPlayVideoFrame = null;
                    }
                    catch (Exception ex)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                        // After an error the loop pauses 200 ms while decoding is on, so a
                        // repeating failure does not spin the CPU.
                        if (mIsVideoDecoderOn)
                        {
                            Task.Delay(200).Wait();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                return;
            }
            finally
            {
                if (mChannelModel != null)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "decodingVideo finish- " + mChannelModel.mChannelID);
                }
            }
        }

        /// <summary>
        /// true begins a recording session: counters are zeroed, the ClipsDownload and RawData
        /// folders under the app files directory are created, every file already in them is deleted
        /// and both clip lists are cleared. false ends the session by switching recording off and
        /// converting what was recorded; turning mIsEnableRecording on is left to the caller.
        /// </summary>
        public void startVideoClipDownload(bool clipCreate)
        {
            try
            {
                if (clipCreate)
                {
                    mFileCount = 0;
                    timeStamp = 0;

                    Java.IO.File androidFilesDir = Android.App.Application.Context.FilesDir;

                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Clip Download Home Page Start Recording for clip  Remove Old 111 : " + DateTime.Now.ToString());
                    mDocDir = System.IO.Path.Combine(androidFilesDir.AbsolutePath, "ClipsDownload");
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Clip Download Home Page Start Recording for clip  Remove Old 333 : " + DateTime.Now.ToString());
                    mRawFiles = System.IO.Path.Combine(androidFilesDir.AbsolutePath, "RawData");

                    if (!Directory.Exists(mDocDir))
                    {
                        Directory.CreateDirectory(mDocDir);
                    }
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Clip Download Home Page Start Recording for clip  Remove Old 222 : " + DateTime.Now.ToString());
                    if (!Directory.Exists(mRawFiles))
                    {
                        Directory.CreateDirectory(mRawFiles);
                    }
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Clip Download Home Page Start Recording for clip  Remove Old File : " + DateTime.Now.ToString());
                    // Clearing the folders also records the free-space baseline that the frame
                    // callback later compares against to estimate how much the recording has used.
                    removeAllFiles(mDocDir, mRawFiles);

                    if (mClipOutputPathsList is not null)
                    {
                        mClipOutputPathsList.Clear();
                    }
                    if (mClipDetailModelList is not null)
                    {
                        mClipDetailModelList.Clear();
                    }
                }
                else
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Local Recording Start here..  Create Video  Clip :: {0}");
                    mChannelModel.mIsEnableRecording = false;
                    createClips();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Deletes every file directly inside both folders (subfolders are left), waits 500 ms,
        /// then stores the remaining internal storage as the application's free-space baseline for
        /// the size check during recording.
        /// </summary>
        private void removeAllFiles(string docFile, string rawFile)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Local Recording Start here..  Create Video Remove All file :: {0}");

                IEnumerable<string> fileDoc = Directory.EnumerateFiles(docFile);

                if (fileDoc is not null)
                {
                    foreach (var item in fileDoc)
                    {
                        File.Delete(item);
                    }
                }

                IEnumerable<string> fileRaw = Directory.EnumerateFiles(rawFile);

                if (fileRaw is not null)
                {
                    foreach (var item in fileRaw)
                    {
                        File.Delete(item);
                    }
                }

                Task.Delay(500).Wait();

                MxApplication.mSharedInstance.freeSpaceAvailable = MxApplication.getRemainingInternalMemoryStorage();

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Local Recording Start here Storage Space..   {0}", MxApplication.mSharedInstance.freeSpaceAvailable);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Starts a fire-and-forget long-running task without keeping it; decodingAudio itself
        /// makes sure only one instance processes audio at a time.
        /// </summary>
        private void startAudioDecoding()
        {
            try
            {
                Task.Factory.StartNew(decodingAudio, TaskCreationOptions.LongRunning);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Cancelling the current token ends the audio loop after its current iteration; the state
        /// is set to OFF even when no loop is running.
        /// </summary>
        private void stopAudioDecoding()
        {
            try
            {
                if (mAudioDecoderToken is not null)
                {
                    mAudioDecoderToken.Cancel();
                }
                mAudioState = MxConstants.Audio_state_e.OFF;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The first loop is a single-instance gate: under the decoder lock it checks whether
        /// another audio loop holds the flag, takes it if free and otherwise retries every 250 ms.
        /// The flag is released at the end of the method, so a loop started while another runs
        /// proceeds once the earlier one is cancelled. A new token is created for each run.
        /// </summary>
        private void decodingAudio()
        {
            try
            {
                while (true)
                {
                    lock (mVideoDecoderLock)
                    {
                        if (!_isAudioDecoderOn)
                        {
                            _isAudioDecoderOn = true;
                            break;
                        }
                    }
                    Task.Delay(250).Wait();
                }
                mAudioDecoderToken = new CancellationTokenSource();
                while (!mAudioDecoderToken.IsCancellationRequested)
                {
                    try
                    {
                        MxMediaFrame audioMediaFrame = new MxMediaFrame();
                        long put_pkts = 0;
                        long put_bytes = 0;
                        long put_pkts_tot_since_flush = 0;

                        int errorCode = MxError.ERR_FAILED;

                        // A dequeue result other than ERR_NONE simply ends this iteration and the
                        // loop tries again.
                        errorCode = mAudioQueue.deque(out audioMediaFrame, out put_pkts, out put_pkts_tot_since_flush, out put_bytes);

                        if (errorCode == MxError.ERR_NONE)
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio frame header deque for frame header time: {0}", audioMediaFrame.frameHeader.timeStampSec);
                            // The audio decoder is created from the first frame's codec and
                            // re-initialised when a frame with a different codec arrives; the init
                            // result decides whether this frame is decoded.
                            if (mAudioDecoder == null)
                            {
                                mAudioDecoder = new MxDecoderAudio();
                                errorCode = mAudioDecoder.InitAudDecoder(audioMediaFrame.frameHeader.codecType);
                            }
                            else if (mAudioDecoder.m_nCodecID != audioMediaFrame.frameHeader.codecType)
                            {
                                mAudioDecoder.uinitAudioDecoder();
                                errorCode = mAudioDecoder.InitAudDecoder(audioMediaFrame.frameHeader.codecType);
                            }
                            if (errorCode == MxError.ERR_NONE)
                            {
                                UInt32 dataParsed = 0;
                                UInt32 retPCM16DataLenToRead = 0;
                                // The chunk is decoded without the frame header; dataParsed is the
                                // number of samples per output packet and retPCM16DataLenToRead
                                // the total samples available in the decoded buffer.
                                errorCode = mAudioDecoder.DecodeChunk(audioMediaFrame.payload, audioMediaFrame.frameHeader.mediaFrmLen - (int)MxConstants.FSH_LEN, out dataParsed, out retPCM16DataLenToRead);

                                if (errorCode == MxError.ERR_NONE && dataParsed > 0)
                                {
                                    short[] decodedAudioByteArray = new short[retPCM16DataLenToRead];
                                    for (int i = 0; i < decodedAudioByteArray.Length; i++) decodedAudioByteArray[i] = 0;
                                    int sampleFmt, channels, sampleRate;
                                    mAudioDecoder.LoadAudioData(decodedAudioByteArray, out sampleFmt, out channels, out sampleRate);
                                    // The decoded buffer is cut into equal packets: with 2048
                                    // samples and 512 per packet, playerSize is 4 and four packets
                                    // go to the player. The division is integer, so with 2100
                                    // samples four packets are sent and the last 52 samples are
                                    // not.
                                    UInt32 playerSize = retPCM16DataLenToRead / dataParsed;

                                    short[] audioPacket = new short[dataParsed];
                                    for (int i = 0; i < playerSize; i++)
                                    {
                                        Array.Copy(decodedAudioByteArray, i * (int)dataParsed, audioPacket, 0, (int)dataParsed);
                                        // The player is looked up again for every packet, and
                                        // packets are only passed on while the state is ON or
                                        // PLAY, so paused or off audio is decoded and then
                                        // dropped.
                                        if (getAudioPlayer() is not null)
                                        {
                                            ///Applying this condition so that if audio is on but not playing then no need to send data to player
                                            if (mAudioState == MxConstants.Audio_state_e.ON || mAudioState == MxConstants.Audio_state_e.PLAY)
                                            {
                                                getAudioPlayer().processAudio(audioPacket, (int)dataParsed, sampleFmt, channels, sampleRate);
                                            }
                                        }
                                    }
                                    // Both buffers are zeroed and released after each frame.
                                    for (int i = 0; i < audioPacket.Length; i++) audioPacket[i] = 0;
                                    audioPacket = null;

                                    if (decodedAudioByteArray is not null)
                                    {
                                        for (int i = 0; i < decodedAudioByteArray.Length; i++) decodedAudioByteArray[i] = 0;
                                        decodedAudioByteArray = null;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            mIsAudioDecoderOn = false;
        }

        /// <summary>
        /// Reaches the shared audio player through the pool, its device pool and the pool listener
        /// cast to MxPoolManager; a missing link or failed cast is logged and null returned.
        /// </summary>
        private IMxAudioPlayer getAudioPlayer()
        {
            IMxAudioPlayer audioPlayer = null;
            try
            {
                audioPlayer = ((MxPoolManager)mChannelPool.mDevicePool.mDevicePoolListener).mApplication.mAudioPlayer;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return audioPlayer;
        }

        /// <summary>
        /// true creates a repeating 5 second watchdog only if none exists, so repeated starts do
        /// not add timers; false stops it, unhooks the handler and disposes it so no further ticks
        /// arrive.
        /// </summary>
        private void startStreamWaitTimer(bool start)
        {
            try
            {
                if (start)
                {
                    if (mRetryStreamDownloadTimer is null)
                    {
                        mRetryStreamDownloadTimer = new System.Timers.Timer(5 * 1000);
                        mRetryStreamDownloadTimer.Enabled = true;
                        mRetryStreamDownloadTimer.Elapsed += retryStreamDownloadTimer_Elapsed;
                        mRetryStreamDownloadTimer.Start();
                    }
                }
                else
                {
                    if (mRetryStreamDownloadTimer is not null)
                    {
                        mRetryStreamDownloadTimer.Stop();
                        mRetryStreamDownloadTimer.Enabled = false;
                        mRetryStreamDownloadTimer.Elapsed -= retryStreamDownloadTimer_Elapsed;
                        mRetryStreamDownloadTimer.Close();
                        mRetryStreamDownloadTimer.Dispose();
                        mRetryStreamDownloadTimer = null;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Runs every 5 seconds while decoding; a restart happens only when at least 9 seconds have
        /// passed since the last dequeue or reset and the device manager reports the device
        /// connected. With the last frame at t = 0, the tick at 5 s does nothing and the tick at 10
        /// s restarts. The old session is disposed with its P2P task closed, then a fresh start is
        /// sent, and the watchdog comes back when decoding starts again.
        /// </summary>
        private void retryStreamDownloadTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {

                if ((DateTime.Now - lastFrameDequeTime).TotalSeconds >= 9)
                {
                    MxDeviceManager deviceMgr = null;
                    MxApplication.mSharedInstance.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(mChannelModel.mDeviceUUID, out deviceMgr);
                    if (deviceMgr is not null && deviceMgr.mDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "retryStreamDownload for channel:{0}", mChannelModel.mChannelID);
                        startStreamWaitTimer(false);
                        if (mStartLiveTask != null)
                        {
                            stopLiveStream(true);
                        }
                        startLiveStream();
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Entry point for every downloaded frame. Frames are ignored unless the channel is
        /// Assigned and a start task exists; the first frame after a start, while decoding is still
        /// off, triggers onStartLiveTaskStarted and is itself dropped. Otherwise video frames pass
        /// the I-frame gate and are queued (and optionally recorded), and audio frames are queued
        /// (and optionally recorded).
        /// </summary>
        public void onStartLiveTaskMediaDownload(MxStartLiveStreamTask startTask, MxChannelDBModel chnlDbModel, int errorCode, MxMediaFrame downloadedFrame)
        {
            try
            {
                if (mState != MxChannelState.Assigned)
                {
                    return;
                }
                if (mStartLiveTask is null)
                {
                    return;
                }
                // The frame is accepted when the task's channel model matches this channel by
                // channel ID, or when it belongs to the same device UUID.
                if (startTask is not null && startTask.mChnlDbModel is not null && mChannelModel is not null && (mChannelModel is not null && startTask.mChnlDbModel is not null && startTask.mChnlDbModel.mChannelID.Equals(mChannelModel.mChannelID) || startTask.mChnlDbModel.mDeviceUUID.Equals(mChannelModel.mDeviceUUID)))
                {
                    if (!mIsVideoDecoderOn)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Channel {0} onStartLiveTaskMediaDownload Retry for : ", mChannelModel?.mChannelName);
                        lastFrameDequeTime = DateTime.Now;
                        onStartLiveTaskStarted(startTask, chnlDbModel);
                        return;
                    }
                    long putMediaLenInQ = 0;

                    if (downloadedFrame is not null && downloadedFrame.frameHeader is not null)
                    {
                        if (downloadedFrame.frameHeader.streamType == 0)
                        {
                            // A frmType 0 frame without video loss opens the gate; until then only
                            // frames flagged with video loss reach the queue, so decoding always
                            // starts from a key frame.
                            if (!mGotIFrame && downloadedFrame.frameHeader.frmType == 0 && downloadedFrame.frameHeader.vidLoss == 0)
                            {
                                mGotIFrame = true;
                            }
                            if (mGotIFrame || downloadedFrame.frameHeader.vidLoss != 0)
                            {

                                // Codec type 4 key frames are split by the helper called here into
                                // a separate video frame and audio frame before queuing.
                                if (downloadedFrame.frameHeader.frmType == 0 && downloadedFrame.frameHeader.codecType == 4)
                                {
                                    MxMediaFrame videoFrame = null, audioFrame = null;
                                    getMobotixVideoAudio(ref downloadedFrame, ref videoFrame, ref audioFrame);
                                    if (videoFrame is not null)
                                    {
                                        // A key frame empties both queues before it is queued, so
                                        // decoding jumps to the newest key frame and any backlog
                                        // is discarded; the log reports how many frames were
                                        // dropped.
                                        if (videoFrame.frameHeader.streamType == 0 && videoFrame.frameHeader.frmType == 0)
                                        {
                                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "LiveView: Video FPS {0}, last dequeued video frame count: {1}, I Frame received so clearing queues. \n Discarded video frames count: {2} Discarded audio frames count: {3}", videoFPS, videoFrameCountForSecond, mVideoQueue?.getCount(), mAudioQueue?.getCount());
                                            mVideoQueue?.resetQueue();
                                            mAudioQueue?.resetQueue();
                                        }
                                        mVideoQueue?.enque(videoFrame, out putMediaLenInQ);
                                    }
                                    if (audioFrame is not null)
                                    {
                                        mAudioQueue?.enque(audioFrame, out putMediaLenInQ);
                                    }
                                }
                                else
                                {
                                    // Same queue reset on key frames as above, for frames that are
                                    // queued whole.
                                    if (downloadedFrame.frameHeader.streamType == 0 && downloadedFrame.frameHeader.frmType == 0)
                                    {
                                        mVideoQueue?.resetQueue();
                                        mAudioQueue?.resetQueue();
                                    }
                                    mVideoQueue?.enque(downloadedFrame, out putMediaLenInQ);

                                    // Recording applies only to frames with a non-zero codec type
                                    // and only while recording is enabled on the model.
                                    if (downloadedFrame.frameHeader.codecType != 0 && mChannelModel.mIsEnableRecording)
                                    {
                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Local Recording Start here.. : ");

                                        // The first recorded frame of a session opens the first
                                        // raw video file, named from the channel number and the
                                        // current local date-time, and clears the thumbnail so the
                                        // decoder captures a new one.
                                        if (mFileCount == 0)
                                        {
                                            mFirstFrameBufferForClip = null;
                                            var split = downloadedFrame.frameHeader.chNo.ToString();
                                            var currentDate = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                                            Console.WriteLine("Date Time date ...................;;// : " + currentDate);
                                            var filename = split + "_" + currentDate;

                                            mVideoCodecType = downloadedFrame.frameHeader.codecType;
                                            mFPS = downloadedFrame.frameHeader.fps;
                                            createVideoFile(downloadedFrame, filename);
                                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Clip Download Channel Manager Create Raw Video File  : " + DateTime.Now.ToString());
                                            mFileCount++;
                                        }

                                        // A change of codec or frame rate closes out the current
                                        // set: createClips converts all pending raw files and a
                                        // new raw file is opened with the new settings.
                                        if (mVideoCodecType != downloadedFrame.frameHeader.codecType || mFPS != downloadedFrame.frameHeader.fps)
                                        {
                                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Codec Type or FPS Changed at  : " + getHHMMSSFromSecond(downloadedFrame.frameHeader.timeStampSec));
                                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Video Resolution : " + downloadedFrame.frameHeader.vidResolution.ToString());

                                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio Codec changed for same file ");
                                            if (downloadedFrame.frameHeader.codecType != 0)
                                            {
                                                mVideoCodecType = downloadedFrame.frameHeader.codecType;
                                            }
                                            mFPS = downloadedFrame.frameHeader.fps;
                                            if (downloadedFrame.frameHeader.codecType != 0)
                                            {
                                                createClips();
                                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Clip Download Channel Manager Create Raw Video File  : " + DateTime.Now.ToString());
                                                var split = downloadedFrame.frameHeader.chNo.ToString();
                                                var currentDate = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                                                var filename = split + "_" + currentDate;
                                                createVideoFile(downloadedFrame, filename);
                                                mFirstFrameBufferForClip = null;
                                                mFileCount++;
                                            }
                                        }

                                        // Storage guard: if free space has grown, the baseline is
                                        // raised; otherwise the recorded size is estimated as
                                        // baseline − current free space. With a baseline of 1000
                                        // and 600 free, size is 400 and 2 × 400 = 800 > 600, so
                                        // recording is switched off and clips are built.
                                        try
                                        {
                                            double freeSpace = MxApplication.getRemainingInternalMemoryStorage();

                                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Local Recording Start here Storage Space..   Clip free :: {0}", freeSpace);

                                            if (freeSpace > MxApplication.mSharedInstance.freeSpaceAvailable)
                                            {
                                                MxApplication.mSharedInstance.freeSpaceAvailable = freeSpace;
                                            }
                                            else
                                            {
                                                double totalVideoSize = MxApplication.mSharedInstance.freeSpaceAvailable - freeSpace;

                                                Console.WriteLine("Local Recording Start here Availabe when start : " + MxApplication.mSharedInstance.freeSpaceAvailable);
                                                Console.WriteLine("Local Recording Start here totalVideoSize : " + totalVideoSize);
                                                Console.WriteLine("Local Recording Start here freeSpace : " + freeSpace);

                                                double size = Math.Round(totalVideoSize);

                                                Console.WriteLine("Local Recording Start here freeSpace videoSize : " + size);

                                                if (size * 2 > freeSpace)
                                                {
                                                    mListener?.showProgressDialog("Clip Created Storage Full");
                                                    Console.WriteLine("Low Storage On Device Create Video First Or Stop Video writing  : " + freeSpace);

                                                    mChannelModel.mIsEnableRecording = false;
                                                    createClips();
                                                }
                                            }
                                            Console.WriteLine("Local Recording Start here freeSpace downloadedFrame.payload : " + downloadedFrame.payload?.ToString());
                                            try
                                            {
                                                // The payload is appended to the current raw video
                                                // file after the storage check; a write failure is
                                                // only logged and recording carries on.
                                                mVideoFileStream.Write(downloadedFrame.payload);
                                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Local Recording Start here.. Video Stream {0} : ", freeSpace);
                                            }
                                            catch (Exception ex)
                                            {
                                                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                                            }
                                        }
                                        catch (IOException asd)
                                        {
                                            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, asd.Message));
                                            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, asd.StackTrace));

                                            mListener?.onClipDownloadCompletion(MxConstants.ERROR_CLIP_DOWNLOAD_FAIL, null, null, 0, 0);
                                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Video file write error");
                                        }
                                        catch (Exception ex)
                                        {
                                            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));

                                        }
                                    }
                                }
                                // Wakes the video loop if it is waiting on an empty queue; this
                                // happens only for frames that passed the I-frame gate.
                                mManualResetEvent?.Set();
                            }
                        }
                        else if (downloadedFrame.frameHeader.streamType == 1)
                        {
                            // Audio frames are queued without any I-frame gate.
                            mAudioQueue?.enque(downloadedFrame, out putMediaLenInQ);

                            try
                            {
                                // While recording, each audio frame falls into one of three cases
                                // once a video file exists: first audio of the session, audio
                                // codec change, or a gap of more than 2 seconds since the last
                                // audio frame; any other frame is simply appended to the current
                                // audio file.
                                if (mChannelModel.mIsEnableRecording)
                                {
                                    // Gap in seconds since the last written audio frame: audio at
                                    // 1000 then 1003 gives 3, which is more than 2 and starts a
                                    // new audio segment for the same clip.
                                    var diffForTimeStamp = downloadedFrame.frameHeader.timeStampSec - timeStamp;
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Diff for Audio TimeStamp : " + diffForTimeStamp);
                                    if (mClipDetailModelList is not null && mClipDetailModelList.Count > 0)
                                    {
                                        Console.WriteLine("Video File Count : " + mFileCount + " Video Model Count : " + mClipDetailModelList.Count);
                                        // First audio of the session: normally a new audio file is
                                        // opened for the first clip and named after it; if audio
                                        // had already arrived before the video file existed, the
                                        // flag is cleared and the current segment model is
                                        // attached instead.
                                        if (timeStamp == 0)
                                        {

                                            if (!audioDataReceived)
                                            {
                                                clipDetailModel = mClipDetailModelList[0];
                                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio For : " + clipDetailModel.mVideoFileInputPath);

                                                audioClipDetailModel = createAndGetAudioFile(downloadedFrame, clipDetailModel.mClipName);
                                                if (audioClipDetailModel is not null)
                                                {
                                                    clipDetailModel.mAudioDetailList.Add(audioClipDetailModel);
                                                }
                                            }
                                            else
                                            {
                                                audioDataReceived = false;
                                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio Index : " + currentVideoFileIndex);
                                                clipDetailModel = mClipDetailModelList[0];
                                                if (audioClipDetailModel is not null)
                                                {
                                                    clipDetailModel.mAudioDetailList.Add(audioClipDetailModel);
                                                }
                                            }
                                        }
                                        else if (mAudioCodecType != downloadedFrame.frameHeader.codecType)
                                        {

                                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio Codec changed with : " + getCodecName(downloadedFrame.frameHeader.codecType, true) + " at : " + getHHMMSSFromSecond(downloadedFrame.frameHeader.timeStampSec));
                                            mAudioCodecType = downloadedFrame.frameHeader.codecType;
                                            mAudioCodecChanged = true;
                                            createClips();

                                            var split = downloadedFrame.frameHeader.chNo.ToString();
                                            var currentDate = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                                            var filename = split + "_" + currentDate;
                                            createVideoFile(downloadedFrame, filename);
                                            audioClipDetailModel = createAndGetAudioFile(downloadedFrame, filename);

                                            if (audioClipDetailModel is not null)
                                            {
                                                clipDetailModel.mAudioDetailList.Add(audioClipDetailModel);
                                            }
                                        }
                                        else if (diffForTimeStamp > 2)
                                        {
                                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio For : " + clipDetailModel.mVideoFileInputPath + " Same Video File at : " + getHHMMSSFromSecond(audioClipDetailModel.mClipEndTime));
                                            var lastClipName = clipDetailModel.mClipName;

                                            audioClipDetailModel = createAndGetAudioFile(downloadedFrame, lastClipName);
                                            if (audioClipDetailModel is not null)
                                            {
                                                clipDetailModel.mAudioDetailList.Add(audioClipDetailModel);
                                            }
                                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Payload With Audio Codec : " + getCodecName(downloadedFrame.frameHeader.codecType, true) + " and FPS : " + downloadedFrame.frameHeader.fps);
                                        }
                                    }
                                    else
                                    {
                                        // Before any video file exists the audio is neither
                                        // written nor attached; only the flag is set.
                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Video File not created yet");
                                        if (!audioDataReceived)
                                        {
                                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Video File not created yet so Audio file created");
                                            audioDataReceived = true;
                                        }
                                    }

                                    // The last audio time, the segment end time and the file write
                                    // are updated only once a video file exists, which is what
                                    // keeps timeStamp at zero until then.
                                    if (mClipDetailModelList is not null && mClipDetailModelList.Count > 0)
                                    {
                                        timeStamp = downloadedFrame.frameHeader.timeStampSec;

                                        if (audioClipDetailModel is not null)
                                        {
                                            audioClipDetailModel.mClipEndTime = downloadedFrame.frameHeader.timeStampSec;
                                        }
                                        try
                                        {
                                            mAudioFileStream?.Write(downloadedFrame.payload);
                                        }
                                        catch (IOException e)
                                        {
                                            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));

                                        }


                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));

            }
        }

        private string getLastFrameDateTimeString()
        {
            string dateTimeString = null;
            try
            {
                int timeStamp = 0;
                DateTime dateTime = new DateTime();
                timeStamp = int.Parse(GetCurrentTimestamp(dateTime));
                dateTime = convertTimeStempToDateTime(timeStamp);
                dateTimeString = dateTime.ToString("yyyyMMdd_HHmmss");
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} - {1}, {2}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            return dateTimeString;
        }

        /// <summary>
        /// Treats the value as seconds since the Unix epoch; 86400 gives exactly one day after the
        /// epoch. On overflow the minimum DateTime is returned.
        /// </summary>
        DateTime convertTimeStempToDateTime(double timeStemp)
        {
            DateTime dateTime = DateTime.MinValue;
            try
            {
                dateTime = new DateTime(1970, 1, 1, 0, 0, 0);
                dateTime = dateTime.AddSeconds(timeStemp);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return dateTime;
        }

        /// <summary>
        /// Gives only the time of day of an epoch-seconds value, so the date part is lost: 3725
        /// gives 01:02:05 and 90061 gives 01:01:01. Used only in log text.
        /// </summary>
        private string getHHMMSSFromSecond(double second)
        {
            string clipTime = null;
            try
            {
                DateTime dateTime = new DateTime(1970, 1, 1);
                dateTime = dateTime.AddSeconds(second);
                clipTime = dateTime.Hour.ToString("D2") + ":" + dateTime.Minute.ToString("D2") + ":" + dateTime.Second.ToString("D2");
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return clipTime;
        }

        /// <summary>
        /// A start always stops and disposes any existing timer before creating a new one, so at
        /// most one clip-end timer exists; the Elapsed handler stops it again after its first tick.
        /// </summary>
        private void startClipEndTimer(bool start)
        {
            try
            {
                if (start)
                {
                    startClipEndTimer(false);
                    mClipEndTimer = new System.Timers.Timer(CLIP_END_WAIT_TIME);
                    mClipEndTimer.Enabled = true;
                    mClipEndTimer.Elapsed += connetionDetailsTimer_Elapsed;
                    mClipEndTimer.Start();
                }
                else
                {
                    if (mClipEndTimer is not null)
                    {
                        mClipEndTimer.Stop();
                        mClipEndTimer.Enabled = false;
                        mClipEndTimer.Elapsed -= connetionDetailsTimer_Elapsed;
                        mClipEndTimer.Close();
                        mClipEndTimer.Dispose();
                        mClipEndTimer = null;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// If clip creation has not happened when the timer fires, clips are created now; the timer
        /// is then torn down either way.
        /// </summary>
        private void connetionDetailsTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Clip End Timer Elapsed");
                if (!mClipEndReceived)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Creating Clips as End time not received");
                    createClips();
                }
                startClipEndTimer(false);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        /// <summary>
        /// Takes a snapshot of the pending list under its lock, then does the work on a new thread:
        /// marks clip end as received, computes each audio segment's end offset, trims the
        /// segments, converts each raw file into its output clip, moves it from the pending list to
        /// the output list and finally posts the result to the UI thread. The reported code is
        /// ERROR_CLIP_DOWNLOAD_FAIL when any conversion failed, ERR_NONE otherwise.
        /// </summary>
        public void createClips()
        {
            try
            {
                List<MxClipDetailModel> clipsToCreate;
                lock (mClipDetailModelList)
                {
                    clipsToCreate = mClipDetailModelList.ToList();
                }
                new Thread(() =>
                {

                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Clip Download Channel Manager Create Clip Mp4  : " + DateTime.Now.ToString());
                    mClipEndReceived = true;
                    startClipEndTimer(false);

                    int errorCode = MxError.ERR_NONE;

                    // The output list is cleared at the start of each run, so the listener only
                    // receives clips converted in this run.
                    mClipOutputPathsList.Clear();
                    if (clipsToCreate.Any())
                    {
                        foreach (var clipdetail in clipsToCreate)
                        {
                            if (clipdetail.mAudioDetailList.Any())
                            {
                                foreach (var item in clipdetail.mAudioDetailList.ToList())
                                {
                                    if (item is not null)
                                    {
                                        item.mClipEndTimeInSeconds = getAudioEndTime(item.mClipEndTime, item.mAudioClipDownloadTime);
                                    }
                                }
                            }
                        }
                    }

                    for (int i = 0; i < clipsToCreate.Count; i++)
                    {
                        // The video decoder is created here if needed, because conversion is done
                        // by the decoder object even when live decoding has stopped.
                        if (mVideoDecoder == null)
                        {
                            mVideoDecoder = new MxDecoder();
                        }
                        MxClipDetailModel clipDetail = clipsToCreate[i];
                        if (clipDetail.mAudioDetailList.Any())
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Total Audio Clips count before : " + clipDetail.mAudioDetailList.Count + " For : " + clipDetail.mVideoFileInputPath);
                            // Segments whose computed end offset is 0 (including ones whose time
                            // parsing failed) are dropped: offsets 12, 0, 30 leave two segments.
                            // When more than one remains, only those with the first segment's
                            // codec are kept, so codecs A, A, B become A, A.
                            clipDetail.mAudioDetailList.RemoveAll(obj => obj.mClipEndTimeInSeconds == 0);
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Total Audio Clips count after : " + clipDetail.mAudioDetailList.Count + " For : " + clipDetail.mVideoFileInputPath);
                            if (clipDetail.mAudioDetailList.Count > 1)
                            {
                                byte firstCodecType = clipDetail.mAudioDetailList[0].mAudioCodecType;
                                clipDetail.mAudioDetailList.RemoveAll(obj => obj.mAudioCodecType != firstCodecType);
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Final Audio Clips count : " + clipDetail.mAudioDetailList.Count + " For : " + clipDetail.mVideoFileInputPath);
                            }
                        }

                        // The header codec type is mapped to the decoder's codec id before
                        // conversion; a failed conversion marks the whole run as failed but the
                        // clip is still reported in the output list.
                        if (mVideoDecoder.createMp4File(clipDetail.mVideoFileInputPath, clipDetail.mAudioDetailList, clipDetail.mClipOutputPath, clipDetail.mVideoFps, (byte)mVideoDecoder.getFFCodecIdFromFshID(clipDetail.mVideoCodecType)) != MxError.ERR_NONE)
                        {
                            errorCode = MxConstants.ERROR_CLIP_DOWNLOAD_FAIL;
                        }

                        mClipOutputPathsList.Add(clipDetail);
                        lock (mClipDetailModelList)
                        {
                            mClipDetailModelList.Remove(clipDetail);
                        }
                    }

                    if (mListener is not null)
                    {
                        MxUtils.runOnMainUIThread(() =>
                        {
                            // The completion callback gets the thumbnail buffer with height before
                            // width, matching the listener's parameter order.
                            mListener.onClipDownloadCompletion(errorCode, mClipOutputPathsList, mFirstFrameBufferForClip, mFirstFrameBufferForClipHeight, mFirstFrameBufferForClipWidth);
                        }, false);
                    }
                }).Start();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Formats epoch seconds as a 14-character day, month, four-digit year, hour, minute,
        /// second string (ddMMyyyyHHmmss), the format both getStartTimeForAudio and getAudioEndTime
        /// parse back.
        /// </summary>
        private string getStringFromTimeStamp(uint frameTime)
        {
            string frameTimeString = null;
            try
            {
                var date = new DateTime(1970, 1, 1);
                var dateTime = date.AddSeconds(frameTime);
                frameTimeString = dateTime.Day.ToString("D2") + dateTime.Month.ToString("D2") + dateTime.Year.ToString("D2") + dateTime.Hour.ToString("D2") + dateTime.Minute.ToString("D2") + dateTime.Second.ToString("D2");
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return frameTimeString;
        }

        /// <summary>
        /// Seconds from the clip's audio start time to the segment's last frame: a segment started
        /// at 10:00:05 whose last frame is at 10:00:35 gives 30. Any failure returns 0, which
        /// createClips treats as an empty segment and removes.
        /// </summary>
        private int getAudioEndTime(uint time, string clipDownloadTime)
        {
            int timeInSeconds = 0;
            try
            {
                var clipDownloadDate = MxDateTimeUtil.getDateTimeFromString(clipDownloadTime, "ddMMyyyyHHmmss");
                String audioEndTimeString = getStringFromTimeStamp(time);
                var audioEndDateTime = getDateTimeFromString(audioEndTimeString);
                timeInSeconds = Convert.ToInt32((audioEndDateTime - clipDownloadDate).TotalSeconds);

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Total seconds for Audio : " + timeInSeconds + " For Clip Start Time : " + clipDownloadDate + " End Time : " + audioEndDateTime);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return timeInSeconds;
        }

        /// <summary>
        /// Parses the ddMMyyyyHHmmss text made by getStringFromTimeStamp; although the variables
        /// are named MM and dd, the first pair ends up as the day argument and the second as the
        /// month argument of the DateTime constructor. Invalid text throws to the caller.
        /// </summary>
        public DateTime getDateTimeFromString(string mStartTimeCmd)
        {

            int MM = int.Parse(mStartTimeCmd.Substring(0, 2));
            int dd = int.Parse(mStartTimeCmd.Substring(2, 2));
            int yyyy = int.Parse(mStartTimeCmd.Substring(4, 4));

            int hh = int.Parse(mStartTimeCmd.Substring(8, 2));
            int mm = int.Parse(mStartTimeCmd.Substring(10, 2));
            int ss = int.Parse(mStartTimeCmd.Substring(12, 2));

            DateTime mStartTime = new System.DateTime(yyyy, dd, MM, hh, mm, ss);
            return mStartTime;
        }

        /// <summary>
        /// Formats the value with four fractional-second digits, giving an 18-character string.
        /// </summary>
        public string GetCurrentTimestamp(DateTime Value)
        {
            return Value.ToString("yyyyMMddHHmmssffff");
        }

        /// <summary>
        /// Opens a new raw video file RawData/&lt;name&gt;_V.&lt;codec name&gt; and registers a
        /// pending clip for it, with an output path in ClipsDownload ending in .avi for codec type
        /// 1 and .mp4 otherwise. The frame's time becomes mClipDownloadTime, the reference point
        /// for audio offsets. Frames without a payload do nothing. Any failure switches recording
        /// off and converts what was recorded.
        /// </summary>
        private void createVideoFile(MxMediaFrame mediaFrame, string fileName)
        {
            try
            {
                if (mediaFrame.payload is not null)
                {
                    mClipDownloadTime = getStringFromTimeStamp(mediaFrame.frameHeader.timeStampSec);
                    Java.IO.File androidFilesDir = Android.App.Application.Context.FilesDir;
                    mDocDir = System.IO.Path.Combine(androidFilesDir.AbsolutePath, "ClipsDownload");
                    mRawFiles = System.IO.Path.Combine(androidFilesDir.AbsolutePath, "RawData");
                    if (!Directory.Exists(mDocDir))
                    {
                        Directory.CreateDirectory(mDocDir);
                    }
                    if (!Directory.Exists(mRawFiles))
                    {
                        Directory.CreateDirectory(mRawFiles);
                    }
                    string name = fileName;
                    string mp4FileName = mRawFiles + "/" + name + "_V." + getCodecName(mediaFrame.frameHeader.codecType, false);
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Mp4 Path : " + mp4FileName);

                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Local Recording Start here..  MP4 :: {0}", mp4FileName);

                    // A new stream is opened only when the file does not exist yet, disposing the
                    // previous one; two files in the same second share a name, so the stream
                    // already open keeps being used.
                    if (!File.Exists(mp4FileName))
                    {
                        mVideoFileStream?.Dispose();
                        mVideoFileStream = File.Open(mp4FileName, FileMode.Create);
                    }
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "File Creation Start at : " + getHHMMSSFromSecond(mediaFrame.frameHeader.timeStampSec) + " For : " + name + " With Codec : " + mediaFrame.frameHeader.codecType + " and FPS : " + mediaFrame.frameHeader.fps);
                    mVideoCodecType = mediaFrame.frameHeader.codecType;
                    mFPS = mediaFrame.frameHeader.fps;
                    string outputExtn = ".mp4";
                    if (mVideoCodecType == 1)
                    {
                        outputExtn = ".avi";
                    }
                    MxClipDetailModel modelT = new MxClipDetailModel();
                    modelT.mVideoFileInputPath = mp4FileName;
                    modelT.mClipOutputPath = mDocDir + "/" + name + outputExtn;
                    modelT.mVideoFps = mFPS;
                    modelT.mVideoCodecType = mVideoCodecType;
                    modelT.mClipName = name;
                    if (mClipDetailModelList is not null)
                    {
                        lock (mClipDetailModelList)
                        {
                            mClipDetailModelList.Add(modelT);
                        }
                    }


                    // The current adapter is cast to MxHomeAdapter to log a recording event for
                    // this channel.
                    MxHomeAdapter adapter = (MxHomeAdapter)getApplication().mCurrentAdapter;
                    if (adapter is not null)
                    {
                        adapter.addEventToDb(mChannelModel, 1);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                if (mChannelModel != null && mChannelModel.mIsEnableRecording)
                {
                    mListener.showProgressDialog("stop");
                    mChannelModel.mIsEnableRecording = false;
                    startVideoClipDownload(false);
                }
            }
        }

        /// <summary>
        /// Opens RawData/&lt;name&gt;_A.&lt;audio codec name&gt; when it does not exist yet and
        /// returns a segment model with codec, sample frequency, millisecond start offset, start
        /// time string and an end time that later frames advance. The model is created before the
        /// try, so it is returned even when opening the file fails.
        /// </summary>
        MxAudioClipDetailModel createAndGetAudioFile(MxMediaFrame mediaFrame, string fileName)
        {

            MxAudioClipDetailModel audioClipDetail = new MxAudioClipDetailModel();
            try
            {
                string wavFileName = mRawFiles + "/" + fileName + "_A." + getCodecName(mediaFrame.frameHeader.codecType, true);
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Mp4 Path Audio : " + wavFileName);
                if (!File.Exists(wavFileName))
                {
                    mAudioFileStream?.Dispose();
                    mAudioFileStream = File.Open(wavFileName, FileMode.Create);
                }
                mAudioCodecType = mediaFrame.frameHeader.codecType;

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio File Creation Start at : " + getHHMMSSFromSecond(mediaFrame.frameHeader.timeStampSec) + " For : " + fileName + " With Codec : " + mediaFrame.frameHeader.codecType + " and SampleRate : " + mediaFrame.frameHeader.audSampleFrq);
                audioClipDetail.mAudioClipInputPath = wavFileName;
                audioClipDetail.mAudioCodecType = mediaFrame.frameHeader.codecType;
                audioClipDetail.mAudioSampleFreq = mediaFrame.frameHeader.audSampleFrq;
                audioClipDetail.mClipStartTime = getStartTimeForAudio(mediaFrame.frameHeader.timeStampSec);
                audioClipDetail.mAudioClipDownloadTime = getStringFromTimeStamp(mediaFrame.frameHeader.timeStampSec);
                audioClipDetail.mClipEndTime = mediaFrame.frameHeader.timeStampSec;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return audioClipDetail;
        }

        /// <summary>
        /// Millisecond offset of an audio start from the current video file's start: video at
        /// 10:00:00 and audio at 10:00:02 give "2000". On any parse failure the empty string is
        /// returned.
        /// </summary>
        private string getStartTimeForAudio(uint time)
        {
            string startTimeString = string.Empty;
            try
            {
                var clipDownloadDate = MxDateTimeUtil.getDateTimeFromString(mClipDownloadTime, "ddMMyyyyHHmmss");
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio Clip StartTime in Playback : " + clipDownloadDate);
                String audioTimestamp = getStringFromTimeStamp(time);
                startTimeString = (getDateTimeFromString(audioTimestamp) - clipDownloadDate).TotalMilliseconds.ToString();
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio Start Time in clip : " + startTimeString);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));

            }
            return startTimeString;
        }

        /// <summary>
        /// Converts the byte to the audio or video codec enum and uses the member name for file
        /// extensions and logs; a byte with no matching member yields its number as text, as
        /// Enum.ToString does.
        /// </summary>
        private string getCodecName(byte codecType, bool isAudioCodec = false)
        {
            string retVal = string.Empty;
            try
            {
                if (isAudioCodec)
                {
                    retVal = ((MxAudioCodecType)codecType).ToString();
                }
                else
                {
                    retVal = ((MxVideoCodecType)codecType).ToString();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return retVal;
        }

        /// <summary>
        /// Errors from a start task are applied when there is no model to compare or the task
        /// belongs to this channel or device; as a non-video error, setError then stops the live
        /// stream unless the code is one of the two exempt ones.
        /// </summary>
        public void onStartLiveTaskError(MxStartLiveStreamTask startTask, MxChannelDBModel chnlDbModel, int errorCode, string errorMsg)
        {
            try
            {
                if (mChannelModel is null || startTask.mChnlDbModel is null || startTask.mChnlDbModel.mChannelID.Equals(mChannelModel.mChannelID) || startTask.mChnlDbModel.mDeviceUUID.Equals(mChannelModel.mDeviceUUID))
                {
                    setError(errorCode, false);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Runs once the device accepts the start (or on the first frame while decoding is off).
        /// Audio is re-included only when this channel is the one currently selected in the home
        /// adapter; then the mobile number is requested, decoding starts and the trimming flag is
        /// computed for the connected device.
        /// </summary>
        public void onStartLiveTaskStarted(MxStartLiveStreamTask startTask, MxChannelDBModel chnlDbModel)
        {
            try
            {
                if (mChannelModel is null || startTask.mChnlDbModel is null || (mChannelModel is not null && startTask.mChnlDbModel.mChannelID.Equals(mChannelModel.mChannelID) || startTask.mChnlDbModel.mDeviceUUID.Equals(mChannelModel.mDeviceUUID)))
                {
                    lastFrameDequeTime = DateTime.Now;
                    if (mChannelModel is not null && mChannelModel.mIsAudioOn)
                    {
                        MxApplication appl = getApplication();
                        if (appl is not null && appl.mCurrentAdapter is not null)
                        {
                            MxHomeAdapter adap = (MxHomeAdapter)getApplication().mCurrentAdapter;
                            if (adap is not null)
                            {
                                MxChannelDBModel slctdChnl = appl.mSelectedChannelList[adap.mSelectedChannelIndex];
                                if (slctdChnl is not null && slctdChnl.mChannelID.Equals(mChannelModel.mChannelID))
                                {
                                    includeAudio();
                                }
                            }
                        }
                    }
                    getMobileNo();
                    startVideoDecoding();
                    mbNeedFrameTrimming = bitmapNeedsTrimming();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Waits 2 seconds on the calling thread, then checks connectivity: from API level 29 the
        /// active network must expose cellular, Wi-Fi, Ethernet or Bluetooth transport, below that
        /// NetworkInfo.IsConnected is used. While offline it shows connecting and schedules itself
        /// again on the thread pool, so it keeps retrying about every 2 seconds; once online it
        /// resends the start command on the existing task.
        /// </summary>
        public void onStartLiveTaskRetry(MxStartLiveStreamTask startTask, MxChannelDBModel chnlDbModel)
        {
            try
            {
                if (mChannelModel is null || startTask.mChnlDbModel is null || (mChannelModel is not null && startTask.mChnlDbModel.mChannelID.Equals(mChannelModel.mChannelID) || startTask.mChnlDbModel.mDeviceUUID.Equals(mChannelModel.mDeviceUUID)))
                {
                    Task.Delay(2 * 1000).Wait();

                    Android.Net.ConnectivityManager connectivityManager = (Android.Net.ConnectivityManager)((SightApplication)SightApplication.Context).getCurrentActivity().GetSystemService(Context.ConnectivityService);

                    bool isConnected = true;
                    // check if no network available (offline)
                    if ((int)Android.OS.Build.VERSION.SdkInt >= 29)
                    {
                        Android.Net.Network nw = connectivityManager.ActiveNetwork;
                        if (nw is null)
                        {
                            isConnected = false;
                        }
                        else
                        {
                            Android.Net.NetworkCapabilities actNw = connectivityManager.GetNetworkCapabilities(nw);
                            isConnected = actNw is not null && (actNw.HasTransport(Android.Net.TransportType.Cellular) || actNw.HasTransport(Android.Net.TransportType.Wifi) || actNw.HasTransport(Android.Net.TransportType.Ethernet) || actNw.HasTransport(Android.Net.TransportType.Bluetooth));
                        }
                    }
                    else
                    {
                        Android.Net.NetworkInfo networkInfo = connectivityManager.ActiveNetworkInfo;
                        if (networkInfo is null || !networkInfo.IsConnected)
                        {
                            isConnected = false;
                        }
                    }

                    // The offline retry only continues while a player and a start task exist and
                    // polling has not failed; otherwise the chain of retries ends here.
                    if (!isConnected)
                    {
                        if (mVideoPlayer is not null && mStartLiveTask is not null && !mIsPollFailed)
                        {
                            mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING);
                            Task.Run(() =>
                            {
                                this.onStartLiveTaskRetry(startTask, chnlDbModel);
                            });
                        }
                        return;
                    }

                    // The online retry clears the watchdog and last-frame time and reopens the
                    // I-frame gate, just like a fresh start, but reuses the existing start task.
                    if (mVideoPlayer is not null && mStartLiveTask is not null && !mIsPollFailed)
                    {
                        startStreamWaitTimer(false);
                        lastFrameDequeTime = DateTime.Now;
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "onStartLiveTaskRetry : {0} - {1}, StartLiveStream - Send, for {2}", mChannelModel.mChannelName);
                        mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING);
                        mGotIFrame = false;
                        mStartLiveTask.startLiveStreamTask(Convert.ToByte(mChannelModel.mCurrentStream));
                    }

                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Refreshes the player to stopped when the stop was user-requested; for devices not in P2P
        /// mode, a non-zero error code also tears down the whole session.
        /// </summary>
        public void onStopLiveStreamResult(MxStartLiveStreamTask startTask, MxChannelDBModel chnlDbModel, int errorCode, string errorMsg)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "DebugDecoder CN : {0}, StopLiveStreamResult - CurrentState {1} - Cid : {2}", mChannelNumber, mState, mChannelModel?.mChannelID);

                if (mChannelModel is null || startTask.mChnlDbModel is null || startTask.mChnlDbModel.mChannelID.Equals(mChannelModel.mChannelID) || startTask.mChnlDbModel.mDeviceUUID.Equals(mChannelModel.mDeviceUUID))
                {
                    if (mIsVideoStopped)
                        updateStatus();
                }

                if (chnlDbModel is not null && chnlDbModel.mDeviceRefObj is not null && chnlDbModel.mDeviceRefObj.mConnectionMode != MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P && errorCode != MxError.ERR_NONE)
                {
                    startTaskDispose();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        public void stopLiveStreamResult(MxStopLiveStreamTask task, MxChannelDBModel chnlDbModel, int errorCode, string errorMsg)
        {

        }

        /// <summary>
        /// A number counts as received only when the code is ERR_NONE and no error message came
        /// with it; otherwise the cached number is cleared. Either way the player gets the number
        /// (or null) and the code.
        /// </summary>
        public void mobileNoTaskResult(MxGetMobileNoTask task, MxChannelDBModel chnlDbModel, string phoneNo, int errorCode, string errorMsg)
        {
            try
            {
                if (errorCode == MxError.ERR_NONE && String.IsNullOrEmpty(errorMsg))
                {
                    mChnlMobileNo = phoneNo;
                }
                else
                {
                    mChnlMobileNo = null;
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Error {0} - {1}", this.GetType().Name, MxUtils.getCallerName(nameof(mobileNoTaskResult)));
                }
                if (mVideoPlayer is not null)
                {
                    mVideoPlayer.setChnlMobNo(mChnlMobileNo, errorCode);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Success is judged by a null error message, not by the code: the requested stream becomes
        /// the model's current stream and the running start task is told about it. With a message
        /// and a non-zero code the error is stored and the player shows the error state.
        /// </summary>
        public void changeLiveStreamTaskResult(MxChangeLiveStreamTask task, MxChannelDBModel chnlDbModel, int errorCode, string errorMsg)
        {
            try
            {

                if (errorMsg is null)
                {
                    mChannelModel.mCurrentStream = mChangedStream;
                    if (mStartLiveTask is not null)
                    {
                        mStartLiveTask.changeChnlStreamType(mChangedStream);
                    }
                }
                else if (errorCode != MxError.ERR_NONE)
                {
                    MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString());
                    mErrorCode = errorCode;
                    mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// A failed resume-tour command stores the error code and puts the player into its error
        /// state; success changes nothing here.
        /// </summary>
        public void onPTZResumeTourTaskResult(MxPTZResumeTourTask task, MxChannelDBModel chnlModel, int errorCode, string errorMsg)
        {
            if (errorCode != MxError.ERR_NONE)
            {
                MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString());
                mErrorCode = errorCode;
                mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR);
            }
        }

        /// <summary>
        /// Same handling as the resume-tour result, for the zoom command.
        /// </summary>
        public void onPTZSetZoomTaskResult(MxPTZSetZoomTask task, MxChannelDBModel chnlModel, int errorCode, string errorMsg)
        {
            if (errorCode != MxError.ERR_NONE)
            {
                MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString());
                mErrorCode = errorCode;
                mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR);
            }
        }

        /// <summary>
        /// Success starts the audio decoding loop; failure resets the audio state and the model's
        /// audio flag and raises the error as a video error, which in setError leaves the live
        /// stream running.
        /// </summary>
        public void onIncAudioTaskResult(MxIncAudioTask task, MxChannelDBModel chnlModel, int errorCode, string errorMsg)
        {
            try
            {
                if (errorCode == MxError.ERR_NONE)
                {
                    startAudioDecoding();
                }
                else
                {
                    mAudioState = MxConstants.Audio_state_e.OFF;
                    mChannelModel.mIsAudioOn = false;
                    setError(errorCode, true);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Runs whatever the outcome of the exclude command: the audio loop is cancelled and the
        /// shared audio player is released.
        /// </summary>
        public void onExcAudioTaskResult(MxExcAudioTask task, MxChannelDBModel chnlModel, int errorCode, string errorMsg)
        {
            try
            {
                stopAudioDecoding();
                getAudioPlayer().uninitAudioPlayer();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Same handling as the other PTZ results, for pan and tilt.
        /// </summary>
        public void onPTZPanTiltTaskResult(MxPTZSetPanTiltTask task, MxChannelDBModel chnlModel, int errorCode, string errorMsg)
        {
            if (errorCode != MxError.ERR_NONE)
            {
                MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString());
                mErrorCode = errorCode;
                mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR);
            }
        }

        /// <summary>
        /// Fixed trim table used only when trimming is on: 176 × 128 drops 3 top and 9 bottom rows
        /// (116 left); 720 × 576 or 720 × 480 drops 3 top and half the height at the bottom (720 ×
        /// 480 leaves 480 − 243 = 237); any other size drops 3 top rows only.
        /// </summary>
        private void getBmpTrimInfo(int bmpWidth, int bmpHeight, out int topTrimRawCnt, out int bottomTrimRawCnt)
        {
            topTrimRawCnt = 0;
            bottomTrimRawCnt = 0;
            try
            {
                if (mbNeedFrameTrimming)
                {
                    if (bmpWidth == 176 && bmpHeight == 128)
                    {
                        topTrimRawCnt = 3;
                        bottomTrimRawCnt = 9;
                    }
                    else if ((bmpWidth == 720 && bmpHeight == 576) || (bmpWidth == 720 && bmpHeight == 480))
                    {
                        topTrimRawCnt = 3;
                        bottomTrimRawCnt = bmpHeight / 2;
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
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// True only for a device whose model type number is 0, category "L" and category number 1;
        /// a missing device reference gives false.
        /// </summary>
        private Boolean bitmapNeedsTrimming()
        {
            bool retVal = false;
            try
            {
                if (mChannelModel.mDeviceRefObj is not null)
                {
                    MxDeviceDBModel dev = mChannelModel.mDeviceRefObj;
                    Boolean isD4 = dev.mModelDeviceTypeNo == 0 && (dev.mModelDeviceCat.Equals("L")) && (dev.mModelCatNo == 1);
                    if ((isD4))
                        retVal = true;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return retVal;
        }

        /// <summary>
        /// Same pool-to-application chain as getAudioPlayer but without its own catch, so a broken
        /// chain throws into the caller's handler.
        /// </summary>
        private MxApplication getApplication()
        {
            return ((MxPoolManager)mChannelPool.mDevicePool.mDevicePoolListener).mApplication;
        }

        /// <summary>
        /// The base class records the error first. Non-video errors then tear down the live
        /// session, except ERR_RESOURCE_NOT_AVAILABLE and ERR_FAILED_LIVE_STREAM_ALREADY_ON, which
        /// leave it running.
        /// </summary>
        public override void setError(int errorCode, Boolean isVideoError)
        {
            base.setError(errorCode, isVideoError);
            try
            {
                if (!isVideoError && errorCode != MxError.ERR_RESOURCE_NOT_AVAILABLE && errorCode != MxError.ERR_FAILED_LIVE_STREAM_ALREADY_ON)
                {
                    stopLiveStream();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
