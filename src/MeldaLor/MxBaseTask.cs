/*
 * Runs one command against a device and reports one outcome through the overridable taskResult.
 * The command goes over a direct socket or through the device's P2P manager, chosen by the device
 * model's connection mode. startTaskWithCommand stores the command and marks a result pending
 * under mLockObj, then hands off to a worker. On the direct path the transport callbacks connect,
 * send, count down the sent bytes and read to end of message. On the P2P path a control message is
 * sent and the listener callbacks are awaited. takePendingResult clears the pending flag only
 * once, so the first of success, error or timeout wins and later outcomes are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MeldaLor
{
    public class MxBaseTask : MxP2PCommunicationManager.IMxListener
    {
        public enum TASK_TIME_OUT : int
        {
            MX_TASK_TIME_OUT_15_SEC = 15000
        }

        /// <summary>
        /// Milliseconds allowed for connecting. mReadTimeOut is separate and only starts once the
        /// connection is up, in onTransportConnect.
        /// </summary>
        private const int CONNECT_TIME_OUT = 15000;

        /// <summary>
        /// When set, this model decides between P2P and direct mode and supplies the resolved or
        /// local address. When it is null, the direct path uses mIpAddr and mPort as given.
        /// </summary>
        public MxDeviceDBModel mDeviceDBModel;

        private string mIpAddr;
        private int mPort;
        private MxTransportLayerCommunicator mCommunicator;
        /// <summary>
        /// Guards the pending flags, mAttempt, the command bytes and the read timer, which worker
        /// threads, transport callbacks and the timer all touch.
        /// </summary>
        private readonly object mLockObj = new object();

        private MxUDPConnMsgType mP2PMsgType = MxUDPConnMsgType.P2P_Control;
        private int mReTransmissionTimeInSec = 5;
        /// <summary>
        /// -1 means unset. sendP2PCommand then falls back to the read timeout in seconds, unless
        /// mKeepListening is set.
        /// </summary>
        private int mKLVTimeInSec = -1;
        private bool mKeepListening;
        /// <summary>
        /// Identifies this task to the P2P manager for sending, for routing responses and for
        /// removal from its listener list in Dispose.
        /// </summary>
        private int mUniqueId;

        private int mTaskType;
        private bool mShouldRetainSocket;
        private byte[] mCommandBytes;
        private int mReadTimeOut = (int)TASK_TIME_OUT.MX_TASK_TIME_OUT_15_SEC;
        /// <summary>
        /// True from startTaskWithCommand until takePendingResult claims the outcome. The transport
        /// callbacks also use it to tell command traffic apart from sendData and receiveData
        /// traffic.
        /// </summary>
        private bool mIsResultPending;
        private bool mIsLenReadPending;
        private byte mLenSubType;
        /// <summary>
        /// Counts the bytes still awaiting send confirmation. onTransportSend moves on only when
        /// this reaches zero or below.
        /// </summary>
        private int mPendingSendCount;
        /// <summary>
        /// Increments on each start. Workers capture the value so that a late failure from an older
        /// run cannot end a newer one.
        /// </summary>
        private int mAttempt;
        private Timer mReadTimer;

        public MxBaseTask(string ip, int port)
        {
            mIpAddr = ip;
            mPort = port;
            // This default id comes from the object's hash code, and setP2PVariables can replace
            // it.
            mUniqueId = Math.Abs(GetHashCode());
        }

        /// <summary>
        /// Clears both pending flags and stops the timer first, so a late callback or timer finds
        /// nothing to complete. The communicator is closed only if this task still owns it, so one
        /// handed to another task through setCommunicator stays open.
        /// </summary>
        public virtual void Dispose()
        {
            try
            {
                lock (mLockObj)
                {
                    mIsResultPending = false;
                    mIsLenReadPending = false;
                    stopReadTimer();
                }
                MxTransportLayerCommunicator communicator = mCommunicator;
                if (communicator != null && communicator.mOwner == this)
                {
                    communicator.close();
                    communicator.mOwner = null;
                    communicator.mP2PManager?.removeFromListenerList(mUniqueId);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void setConnectionParam(string ip, int port)
        {
            mIpAddr = ip;
            mPort = port;
        }

        public void setP2PVariables(MxUDPConnMsgType msgType, int reTransmissionTimeInSec, int klvTimeInSec, bool keepListening, int uniqueId)
        {
            mP2PMsgType = msgType;
            mReTransmissionTimeInSec = reTransmissionTimeInSec;
            mKLVTimeInSec = klvTimeInSec;
            mKeepListening = keepListening;
            mUniqueId = uniqueId;
        }

        public int getUniqueId()
        {
            return mUniqueId;
        }

        /// <summary>
        /// Creates the communicator lazily on first use, with this task as its owner.
        /// </summary>
        public MxTransportLayerCommunicator getCommunicator()
        {
            if (mCommunicator == null)
            {
                mCommunicator = new MxTransportLayerCommunicator();
                mCommunicator.mOwner = this;
            }
            return mCommunicator;
        }

        /// <summary>
        /// Lets tasks share one connection. The task that called this last becomes the owner, and
        /// only the owner closes the connection in Dispose.
        /// </summary>
        public void setCommunicator(MxTransportLayerCommunicator communicator)
        {
            mCommunicator = communicator;
            if (communicator != null)
            {
                communicator.mOwner = this;
            }
        }

        public void updateDeviceDBModel(MxDeviceDBModel deviceDBModel)
        {
            mDeviceDBModel = deviceDBModel;
        }

        protected void startTaskWithCommand(string command, int taskType = 0, bool shouldRetainSocket = false, List<int> customIDs = null, int TCP_READ_TIMEOUT = (int)TASK_TIME_OUT.MX_TASK_TIME_OUT_15_SEC)
        {
            try
            {
                lock (mLockObj)
                {
                    mTaskType = taskType;
                    mShouldRetainSocket = shouldRetainSocket;
                    // A timeout of zero or less falls back to 15000 ms; for example, 0 becomes
                    // 15000.
                    mReadTimeOut = TCP_READ_TIMEOUT > 0 ? TCP_READ_TIMEOUT : (int)TASK_TIME_OUT.MX_TASK_TIME_OUT_15_SEC;
                    // A null or empty command yields zero bytes, which completes with
                    // ERR_BUILD_CMD_STR below.
                    mCommandBytes = Encoding.UTF8.GetBytes(command ?? string.Empty);
                    mIsResultPending = true;
                    mIsLenReadPending = false;
                    // Stops a timer left from an earlier attempt so that it cannot time out this
                    // new one.
                    stopReadTimer();
                    mAttempt++;
                }

                if (mCommandBytes.Length == 0)
                {
                    // Even this immediate error is reported on a worker thread, never inside this
                    // call, like every other outcome.
                    Task.Run(() => completeWithError(MxError.ERR_BUILD_CMD_STR));
                }
                else if (isP2PDevice())
                {
                    Task.Run(() => sendP2PCommand(customIDs));
                }
                else
                {
                    // Captures this run's attempt number so that a connect failure reported after
                    // a newer start is ignored.
                    int attempt = mAttempt;
                    Task.Run(() => sendDirectCommand(attempt));
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Asks the direct socket for length bytes tagged with receiveSubType, reporting through
        /// taskResultForLEN. It does nothing in P2P mode, where data arrives through
        /// onResponseReceived. A length of zero or less completes at once with an empty array.
        /// </summary>
        protected void receiveData(int length, int receiveSubType)
        {
            try
            {
                if (isP2PDevice())
                {
                    return;
                }

                byte subType = (byte)receiveSubType;
                lock (mLockObj)
                {
                    mIsLenReadPending = true;
                    mLenSubType = subType;
                }

                if (length <= 0)
                {
                    Task.Run(() => completeLenRead(MxError.ERR_NONE, new byte[0], subType));
                    return;
                }

                Task.Run(() =>
                {
                    // A false return means the read could not be started. completeLenRead makes
                    // sure only one report goes out for this read.
                    if (!getCommunicator().receive(SOCKET_RECEIVE_TYPE_e.SOCKET_RECEIVE_LEN, length, subType))
                    {
                        completeLenRead(MxError.ERR_RECV_SOCK_LEN, null, subType);
                    }
                });
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Sends follow-up data after the command. Null or empty data is ignored, with no callback
        /// at all.
        /// </summary>
        protected void sendData(byte[] data, int msgSubType)
        {
            try
            {
                if (data == null || data.Length == 0)
                {
                    return;
                }

                MxTransportLayerCommunicator communicator = getCommunicator();
                // The P2P route is taken when a P2P manager is already attached to the
                // communicator, even if the model is not in P2P mode.
                if (communicator.mP2PManager != null || isP2PDevice())
                {
                    MxP2PCommunicationManager manager = getP2PManager();
                    // In P2P mode, a successful data message calls isMoreDataToSend at once; a
                    // failure goes straight to taskResult.
                    sbyte error = manager == null ? MxError.ERR_SEND_TO_SOCK
                        : manager.sendP2PDataMsg(data, (byte)msgSubType, this, mUniqueId, mReTransmissionTimeInSec, mKLVTimeInSec, 0, 0, mKeepListening);
                    if (error == MxError.ERR_NONE)
                    {
                        isMoreDataToSend();
                    }
                    else
                    {
                        taskResult(error, this, null);
                    }
                    return;
                }

                // Exchange replaces any leftover count rather than adding to it. onTransportSend
                // then calls isMoreDataToSend once all of these bytes are confirmed.
                Interlocked.Exchange(ref mPendingSendCount, data.Length);
                if (!communicator.send(data))
                {
                    Interlocked.Exchange(ref mPendingSendCount, 0);
                    taskResult(MxError.ERR_SEND_TO_SOCK, this, null);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// A hook that subclasses override to push the next chunk. The base returns false, and the
        /// callers here ignore the return value.
        /// </summary>
        public virtual bool isMoreDataToSend()
        {
            return false;
        }

        /// <summary>
        /// Receives the single outcome of a command. Every error path here passes null bytes, and
        /// success passes the reply.
        /// </summary>
        protected virtual void taskResult(int error, MxBaseTask baseTask, byte[] recBytes)
        {
            if (error != MxError.ERR_NONE)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - taskResult error : {1}", GetType().Name, error);
            }
        }

        /// <summary>
        /// Receives the outcome of a receiveData read or of a P2P data message. P2P data uses
        /// LEN_SUB_TYPE_MAX as its subtype.
        /// </summary>
        protected virtual void taskResultForLEN(int error, MxBaseTask baseTask, byte[] recBytes, byte receiveSubType)
        {
            if (error != MxError.ERR_NONE)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - taskResultForLEN error : {1}", GetType().Name, error);
            }
        }

        #region Direct connection

        private bool isP2PDevice()
        {
            return mDeviceDBModel != null && mDeviceDBModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P;
        }

        /// <summary>
        /// Prefers the model's resolved address, and its port if that port is positive. A resolved
        /// address with port 0 keeps mPort. The model's local IP and port are used only when there
        /// is no resolved address and mIpAddr is empty.
        /// </summary>
        private void getTarget(out string ip, out int port)
        {
            ip = mIpAddr;
            port = mPort;
            if (mDeviceDBModel != null)
            {
                if (!string.IsNullOrEmpty(mDeviceDBModel.mResolvedIpAddr))
                {
                    ip = mDeviceDBModel.mResolvedIpAddr;
                    if (mDeviceDBModel.mResolvedPort > 0)
                    {
                        port = mDeviceDBModel.mResolvedPort;
                    }
                }
                else if (string.IsNullOrEmpty(ip))
                {
                    ip = mDeviceDBModel.mLocalIP;
                    port = mDeviceDBModel.mLocalPort;
                }
            }
        }

        /// <summary>
        /// A literal IP is returned unchanged. A host name is looked up in DNS, preferring an IPv4
        /// address and otherwise taking the first one. An empty lookup result makes First throw,
        /// and the caller reports that as a connect error.
        /// </summary>
        private static string resolveHost(string host)
        {
            IPAddress address;
            if (IPAddress.TryParse(host, out address))
            {
                return host;
            }
            IPAddress[] addresses = Dns.GetHostAddresses(host);
            IPAddress ipv4 = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return (ipv4 ?? addresses.First()).ToString();
        }

        private void sendDirectCommand(int attempt)
        {
            try
            {
                string ip;
                int port;
                getTarget(out ip, out port);
                // No usable target ends any pending result with ERR_SOCK_CONNECT.
                if (string.IsNullOrEmpty(ip) || port <= 0)
                {
                    completeWithError(MxError.ERR_SOCK_CONNECT);
                    return;
                }

                ip = resolveHost(ip);
                MxTransportLayerCommunicator communicator = getCommunicator();
                // Takes ownership and detaches any P2P manager so that sendData later treats this
                // connection as direct.
                communicator.mOwner = this;
                communicator.mP2PManager = null;
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - connecting to {1}:{2}", GetType().Name, ip, port);
                // A false return is reported as ERR_SOCK_CONNECT for this attempt only.
                if (!communicator.connect(ip, port, GetType().Name, CONNECT_TIME_OUT))
                {
                    completeWithError(MxError.ERR_SOCK_CONNECT, attempt);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                completeWithError(MxError.ERR_SOCK_CONNECT, attempt);
            }
        }

        /// <summary>
        /// Sends the stored command once the connection is made. mPendingSendCount and the read
        /// timer are set under the lock before sending, so the timeout covers both the send and the
        /// reply. If the result was already claimed, for example by a timeout or by Dispose, it
        /// returns without sending.
        /// </summary>
        internal void onTransportConnect(int errorCode)
        {
            if (errorCode != MxError.ERR_NONE)
            {
                completeWithError(MxError.ERR_SOCK_CONNECT);
                return;
            }

            byte[] command;
            int attempt;
            lock (mLockObj)
            {
                if (!mIsResultPending)
                {
                    return;
                }
                attempt = mAttempt;
                command = mCommandBytes;
                mPendingSendCount = command.Length;
                startReadTimer();
            }

            if (!getCommunicator().send(command))
            {
                completeWithError(MxError.ERR_SEND_TO_SOCK, attempt);
            }
        }

        /// <summary>
        /// Subtracts the bytes just sent from the pending count. For example, a 100-byte command
        /// confirmed as 60 and then 40 leaves 40 after the first call, which returns. The second
        /// call leaves 0 and starts the end-of-message read. Without a pending command, the same
        /// countdown drives isMoreDataToSend for sendData.
        /// </summary>
        internal void onTransportSend(byte[] sendBytes, int errorCode)
        {
            bool isCommand;
            int attempt;
            lock (mLockObj)
            {
                isCommand = mIsResultPending;
                attempt = mAttempt;
            }

            if (errorCode != MxError.ERR_NONE)
            {
                // A send error during a command ends it through completeWithError. An error in
                // sendData traffic goes straight to taskResult.
                if (isCommand)
                {
                    completeWithError(MxError.ERR_SEND_TO_SOCK);
                }
                else
                {
                    taskResult(MxError.ERR_SEND_TO_SOCK, this, null);
                }
                return;
            }

            int sent = sendBytes != null ? sendBytes.Length : 0;
            if (Interlocked.Add(ref mPendingSendCount, -sent) > 0)
            {
                return;
            }

            if (isCommand)
            {
                // A length of -1 with SOCKET_RECEIVE_EOM reads until end of message rather than a
                // fixed count.
                if (!getCommunicator().receive(SOCKET_RECEIVE_TYPE_e.SOCKET_RECEIVE_EOM, -1, 0))
                {
                    completeWithError(MxError.ERR_RECV_SOCK_EOM, attempt);
                }
            }
            else
            {
                isMoreDataToSend();
            }
        }

        /// <summary>
        /// A command succeeds only with no error and non-null bytes. A connect error during the
        /// read is reported as ERR_SOCK_TIME_OUT, and success with null bytes as ERR_RECV_SOCK_EOM.
        /// Outside a command, only errors during a pending length read are forwarded, as
        /// ERR_RECV_SOCK_LEN.
        /// </summary>
        internal void onTransportReceiveEOM(byte[] recvBytes, int errorCode)
        {
            bool isCommand;
            bool isLenRead;
            byte subType;
            lock (mLockObj)
            {
                isCommand = mIsResultPending;
                isLenRead = mIsLenReadPending;
                subType = mLenSubType;
            }

            if (isCommand)
            {
                if (errorCode == MxError.ERR_NONE && recvBytes != null)
                {
                    if (takePendingResult())
                    {
                        if (!mShouldRetainSocket)
                        {
                            // The socket closes before taskResult runs, so the subclass sees it
                            // closed unless it asked to retain it.
                            getCommunicator().close();
                        }
                        taskResult(MxError.ERR_NONE, this, recvBytes);
                    }
                }
                else
                {
                    completeWithError(errorCode == MxError.ERR_SOCK_CONNECT ? MxError.ERR_SOCK_TIME_OUT : (errorCode != MxError.ERR_NONE ? errorCode : MxError.ERR_RECV_SOCK_EOM));
                }
            }
            else if (isLenRead && errorCode != MxError.ERR_NONE)
            {
                completeLenRead(MxError.ERR_RECV_SOCK_LEN, null, subType);
            }
        }

        internal void onTransportReceiveLEN(byte[] recvBytes, int errorCode, byte receiveSubType)
        {
            // Maps a connect error to a timeout here too, to match onTransportReceiveEOM.
            if (errorCode == MxError.ERR_SOCK_CONNECT)
            {
                errorCode = MxError.ERR_SOCK_TIME_OUT;
            }
            completeLenRead(errorCode, recvBytes, receiveSubType);
        }

        /// <summary>
        /// Reports a length read at most once. A second completion, for example a failure arriving
        /// after success, finds the flag already cleared and is dropped.
        /// </summary>
        private void completeLenRead(int errorCode, byte[] recvBytes, byte receiveSubType)
        {
            lock (mLockObj)
            {
                if (!mIsLenReadPending)
                {
                    return;
                }
                mIsLenReadPending = false;
            }
            taskResultForLEN(errorCode, this, recvBytes, receiveSubType);
        }

        /// <summary>
        /// Claims the single outcome under the lock and stops the timer. An attempt of 0 or more
        /// must still be current. For example, attempt 1's connect failure arriving after a restart
        /// set mAttempt to 2 returns false and is dropped.
        /// </summary>
        private bool takePendingResult(int attempt = -1)
        {
            lock (mLockObj)
            {
                if (!mIsResultPending || (attempt >= 0 && attempt != mAttempt))
                {
                    return false;
                }
                mIsResultPending = false;
                stopReadTimer();
                return true;
            }
        }

        private void completeWithError(int error, int attempt = -1)
        {
            if (takePendingResult(attempt))
            {
                // The direct socket is closed on any error, even when the command asked to retain
                // it.
                if (!isP2PDevice())
                {
                    getCommunicator().close();
                }
                taskResult(error, this, null);
            }
        }

        private void startReadTimer()
        {
            stopReadTimer();
            // A one-shot timer that runs once after mReadTimeOut. It passes no attempt, so it ends
            // whichever command is pending when it fires.
            mReadTimer = new Timer(state => completeWithError(MxError.ERR_SOCK_TIME_OUT), null, mReadTimeOut, Timeout.Infinite);
        }

        private void stopReadTimer()
        {
            if (mReadTimer != null)
            {
                mReadTimer.Dispose();
                mReadTimer = null;
            }
        }

        #endregion

        #region P2P connection

        /// <summary>
        /// Finds the device's P2P manager in the shared device pool by UUID and caches it on the
        /// communicator. It returns null when there is no model or the device is not in the pool.
        /// </summary>
        private MxP2PCommunicationManager getP2PManager()
        {
            MxTransportLayerCommunicator communicator = getCommunicator();
            if (communicator.mP2PManager == null && mDeviceDBModel != null)
            {
                MxDeviceManager deviceMgr = null;
                var devicePool = MxApplication.mSharedInstance?.mPoolManager?.mDevicePool;
                if (devicePool != null && devicePool.mDeviceMgrs != null && devicePool.mDeviceMgrs.TryGetValue(mDeviceDBModel.mDeviceUUID, out deviceMgr))
                {
                    communicator.mP2PManager = deviceMgr.mP2PManager;
                }
            }
            return communicator.mP2PManager;
        }

        private void sendP2PCommand(List<int> customIDs)
        {
            try
            {
                MxP2PCommunicationManager manager = getP2PManager();
                if (manager == null)
                {
                    completeWithError(MxError.ERR_NO_CONNECTION_TO_CLOUD);
                    return;
                }

                getCommunicator().mOwner = this;
                // For example, with mKLVTimeInSec at -1, no keep-listening and a 15000 ms read
                // timeout, the value is 15. A positive mKLVTimeInSec such as 30 is passed as is.
                // With keep-listening, -1 passes through unchanged.
                int klvTime = mKLVTimeInSec > 0 || mKeepListening ? mKLVTimeInSec : mReadTimeOut / 1000;
                // A command that keeps its socket (live, playback, two-way audio) is followed by Data messages with its unique id: keep listening for them.
                sbyte error = manager.sendP2PControlMsg(mCommandBytes, (byte)mTaskType, this, mUniqueId, mReTransmissionTimeInSec, klvTime, mKeepListening || mShouldRetainSocket, customIDs);
                if (error != MxError.ERR_NONE)
                {
                    completeWithError(error);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                completeWithError(MxError.ERR_SEND_TO_SOCK);
            }
        }

        /// <summary>
        /// A pending command claims the failure first. Otherwise the failure goes to taskResult for
        /// data-message tasks, or to taskResultForLEN when keep-listening is set. In any other case
        /// it is dropped.
        /// </summary>
        void MxP2PCommunicationManager.IMxListener.onCommunicationFailed(int error)
        {
            if (takePendingResult())
            {
                taskResult(error, this, null);
            }
            else if (mP2PMsgType == MxUDPConnMsgType.P2P_Data)
            {
                taskResult(error, this, null);
            }
            else if (mKeepListening)
            {
                taskResultForLEN(error, this, null, (byte)MxChannelManager.LEN_SUB_TYPE.LEN_SUB_TYPE_MAX);
            }
        }

        /// <summary>
        /// Data messages are always passed to taskResultForLEN, pending or not. Other responses
        /// complete the pending command, and any that arrive after it is claimed are dropped.
        /// </summary>
        void MxP2PCommunicationManager.IMxListener.onResponseReceived(MxP2PCommandDetails commandDetails)
        {
            if (commandDetails == null)
            {
                return;
            }

            if (commandDetails.mMsgType == MxUDPConnMsgType.P2P_Data)
            {
                taskResultForLEN(MxError.ERR_NONE, this, commandDetails.mRawResponseData, (byte)MxChannelManager.LEN_SUB_TYPE.LEN_SUB_TYPE_MAX);
            }
            else if (takePendingResult())
            {
                taskResult(MxError.ERR_NONE, this, commandDetails.mRawResponseData);
            }
        }

        #endregion
    }
}
