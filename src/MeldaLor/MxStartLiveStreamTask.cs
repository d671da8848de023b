/*
 * Runs one live-stream session for one channel of a device: it builds a start-live-stream JSON
 * command, sends it through the inherited task machinery, and arms a retry timer that resends the
 * command until any response arrives. A successful response, parsed in taskResult and
 * startLiveEOMResponse, starts a receive loop in taskResultForLEN. That loop reads a fixed-size
 * frame header, then its payload, and hands each assembled MxMediaFrame to the listener, or it
 * decodes a whole frame delivered in one buffer. The channel model and the listener are held only
 * through weak references, so every callback first checks for null. Stopping is delegated to an
 * MxStopLiveStreamTask that reports back through stopLiveStreamResult, where mIsForcedStopStream
 * decides whether the result is forwarded as a stop or leads to the stream being started again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MeldaLor;
using System.IO;
using System.Timers;

namespace MeldaLor
{
#pragma warning disable

    /* Below is the MxStartLiveStreamTask Class which implements MxBaseTask Class.
     * This Class initiates and terminates a LiveStream Task to get a live stream from device.
     */
    public class MxStartLiveStreamTask : MxBaseTask, IMxStopLiveStreamTaskListner
    {
        /// <summary>
        /// Backing field for mChnlDbModel: the getter returns null before a value is set and after
        /// the channel object has been collected, while the setter wraps every assignment, null
        /// included, in a new WeakReference.
        /// </summary>
        private WeakReference mWeakRef;
        public MxChannelDBModel mChnlDbModel
        {
            get
            {
                if (mWeakRef != null)
                {
                    return mWeakRef.Target as MxChannelDBModel;
                }
                return null;
            }
            set
            {
                mWeakRef = new WeakReference(value);
            }
        }

        /// <summary>
        /// Weak backing field for the listener, so the task does not keep its listener alive; every
        /// callback site checks the property for null because the target may disappear at any time.
        /// </summary>
        private WeakReference mWeakRefListr;
        private IMxStartLiveStreamTaskListner mStartLiveStreamTaskListener
        {
            get
            {
                if (mWeakRefListr != null)
                {
                    return mWeakRefListr.Target as IMxStartLiveStreamTaskListner;
                }
                return null;
            }
            set
            {
                mWeakRefListr = new WeakReference(value);
            }
        }

        /// <summary>
        /// Stream type sent in both the start and stop commands as a byte; it stays SUB_STREAM
        /// until startLiveStreamTask or changeChnlStreamType replaces it.
        /// </summary>
        private ChannelStream mChnlStreamType = ChannelStream.SUB_STREAM;
        /// <summary>
        /// Frame being assembled across two receives: the header callback creates it and the
        /// payload callback fills in its payload.
        /// </summary>
        private MxMediaFrame mdownloadMediaFrame;
        /// <summary>
        /// At most one stop task is held; each stop request disposes the previous one before
        /// creating a new one.
        /// </summary>
        private MxStopLiveStreamTask mStopLiveStreamTask;
        /// <summary>
        /// Only ever incremented in this class, so the single generic resend allowed by the
        /// mNumOfRetry &lt; 1 check in startLiveEOMResponse is available once per instance.
        /// </summary>
        private byte mNumOfRetry;
        /// <summary>
        /// Set by sendStopLiveStreamCommand and stopOnError and cleared in stopLiveStreamResult;
        /// while true, a stop result is forwarded to onStopLiveStreamResult instead of leading to a
        /// restart.
        /// </summary>
        private bool mIsForcedStopStream;
        /// <summary>
        /// Created by startLiveStreamRetryTimer(true) and released by
        /// startLiveStreamRetryTimer(false); null whenever no retry is pending.
        /// </summary>
        private System.Timers.Timer mLiveStreamConnectionTimer;
        private bool started;

        /// <summary>
        /// Summary:
        /// Entry point class for the Start Live Stream Task.
        /// For starting the live streaming from the device.
        /// </summary>
        /// <param name="chnlDbModel">MxChannelDBModel - Channel Object</param>
        /// <param name="listner">IMxStartLiveStreamTaskListner - Callbacks for Start live Stream task.</param>
        public MxStartLiveStreamTask(MxChannelDBModel chnlDbModel, IMxStartLiveStreamTaskListner listner)
            : base(chnlDbModel.mDeviceRefObj.mLocalIP, chnlDbModel.mDeviceRefObj.mLocalPort)
        {
            // The base constructor call sits outside this try, so a null channel or a channel
            // without a device reference throws to the caller instead of being logged.
            try
            {
                this.mChnlDbModel = chnlDbModel;
                // Copies the channel's device into the inherited device field, which
                // stopLiveStreamResult later reads to decide whether to restart.
                this.mDeviceDBModel = mChnlDbModel.mDeviceRefObj;
                this.mStartLiveStreamTaskListener = listner;
                mIsForcedStopStream = false;
                // Only devices whose P2P connection mode is UDP get P2P control variables; the
                // last argument comes from this instance's hash code, made non-negative with
                // Math.Abs.
                if (mDeviceDBModel != null && mDeviceDBModel.mP2PConnectionMode == MxP2PConnectionMode.UDP)
                {
                    this.setP2PVariables(MxUDPConnMsgType.P2P_Control, -1, -1, true, Math.Abs(this.GetHashCode()));
                }
            }
            catch (Exception ex)
            {
                // As in every method here, the exception is logged and swallowed, so a failure
                // leaves the task partly initialised rather than failing construction.
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message));
            }
        }

        /// <summary>
        /// Empty finalizer; timers, the stop task and the media frame are released only through
        /// disPoseData or Dispose.
        /// </summary>
        ~MxStartLiveStreamTask()
        {
        }

        /// <summary>
        /// Summary: This method releases all the resources,
        /// allocated memory to this instance.
        /// </summary>
        public void disPoseData(bool shouldClose = false)
        {
            try
            {
                // The retry timer is stopped first in both branches, so an Elapsed event cannot
                // resend the start command during or after teardown.
                startLiveStreamRetryTimer(false);
                // True releases everything right away; false detaches the listener and goes
                // through Dispose, which for a P2P device sends a stop command and otherwise comes
                // back here with true.
                if (shouldClose)
                {
                    this.mStartLiveStreamTaskListener = null;
                    this.disposeSelfSocket();
                    if (mdownloadMediaFrame != null)
                    {
                        this.mdownloadMediaFrame.Dispose();
                        this.mdownloadMediaFrame = null;
                    }
                    if (mStopLiveStreamTask != null)
                    {
                        this.mStopLiveStreamTask.Dispose();
                    }
                    mStopLiveStreamTask = null;
                    // Clearing both weak fields makes the channel and listener getters return null
                    // from now on.
                    this.mWeakRef = null;
                    this.mChnlDbModel = null;
                    this.mWeakRefListr = null;
                    // Calls the base Dispose directly, because this.Dispose would, for a non-P2P
                    // device, call disPoseData(true) again and loop.
                    base.Dispose();
                }
                else
                {
                    this.mStartLiveStreamTaskListener = null;
                    // Example: for a non-P2P device, disPoseData(false) calls Dispose, Dispose
                    // calls disPoseData(true), and that path ends in base.Dispose.
                    this.Dispose();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message));
            }
        }

        public override void Dispose()
        {
            try
            {
                // Looks the device up again by UUID in the application's device list when the
                // channel has lost its reference; Find yields null when no device matches.
                if (mChnlDbModel.mDeviceRefObj == null)
                {
                    mChnlDbModel.mDeviceRefObj =
                        mDeviceDBModel =
                        MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(mChnlDbModel.mDeviceUUID));
                }
                // P2P devices are stopped by command, and the result arrives in
                // stopLiveStreamResult as a forced stop; other connection modes are torn down
                // directly.
                if (mChnlDbModel.mDeviceRefObj.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                {
                    sendStopLiveStreamCommand();
                }
                else
                {
                    this.disPoseData(true);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message));
            }
        }


        /// <summary>
        /// Summary:
        /// This method should be used for starting Live Stream Task
        /// </summary>
        public void startLiveStreamTask(byte streamType)
        {
            try
            {
                // The byte is cast straight to ChannelStream with no range check and is sent back
                // unchanged in later commands.
                mChnlStreamType = (ChannelStream)streamType;
                if (mChnlDbModel.mDeviceRefObj == null)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Device Ref obj found Null");
                }
                // The device is always looked up again from the application's list, even when the
                // reference is present; the null check above only logs.
                mChnlDbModel.mDeviceRefObj =
                      mDeviceDBModel =
                        MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(mChnlDbModel.mDeviceUUID));
                this.sendStartLiveStreamCmd();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message));
            }
        }

        /// <summary>
        /// Summary:
        /// This method should be used for stoping Live Stream Task
        /// </summary>
        public void sendStopLiveStreamCommand()
        {
            try
            {
                // The flag is raised before the command is sent, so the result is forwarded as a
                // stop instead of restarting the stream.
                mIsForcedStopStream = true;
                stopLiveStreamCmd();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message));
            }
        }

        /// <summary>
        /// Summary:
        /// This method should be used for stoping Live Stream Task on Error Task
        /// in UIThread
        /// </summary>
        public void stopOnError(IMxStopLiveStreamTaskListner listner)
        {
            try
            {
                // Raising the flag has no effect on the listener passed in here, because that
                // listener receives the stop result instead of this task; it only matters if this
                // task's own stopLiveStreamResult runs later.
                mIsForcedStopStream = true;
                disposeSelfSocket();
                // Any earlier stop task is disposed first, so only the new one can report back.
                if (mStopLiveStreamTask != null)
                {
                    mStopLiveStreamTask.Dispose();
                    mStopLiveStreamTask = null;
                }
                if (mStopLiveStreamTask == null)
                {
                    // The caller's listener, not this task, receives the stop result, so this
                    // task's stopLiveStreamResult restart logic is bypassed.
                    mStopLiveStreamTask = new MxStopLiveStreamTask(this.mChnlDbModel, listner);

                }
                // The second argument is -1 here, whereas stopLiveStreamCmd passes getUniqueId().
                mStopLiveStreamTask.stopLiveStreamTask(Convert.ToByte(mChnlStreamType), -1);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message));
            }
        }

        /// <summary>
        /// Summary:
        /// This method disposes self socket
        /// </summary>
        public void disposeSelfSocket()
        {
        }

        /// <summary>
        /// Summary:
        /// This method should be used for changing start stop stream type
        ///
        /// </summary>
        /// <param name="stream">ChannelStream</param>
        public void changeChnlStreamType(ChannelStream stream)
        {
            try
            {
                // Sends nothing; the new type takes effect on the next start or stop command.
                mChnlStreamType = stream;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message));
            }
        }

        /// <summary>
        /// Interval is timerInSec * 1000 ms: the default 10 gives 10000 ms, and the 5 used for
        /// busy-resource retries gives 5000 ms.
        /// </summary>
        public void startLiveStreamRetryTimer(bool start, int timerInSec = 10)
        {
            try
            {
                if (start)
                {
                    // Any running timer is torn down first, so at most one retry timer exists and
                    // an earlier one cannot fire as well.
                    startLiveStreamRetryTimer(false);
                    mLiveStreamConnectionTimer = new System.Timers.Timer();
                    mLiveStreamConnectionTimer.Interval = timerInSec * 1000;
                    mLiveStreamConnectionTimer.Enabled = true;
                    // System.Timers.Timer raises Elapsed on a thread-pool thread, so the resend
                    // runs off the thread that armed the timer.
                    mLiveStreamConnectionTimer.Elapsed += bgConnectionTimer_Elapsed;
                    mLiveStreamConnectionTimer.Start();
                }
                else
                {
                    // Stop, unsubscribe, then dispose, so a late tick cannot reach the handler
                    // after teardown; calling this with false when no timer exists does nothing.
                    if (mLiveStreamConnectionTimer != null)
                    {
                        mLiveStreamConnectionTimer.Stop();
                        mLiveStreamConnectionTimer.Enabled = false;
                        mLiveStreamConnectionTimer.Elapsed -= bgConnectionTimer_Elapsed;
                        mLiveStreamConnectionTimer.Close();
                        mLiveStreamConnectionTimer.Dispose();
                        mLiveStreamConnectionTimer = null;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message));
            }
        }

        private void bgConnectionTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // Stopping the timer first keeps this one-shot; sendStartLiveStreamCmd arms a
                // fresh timer, so the command is resent every interval until taskResult stops the
                // timer on a response.
                startLiveStreamRetryTimer(false);
                sendStartLiveStreamCmd();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message));
            }
        }

        /// <summary>
        /// Summary:
        /// This is an private method which sends a StopLiveSteam Command to the device
        /// to stop getting the live streaming data from the device.
        /// </summary>
        private void stopLiveStreamCmd()
        {
            try
            {
                this.disposeSelfSocket();
                // Disposes the previous stop task before creating a new one, so only one stop
                // request at a time can report back.
                if (mStopLiveStreamTask != null)
                {
                    mStopLiveStreamTask.Dispose();
                    mStopLiveStreamTask = null;
                }

                // Restores the device reference by UUID when it is missing, so the stop task is
                // built against a channel that has a device.
                if (mChnlDbModel.mDeviceRefObj == null)
                {
                    mChnlDbModel.mDeviceRefObj =
                        mDeviceDBModel =
                        MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(mChnlDbModel.mDeviceUUID));
                }

                if (mStopLiveStreamTask == null)
                {
                    // Passing this as the listener routes the stop result to stopLiveStreamResult
                    // in this class.
                    mStopLiveStreamTask = new MxStopLiveStreamTask(this.mChnlDbModel, this);

                }
                mStopLiveStreamTask.stopLiveStreamTask(Convert.ToByte(mChnlStreamType), getUniqueId());
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message));
            }
        }
        /// <summary>
        /// Summary:
        /// This is an private method sends command, this is a private method which sends a
        /// StartLiveSteam Command to the device to start getting the live
        /// streaming data from the device.
        /// </summary>
        private void sendStartLiveStreamCmd()
        {
            try
            {
                // A null channel means the weak reference was cleared or collected; nothing is
                // sent and no timer is armed.
                if (mChnlDbModel != null)
                {
                    Dictionary<MxConstants.CMD_DICT_PARAM_e, String> PARAM_DICT = new Dictionary<MxConstants.CMD_DICT_PARAM_e, String>();
                    string jsonText;
                    // The stream type travels as the decimal string of its byte value.
                    PARAM_DICT.Add(MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_STREAM_TYPE, Convert.ToByte(mChnlStreamType).ToString());
                    if (mChnlDbModel.mDeviceRefObj == null)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Device Ref obj found Null in sendStartLiveStreamCmd");
                    }
                    // The device reference is refreshed on every send, including resends triggered
                    // by the retry timer and by startLiveEOMResponse.
                    mChnlDbModel.mDeviceRefObj =
                      mDeviceDBModel =
                        MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(mChnlDbModel.mDeviceUUID));
                    jsonText = MxCommandBuilder.getChannelCommand(MxCommandBuilder.MxChannelCommand.START_LIVE_STREAM, mChnlDbModel, PARAM_DICT);
                    this.startTaskWithCommand(jsonText, 10, true, null, 15000);
                    // The timer is armed only after the command is handed off; with the default of
                    // 10 s, a response that takes longer than that causes the command to be sent
                    // again.
                    startLiveStreamRetryTimer(true);
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL,
                        "DebugDecoder CN : {0} - {1}, StartLiveStream - Send, for {2}",
                        mChnlDbModel?.mChannelID, mChnlDbModel?.mChannelName, mChnlDbModel?.mDeviceRefObj?.mDeviceIdentifier);
                }
                else
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "DebugDecoder CN : Null");
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message));
            }
        }

        /// <summary>
        /// Summary:
        /// This is an private method used for start downloading media
        /// </summary>
        private void startDownloadMedia()
        {
            try
            {
                // Requests one frame-header-sized read; the sub type 0 here and 0x01 for payloads
                // come back as receiveSubType in taskResultForLEN, which uses them to tell a
                // header from a payload.
                receiveData(MxConstants.FSH_LEN, 0);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message));
            }
        }

        /// <summary>
        /// Summary:
        /// 	This is an private method used for GetLiveStream EOM response.
        /// </summary>
        /// <param name="recvBytes">String</param>
        /// <param name="errorCode">Integer</param>
        private void startLiveEOMResponse(byte[] recvBytes, int errorCode)
        {
            try
            {
                // taskResult calls this only when its own error is ERR_NONE, so the device's
                // verdict comes from the parsed header below.
                if (errorCode == MxError.ERR_NONE)
                {
                    // The whole reply is decoded as UTF-8 text and the error code is read from its
                    // header.
                    int errCode = MxResponseParser.parseHeaderErrorMsg(Encoding.UTF8.GetString(recvBytes, 0, recvBytes.Length));
                    if (errCode == MxError.ERR_NONE)
                    {
                        // The channel's current stream is updated only after the device accepts
                        // the start.
                        mChnlDbModel.mCurrentStream = this.mChnlStreamType;
                        var deviceRefObj = mChnlDbModel.mDeviceRefObj;
                        // The receive loop is started before onStartLiveTaskStarted, so the first
                        // frame may be requested before the listener hears about the start.
                        startDownloadMedia();



                        if (mStartLiveStreamTaskListener != null)
                        {
                            mStartLiveStreamTaskListener.onStartLiveTaskStarted(this, mChnlDbModel);
                        }
                    }
                    else
                    {
                        // A stream that is already on, or a busy resource, is reported and then
                        // retried after 5 s with no upper limit; this path also increments
                        // mNumOfRetry, which uses up the single immediate resend below.
                        if (errCode == MxError.ERR_FAILED_LIVE_STREAM_ALREADY_ON || errCode == MxError.ERR_RESOURCE_NOT_AVAILABLE)
                        {
                            if (mStartLiveStreamTaskListener != null)
                            {
                                string errorMsg = MxErrorCodeHelper.getSharedInstance().getErrorMsg(errCode.ToString());
                                mStartLiveStreamTaskListener.onStartLiveTaskError(this, mChnlDbModel, errCode, errorMsg);
                            }
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL,
                                "Retrying for  CN : {0} - StartLiveStream",
                                mChnlDbModel.mChannelID);
                            startLiveStreamRetryTimer(true, 5);
                            mNumOfRetry++;
                        }
                        else if (mNumOfRetry < 1 && errCode != MxError.CAMERA_DISCONNECTED)
                        {
                            if (mStartLiveStreamTaskListener != null)
                            {
                                string errorMsg = MxErrorCodeHelper.getSharedInstance().getErrorMsg(errCode.ToString());
                                mStartLiveStreamTaskListener.onStartLiveTaskError(this, mChnlDbModel, errCode, errorMsg);
                            }
                            sendStartLiveStreamCmd();
                            mNumOfRetry++;
                        }
                        else
                        {
                            // No retries are left or the camera is disconnected: the error is only
                            // reported, and the stream is not restarted here.
                            try
                            {
                                if (mStartLiveStreamTaskListener != null)
                                {
                                    string errorMsg = MxErrorCodeHelper.getSharedInstance().getErrorMsg(errCode.ToString());
                                    mStartLiveStreamTaskListener.onStartLiveTaskError(this, mChnlDbModel, errCode, errorMsg);
                                }
                            }
                            catch (Exception ex)
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                                  String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                                  System.Reflection.MethodBase.GetCurrentMethod().Name,
                                  ex.Message));
                            }
                        }
                    }
                }
                else
                {
                    if (mStartLiveStreamTaskListener != null)
                    {
                        // In the transport branch, positive codes are treated as errors and zero
                        // or negative ones as a request to retry.
                        if (errorCode > 0)
                        {
                            mStartLiveStreamTaskListener.onStartLiveTaskError(this, mChnlDbModel, errorCode,
                                MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString()));
                        }
                        else
                        {
                            mStartLiveStreamTaskListener.onStartLiveTaskRetry(this, mChnlDbModel);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message));
            }
        }

        /// <summary>
        /// Summary:
        /// This is an overRiden call back Method of Base class
        /// </summary>
        /// <param name="error">Integer - Zero for no error, -1 for error</param>
        /// <param name="recBytes">Byte[] - Received byte.</param>
        protected override void taskResult(int error, MxBaseTask baseTask, byte[] recBytes)
        {
            try
            {
                // The base handling runs first, and any response, good or bad, then cancels the
                // pending resend.
                base.taskResult(error, baseTask, recBytes);
                startLiveStreamRetryTimer(false);
                if (error == MxError.ERR_NONE)
                {
                    if (recBytes != null && recBytes.Length > 0)
                    {
                        this.startLiveEOMResponse(recBytes, error);
                    }
                    else
                    {
                        // An empty reply is reported as an error that carries ERR_NONE as its
                        // code, with a fixed message.
                        if (mStartLiveStreamTaskListener != null)
                        {
                            mStartLiveStreamTaskListener.onStartLiveTaskError(this, mChnlDbModel, error, "Receive byte is Zero");
                        }
                    }
                }
                else
                {
                    if (mStartLiveStreamTaskListener != null)
                    {
                        // Positive codes and socket-connect failures are reported as errors
                        // without a message; other negative codes ask the listener to retry.
                        if (error > 0 || error == MxError.ERR_SOCK_CONNECT)
                        {
                            mStartLiveStreamTaskListener.onStartLiveTaskError(this, mChnlDbModel, error, null);
                        }
                        else
                        {
                            mStartLiveStreamTaskListener.onStartLiveTaskRetry(this, mChnlDbModel);
                        }
                    }
                    disposeSelfSocket();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message));
            }
        }

        /// <summary>
        /// Summary:
        /// This is an overRiden call back Method of Base class
        /// </summary>
        /// <param name="error">Integer - Zero for no error, -1 for error</param>
        /// <param name="recBytes">Byte[] - Received byte.</param>
        /// <param name="receiveSubType">Byte - For payload/TL</param>
        protected override void taskResultForLEN(int error, MxBaseTask baseTask, byte[] recBytes, byte receiveSubType)
        {
            try
            {
                // Base processing runs before the frame is decoded.
                base.taskResultForLEN(error, baseTask, recBytes, receiveSubType);
                /* Check if error is 0 */
                if (error == MxError.ERR_NONE && recBytes != null && recBytes.Length > 0)
                {
                    // The sub type passed to receiveData comes back here and selects header,
                    // payload or single-buffer handling.
                    MxChannelManager.LEN_SUB_TYPE receiveLoadType =
                        (MxChannelManager.LEN_SUB_TYPE)receiveSubType;

                    /* Check if the data frame length is found */
                    switch (receiveLoadType)
                    {
                        case MxChannelManager.LEN_SUB_TYPE.LEN_SUB_TYPE_HEADER:
                            {
                                // Each header starts a new frame, replacing the reference to the
                                // previous one.
                                this.mdownloadMediaFrame = new MxMediaFrame();
                                bool isHeaderDecoded = this.mdownloadMediaFrame.frameHeader.DecodeFrameHeader(recBytes);
                                // A video-loss header has no payload to read: the header-only
                                // frame is delivered and the next header is requested right away.
                                if (this.mdownloadMediaFrame.frameHeader.vidLoss == 1)
                                {
                                    if (this.mStartLiveStreamTaskListener != null)
                                    {
                                        mStartLiveStreamTaskListener.onStartLiveTaskMediaDownload(this, mChnlDbModel, MxError.ERR_NONE, this.mdownloadMediaFrame);
                                    }
                                    startDownloadMedia();
                                    return;
                                }
                                else if (isHeaderDecoded)
                                {
                                    // Payload length is the frame length minus the header; for
                                    // example, mediaFrmLen = FSH_LEN + 1200 requests 1200 bytes.
                                    // If the value is negative, or the header does not decode, no
                                    // further read is requested.
                                    int dataToReceive = (int)this.mdownloadMediaFrame.frameHeader.mediaFrmLen - MxConstants.FSH_LEN;
                                    if (dataToReceive >= 0)
                                    {
                                        this.receiveData(dataToReceive, (0x01));
                                    }
                                }
                            }
                            break;

                        case MxChannelManager.LEN_SUB_TYPE.LEN_SUB_TYPE_PAYLOAD:
                            {
                                // The payload is attached to the frame from the last header; the
                                // next header is requested even when no frame exists.
                                if (this.mdownloadMediaFrame != null)
                                {
                                    this.mdownloadMediaFrame.payload = recBytes;
                                    if (this.mStartLiveStreamTaskListener != null)
                                    {
                                        this.mStartLiveStreamTaskListener.onStartLiveTaskMediaDownload(this, mChnlDbModel, MxError.ERR_NONE, this.mdownloadMediaFrame);
                                    }
                                }
                                startDownloadMedia();
                            }
                            break;

                        case MxChannelManager.LEN_SUB_TYPE.LEN_SUB_TYPE_MAX:
                            {
                                // Set on the first single-buffer frame and not read in this class.
                                if (started == false)
                                {
                                    this.started = true;
                                }
                                // A buffer no longer than FSH_LEN holds only a header and is
                                // ignored.
                                if (recBytes != null && recBytes.Length > MxConstants.FSH_LEN)
                                {
                                    MxMediaFrame mediaFrame = new MxMediaFrame();
                                    byte[] frmHrd = new byte[MxConstants.FSH_LEN];
                                    Array.Copy(recBytes, frmHrd, MxConstants.FSH_LEN);
                                    if (mediaFrame.frameHeader.DecodeFrameHeader(frmHrd))
                                    {
                                        // Video-loss frames are delivered with a header and no
                                        // payload.
                                        if (mediaFrame.frameHeader.vidLoss != 1)
                                        {
                                            int mediaLength = (int)mediaFrame.frameHeader.mediaFrmLen - MxConstants.FSH_LEN;
                                            // The payload must fit in what follows the header.
                                            // Example: a buffer of FSH_LEN + 500 bytes with
                                            // mediaFrmLen = FSH_LEN + 800 gives 800 > 500, so the
                                            // frame is dropped by leaving the switch.
                                            if (mediaLength < 0 || mediaLength > recBytes.Length - MxConstants.FSH_LEN)
                                            {
                                                break;
                                            }
                                            mediaFrame.payload = new byte[mediaLength];
                                            Array.Copy(recBytes, MxConstants.FSH_LEN, mediaFrame.payload, 0, mediaLength);
                                        }
                                        if (this.mStartLiveStreamTaskListener != null)
                                        {
                                            mStartLiveStreamTaskListener.onStartLiveTaskMediaDownload(this, mChnlDbModel, MxError.ERR_NONE, mediaFrame);
                                        }
                                    }

                                }
                            }
                            break;
                    }
                }
                else
                {
                    // A transport error asks the listener to retry; ERR_NONE with an empty buffer
                    // is ignored and no new read is requested.
                    if (this.mStartLiveStreamTaskListener != null &&
                        error != MxError.ERR_NONE)
                    {
                        this.mStartLiveStreamTaskListener.onStartLiveTaskRetry(this, mChnlDbModel);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message));
            }
        }

        private void onResponseReceived(MxP2PDataPayloadModel dataModel)
        {

        }

        private void onDataReceived(byte[] recBytes)
        {

        }

        private string getKeyForDic(int iFrameIndex, int pFrameIndex, int totalChunk)
        {
            // Joins the three indexes with underscores; for example (3, 7, 12) gives "3_7_12".
            return $"{iFrameIndex}_{pFrameIndex}_{totalChunk}";
        }

        private short getTotalChunks(int totalLength, int singleIterationLength)
        {
            // Ceiling division. Example: totalLength 2500 and singleIterationLength 1000 give 2
            // full chunks plus 1 for the remaining 500, so 3.
            byte toalChunks = (byte)(totalLength / singleIterationLength);
            toalChunks += (byte)(totalLength % singleIterationLength > 0 ? 1 : 0);
            return toalChunks;
        }

        /// <summary>
        /// Summary:
        /// This is an override method of the IMxSropStreamTask Listener interface,
        /// which defines what happens when the Stop Live Stream is done.
        /// </summary>
        /// <param name="task">MxStopLiveStreamTask</param>
        /// <param name="chnlDbModel">MxChannelDBModel</param>
        /// <param name="errorCode">Integer</param>
        /// <param name="errorMsg">String</param>
        public void stopLiveStreamResult(MxStopLiveStreamTask task, MxChannelDBModel chnlDbModel,
            int errorCode, string errorMsg)
        {
            try
            {
                // A requested stop is only reported and the flag is cleared, so the next result
                // from a stop that was not forced takes the restart path below.
                if (mIsForcedStopStream)
                {
                    if (mStartLiveStreamTaskListener != null)
                    {
                        mStartLiveStreamTaskListener.onStopLiveStreamResult(this, chnlDbModel, errorCode, errorMsg);
                    }
                    mIsForcedStopStream = false;
                    return;
                }
                // A successful stop that was not forced starts the stream again, unless the device
                // uses a P2P connection.
                if (errorCode == MxError.ERR_NONE)
                {
                    if (mDeviceDBModel == null || mDeviceDBModel.mConnectionMode != MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                    {
                        this.sendStartLiveStreamCmd();
                    }
                }
                else
                {
                    if (mStartLiveStreamTaskListener != null)
                    {
                        // Positive codes, socket-connect failures and receive failures are
                        // reported as errors; any other negative code leads to a retry.
                        if (errorCode > 0 || errorCode == MxError.ERR_SOCK_CONNECT || errorCode == MxError.ERR_RECV_TO_SOCK)
                        {
                            mStartLiveStreamTaskListener.onStartLiveTaskError(this, mChnlDbModel, errorCode, errorMsg);
                        }
                        else
                        {
                            // The retry notice is posted to the thread pool, so the stop task's
                            // callback returns without waiting for the listener.
                            Task.Run(() =>
                            {
                                mStartLiveStreamTaskListener.onStartLiveTaskRetry(this, mChnlDbModel);
                            });
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.Message));
            }
        }
    }
}
