/*
 * Keeps a session with one device alive by logging in and then sending a poll command every ten
 * seconds, reporting outcomes to a listener held through a weak reference. startDevicePollingTask
 * copies the device model into mTempDBModel and starts an MxLoginTask with this object as its
 * listener. onLoginSuccess stores the session and sends the first poll. Each poll outcome arrives
 * in taskResult, which restarts the timer and either reports success or, under the failure rules,
 * stops polling and may retry login. mIsPollingOn is set when a poll is sent and cleared by its
 * outcome, so a tick that finds a poll still outstanding counts a missed attempt instead of
 * sending another.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Text;

namespace MeldaLor
{
    public class MxDevicePollTask : MxBaseTask, IMxLoginTaskListener
    {
        /// <summary>
        /// Holding the listener weakly means this task does not keep it alive; once it is collected
        /// the property returns null, which is why every call site checks for null.
        /// </summary>
        WeakReference mWeakRefListr = null;

        IMxDevicePollTaskListner mDevicePollTaskListener
        {
            get
            {
                if (mWeakRefListr != null)
                    return mWeakRefListr.Target as IMxDevicePollTaskListner;
                return null;
            }

            set => mWeakRefListr = new WeakReference(value);
        }

        MxLoginTask mLoginTask = null;
        private Timer mPollingTimer = null;

        /// <summary>
        /// Number of missed poll responses allowed before polling is declared failed; Dispose sets
        /// it to 0 and onLoginSuccess sets it back to 3 when given a model.
        /// </summary>
        byte mMaxPollingAttempt = 3;
        /// <summary>
        /// Counts unanswered polls; startPollingTimer and stopPollingTimer reset it to 0.
        /// </summary>
        byte mCurrAttemptCountr = 0;

        DateTime mLastSuccessfulPollTime;
        DateTime mLastFailPollTime;
        private Timer mPollingResponseTimer = null;

        /// <summary>
        /// True from sending a poll until taskResult receives its outcome or a timer tick counts it
        /// as missed.
        /// </summary>
        private bool mIsPollingOn = false;
        /// <summary>
        /// This task's own copy of the device model, built by prepareDeviceModel; it carries the
        /// session used to build poll commands and is what listeners receive.
        /// </summary>
        MxDeviceDBModel mTempDBModel = null;

        /// <summary>
        /// Only the listener and model are stored here; no network activity starts until
        /// startDevicePollingTask. Exceptions in the body are logged, not rethrown.
        /// </summary>
        public MxDevicePollTask(MxDeviceDBModel deviceDbModel,IMxDevicePollTaskListner listner)
            :base(deviceDbModel.mLocalIP,deviceDbModel.mLocalPort)
        {
            try
            {
                mDevicePollTaskListener = listner;
                mDeviceDBModel = deviceDbModel;
                mLastFailPollTime = DateTime.Now;
                mLastSuccessfulPollTime = new DateTime();

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Logs and runs Dispose, so the timer and login task are released even when Dispose was
        /// never called.
        /// </summary>
        ~MxDevicePollTask()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", this.GetType().Name, MxUtils.getCallerName("Finalize"));
            Dispose();
        }

        /// <summary>
        /// Tears down the login task, then the polling timer with its counter, then the listener
        /// reference, before the base class runs its own Dispose. With the maximum at 0 there is
        /// nothing left to count until a later login success restores it.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                if (mLoginTask != null)
                    mLoginTask.Dispose();
                mLoginTask = null;

                stopPollingTimer();
                mMaxPollingAttempt = 0;
                mCurrAttemptCountr = 0;

                mWeakRefListr = null;
                mDevicePollTaskListener = null;

                base.Dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }


        /// <summary>
        /// Restarting replaces any login task already running, so only one login is in flight per
        /// poll task.
        /// </summary>
        public void startDevicePollingTask(MxDeviceDBModel deviceDbModel)
        {
            try
            {
                if (mLoginTask != null)
                {
                    mLoginTask.Dispose();
                    mLoginTask = null;
                }

                // Works on a new model instance, so storing the session later does not modify the
                // caller's object.
                prepareDeviceModel(deviceDbModel, ref mTempDBModel);

                if (mLoginTask == null)
                {
                    mLoginTask = new MxLoginTask(mTempDBModel, this, isFromDeviceConfigPage: false);
                }
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Login request sent from Device Poll Task");
                mLoginTask.startLoginTask();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// copyTo is a ref parameter assigned first, so the caller's field already holds the new
        /// model even if a later step throws. Key and UUID are copied only when non-empty;
        /// otherwise the new model's defaults stay.
        /// </summary>
        void prepareDeviceModel(MxDeviceDBModel copyFrom, ref MxDeviceDBModel copyTo)
        {
            try
            {
                copyTo = new MxDeviceDBModel();

                copyTo.mDeviceIdentifier = copyFrom.mDeviceIdentifier;
                copyTo.mLocalIP = copyFrom.mLocalIP;
                copyTo.mLocalPort = copyFrom.mLocalPort;

                copyTo.mP2PPublicIP = copyFrom.mP2PPublicIP;
                copyTo.mP2PPublicPort = copyFrom.mP2PPublicPort;

                copyTo.mDeviceName = copyFrom.mDeviceName;
                copyTo.mConnectionMode = copyFrom.mConnectionMode;


                copyTo.mUsrNm = copyFrom.mUsrNm;
                copyTo.mPswd = copyFrom.mPswd;

                copyTo.mCloudServerIP = copyFrom.mCloudServerIP;
                copyTo.mCloudServerPort = copyFrom.mCloudServerPort;

                copyTo.mClientLocalIP = copyFrom.mClientLocalIP;
                copyTo.mClientLocalPort = copyFrom.mClientLocalPort;

                copyTo.mClientPublicIP = copyFrom.mClientPublicIP;
                copyTo.mClientPublicPort = copyFrom.mClientPublicPort;
                copyTo.mDeviceToken = copyFrom.mDeviceToken;
                copyTo.mP2PConnectionMode = copyFrom.mP2PConnectionMode;
                copyTo.mP2PDeviceStatus = copyFrom.mP2PDeviceStatus;

                copyTo.mPreferredNetworkMode = copyFrom.mPreferredNetworkMode;
                copyTo.mPrivateIP = copyFrom.mPrivateIP;
                copyTo.mPrivatePort = copyFrom.mPrivatePort;
                copyTo.mLastConnectedNetwork = copyFrom.mLastConnectedNetwork;
                copyTo.mResolvedIpAddr = copyFrom.mResolvedIpAddr;
                copyTo.mResolvedPort = copyFrom.mResolvedPort;
                copyTo.mDeviceMAC = copyFrom.mDeviceMAC;
                copyTo.mIsPushNotificationEnable = copyFrom.mIsPushNotificationEnable;
                copyTo.mSession = copyFrom.mSession;
                copyTo.mDeviceType = copyFrom.mDeviceType;

                if( !string.IsNullOrEmpty(copyFrom.mStrKey)){
                    copyTo.mStrKey = copyFrom.mStrKey;
                }

                if( !string.IsNullOrEmpty(copyFrom.mDeviceUUID))
                {
                    copyTo.mDeviceUUID = copyFrom.mDeviceUUID;

                    // The channel list comes from the application's current device list, matched
                    // by UUID, not from copyFrom.
                    var tempDevice = MxApplication.mSharedInstance.getDeviceList().Find( obj => obj.mDeviceUUID.Equals(copyFrom.mDeviceUUID));
                    if (tempDevice != null)
                    {
                        copyTo.mChannelList = tempDevice.mChannelList;
                    }

                    if( copyTo.mChannelList.Count > 0)
                    {
                        Console.WriteLine("Channel List Found");
                    }
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Runs on every timer tick and once after login. If the previous poll is still unanswered,
        /// the tick counts as a missed response instead of sending a second poll.
        /// </summary>
        private void sendDevicePollingCommand()
        {
            try
            {
                if (!mIsPollingOn)
                {
                    string cmd = MxCommandBuilder.getDeviceCommand(MxCommandBuilder.MxDeviceCommand.POLL, mTempDBModel, null);
                    startTaskWithCommand(cmd, (byte)TaskType.BOTH_SEND_RECV, false, null, 15000);
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Device Polling---- {0} - {1} Time : {2} ", this.GetType().Name, MxUtils.getCallerName("sendDevicePollingCommand"), DateTime.Now);
                    mIsPollingOn = true;
                }
                else
                {
                    pollingResponseTimeElapsed();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);

            }
        }

        /// <summary>
        /// Called after every poll outcome. It resets the missed-attempt count and creates the
        /// timer only if none exists and a session is known; the first tick comes 10000 ms later,
        /// then one every 10000 ms.
        /// </summary>
        private void startPollingTimer()
        {
            try
            {
                mCurrAttemptCountr = 0;
                if ((mPollingTimer == null) && !string.IsNullOrEmpty(mTempDBModel.mSession))
                {
                    mPollingTimer = new Timer((object state) =>
                    {
                        sendDevicePollingCommand();

                    }, null, 10000, 10000);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);

            }
        }

        /// <summary>
        /// Trace with a maximum of 3 and no replies: tick 1 sends, tick 2 finds the poll pending
        /// (count 1) and clears the flag, tick 3 sends again, tick 4 counts 2, tick 5 sends, tick 6
        /// counts 3. Polling then stops and the listener gets -2.
        /// </summary>
        private void pollingResponseTimeElapsed()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Polling Response Timer Elapsed---- {0} - {1} Time : {2} ", this.GetType().Name, MxUtils.getCallerName("pollingResponseTimeElapsed"), DateTime.Now);
                mIsPollingOn = false;
                if (isReachedPollingAttempt())
                {
                    stopPollingTimer();
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Stop Polling fail at : --> " + DateTime.Now.ToString());
                    if (mDevicePollTaskListener != null)
                    {
                        mDevicePollTaskListener.onDevicePollFail(this, -2, mTempDBModel);
                    }

                    // Outside P2P mode the login task decides whether to log in again after
                    // ERR_POLL_FAILED.
                    if(mTempDBModel.mConnectionMode != MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                    {
                        if( mLoginTask != null)
                        {
                            mLoginTask.checkAndRetryLoginOnDeviceIfNeeded(MxError.ERR_POLL_FAILED);
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Counts only while the timer exists, so a stopped or disposed task never reaches the
        /// limit here; with a maximum of 3, the third counted call returns true.
        /// </summary>
        private bool isReachedPollingAttempt()
        {
            bool isReached = false;
            try
            {
                if (mPollingTimer != null)
                {
                    mCurrAttemptCountr += 1;
                    isReached |= mCurrAttemptCountr >= mMaxPollingAttempt;
                }

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "CurrentAttempt Count : {0} / MaxPollingAttempt Count : {1} at Time : {2}", mCurrAttemptCountr, mMaxPollingAttempt, DateTime.Now);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            return isReached;
        }

        /// <summary>
        /// Disposing and nulling the timer lets startPollingTimer create a fresh one later.
        /// </summary>
        private void stopPollingTimer()
        {
            try
            {
                if (mPollingTimer != null)
                {
                    mCurrAttemptCountr = 0;
                    mPollingTimer.Dispose();
                    mPollingTimer = null;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);

            }
        }

        private void stopPollingResponseTimer()
        {
            try
            {
                if (mPollingResponseTimer != null)
                {
                    mPollingResponseTimer.Dispose();
                    mPollingResponseTimer = null;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);

            }
        }


        /*
            override base cleass task result
         */
        protected override void taskResult(int error,MxBaseTask baseTask, byte[] recBytes)
        {
            try
            {
                // Cleared before anything else so the next tick sends a new poll whatever the
                // outcome.
                mIsPollingOn = false;
                base.taskResult(error, baseTask, recBytes);
                if (error == MxError.ERR_NONE)
                {
                    mLastSuccessfulPollTime = DateTime.Now;
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Polling Success at : --> " + DateTime.Now.ToString());

                    // The reply is decoded as UTF-8, and its header code decides below whether the
                    // listener is told that events are waiting.
                    int header = MxResponseParser.parseHeaderErrorMsg(Encoding.UTF8.GetString(recBytes, 0, recBytes.Length));
                    // Creates the timer if needed and resets the missed-attempt count after a
                    // success.
                    startPollingTimer();

                    if( mDevicePollTaskListener != null)
                    {
                        mDevicePollTaskListener.onPollAttemptSuccess(this, mTempDBModel);
                    }

                    if (header == MxError.LONG_POLL_EVENTS && mDevicePollTaskListener != null)
                    {
                        mDevicePollTaskListener.onDeviceHasEventReceived();
                    }
                }
                else
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Polling failed at : --> " + DateTime.Now.ToString());
                    mLastFailPollTime = DateTime.Now;
                    startPollingTimer();

                    // A socket connect or receive error ends polling at once; other errors end it
                    // only when the attempt limit is reached.
                    if (isReachedPollingAttempt() || error == (MxError.ERR_SOCK_CONNECT ) || error == MxError.ERR_RECV_TO_SOCK)
                    {
                        stopPollingTimer();
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Stop Polling fail at : --> " + DateTime.Now.ToString());
                        if (mDevicePollTaskListener != null)
                        {
                            mDevicePollTaskListener.onDevicePollFail(this, error, mTempDBModel);
                        }

                        if (mTempDBModel.mConnectionMode != MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                        {
                            if( mLoginTask != null)
                            {
                                mLoginTask.checkAndRetryLoginOnDeviceIfNeeded(MxError.ERR_POLL_FAILED);
                            }
                        }
                    }
                }

                
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }


        #region MX LOGIN TASK LISTENER METHOD
        /// <summary>
        /// Restores the attempt limit and reports the login result. It then copies the new session
        /// into mTempDBModel before polling, because startPollingTimer needs a non-empty session
        /// and poll commands are built from that model.
        /// </summary>
        public void onLoginSuccess(MxLoginTask task, MxDeviceDBModel deviceDbModel)
        {
            try
            {
                if (deviceDbModel != null)
                {
                    mMaxPollingAttempt = 3;
                }


                if (mDevicePollTaskListener != null)
                {
                    mDevicePollTaskListener.onPollLoginResult(true,this, MxError.ERR_NONE, deviceDbModel);
                }

                // Cleared so sendDevicePollingCommand sends right away instead of counting a
                // missed response.
                mIsPollingOn = false;
                mTempDBModel.mSession = deviceDbModel.mSession;
                sendDevicePollingCommand();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// No polling starts after a failed login; the listener gets the error code and this task's
        /// model copy.
        /// </summary>
        public void onLoginFail(MxLoginTask task, int errorCode, string errorMsg)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Unable to start polling : {0} - {1}", this.GetType().Name, MxUtils.getCallerName("onLoginFail"));
                if (mDevicePollTaskListener != null)
                {
                    mDevicePollTaskListener.onPollLoginResult(false,this, errorCode, mTempDBModel);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        #endregion
    }
}
