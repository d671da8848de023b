/*
 * Downloads a recorded playback range as one or more clip files, following the stream's own
 * callbacks. startClipDownload clears the working folders and requests a stream ID; a successful
 * reply starts the play request, and once it has started a video loop and an audio loop run on
 * their own long-running tasks. The download callback sorts incoming frames into a video queue and
 * an audio queue, and pauses the remote stream when the video buffer grows too large. The two
 * loops write raw payloads into per-segment files and record them in mClipDetailModelList, adding
 * a new segment when the video codec, the frame rate or the audio codec changes. createClips then
 * muxes each segment into a final file, either on the end-of-playback frame or through a 5-second
 * timer armed two seconds before the requested end.
 */
using Android.Content;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MeldaLor
{
    /// <summary>
    /// Implements the stream-task listener interfaces itself, so each task built below reports its
    /// results back into this class. The video loop, the audio loop, the network callbacks and the
    /// timer thread all share this object's fields.
    /// </summary>
    public class MxClipDownloadManager : MxBaseChannelManager, IMxRPBPlayStrmIDTaskListener, IMxRPBStreamPlayListener, IMxRPBClearStrmTaskListener,
        IMxRPBStopStrmTaskListener, IMxRPBPauseStrmTaskListener, IMxRPBResumeStrmTaskListener
    {
        /// <summary>
        /// Held weakly so this manager does not keep the listener alive. Once the target is
        /// collected, mListener returns null and completion callbacks are skipped wherever they are
        /// guarded by a null check.
        /// </summary>
        private WeakReference _listener;
        /// <summary>
        /// Each stream task is created lazily on first use and released by taskDispose. The
        /// clear-ID task is the exception: it is disposed in its own result callback.
        /// </summary>
        private MxRPBGetPlayStrmIDTask mGetPlayStrmIdTask;
        private MxRPBStreamPlayTask mStrmPlayTask;
        private MxRPBStreamStopTask mStrmStopTask;
        private MxRPBStreamPauseTask mStrmPauseTask;
        private MxRPBStreamResumeTask mStrmResumeTask;
        private MxRPBStreamIdClearTask mStrmIDClearTask;
        public IMxClipDownloadManagerListener mListener
        {
            get
            {
                return _listener?.Target as IMxClipDownloadManagerListener;
            }

            set
            {
                // Assigning null still stores a WeakReference, whose Target is null, so the getter
                // keeps returning null safely.
                _listener = new WeakReference(value);
            }
        }

        /// <summary>
        /// Shared request object that every stream task receives. startClipDownload fills in its
        /// times and flags, and the download callback keeps playTime current.
        /// </summary>
        private MxRPBRequestModel mRPBRequestModel { get; set; }

        //Audio decoding resources
        private volatile bool _isAudioDecoderOn = false;
        /// <summary>
        /// This flag and the token below use the same lock as the video monitor, so decoder state
        /// changes are serialised with Monitor.Wait and Pulse. While the video loop is parked in
        /// Monitor.Wait the lock is released, so these accessors do not block.
        /// </summary>
        private bool mIsAudioDecoderOn
        {
            get { lock (mVideoDecoderLock) { return _isAudioDecoderOn; } }
            set { lock (mVideoDecoderLock) { _isAudioDecoderOn = value; } }
        }

        private volatile CancellationTokenSource _audioDecoderToken = null;
        /// <summary>
        /// Replaced by each new audio loop before it starts reading. stopAudioDecoding cancels
        /// whichever instance is current at that moment.
        /// </summary>
        private CancellationTokenSource mAudioDecoderToken
        {
            get { lock (mVideoDecoderLock) { return _audioDecoderToken; } }
            set { lock (mVideoDecoderLock) { _audioDecoderToken = value; } }
        }

        //Video decoding resources
        private Task mVideoDecodingTask = null;
        /// <summary>
        /// Assigned in the constructor before any accessor runs. It guards the decoder flags and is
        /// also the monitor that the video loop waits on.
        /// </summary>
        private object mVideoDecoderLock = null;

        private volatile bool _videoDecoderOff = false;
        /// <summary>
        /// Set true when the video loop starts and reset to false in its finally block.
        /// </summary>
        private bool mVideoDecoderOff
        {
            get { lock (mVideoDecoderLock) { return _videoDecoderOff; } }
            set { lock (mVideoDecoderLock) { _videoDecoderOff = value; } }
        }

        /// <summary>
        /// Last buffer size reported by the video queue. Compared against the upper limit to send a
        /// pause and against the lower limit to send a resume.
        /// </summary>
        long mCurrBufferSz = 0;

        private volatile bool _isVideoDecoderOn = true;
        /// <summary>
        /// Starts true and is restored to true when the video loop exits. stopVideoDecoding clears
        /// it, which parks the loop at Monitor.Wait on its next pass until startVideoDecoding
        /// pulses the monitor.
        /// </summary>
        private bool mIsVideoDecoderOn
        {
            get { lock (mVideoDecoderLock) { return _isVideoDecoderOn; } }
            set { lock (mVideoDecoderLock) { _isVideoDecoderOn = value; } }
        }

        //Playback timing controls
        private volatile bool mSkipSleep = false;
        /// <summary>
        /// Records whether a pause command has already gone to the server, so that the overflow
        /// check and the paused-state check each send it at most once until a resume resets it.
        /// </summary>
        public volatile byte mIsPause = MxConstants.RPB_PAUSE_CMD_NOT_SENT;
        /// <summary>
        /// Holds the mapped speed value produced by setPlaybackSpeed, not the raw speed level.
        /// </summary>
        public int mPlaybackSpeed = 0; // delay between each frame
        public long mLastFrameTime = 0; // last iteration sleeptime.  used for calculating correct sleeptime for this iteration
        public int mIdealSleep = 0;
        public long mLastFrmHdrTime = 0; // min sleeptime for each iteration using timestamp from frame headers
        private DateTime mPreviousTime = default(DateTime);

        /// <summary>
        /// Auto-reset events start unsignalled. Each decoding loop blocks on its own event while
        /// mRPBState is PAUSE, and one Set releases just that one waiter. Two separate events are
        /// needed because the video and audio loops wait independently.
        /// </summary>
        private AutoResetEvent mPauseEvent = new AutoResetEvent(false);
        private AutoResetEvent mAudioPauseEvent = new AutoResetEvent(false);

        /// <summary>
        /// Written from UI-driven methods and read by both decoding loops, hence volatile. STOP is
        /// also the state that makes onPlay show the connecting status.
        /// </summary>
        public volatile MxRPB_State_e mRPBState = MxRPB_State_e.RPB_State_STOP;
        public volatile bool mSeekOperationOn = false;

        MxConstants.Audio_state_e mAudioState = MxConstants.Audio_state_e.PLAY;

        /// <summary>
        /// Gate for video frames: until the first qualifying frame arrives, other video frames are
        /// dropped so that a file does not begin mid-sequence. playStream and startTaskDispose
        /// reset it.
        /// </summary>
        volatile bool mGotIFrame = false;
        MxRPBToolBarType mPerformRPBOperation = MxRPBToolBarType.RPB_TOOLBAR_NONE;

        private FileStream mVideoFileStream;
        private FileStream mAudioFileStream;

        /// <summary>
        /// Number of video segment files created for the current download. createClips uses it as
        /// the count of entries in mClipDetailModelList, and the audio loop compares it with its
        /// own index to notice a new segment.
        /// </summary>
        int mFileCount = 0;
        /// <summary>
        /// Final muxed output paths, rebuilt by createClips and used by deleteFiles.
        /// </summary>
        List<string> mClipOutputPathsList;
        /// <summary>
        /// Codec and frame rate of the video segment currently being written. A frame that differs
        /// from these starts a new segment.
        /// </summary>
        byte mVideoCodecType;
        /// <summary>
        /// Audio codec of the current audio file. A mismatch sets mAudioCodecChanged, which makes
        /// the video loop start a new segment.
        /// </summary>
        byte mAudioCodecType;
        int mFPS;

        string mDocDir; // Directory in which final Clips will save.
        string mRawFiles; // Temporarily files saved in this directory
        string mClipName; // Name of Mp4 File
        DateTime mTimerStartTime;
        /// <summary>
        /// One entry per video segment in creation order, each holding its raw video path, output
        /// path, fps, codec and its list of audio files. createClips indexes it in parallel with
        /// mFileCount.
        /// </summary>
        List<MxClipDetailModel> mClipDetailModelList = null;

        /// <summary>
        /// Fallback timer. If the end-of-playback frame has not arrived within CLIP_END_WAIT_TIME
        /// milliseconds of arming, clips are built anyway.
        /// </summary>
        System.Timers.Timer mClipEndTimer = null;
        private const int CLIP_END_WAIT_TIME = 5000;
        /// <summary>
        /// Set by whichever path builds clips first (the end frame or createClips itself), so the
        /// timer does not build them a second time.
        /// </summary>
        bool mClipEndReceived = false;
        /// <summary>
        /// ddMMyyyyHHmmss time used as the zero point for audio offsets. It starts as the requested
        /// download time and is overwritten by createVideoFile with the first frame time of each
        /// new video segment.
        /// </summary>
        string mClipDownloadTime;
        /// <summary>
        /// Raised by the audio loop and consumed by the video loop, so the next video frame opens a
        /// new segment that the audio loop then follows.
        /// </summary>
        bool mAudioCodecChanged;

        public MxClipDownloadManager(MxRPBRequestModel reqModel)
        {
            // Creates the two frame queues and the lock before anything else uses them, then makes
            // sure the final-clip folder and the raw-data folder exist under the app's internal
            // files directory. Any exception is logged and the object is left partly initialised.
            try
            {
                mVideoQueue = new MxMediaQueue(MxMediaQueue.MEDIA_QUEUE_TYPE_e.MEDIA_QUEUE_TYPE_VIDEO);
                mAudioQueue = new MxMediaQueue(MxMediaQueue.MEDIA_QUEUE_TYPE_e.MEDIA_QUEUE_TYPE_AUDIO);
                mRPBRequestModel = reqModel;
                mVideoDecoderLock = new object();
                mClipOutputPathsList = new List<string>();
                mClipDetailModelList = new List<MxClipDetailModel>();

                Java.IO.File FilesDir = Android.App.Application.Context.FilesDir;
                mDocDir = System.IO.Path.Combine(FilesDir.AbsolutePath, "Clips"); // Directory in which final video will save.
                mRawFiles = Path.Combine(FilesDir.AbsolutePath, "RawData");

                if (!Directory.Exists(mDocDir))
                {
                    Directory.CreateDirectory(mDocDir);
                }
                if (!Directory.Exists(mRawFiles))
                {
                    Directory.CreateDirectory(mRawFiles);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void terminateClipDwnlodManager()
        {
            // Teardown order: cancel the fallback timer, stop local decoding and the remote
            // stream, release the server-side stream ID, delete the produced clips, and finally
            // drop the path list. After this, deleteFiles and startClipDownload find no list, so
            // they skip their list work.
            try
            {
                startClipEndTimer(false);
                onStop();
                clearStreamID();
                deleteFiles();
                if (mClipOutputPathsList != null)
                {
                    mClipOutputPathsList.Clear();
                }
                mClipOutputPathsList = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void deleteFiles()
        {
            // Removes the final clip files recorded by the last createClips call. Raw segment
            // files are not touched here. Failure on one file ends the loop through the outer
            // catch, and the remaining files are left in place.
            try
            {
                startClipEndTimer(false);
                if (mClipOutputPathsList != null && mClipOutputPathsList.Any())
                {
                    foreach (var item in mClipOutputPathsList)
                    {
                        File.Delete(item);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Parses a 14-character ddMMyyyyHHmmss string by fixed positions: day 0-1, month 2-3, year
        /// 4-7, hour 8-9, minute 10-11, second 12-13. A shorter or non-numeric string throws to the
        /// caller; there is no catch here.
        /// </summary>
        public DateTime getDateTimeFromString(string mStartTimeCmd)
        {

            int day = int.Parse(mStartTimeCmd.Substring(0, 2));
            int month = int.Parse(mStartTimeCmd.Substring(2, 2));
            int year = int.Parse(mStartTimeCmd.Substring(4, 4));

            int hour = int.Parse(mStartTimeCmd.Substring(8, 2));
            int min = int.Parse(mStartTimeCmd.Substring(10, 2));
            int sec = int.Parse(mStartTimeCmd.Substring(12, 2));
            return new DateTime(year, month, day, hour, min, sec);
        }

        void removeAllFiles()
        {
            // Empties both working folders completely, including clips produced by earlier
            // downloads. Subfolders are not enumerated, so only top-level files go.
            try
            {
                var mp4Files = Directory.EnumerateFiles(mDocDir);
                if (mp4Files != null)
                {
                    foreach (var item in mp4Files)
                    {
                        File.Delete(item);
                    }
                }

                var rawFiles = Directory.EnumerateFiles(mRawFiles);
                if (rawFiles != null)
                {
                    foreach (var item in rawFiles)
                    {
                        File.Delete(item);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Entry point for a download. The three time arguments are ddMMyyyyHHmmss strings. The
        /// stream-ID request issued here continues asynchronously in onRPBGetStreamIDTaskResult,
        /// which starts playback on success.
        /// </summary>
        public void startClipDownload(string playbackStartTime, string endTime, string downloadTime, string clipName)
        {
            try
            {
                // Clears the folders first so that file names reused by this download cannot clash
                // with leftovers.
                removeAllFiles();
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Clip Dialog Start Manager");

                startClipEndTimer(false);
                System.Console.WriteLine("Clip Name ::: " + clipName);
                // Doubled underscores are collapsed before special characters are stripped. The
                // result becomes the base name of the first segment, and later segments append
                // their index, such as name1 and name2.
                clipName = clipName.Replace("__", "_");
                mClipEndReceived = false;
                mClipName = MxValidation.RemoveSpecialCharacters(clipName);
                System.Console.WriteLine("Clip Name after ::: " + mClipName);
                mRPBRequestModel.mStartTime = playbackStartTime;
                mRPBRequestModel.mEndTime = endTime;
                mRPBRequestModel.playTime = downloadTime;
                // Audio on, normal speed and forward direction, so the server sends every frame in
                // time order for the whole range.
                mRPBRequestModel.audio = 1;
                mRPBRequestModel.speed = 0;
                mRPBRequestModel.playMode = 0;
                mRPBRequestModel.dir = MxConstants.RPB_Direction_Forward;
                mRPBRequestModel.mType = "15";
                getPlayStreamID();
                mFileCount = 0;
                mClipDownloadTime = downloadTime;
                mAudioCodecChanged = false;
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Start Clip Download with Start Time : " + playbackStartTime + " End Time : " + endTime + " Download Time : " + downloadTime);

                if (mClipOutputPathsList != null)
                {
                    mClipOutputPathsList.Clear();
                }

                if (mClipDetailModelList != null)
                {
                    mClipDetailModelList.Clear();
                }

                // Reset first so that, if parsing endTime throws, the value stays MinValue and the
                // video loop never arms the end timer. For example, an end time of 10:00:05 arms
                // the timer when a frame stamped 10:00:03 is written.
                mTimerStartTime = DateTime.MinValue;
                var dateTime = getDateTimeFromString(endTime);
                mTimerStartTime = dateTime.AddSeconds(-2); // Timer Start before 2 Seconds of clip end
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Updated End Time : " + mTimerStartTime.ToString() + "Speed : " + mRPBRequestModel.speed.ToString());
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Clip Dialog Start Manager End");
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Builds final clips from the recorded segments. It runs either on the video thread when
        /// the end frame arrives or on the timer thread when the end frame is late. Marking the end
        /// as received and stopping the timer first stops the timer from triggering a second build.
        /// </summary>
        public void createClips()
        {
            try
            {
                mClipEndReceived = true;
                startClipEndTimer(false);
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "createClips : ");
                int err = MxError.ERR_NONE;
                mClipOutputPathsList.Clear();

                // First gives each audio file its length in whole seconds from its start time to
                // its last frame. This value is used below to drop empty audio files.
                if (mClipDetailModelList != null && mClipDetailModelList.Any())
                {
                    foreach (var model in mClipDetailModelList)
                    {
                        if (model.mAudioDetailList != null && model.mAudioDetailList.Any())
                        {
                            foreach (var audioModel in model.mAudioDetailList)
                            {
                                audioModel.mClipEndTimeInSeconds = getAudioEndTime(audioModel.mClipEndTime, audioModel.mAudioClipDownloadTime);
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Total Seconds : " + audioModel.mClipEndTimeInSeconds);
                            }
                        }
                    }
                }

                // Index idx matches mClipDetailModelList because each segment file adds exactly
                // one model and increments mFileCount in the video loop.
                for (int idx = 0; idx < mFileCount; idx++)
                {
                    if (mVideoDecoder == null)
                    {
                        mVideoDecoder = new MxDecoder();
                    }

                    if (mClipDetailModelList[idx].mAudioDetailList != null && mClipDetailModelList[idx].mAudioDetailList.Any())
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Total Audio Clips count before : " + mClipDetailModelList[idx].mAudioDetailList.Count.ToString() + " For : " + mClipDetailModelList[idx].mVideoFileInputPath);
                        // Drops audio files whose last frame fell in the same second they started.
                        // For example, an audio file starting at 10:00:00 whose last frame is also
                        // stamped 10:00:00 gets 0 and is removed.
                        mClipDetailModelList[idx].mAudioDetailList.RemoveAll(obj => obj.mClipEndTimeInSeconds == 0);
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Total Audio Clips count after : " + mClipDetailModelList[idx].mAudioDetailList.Count.ToString() + " For : " + mClipDetailModelList[idx].mVideoFileInputPath);

                        // When one segment has several audio files, only those with the first
                        // file's codec are kept, so every audio track handed to the muxer for that
                        // video has one codec.
                        if (mClipDetailModelList[idx].mAudioDetailList.Count > 1)
                        {
                            byte codecType = mClipDetailModelList[idx].mAudioDetailList[0].mAudioCodecType;
                            mClipDetailModelList[idx].mAudioDetailList.RemoveAll(obj => obj.mAudioCodecType != codecType);
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Final Audio Clips count : " + mClipDetailModelList[idx].mAudioDetailList.Count.ToString() + " For : " + mClipDetailModelList[idx].mVideoFileInputPath);
                        }

                    }

                    // The decoder's createMp4File muxes the raw video with the remaining audio
                    // files into the output path, using the segment's fps and the codec translated
                    // to the decoder's id. One failed segment sets the overall error but does not
                    // stop the others from being built.
                    if (mVideoDecoder.createMp4File(mClipDetailModelList[idx].mVideoFileInputPath, mClipDetailModelList[idx].mAudioDetailList,
                        mClipDetailModelList[idx].mClipOutputPath, mClipDetailModelList[idx].mVideoFps,
                        (byte)mVideoDecoder.getFFCodecIdFromFshID(mClipDetailModelList[idx].mVideoCodecType)) != MxError.ERR_NONE)
                    {
                        err = MxConstants.ERROR_CLIP_DOWNLOAD_FAIL;
                    }
                    // Added whether or not muxing succeeded, so deleteFiles also removes a partial
                    // output.
                    mClipOutputPathsList.Add(mClipDetailModelList[idx].mClipOutputPath);
                }


                // Reports once with the combined result and the full model list.
                if (mListener != null)
                {
                    mListener.onClipDownloadCompletion(err, mClipDetailModelList);
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Create Clips error code : " + err.ToString());
                }
                // Raw inputs are deleted only when logs are not being saved. With logging on, they
                // stay in the raw folder until the next startClipDownload wipes it.
                if (MxLogger.isLogSaved() == false)
                {
                    System.Console.WriteLine("Log disabled");
                    foreach (var item in mClipDetailModelList)
                    {
                        File.Delete(item.mVideoFileInputPath);

                        if (item.mAudioDetailList != null && item.mAudioDetailList.Any())
                        {
                            foreach (var audioItem in item.mAudioDetailList)
                            {
                                File.Delete(audioItem.mAudioClipInputPath);
                            }
                        }
                    }
                }
                else
                {
                    System.Console.WriteLine("Log Enabled");
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Passing true restarts the timer, stopping any running one first, so at most one Elapsed
        /// handler is attached at a time. Passing false stops, detaches and disposes the timer, and
        /// does nothing if none exists.
        /// </summary>
        void startClipEndTimer(bool start)
        {
            try
            {
                if (start)
                {
                    startClipEndTimer(false);
                    // A System.Timers.Timer auto-resets by default. The handler below turns it off
                    // after its first tick, so it acts as a one-shot.
                    mClipEndTimer = new System.Timers.Timer(CLIP_END_WAIT_TIME);
                    mClipEndTimer.Enabled = true;
                    mClipEndTimer.Elapsed += connetionDetailsTimer_Elapsed;
                    mClipEndTimer.Start();
                }
                else
                {
                    if (mClipEndTimer != null)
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
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread 5 seconds after arming. If the video loop has not seen the
        /// end-of-playback frame by then, clips are built from whatever has been written. The timer
        /// is disposed afterwards either way.
        /// </summary>
        private void connetionDetailsTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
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
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        // Initial play when Both Live and RPB Are On.
        public void initialPlay()
        {
            // Starts the play request directly with the current request model, without asking for
            // a new stream ID.
            try
            {
                playStream();
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        public void onPlay()
        {
            // Records the pending operation, shows the connecting status only when coming from a
            // full stop, and releases both paused loops. The local stop and the remote stop then
            // follow through executeCommandWithStop.
            try
            {
                mPerformRPBOperation = MxRPBToolBarType.RPB_TOOLBAR_FORWARD_PLAY;
                if (mRPBState == MxRPB_State_e.RPB_State_STOP)
                {
                    mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING);
                }
                mRPBState = MxRPB_State_e.RPB_State_PLAY;
                mPauseEvent.Set();
                mAudioPauseEvent.Set();
                executeCommandWithStop();
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        public void onReversePlay()
        {
            try
            {
                // Same sequence as onPlay but without changing mRPBState. The pause events are set
                // after the stop instead of before it.
                mPerformRPBOperation = MxRPBToolBarType.RPB_TOOLBAR_REVERSE_PLAY;
                if (mRPBState == MxRPB_State_e.RPB_State_STOP)
                {
                    mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING);
                }
                executeCommandWithStop();

                mPauseEvent.Set();
                mAudioPauseEvent.Set();
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        public void onPause()
        {
            // Unsignals both pause events and then switches the state. On its next pass the video
            // loop sends a single pause command and blocks, and the audio loop blocks on its own
            // event.
            try
            {
                // Audio player need to pause
                mPauseEvent.Reset();
                mAudioPauseEvent.Reset();
                mRPBState = MxRPB_State_e.RPB_State_PAUSE;
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        public void onResume()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "RPBChannel Manager - onResume");

                // The state is switched before the events are set, so a loop that wakes up does
                // not find PAUSE again and block a second time. The null checks cover events that
                // clearStreamID has already disposed.
                mRPBState = MxRPB_State_e.RPB_State_PLAY;
                if (mPauseEvent != null)
                {
                    mPauseEvent.Set();
                }
                if (mAudioPauseEvent != null)
                {
                    mAudioPauseEvent.Set();
                }
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        public void onStop()
        {
            try
            {
                // Turning audio off in the shared request affects every later request sent with
                // this model. The file streams are closed after the stop so that the loops have
                // been told to stop before their files go away.
                mPerformRPBOperation = MxRPBToolBarType.RPB_TOOLBAR_STOP;
                if (mVideoPlayer != null)
                {
                    mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_DISCONNECT);
                }
                mRPBRequestModel.audio = 0;
                executeCommandWithStop();
                if (mVideoFileStream != null)
                {
                    mVideoFileStream.Close();
                    mVideoFileStream.Dispose();
                }

                if (mAudioFileStream != null)
                {
                    mAudioFileStream.Close();
                    mAudioFileStream.Dispose();
                }
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        public void onSpeedChange()
        {
            try
            {
                // A negative speed only changes local pacing. Any other speed tears down and stops
                // the stream. Audio is paused at any non-zero speed and played at speed 0.
                if (mRPBRequestModel.speed < 0)
                {
                    setPlaybackSpeed(mRPBRequestModel.speed);
                }
                else
                {
                    executeCommandWithStop();
                }

                if (mRPBRequestModel.speed != 0)
                {
                    setAudioState(MxConstants.Audio_state_e.PAUSE);
                }
                else
                {
                    setAudioState(MxConstants.Audio_state_e.PLAY);
                }
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        public void onAudioOn()
        {
            try
            {
                // Stops everything, which also cancels the current audio loop, and then starts a
                // new audio loop. That loop waits until the old one has cleared its running flag.
                executeCommandWithStop();
                startAudioDecoding();
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        public void onAudioOff()
        {
            try
            {
                executeCommandWithStop();
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        public void getPlayStreamID()
        {
            try
            {
                // Recreates the pause events when clearStreamID has disposed them, so that a new
                // download can pause and resume again.
                if (mPauseEvent == null)
                {
                    mPauseEvent = new AutoResetEvent(false);
                }
                if (mAudioPauseEvent == null)
                {
                    mAudioPauseEvent = new AutoResetEvent(false);
                }

                // Resets pacing state before a new stream. The reply arrives in
                // onRPBGetStreamIDTaskResult.
                mLastFrmHdrTime = 0;
                mIdealSleep = 0;
                mPlaybackSpeed = 0;

                if (mGetPlayStrmIdTask == null)
                {
                    mGetPlayStrmIdTask = new MxRPBGetPlayStrmIDTask(mChannelModel, this);
                }
                mGetPlayStrmIdTask.startRPBGetPlayStremID(mRPBRequestModel);
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        private void playStream()
        {
            try
            {
                // Audio state follows speed as in onSpeedChange, and the speed level is mapped for
                // pacing before the play request goes out.
                if (mRPBRequestModel.speed != 0)
                {
                    setAudioState(MxConstants.Audio_state_e.PAUSE);
                }
                else
                {
                    setAudioState(MxConstants.Audio_state_e.PLAY);
                }
                setPlaybackSpeed(mRPBRequestModel.speed);
                if (mStrmPlayTask == null)
                {
                    mStrmPlayTask = new MxRPBStreamPlayTask(mChannelModel, this);
                }
                // Clears the I-frame gate and the pause-sent flag so that the new stream starts
                // cleanly. Frames then arrive in onStartLiveTaskMediaDownload.
                mGotIFrame = false;
                mIsPause = MxConstants.RPB_PAUSE_CMD_NOT_SENT;
                mStrmPlayTask.startRPBPlayTask(mRPBRequestModel);
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        private void pauseStream()
        {
            try
            {
                if (mStrmPauseTask == null)
                {
                    mStrmPauseTask = new MxRPBStreamPauseTask(mChannelModel, this);
                }
                // Tells the server to pause sending. It is used for back-pressure and for a user
                // pause, and its result callback is empty.
                mStrmPauseTask.startRPBPauseTask(mRPBRequestModel);
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        private void resumeStream()
        {
            try
            {
                if (mStrmResumeTask == null)
                {
                    mStrmResumeTask = new MxRPBStreamResumeTask(mChannelModel, this);
                }
                // Counterpart of pauseStream, sent by the video loop once the buffer drops below
                // the lower limit.
                mStrmResumeTask.startRPBResumeTask(mRPBRequestModel);
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        public void stopStream()
        {
            try
            {
                if (mStrmStopTask == null)
                {
                    mStrmStopTask = new MxRPBStreamStopTask(mChannelModel, this);
                }

                mStrmStopTask.startRPBStopTask(mRPBRequestModel);
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        public void clearStreamID()
        {
            // Releases the server-side stream ID and marks the state as stopped. The task disposes
            // itself in onRPBClearStreamTaskResult.
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Send Clear RPB Stream Id");
                if (mStrmIDClearTask == null)
                {
                    mStrmIDClearTask = new MxRPBStreamIdClearTask(mChannelModel, this);
                }
                mStrmIDClearTask.startRPBClearStrmIDTask(mRPBRequestModel);
                mSkipSleep = false;
                mRPBState = MxRPB_State_e.RPB_State_STOP;
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
            finally
            {
                // Each event is set before disposal so that a loop blocked in WaitOne is released
                // instead of staying blocked. It is then nulled so that getPlayStreamID knows to
                // create a new one.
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

        // RPBStreamID Implementation Listener
        public void onRPBGetStreamIDTaskResult(MxRPBGetPlayStrmIDTask task, MxChannelDBModel chnlModel, int errorCode, String errorMsg)
        {
            // On success the stream ID is already stored in the request model, and playback
            // starts. On failure the listener receives the error together with the current,
            // usually empty, model list.
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Seesion ID : " + mRPBRequestModel.mRPBSessionID);
                if (errorCode == MxError.ERR_NONE)
                {
                    playStream();
                }
                else
                {
                    if (mListener != null)
                    {
                        mListener.onClipDownloadCompletion(errorCode, mClipDetailModelList);
                    }
                }
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        // RPBStreamPlay Implementation Listener
        public void onStartLiveTaskMediaDownload(MxRPBStreamPlayTask startTask, MxChannelDBModel chnlDbModel, int errorCode, MxMediaFrame downloadedFrame)
        {
            // Sorts each frame by streamType. Type 0 frames go through the I-frame gate into the
            // video queue, type 1 frames go straight to the audio queue, and a type 2 frame is
            // kept only when it marks end of playback. That end frame is pushed into the video
            // queue so that the video loop sees it after every frame queued before it.
            try
            {
                long totalTime = 0;
                if (downloadedFrame.frameHeader.streamType == 0)
                {
                    // The gate opens on the first frame with frmType 0 and no video loss. Frames
                    // flagged with video loss pass even before that.
                    if (!mGotIFrame && downloadedFrame.frameHeader.frmType == 0 && downloadedFrame.frameHeader.vidLoss == 0)
                    {
                        mGotIFrame = true;
                    }
                    if (mGotIFrame || (downloadedFrame.frameHeader.vidLoss != 0))
                    {
                        if (!mSeekOperationOn)
                        {
                            // Keeps playTime at the latest received frame time unless a seek is in
                            // progress, so the request model always names the current position.
                            mRPBRequestModel.playTime = getStringFromTimeStamp(downloadedFrame.frameHeader.timeStampSec);
                        }

                        // A frame of this type and codec carries combined data. The helper call
                        // splits it, and only the resulting audio frame is queued here.
                        if (downloadedFrame.frameHeader.frmType == 0 && downloadedFrame.frameHeader.codecType == 4)
                        {
                            MxMediaFrame videoFrame = null;
                            MxMediaFrame audioFrame = null;
                            getMobotixVideoAudio(ref downloadedFrame, ref videoFrame, ref audioFrame);

                            if (audioFrame != null)
                            {
                                mAudioQueue.enque(audioFrame, out totalTime);
                            }
                        }
                        else
                        {
                            mVideoQueue.enque(downloadedFrame, out totalTime);
                        }
                    }
                    // Back-pressure check after every type 0 frame, even one dropped by the gate.
                    pauseRPBStreamIfOverflowBuffer();
                }
                else if (downloadedFrame.frameHeader.streamType == 1)
                {
                    mAudioQueue.enque(downloadedFrame, out totalTime);
                }
                else if (downloadedFrame.frameHeader.streamType == 2)
                {
                    if (downloadedFrame.frameHeader.playBackStatus == MxConstants.ERROR_PB_OVER)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "File Read Over for Clip Download");
                        mVideoQueue.enque(downloadedFrame, out totalTime);
                    }
                }
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        /// <summary>
        /// Any play-task error is reported as the download's completion with the models recorded so
        /// far.
        /// </summary>
        public void onStartLiveTaskError(MxRPBStreamPlayTask startTask, MxChannelDBModel chnlDbModel, int errorCode, String errorMsg)
        {
            try
            {
                if (mListener != null)
                {
                    mListener.onClipDownloadCompletion(errorCode, mClipDetailModelList);
                }
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        public void onStartLiveTaskStarted(MxRPBStreamPlayTask startTask, MxChannelDBModel chnlDbModel)
        {
            // Called once the play request is accepted. It clears the pending operation and the
            // seek flag, then starts both loops. startVideoDecoding reuses a video loop that is
            // still alive.
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "onStartLiveTaskStarted - " + chnlDbModel.mChannelID);
                mPerformRPBOperation = MxRPBToolBarType.RPB_TOOLBAR_NONE;
                mSeekOperationOn = false;
                startVideoDecoding();
                startAudioDecoding();
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        public void onStartLiveTaskRetry(MxRPBStreamPlayTask startTask, MxChannelDBModel chnlDbModel)
        {
            try
            {
                // Retries the play request only if a player exists and no pause has been sent, so
                // a stream that was paused on purpose is not restarted.
                if (mVideoPlayer != null && mIsPause == MxConstants.RPB_PAUSE_CMD_NOT_SENT)
                {
                    playStream();
                }
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        //RPBStopStream Implementation Listener
        public void onRPBStopStreamTaskResult(MxRPBStreamStopTask task, MxChannelDBModel chnlModel, int errorCode, String errorMsg)
        {
            // A successful stop only resets frame-header timing. A failed stop goes to setError
            // without retry.
            try
            {
                if (errorCode == MxError.ERR_NONE)
                {
                    //Stream has stopped.
                    mLastFrmHdrTime = 0;
                }
                else
                {
                    setError(errorCode, false); // No Retry
                }
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        //RPBStreamPause Implementation Listener
        public void onRPBStrmPauseTaskResult(MxRPBStreamPauseTask task, MxChannelDBModel chnlModel, int errorCode, String errorMsg)
        {
        }

        //RPBStreamIDClear Implementation Listener
        public void onRPBClearStreamTaskResult(MxRPBStreamIdClearTask task, MxChannelDBModel chnlModel, int errorCode, String errorMsg)
        {
            // Disposes the clear task here, because taskDispose only nulls its field. A later
            // clearStreamID then creates a new task.
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "onRPBClearStreamTaskResult----- " + errorCode);
                //Clear stream ID completed Need to dispose this task
                task.Dispose();

                if (errorCode == MxError.ERR_NONE)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Clip Session Id Clear Success");
                }
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        //RPBResumeStream Implementation Listener
        public void onRPBResumeStreamTaskResult(MxRPBStreamResumeTask task, MxChannelDBModel chnlModel, int errorCode, String errorMsg)
        {
            // Playing with no issue.
        }

        /// <summary>
        /// Maps a speed level to a pacing value of 2^n − 1 while keeping the sign. For example, −3
        /// becomes 3, maps to 7, and ends as −7. Levels outside 0 to 4 pass through unchanged.
        /// </summary>
        private void setPlaybackSpeed(int speed)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "SetPlaybackSpeed : {0}", speed);
                byte isNegative = 0;
                if (speed < 0)
                {
                    isNegative = 1;
                    speed = speed * (-1);
                }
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

                if (isNegative == 1)
                {
                    speed = speed * (-1);
                }

                mPlaybackSpeed = speed;
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "SetPlaybackSpeed : {0}", mPlaybackSpeed);
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        /// <summary>
        /// Local teardown: stop both loops, dispose the stream tasks, empty both queues and release
        /// the decoders, then mark the state as STOP. The video loop is only parked, not ended, so
        /// startVideoDecoding can wake it again.
        /// </summary>
        protected override void startTaskDispose(bool closeTask = false)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "start task dispose Started----------");
                stopVideoDecoding();
                stopAudioDecoding();
                taskDispose();

                if (mVideoQueue != null)
                {
                    mVideoQueue.resetQueue();
                }

                if (mAudioQueue != null)
                {
                    mAudioQueue.resetQueue();
                }
                if (mVideoDecoder != null)
                {
                    mVideoDecoder.flushDecoder();
                    mVideoDecoder.UninitVidDecoder();
                }
                if (mAudioDecoder != null)
                {
                    mAudioDecoder.uinitAudioDecoder();
                }
                // Nulled so that createClips makes a new MxDecoder, and later decoding starts
                // without stale decoder state.
                mVideoDecoder = null;
                mAudioDecoder = null;
                mGotIFrame = false;
                mRPBState = MxRPB_State_e.RPB_State_STOP;
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "start task dispose Done----------");
                if (mChannelModel != null) { MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Channel {0} start task dispose.", mChannelModel.mChannelID); }
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        /// <summary>
        /// Local teardown comes before the remote stop, so no loop keeps consuming while the server
        /// stops. stopStream builds a new stop task, because taskDispose has just nulled the old
        /// one.
        /// </summary>
        private void executeCommandWithStop()
        {
            try
            {
                startTaskDispose();
                stopStream();
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        private void taskDispose()
        {
            try
            {
                if (mGetPlayStrmIdTask != null)
                {
                    mGetPlayStrmIdTask.Dispose();
                };
                mGetPlayStrmIdTask = null;

                if (mStrmPlayTask != null)
                {
                    mStrmPlayTask.Dispose();
                };
                mStrmPlayTask = null;

                if (mStrmStopTask != null)
                {
                    mStrmStopTask.Dispose();
                };
                mStrmStopTask = null;

                if (mStrmPauseTask != null)
                {
                    mStrmPauseTask.Dispose();
                };
                mStrmPauseTask = null;

                if (mStrmResumeTask != null)
                {
                    mStrmResumeTask.Dispose();
                };
                mStrmResumeTask = null;
                // Only the reference is dropped here. The clear task disposes itself in
                // onRPBClearStreamTaskResult once the server replies.
                mStrmIDClearTask = null; //dispose happens in the call back itself.
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        private void startAudioDecoding()
        {
            try
            {
                // Starts a new audio loop on a dedicated thread each time. No handle is kept, and
                // the loop itself waits for any previous one to finish.
                Task.Factory.StartNew(decodingAudio, TaskCreationOptions.LongRunning);
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        private void startVideoDecoding()
        {
            try
            {
                // A new video loop starts only when none exists or the previous one has ended.
                // Otherwise the existing loop, parked in Monitor.Wait, is woken by the Pulse
                // below.
                if (mVideoDecodingTask == null || mVideoDecodingTask.IsCompleted)
                {
                    var cancelToken = new CancellationTokenSource();
                    mVideoDecodingTask = Task.Factory.StartNew(decodingVideo, cancelToken.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
                }
                // The flag is set before pulsing, so the woken loop sees it as on and does not
                // wait again straight away.
                mIsVideoDecoderOn = true;
                mSkipSleep = true;
                lock (mVideoDecoderLock)
                {
                    Monitor.Pulse(mVideoDecoderLock);
                }

            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        private void stopAudioDecoding()
        {
            try
            {
                // Cancellation only ends the current audio loop after it finishes its current
                // pass.
                if (mAudioDecoderToken != null)
                {
                    mAudioDecoderToken.Cancel();
                }
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        private void stopVideoDecoding()
        {
            try
            {
                // Only clears the flag. The loop notices it at the top of its next pass, after
                // finishing any frame it is handling.
                mIsVideoDecoderOn = false;
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }

        private void decodingAudio()
        {
            try
            {
                // Polls every 250 ms until any earlier audio loop has cleared its flag, so two
                // loops never write to the same audio stream.
                while (mIsAudioDecoderOn)
                {
                    Task.Delay(250).Wait();
                }

                // Each loop creates its own token. A cancel issued before this assignment goes to
                // the previous token and does not stop this loop.
                mAudioDecoderToken = new CancellationTokenSource();
                mIsAudioDecoderOn = true;

                // prevTimeStampSec tracks the last frame time for gap detection. mediaFileIndex
                // counts video segments that already have audio, and newAudioFile marks audio that
                // started before any video segment existed.
                uint prevTimeStampSec = 0;
                int mediaFileIndex = 0;

                MxClipDetailModel currentModel = null;
                MxAudioClipDetailModel audioModel = null;
                bool newAudioFile = false;

                while (!mAudioDecoderToken.IsCancellationRequested)
                {
                    try
                    {
                        MxMediaFrame dequeuedFrame = new MxMediaFrame();
                        long queSzAfterDeque = 0;
                        long queDurAfterDeque = 0;
                        long sleepTime = 0;

                        // Blocks here while paused until onResume, onPlay or clearStreamID sets
                        // this loop's event.
                        if (mRPBState == MxRPB_State_e.RPB_State_PAUSE)
                        {
                            mAudioPauseEvent.WaitOne();
                        }

                        if (mAudioQueue.deque(out dequeuedFrame, out queSzAfterDeque, out queDurAfterDeque, out sleepTime) == MxError.ERR_NONE)
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio Decoding Success at : " + getHHMMSSFromSecond(dequeuedFrame.frameHeader.timeStampSec));
                            // The difference is unsigned, so a timestamp lower than the previous
                            // one wraps to a large value and is also treated as a gap.
                            uint diffTimeStampSec = dequeuedFrame.frameHeader.timeStampSec - prevTimeStampSec;
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Diff for Audio TimeStamp : " + diffTimeStampSec.ToString());
                            // When the audio index lags mFileCount, a new video segment exists, so
                            // the audio moves on to it. For example, once the video loop has
                            // opened segment 2 and mFileCount becomes 2 while mediaFileIndex is 1,
                            // the next audio frame opens a new audio file that is attached to
                            // segment model 1.
                            if (mClipDetailModelList.Count > 0)
                            {
                                System.Console.WriteLine("Video File Count : " + mFileCount.ToString() + " Video Model Count : " + mClipDetailModelList.Count.ToString());
                                //Important : mFileCount showing file no of current file and list showing previous model
                                if (prevTimeStampSec == 0 || mediaFileIndex != mFileCount)
                                {
                                    // The usual case creates a new audio file named after the
                                    // segment. When audio had already started before the first
                                    // video segment, the file opened then is attached to this
                                    // segment instead of a new one.
                                    if (!newAudioFile)
                                    {
                                        currentModel = mClipDetailModelList[mediaFileIndex];
                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio For : " + currentModel.mVideoFileInputPath);
                                        audioModel = createAndGetAudioFile(dequeuedFrame, currentModel.mClipName);
                                        currentModel.mAudioDetailList.Add(audioModel);
                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Payload With Audio Codec : " + getCodecName(dequeuedFrame.frameHeader.codecType, true) +
                                                    " and FPS : " + dequeuedFrame.frameHeader.fps.ToString());
                                        mediaFileIndex++;
                                    }
                                    else
                                    {
                                        newAudioFile = false;
                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio Index : " + mediaFileIndex.ToString());
                                        currentModel = mClipDetailModelList[mediaFileIndex];
                                        currentModel.mAudioDetailList.Add(audioModel);
                                        mediaFileIndex++;
                                    }

                                }
                                else if (mAudioCodecType != dequeuedFrame.frameHeader.codecType)
                                {
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio Codec changed with : " + getCodecName(dequeuedFrame.frameHeader.codecType, true) + " at : "
                                        + getHHMMSSFromSecond(dequeuedFrame.frameHeader.timeStampSec));
                                    mAudioCodecType = dequeuedFrame.frameHeader.codecType; // Current file codec type
                                    mAudioCodecChanged = true;
                                }
                                else if (diffTimeStampSec > 2)
                                {
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio For : " + currentModel.mVideoFileInputPath + " Same Video File at : " + getHHMMSSFromSecond(audioModel.mClipEndTime));
                                    string tempMp4FilName = currentModel.mClipName + currentModel.mAudioDetailList.Count.ToString();
                                    audioModel = createAndGetAudioFile(dequeuedFrame, tempMp4FilName);
                                    currentModel.mAudioDetailList.Add(audioModel);
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Payload With Audio Codec : " + getCodecName(dequeuedFrame.frameHeader.codecType, true) +
                                                    " and FPS : " + dequeuedFrame.frameHeader.fps.ToString());
                                }
                            }
                            else
                            {
                                // No video segment exists yet, so a single audio file is opened
                                // under the base clip name and held until the first segment
                                // appears.
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Video File not created yet");
                                if (!newAudioFile)
                                {
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Video File not created yet so Audio file created");
                                    newAudioFile = true;
                                    audioModel = createAndGetAudioFile(dequeuedFrame, mClipName);
                                }
                            }

                            // The end time of the current audio file moves forward with every
                            // frame written. createClips later turns it into a length in seconds.
                            prevTimeStampSec = dequeuedFrame.frameHeader.timeStampSec;
                            audioModel.mClipEndTime = dequeuedFrame.frameHeader.timeStampSec;
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio Payload at : " + getHHMMSSFromSecond(audioModel.mClipEndTime));
                            try
                            {
                                // Writes the raw payload into whichever audio file is currently
                                // open. On an IO error the listener gets a failure with no models,
                                // and the loop keeps running.
                                mAudioFileStream.Write(dequeuedFrame.payload);
                            }
                            catch (IOException ex)
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
                                mListener.onClipDownloadCompletion(MxConstants.ERROR_CLIP_DOWNLOAD_FAIL, null);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
                    }
                }
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
            mIsAudioDecoderOn = false;
        }

        /// <summary>
        /// Single consumer of the video queue. It opens segment files, writes payloads, handles
        /// pause and resume, and arms the end timer. It leaves its loop only on the end-of-playback
        /// frame or an IO error, and its finally block resets the flags for the next start.
        /// </summary>
        private void decodingVideo()
        {
            try
            {
                bool timerInitiated = false;
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "-----> DecodeVideo Line 1  {0} - {1}", this.GetType().Name, MxUtils.getCallerName("decodingVideo"));
                mCurrBufferSz = 0;
                mIsPause = MxConstants.RPB_PAUSE_CMD_NOT_SENT;
                if (mChannelModel != null) { MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "startVideoDecoding For channel -" + mChannelModel.mChannelID); }

                mVideoDecoderOff = true;
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "-----> DecodeVideo Line 2  {0} - {1}", this.GetType().Name, MxUtils.getCallerName("decodingVideo"));
                while (true)
                {
                    try
                    {
                        // Parks on the shared monitor while decoding is off. Monitor.Wait releases
                        // the lock, so the accessor calls from other threads can still proceed
                        // until startVideoDecoding pulses.
                        if (!mIsVideoDecoderOn)
                        {
                            lock (mVideoDecoderLock)
                            {
                                Monitor.Wait(mVideoDecoderLock);
                            }
                        }

                        if (mVideoQueue != null)
                        {
                            mCurrBufferSz = mVideoQueue.getLastBufSz();
                        }
                        MxMediaFrame mediaFrame = null;
                        long currentQueuSize = 0;
                        long currentQueuDuration = 0;
                        long currentSleepTime = 0;


                        // When paused, the first pass sends the server pause and then blocks on
                        // this loop's own event. If the pause was already sent for back-pressure,
                        // it only blocks.
                        if (mRPBState == MxRPB_State_e.RPB_State_PAUSE)
                        {
                            if (mIsPause == MxConstants.RPB_PAUSE_CMD_NOT_SENT)
                            {
                                pauseStream();
                                mIsPause = MxConstants.RPB_PAUSE_CMD_SENT;
                            }
                            mPauseEvent.WaitOne();
                        }

                        if (mVideoQueue.deque(out mediaFrame, out currentQueuSize, out currentQueuDuration, out currentSleepTime) == 0)
                        {
                            // A return value of 0 means a frame was taken from the queue. The
                            // end-of-playback frame is queued behind all real frames, so when it
                            // arrives every earlier frame has already been written.
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Video Decoding Success");
                            // Check RPB End Time Reached;
                            if (mediaFrame.frameHeader.playBackStatus == MxConstants.ERROR_PB_OVER)
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Clip Download Ends at : " + getHHMMSSFromSecond(mediaFrame.frameHeader.timeStampSec));
                                mClipEndReceived = true;
                                // Both streams are released before createClips so that the muxer
                                // reads complete files. Breaking out ends this loop task.
                                mVideoFileStream?.Dispose();
                                mAudioFileStream?.Dispose();
                                createClips();
                                break;
                            }


                            // The first frame opens the first segment under the base name, and
                            // that sets mVideoCodecType and mFPS. The following check then matches
                            // unless the audio codec flag is raised.
                            if (mFileCount == 0)
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Video Resolution : " + mediaFrame.frameHeader.vidResolution.ToString());
                                createVideoFile(mediaFrame, mClipName);
                                mFileCount++;
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Video resolution : " + mediaFrame.frameHeader.vidResolution.ToString());
                            }
                            // A new segment starts on any codec or fps change, or when audio
                            // reports a codec change. For example, with base name clip and
                            // mFileCount 1, the new raw file is clip1_V plus the codec name.
                            if (mVideoCodecType != mediaFrame.frameHeader.codecType || mFPS != mediaFrame.frameHeader.fps || mAudioCodecChanged) // Audio Codec should compare with Existing Audio File Codec
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Codec Type or FPS Changed at : " + getHHMMSSFromSecond(mediaFrame.frameHeader.timeStampSec));
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Video Resolution : " + mediaFrame.frameHeader.vidResolution.ToString());
                                if (mAudioCodecChanged)
                                {
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio Codec changed for same file ");
                                }
                                string tempMp4FilName = mClipName + mFileCount.ToString();
                                createVideoFile(mediaFrame, tempMp4FilName);
                                mAudioCodecChanged = false;
                                mFileCount++;
                            }

                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Payload With Codec : " + mediaFrame.frameHeader.codecType.ToString() +
                                    " and FPS : " + mediaFrame.frameHeader.fps.ToString());
                            try
                            {
                                // An IO error ends the loop with a failure reported and no clips
                                // built. The finally block still restores the flags.
                                mVideoFileStream.Write(mediaFrame.payload);
                            }
                            catch (IOException ex)
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
                                mListener.onClipDownloadCompletion(MxConstants.ERROR_CLIP_DOWNLOAD_FAIL, null);
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Video file write error");
                                return;
                            }

                            string currentClipTime = getHHMMSSFromSecond(mediaFrame.frameHeader.timeStampSec);

                            // Compares only the time of day. The first written frame whose
                            // HH:mm:ss equals two seconds before the requested end arms the timer
                            // once per loop run.
                            if (mTimerStartTime != DateTime.MinValue)
                            {
                                string timerDateTime = mTimerStartTime.Hour.ToString("D2") + ":" + mTimerStartTime.Minute.ToString("D2") + ":" + mTimerStartTime.Second.ToString("D2");
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Payload at : " + currentClipTime + " Timer Time : " + timerDateTime);
                                if (timerDateTime.Equals(currentClipTime) && !timerInitiated)
                                {
                                    timerInitiated = true;
                                    startClipEndTimer(true);
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "End Timer Initiated at : " + currentClipTime);
                                }
                            }

                        }
                        else
                        {
                            // Empty queue: waits 200 ms before polling again, unless decoding was
                            // switched off, in which case the next pass parks on the monitor.
                            if (mIsVideoDecoderOn)
                            {
                                Task.Delay(200).Wait();
                            }
                        }
                        mediaFrame = null;
                        // Resumes the server once the buffer drains below the lower limit after a
                        // pause. The gap between the upper and lower limits keeps pause and resume
                        // from toggling on every frame.
                        if (mCurrBufferSz < MxConstants.MAX_QUEUE_LOWER_LIMIT && mIsPause > MxConstants.RPB_PAUSE_CMD_NOT_SENT)
                        {
                            resumeStream();
                            mIsPause = MxConstants.RPB_PAUSE_CMD_NOT_SENT;
                        }
                    }
                    catch (Exception ex)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
                        if (mIsVideoDecoderOn)
                        {
                            Task.Delay(200).Wait();
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
            finally
            {
                // Restores the flag so that a later startVideoDecoding, which sees this task
                // completed, starts a fresh loop in the on state.
                mIsVideoDecoderOn = true;
                mVideoDecoderOff = false;
                if (mChannelModel != null) { MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "decodingVideo finish for channel - " + mChannelModel.mChannelID); }
            }
        }

        /// <summary>
        /// Opens a raw video file in the raw folder named &lt;fileName&gt;_V.&lt;codec name&gt; and
        /// makes it the current write target. It also records a segment model whose output goes to
        /// the clip folder as .mp4, or .avi for mjpeg.
        /// </summary>
        void createVideoFile(MxMediaFrame mediaFrame, string fileName)
        {
            try
            {
                // The segment's first frame time becomes the zero point for audio start offsets
                // computed for this segment.
                mClipDownloadTime = getStringFromTimeStamp(mediaFrame.frameHeader.timeStampSec);
                string fileNameWithoutExt = fileName;
                string mp4File = mRawFiles + "/" + fileNameWithoutExt + "_V." + getCodecName(mediaFrame.frameHeader.codecType, false);
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Mp4 Path : " + mp4File);
                if (File.Exists(mp4File))
                {
                    File.Delete(mp4File);
                }
                // The previous segment's stream is disposed before the handle is replaced, so its
                // data is flushed before createClips reads it.
                mVideoFileStream?.Dispose();
                mVideoFileStream = File.Open(mp4File, System.IO.FileMode.Create);
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "File Creation Start at : " + getHHMMSSFromSecond(mediaFrame.frameHeader.timeStampSec) + " For : " + fileNameWithoutExt +
                    " With Codec : " + mediaFrame.frameHeader.codecType.ToString() + " and FPS : " + mediaFrame.frameHeader.fps.ToString());

                mVideoCodecType = mediaFrame.frameHeader.codecType;
                mFPS = mediaFrame.frameHeader.fps;
                string ext = ".mp4";
                if (mVideoCodecType == (byte)MxVideoCodecType.mjpeg)
                {
                    ext = ".avi";
                }

                MxClipDetailModel newModel = new MxClipDetailModel();
                newModel.mVideoFileInputPath = mp4File;
                newModel.mClipOutputPath = mDocDir + "/" + fileNameWithoutExt + ext;
                newModel.mVideoFps = mFPS;
                newModel.mVideoCodecType = mVideoCodecType;
                newModel.mClipName = fileNameWithoutExt;
                // The model is appended in step with mFileCount, which the caller increments, so
                // createClips and the audio loop can address segments by index.
                mClipDetailModelList.Add(newModel); // Important line for clip purpose
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Opens a new raw audio file, &lt;fileName&gt;_A.&lt;audio codec name&gt;, as the current
        /// audio target. It returns a model holding its path, codec, sample rate, start offset and
        /// first timestamp. If an exception occurs, a partly filled model is returned instead of
        /// null.
        /// </summary>
        MxAudioClipDetailModel createAndGetAudioFile(MxMediaFrame mediaFrame, string fileName)
        {
            MxAudioClipDetailModel model = new MxAudioClipDetailModel();
            try
            {
                string aacFile = mRawFiles + "/" + fileName + "_A." + getCodecName(mediaFrame.frameHeader.codecType, true);
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Mp4 Path Audio : " + aacFile);
                if (File.Exists(aacFile))
                {
                    File.Delete(aacFile);
                }

                // Recorded here so that the audio loop's codec-change check compares against the
                // file now open.
                mAudioCodecType = mediaFrame.frameHeader.codecType; // Current file Codec type
                mAudioFileStream?.Dispose();
                mAudioFileStream = File.Open(aacFile, System.IO.FileMode.Create);
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio File Creation Start at : " + getHHMMSSFromSecond(mediaFrame.frameHeader.timeStampSec) + " For : " + fileName +
                        " With Codec : " + mediaFrame.frameHeader.codecType.ToString() + " and SampleRate : " + mediaFrame.frameHeader.audSampleFrq.ToString());

                model.mAudioClipInputPath = aacFile;
                model.mAudioCodecType = mediaFrame.frameHeader.codecType;
                model.mAudioSampleFreq = mediaFrame.frameHeader.audSampleFrq;

                model.mClipStartTime = getStartTimeForAudio(mediaFrame.frameHeader.timeStampSec);
                model.mAudioClipDownloadTime = getStringFromTimeStamp(mediaFrame.frameHeader.timeStampSec);
                model.mClipEndTime = mediaFrame.frameHeader.timeStampSec;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return model;
        }

        /// <summary>
        /// Turns a codec byte into its enum name, for use in file extensions and logs. A value with
        /// no matching enum member comes out as its number, through the standard Enum.ToString
        /// behaviour.
        /// </summary>
        string getCodecName(byte codecType, bool isAudioCodec = false)
        {
            string codecName = string.Empty;
            try
            {
                if (isAudioCodec)
                {
                    codecName = ((MxAudioCodecType)codecType).ToString();
                }
                else
                {
                    codecName = ((MxVideoCodecType)codecType).ToString();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return codecName;
        }

        // start time of audio clip in string format
        string getStartTimeForAudio(uint time)
        {
            // Returns the audio start as milliseconds after mClipDownloadTime. For example, a
            // segment started at 10:00:00 and audio starting at 10:00:03 give "3000". On a parse
            // failure an empty string is returned.
            string totalTimeInString = string.Empty;
            try
            {
                DateTime startTimeForClip = MxDateTimeUtil.getDateTimeFromString(mClipDownloadTime, "ddMMyyyyHHmmss");
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio Clip StartTime in Playback : " + startTimeForClip.ToString());

                string audioDownloadTime = getStringFromTimeStamp(time);
                totalTimeInString = (getDateTimeFromString(audioDownloadTime) - startTimeForClip).TotalMilliseconds.ToString();

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio Start Time in clip : " + totalTimeInString);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return totalTimeInString;
        }

        // end time of audio clip in seconds
        int getAudioEndTime(uint time, string clipDownloadTime)
        {
            // Returns whole seconds from clipDownloadTime to the frame time. For example, a
            // download time of 10:00:00 and a last frame at 10:00:42 give 42. On failure it
            // returns 0, which createClips then treats as an empty audio file and removes.
            int totalTimeInMinute = 0;
            try
            {
                DateTime startTimeForClip = MxDateTimeUtil.getDateTimeFromString(clipDownloadTime, "ddMMyyyyHHmmss");
                string audioDownloadTime = getStringFromTimeStamp(time);
                var totalSeconds = getDateTimeFromString(audioDownloadTime);
                totalTimeInMinute = System.Convert.ToInt32((totalSeconds - startTimeForClip).TotalSeconds);

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Total seconds for Audio : " + totalTimeInMinute.ToString() + " For Clip Start Time : " + startTimeForClip.ToString() + " End Time : " + totalSeconds.ToString());
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return totalTimeInMinute;
        }

        string getStringFromTimeStamp(uint frameTime)
        {
            string dateTime = null;
            try
            {
                // Treats frameTime as seconds after the Unix epoch, with no time-zone conversion,
                // and formats it as ddMMyyyyHHmmss to match getDateTimeFromString. A four-digit
                // year still prints in full under D2.
                System.DateTime dtDateTime = new DateTime(1970, 1, 1);
                dtDateTime = dtDateTime.AddSeconds(frameTime);

                dateTime = dtDateTime.Day.ToString("D2") + dtDateTime.Month.ToString("D2") + dtDateTime.Year.ToString("D2") + dtDateTime.Hour.ToString("D2")
                    + dtDateTime.Minute.ToString("D2") + dtDateTime.Second.ToString("D2");
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return dateTime;
        }

        String getHHMMSSFromSecond(double second)
        {
            string dateTime = null;
            try
            {
                // Time-of-day part of an epoch-seconds value. For example, 3661 gives "01:01:01".
                // It is used for logs and for the end-timer comparison.
                DateTime dtDateTime = new DateTime(1970, 1, 1);
                dtDateTime = dtDateTime.AddSeconds(second);
                dateTime = dtDateTime.Hour.ToString("D2") + ":" + dtDateTime.Minute.ToString("D2") + ":" + dtDateTime.Second.ToString("D2");
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return dateTime;
        }

        /// <summary>
        /// Called for each type 0 frame. It sends one pause once the video buffer reaches the upper
        /// limit. The video loop sends the matching resume when the buffer falls below the lower
        /// limit.
        /// </summary>
        void pauseRPBStreamIfOverflowBuffer()
        {
            try
            {
                if (mVideoQueue != null)
                {
                    mCurrBufferSz = mVideoQueue.getLastBufSz();
                }
                if (mCurrBufferSz >= MxConstants.MAX_QUEUE_UPPER_LIMIT && mIsPause == MxConstants.RPB_PAUSE_CMD_NOT_SENT)
                {
                    if (mVideoQueue != null)
                    {
                        mCurrBufferSz = mVideoQueue.getLastBufSz();
                    }
                    pauseStream();
                    mIsPause = MxConstants.RPB_PAUSE_CMD_SENT;
                }
            }
            catch (Exception er)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, er.Message));
            }
        }
    }
}
