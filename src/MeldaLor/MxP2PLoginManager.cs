/*
 * Runs a login to one device, either directly or through a relay server, passing itself to the
 * communication manager with each message it sends. A direct attempt sends HANDSHAKE_REQ, over UDP
 * to the local address or over TCP after hole punching. It then advances through HANDSHAKE_RESP
 * and HANDSHAKE_ACK as valid device replies arrive, and starts a config task whose success or
 * failure callback ends the login. After success a heartbeat loop runs: each valid HEARTBEAT_RESP
 * arms a 5 second timer whose tick sends the next request. Failures may be retried once, may ask
 * the listener to fall back to relay, or are reported to the listener or the configuration
 * adapter.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Threading.Tasks;

namespace MeldaLor
{
    /// <summary>
    /// Implements both the communication-manager listener and the config-task listener, so
    /// transport replies, transport failures and login results all arrive through the public
    /// methods below. State changes are written into the shared device model, which other parts of
    /// the application read and persist.
    /// </summary>
    public class MxP2PLoginManager : MxP2PCommunicationManager.IMxListener, IMxConfigTaskListner, IDisposable
    {
        /// <summary>
        /// Non-null while a login config task runs. sendLoginRequest checks it so that repeated
        /// handshake replies start only one task, and onConfigSuccess and Dispose clear it.
        /// </summary>
        private MxConfigTask mConfigTask;
        /// <summary>
        /// Shared device record. It supplies the addresses, ports, mode and flags, and receives
        /// mP2PDeviceStatus. That status drives the branches in onCommunicationFailed and the relay
        /// decision in onConfigSuccess.
        /// </summary>
        private MxDeviceDBModel mDeviceDBModel;
        /// <summary>
        /// Backing store of mListener. Holding the listener weakly means this manager does not keep
        /// it alive, which is why every use checks for null first.
        /// </summary>
        private WeakReference weakReference;
        /// <summary>
        /// Exists only between a valid heartbeat response and the next heartbeat request;
        /// startHeartBeatTimer creates, replaces or clears it.
        /// </summary>
        private System.Timers.Timer mHeartBeatTimer;

        /// <summary>
        /// Hole-punch retry guard. A value of 1 lets onCommunicationFailed try once more, and it
        /// sets the value to 2 before doing so. Only the TCP branch of
        /// initP2PConnectionRequestToDevice sets it to 1.
        /// </summary>
        private byte mAttempt;
        /// <summary>
        /// Relay retry guard, used by relayConnectionFailed the same way mAttempt is used for hole
        /// punching.
        /// </summary>
        private byte mRelayAttempt;
        private byte mRelayCloudAttempt;
        /// <summary>
        /// When true, outgoing session ids are built, and incoming ones checked, with the relay
        /// server port in both port positions instead of the client and device public ports. It is
        /// set by the relay fallback in onCommunicationFailed and recomputed from the device status
        /// in onConfigSuccess.
        /// </summary>
        public bool mRelayConnectionOn = false;
        /// <summary>
        /// Set after a successful login from the device's communication version. When true, each
        /// valid heartbeat response also asks the listener to fetch events.
        /// </summary>
        private bool mShouldGetEvent = false;
        /// <summary>
        /// Counts consecutive failed heartbeats while connected; a count of 3 reports the
        /// connection as failed. It is reset by valid heartbeat or resume responses, by
        /// callListenerMethod and by Dispose.
        /// </summary>
        private byte mHeartBeatFailCounter;
        /// <summary>
        /// Makes the cleanup in Dispose(bool) run only once, whether it is reached through Dispose
        /// or closeP2PDeviceConnection.
        /// </summary>
        private bool isDisposed;

        public enum P2PConnectionStatus : byte
        {
            TRYING_REQ = 0x00,
            TRYING_RES,
            TRYING_ACK_REQ,
            LOGIN
        }

        #region Properties
        private MxP2PCommunicationManager mP2PCommunicationManager
        {
            get;
            set;
        }

        private MxP2PTCPSessionModel mP2PTCPSessionModel
        {
            get;
            set;
        }

        private MxP2PUDPSessionModel mP2PUDPSessionModel
        {
            get;
            set;
        }

        /// <summary>
        /// Returns null after the target has been collected, or after Dispose assigns null. The
        /// setter always wraps the value in a new weak reference, so assigning null yields a
        /// reference whose target is null.
        /// </summary>
        private IMxP2PLoginManagerListener mListener
        {
            get
            {
                if (weakReference != null)
                {
                    return (weakReference.Target as IMxP2PLoginManagerListener);
                }

                return null;
            }

            set
            {
                weakReference = new WeakReference(value);
            }
        }

        /// <summary>
        /// Handshake stage of this client: 0 after sending HANDSHAKE_REQ, 1 after HANDSHAKE_RESP, 2
        /// after HANDSHAKE_ACK. onResponseReceived ignores a device message for a stage already
        /// passed, and a timeout at stage 0 is treated as a hole-punch failure.
        /// </summary>
        private int mP2PConnectionRequestStatus
        {
            get;
            set;
        }
        #endregion



        /// <summary>
        /// Only stores its arguments. No connection is attempted until one of the init methods is
        /// called.
        /// </summary>
        public MxP2PLoginManager(IMxP2PLoginManagerListener listener, MxDeviceDBModel deviceDBModel, MxP2PCommunicationManager manager)
        {
            try
            {
                mListener = listener;
                mP2PCommunicationManager = manager;
                mDeviceDBModel = deviceDBModel;

            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        #region Public Methods

        /// <summary>
        /// Starts a direct login attempt. A fresh session model resets the message id to 20000.
        /// Status CONNECTING_DEVICE is what later routes failures to the listener rather than to
        /// the heartbeat counter.
        /// </summary>
        public void initP2PConnectionRequestToDevice()
        {
            try
            {
                prepareP2PSessionModel();
                mDeviceDBModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.CONNECTING_DEVICE;
                mP2PCommunicationManager.setConnectionEndPoint(MxP2PCommunicationManager.MxCommunicationEP.Device);
                 
                if (mListener != null)
                {
                    mListener.updateProcessStatus(LOGIN_PROCESS_STATUS.TRYING_DEVICE_CONNECTION, true, false, false);
                }

                // UDP needs no punching. The manager is pointed at the device's local address, and
                // HANDSHAKE_REQ is sent with tryWithSecondIp set, passing the public address and
                // port as the alternative.
                if (mDeviceDBModel.mP2PConnectionMode == MxP2PConnectionMode.UDP)
                {
                    mP2PCommunicationManager.updateConnectionParams(mDeviceDBModel.mLocalIP, mDeviceDBModel.mLocalPort, false);
                    prepareConnectionRequestForMsgType(MxP2PSessionMsgType.HANDSHAKE_REQ, true);
                }
                else
                {
                    // Set before the punch so that a first ERR_HOLE_PUNCH reaching
                    // onCommunicationFailed earns exactly one more attempt.
                    mAttempt = 1;

                    // Synchronous punch toward both the local and the public endpoint; the sbyte
                    // result selects one of the three branches below.
                    sbyte error = mP2PCommunicationManager.performHolePunching2(mDeviceDBModel.mLocalIP, mDeviceDBModel.mLocalPort, mDeviceDBModel.mP2PPublicIP, mDeviceDBModel.mP2PPublicPort);

                    if (error == MxError.ERR_NONE)
                    {
                        if (mListener != null)
                        {
                            mListener.updateProcessStatus(LOGIN_PROCESS_STATUS.HOLE_PUNCH_SUCCESS, true, true, false);
                        }

                        prepareConnectionRequestForMsgType(MxP2PSessionMsgType.HANDSHAKE_REQ);
                    }
                    else if (error == MxError.HOLE_PUNCH_CONNECTION_CLOSED)
                    {
                        // A forced close is only logged: the listener is not told, and neither a
                        // retry nor a fallback follows.
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Closed forcefully");
                    }
                    else
                    {
                        // Any other error goes through the same retry and fallback logic as
                        // failures reported by the transport. Because mAttempt is 1 here, an
                        // ERR_HOLE_PUNCH leads to one more punch.
                        onCommunicationFailed(error);
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Connects to the relay server instead of the device. On success, login starts at once
        /// without any handshake, because sendLoginRequest is called directly.
        /// </summary>
        public void initP2PConnectionRequestToRelay()
        { 
            try
            {
                prepareP2PSessionModel();
                mDeviceDBModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.CONNECTING_RELAY;
                mP2PCommunicationManager.setConnectionEndPoint(MxP2PCommunicationManager.MxCommunicationEP.Device);

                sbyte error = mP2PCommunicationManager.performRelayConnection(mDeviceDBModel.mRelayServerIp, mDeviceDBModel.mRelayServerPort);

                // The counters are set after the connect call but before its result is handled.
                // relayConnectionFailed relies on mRelayAttempt being 1 to allow its single retry.
                this.mRelayAttempt = 1;
                this.mRelayCloudAttempt = 1;

                if (error == MxError.ERR_NONE)
                {
                    sendLoginRequest();
                }
                else
                {
                    relayConnectionFailed(error);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Stops the heartbeat timer first so no new tick is scheduled. CLOSE is sent only when the
        /// device is fully connected, and then everything is disposed, including the communication
        /// manager. Later calls on this instance that reach the manager throw and are only logged.
        /// </summary>
        public void closeP2PDeviceConnection()
        {
            try
            {
                startHeartBeatTimer(false);

                if (mDeviceDBModel.mP2PDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
                {
                    prepareConnectionRequestForMsgType(MxP2PSessionMsgType.CLOSE);
                }

                Dispose(true);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// 25000 is the id heartbeat requests carry, so this ends any heartbeat still being sent
        /// before the timer stops and HOLD_REQ goes out. The HOLD_REQ branch ends the same id again
        /// and sets status HOLD; in that status, failures are only logged.
        /// </summary>
        public void sendHoldRequestToP2PDevice()
        {
            try
            {
                mP2PCommunicationManager.terminateSendingData(25000, true, true);
                startHeartBeatTimer(false);
                prepareConnectionRequestForMsgType(MxP2PSessionMsgType.HOLD_REQ);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Status returns to CONNECTING_DEVICE before the request. A failure reported while
        /// resuming therefore reaches callListenerMethod through onCommunicationFailed. A valid
        /// RESUME_RESP restores CONNECTED_DEVICE and restarts the heartbeat loop.
        /// </summary>
        public void sendResumeRequestToP2PDevice()
        {
            try
            {
                mDeviceDBModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.CONNECTING_DEVICE;
                prepareConnectionRequestForMsgType(MxP2PSessionMsgType.RESUME_REQ);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion

        #region  Public Events

        /// <summary>
        /// Handles every session message from the device. Each message is first checked with
        /// isResponseValid against its own timestamp and session id, and invalid ones are logged
        /// and dropped. Handshake messages are accepted only while this client has not passed that
        /// stage, so duplicates from retransmission are ignored.
        /// </summary>
        public void onResponseReceived(MxP2PCommandDetails commandDetails)
        {
            try
            {
                if (commandDetails != null)
                {
                    System.DateTime timeStemp;
                    string p2PSessionId;
                    MxP2PSessionMsgType messageType;
                    int msgUniqueID;
                    
                    // The response object is cast to the model type of the current mode. A
                    // mismatch throws, and the catch at the end logs it and drops the message.
                    if (mDeviceDBModel.mP2PConnectionMode == MxP2PConnectionMode.UDP)
                    {
                        MxP2PUDPSessionModel model = (MxP2PUDPSessionModel)commandDetails.mResponseData;
                        timeStemp = model.mTimeStemp;
                        p2PSessionId = model.mP2PSessionId;
                        messageType = model.mP2PSessionMsgType;
                        msgUniqueID = model.mMsgUniqueId;
                        
                    }
                    else
                    {
                        MxP2PTCPSessionModel model = (MxP2PTCPSessionModel)commandDetails.mResponseData;
                        timeStemp = model.mTimeStemp;
                        p2PSessionId = model.mP2PSessionId;
                        messageType = model.mP2PSessionMsgType;
                        msgUniqueID = model.mMsgUniqueId;
                    }

                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1} - MESSAGE TYPE : {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, messageType);
                    
                    switch (messageType)
                    {
                        case MxP2PSessionMsgType.HANDSHAKE_REQ:
                            if (isResponseValid(timeStemp, p2PSessionId))
                            {
                                // A stage below 1 means only HANDSHAKE_REQ has gone out. The
                                // pending send for the current id is ended, and the reply's source
                                // address becomes the target, which may differ from the address
                                // that was tried. The device's message id is then adopted.
                                if (mP2PConnectionRequestStatus < 1)
                                {
                                    mP2PCommunicationManager.terminateSendingData(getUniqueId(), true, true);

                                    if (commandDetails.mReceivedFromEP != null)
                                    {
                                        // A received endpoint of any type other than IPEndPoint
                                        // throws here, and the whole message is dropped by the
                                        // catch.
                                        IPEndPoint replyFrom = (IPEndPoint)commandDetails.mReceivedFromEP;
                                        Console.WriteLine("UPDATING AS A CURRENT IP: {0}", replyFrom);

                                        mP2PCommunicationManager.updateConnectionParams(replyFrom.Address.ToString(), replyFrom.Port, true);
                                    }

                                    // Must come before sending HANDSHAKE_RESP, because that branch
                                    // sets no id of its own and sends whatever id the model holds.
                                    updateUniqueID(msgUniqueID);
                                    prepareConnectionRequestForMsgType(MxP2PSessionMsgType.HANDSHAKE_RESP);

                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Valid HANDSHAKE_REQ received from device");
                                }
                                else
                                {
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Ignoring request from device for HANDSHAKE_REQ");
                                }
                            }
                            else
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Invalid request from device for HANDSHAKE_REQ");
                            }
                            break;

                        case MxP2PSessionMsgType.HANDSHAKE_RESP:
                            if (isResponseValid(timeStemp, p2PSessionId))
                            {
                                // Accepted until this client has sent its own ACK at stage 2.
                                // Answering with HANDSHAKE_ACK also starts the login, because that
                                // branch calls sendLoginRequest.
                                if (mP2PConnectionRequestStatus < 2)
                                {
                                    mP2PCommunicationManager.terminateSendingData(getUniqueId(), true, true);

                                    if (commandDetails.mReceivedFromEP != null)
                                    {
                                        IPEndPoint replyFrom = (IPEndPoint)commandDetails.mReceivedFromEP;
                                        Console.WriteLine("UPDATING AS A CURRENT IP: {0}", replyFrom);

                                        mP2PCommunicationManager.updateConnectionParams(replyFrom.Address.ToString(), replyFrom.Port, true);
                                    }

                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Valid HANDSHAKE_RESP received from device");

                                    prepareConnectionRequestForMsgType(MxP2PSessionMsgType.HANDSHAKE_ACK);
                                }
                                else
                                {
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Ignoring request from device for HANDSHAKE_RESP");
                                }
                            }
                            else
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Invalid request from device for HANDSHAKE_RESP");
                            }
                            break;

                        case MxP2PSessionMsgType.HANDSHAKE_ACK:
                            if (isResponseValid(timeStemp, p2PSessionId))
                            {
                                // The stage is only ever set to 0, 1 or 2 in this class, so every
                                // valid ACK passes this check. While a config task is running, the
                                // mConfigTask check in sendLoginRequest stops a second one from
                                // starting.
                                if (mP2PConnectionRequestStatus < 3)
                                {
                                    mP2PCommunicationManager.terminateSendingData(getUniqueId(), true, true);

                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Valid HANDSHAKE_ACK received from device");

                                    sendLoginRequest();
                                }
                                else
                                {
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Ignoring request from device for HANDSHAKE_ACK");
                                }
                            }
                            else
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Invalid request from device for HANDSHAKE_ACK");
                            }
                            break;

                        case MxP2PSessionMsgType.HEARTBEAT_RESP:
                            if (isResponseValid(timeStemp, p2PSessionId))
                            {
                                // Events are fetched only when the device version supports them.
                                // The timer is re-armed instead of sending at once, so each
                                // request goes out 5 seconds after the previous response, and the
                                // failure count starts over.
                                if (mListener != null && mShouldGetEvent)
                                {
                                    mListener.getEvent();
                                }

                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "P2P HEARTBEAT ACK received from device");

                                startHeartBeatTimer(true);
                                
                                mHeartBeatFailCounter = 0;
                            }
                            break;

                        case MxP2PSessionMsgType.HOLD_RESP:
                            // A valid hold reply changes nothing, because status HOLD was already
                            // set when the request was sent.
                            if (isResponseValid(timeStemp, p2PSessionId))
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "P2P HOLD_RESP Ack received from device");
                            }
                            break;

                        case MxP2PSessionMsgType.RESUME_RESP:
                            if (isResponseValid(timeStemp, p2PSessionId))
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "P2P RESUME_RESP Ack received from device");

                                // Restarts the heartbeat loop and marks the device connected. The
                                // record is then saved and the application's device status and
                                // channel list refreshed before success is reported, so listeners
                                // see the updated model.
                                startHeartBeatTimer(true);
                                
                                mHeartBeatFailCounter = 0;

                                mDeviceDBModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE;

                                MxSightDBHelper.sharedInstance.updateData(mDeviceDBModel);

                                MxApplication.mSharedInstance.updateP2PDeviceStatus(mDeviceDBModel);

                                MxApplication.mSharedInstance.updateSelectedChannelList();

                                if (mListener != null)
                                {
                                    mListener.onDeviceLoginResponse(MxError.ERR_NONE, mDeviceDBModel);
                                }
                            }
                            break;

                        case MxP2PSessionMsgType.CLOSE:
                            if (isResponseValid(timeStemp, p2PSessionId))
                            {
                                MxDeviceManager deviceMgr = null;

                                // A close from the device hands over to the device manager
                                // registered under this device's UUID, which starts a new
                                // connection request. If no manager is registered, nothing else
                                // happens.
                                if (MxApplication.mSharedInstance.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(mDeviceDBModel.mDeviceUUID, out deviceMgr))
                                {
                                    deviceMgr.initConnectionRequest(true);
                                }
                            }
                            else
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Invalid request from device for CLOSE");
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Central failure path, called by the transport and by the init methods. A first
        /// hole-punch error gets one retry. Otherwise, hole-punch errors and timeouts before any
        /// handshake reply may trigger relay fallback, and the remaining errors are handled
        /// according to the current device status.
        /// </summary>
        public void onCommunicationFailed(int error)
        {
            try
            {
                if (error == MxError.ERR_HOLE_PUNCH && mAttempt == 1)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "performHolePunching Request Again on Time Out : " + System.DateTime.Now.ToString());
                    // mAttempt becomes 2 before retrying. If the retry fails and calls back here,
                    // the error falls through to the fallback branch instead of retrying again, so
                    // the recursion goes at most one level deep.
                    mAttempt = 2;
                    // A new session model resets the message id to 20000 for the repeated
                    // handshake.
                    prepareP2PSessionModel();

                    mDeviceDBModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.CONNECTING_DEVICE;
                    mP2PCommunicationManager.setConnectionEndPoint(MxP2PCommunicationManager.MxCommunicationEP.Device);

                    // Same two paths as initP2PConnectionRequestToDevice. In UDP mode the retry
                    // simply resends HANDSHAKE_REQ to the local address.
                    if (mDeviceDBModel.mP2PConnectionMode == MxP2PConnectionMode.UDP)
                    {
                        mP2PCommunicationManager.updateConnectionParams(mDeviceDBModel.mLocalIP, mDeviceDBModel.mLocalPort, false);
                        prepareConnectionRequestForMsgType(MxP2PSessionMsgType.HANDSHAKE_REQ, true);
                    }
                    else
                    {
                        sbyte errorInner = mP2PCommunicationManager.performHolePunching2(mDeviceDBModel.mLocalIP, mDeviceDBModel.mLocalPort, mDeviceDBModel.mP2PPublicIP, mDeviceDBModel.mP2PPublicPort);

                        if (errorInner == MxError.ERR_NONE)
                            prepareConnectionRequestForMsgType(MxP2PSessionMsgType.HANDSHAKE_REQ);
                        else
                            onCommunicationFailed(errorInner);
                    }
                }
                else 
                {
                    // Example: TCP punching fails twice, so the second call arrives with
                    // ERR_HOLE_PUNCH and mAttempt 2. Likewise, ERR_SOCK_TIME_OUT at stage 0 means
                    // HANDSHAKE_REQ got no valid answer. In either case, if both fallback flags
                    // are set, relay mode is switched on, the listener is asked to fall back, and
                    // no failure is reported.
                    if (error == MxError.ERR_HOLE_PUNCH || (mP2PConnectionRequestStatus == 0 && error == MxError.ERR_SOCK_TIME_OUT))
                    {
                        if (mDeviceDBModel.mDeviceFallbackEnable && mDeviceDBModel.mIsFallbackToRelayEnable)
                        {
                            // Set before notifying the listener, so session ids built and checked
                            // from now on use the relay port.
                            mRelayConnectionOn = true;

                            if (mListener != null)
                            {
                                mListener.onFallbackToRelayRequires(error);
                            }

                            return;
                        }
                    }

                    // Without fallback, the device status decides. If the device is still
                    // connecting, the login has failed outright.
                    if (mDeviceDBModel.mP2PDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTING_DEVICE)
                    { 
                        callListenerMethod(error);
                    }
                    else if (mDeviceDBModel.mP2PDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
                    {
                        // Example: the first and second failed heartbeats give counts 1 and 2, and
                        // each sends a new HEARTBEAT_REQ at once. The third reports failure, and
                        // callListenerMethod resets the count to 0.
                        mHeartBeatFailCounter++;

                        if (mHeartBeatFailCounter == 3)
                        {
                            callListenerMethod(error);
                        }
                        else
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "HEARTBEAT fail count: {0} out of 3", mHeartBeatFailCounter);

                            prepareConnectionRequestForMsgType(MxP2PSessionMsgType.HEARTBEAT_REQ);
                        }
                    }
                    else
                    {
                        // Any other status, such as HOLD, CONNECTING_RELAY or LOGIN_FAILED, only
                        // logs the timeout.
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "P2P Response Timeout for: {0}", mDeviceDBModel.mP2PDeviceStatus);
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Mirrors the hole-punch retry for the relay. A first ERR_HOLE_PUNCH arriving with
        /// mRelayAttempt at 1 triggers one more connect, and anything else goes straight to
        /// callListenerMethod. This method offers no further fallback.
        /// </summary>
        public void relayConnectionFailed(int error)
        {
            try
            {
                if (error == MxError.ERR_HOLE_PUNCH && mRelayAttempt == 1)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "performRelayConnection Request Again on Time Out : " + System.DateTime.Now.ToString());

                    // Set to 2 before reconnecting, so a second failure passed back into this
                    // method is reported instead of retried.
                    mRelayAttempt = 2;
                    
                    prepareP2PSessionModel();
                    
                    mDeviceDBModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.CONNECTING_RELAY;
                    
                    mP2PCommunicationManager.setConnectionEndPoint(MxP2PCommunicationManager.MxCommunicationEP.Device);

                    sbyte err = mP2PCommunicationManager.performRelayConnection(mDeviceDBModel.mRelayServerIp, mDeviceDBModel.mRelayServerPort);

                    if (err == MxError.ERR_NONE)
                    {
                        sendLoginRequest();
                    }
                    else
                    {
                        relayConnectionFailed(err);
                    }
                }
                else
                {
                    callListenerMethod(error);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Replaces the session model for the current connection mode with a fresh header: magic
        /// code, version 1, session message type, id 20000 and the device identifier. Only that
        /// mode's model is created. If the mode changed during a login, the helpers below would
        /// find a null model.
        /// </summary>
        private void prepareP2PSessionModel()
        {
            try
            {
                if (mDeviceDBModel.mP2PConnectionMode == MxP2PConnectionMode.UDP)
                {
                    mP2PUDPSessionModel = new MxP2PUDPSessionModel();
                    mP2PUDPSessionModel.mMagicCode = 1437226410;
                    mP2PUDPSessionModel.mHeaderVerison = 1;
                    mP2PUDPSessionModel.mMessageType = MxP2PMessageType.P2PSession;
                    mP2PUDPSessionModel.mMsgUniqueId = 20000;
                    mP2PUDPSessionModel.mP2PDeviceId = mDeviceDBModel.mDeviceIdentifier;
                }
                else
                {
                    mP2PTCPSessionModel = new MxP2PTCPSessionModel();
                    mP2PTCPSessionModel.mMagicCode = 1437226410;
                    mP2PTCPSessionModel.mHeaderVerison = 1;
                    mP2PTCPSessionModel.mMessageType = MxP2PMessageType.P2PSession;
                    mP2PTCPSessionModel.mMsgUniqueId = 20000;
                    mP2PTCPSessionModel.mP2PDeviceId = mDeviceDBModel.mDeviceIdentifier;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Writes to the model of the current mode. A null model throws, and the exception is
        /// caught and logged here rather than passed to the caller.
        /// </summary>
        private void updateUniqueID(int uniqueId)
        {
            try
            {
                if (mDeviceDBModel.mP2PConnectionMode == MxP2PConnectionMode.UDP)
                {
                    mP2PUDPSessionModel.mMsgUniqueId = uniqueId;
                }
                else
                {
                    mP2PTCPSessionModel.mMsgUniqueId = uniqueId;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Sets the session message type that the next send will carry, using the same mode
        /// selection as the other helpers.
        /// </summary>
        private void updateMessageType(MxP2PSessionMsgType messageType)
        {
            try
            {
                if (mDeviceDBModel.mP2PConnectionMode == MxP2PConnectionMode.UDP)
                {
                    mP2PUDPSessionModel.mP2PSessionMsgType = messageType;
                }
                else
                {
                    mP2PTCPSessionModel.mP2PSessionMsgType = messageType;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// The id and timestamp are stored together because the id is derived from that timestamp's
        /// string form, the same pairing isResponseValid uses for incoming messages.
        /// </summary>
        private void updateSessionId(string sessionId, DateTime timestemp)
        {
            try
            {
                if (mDeviceDBModel.mP2PConnectionMode == MxP2PConnectionMode.UDP)
                {
                    mP2PUDPSessionModel.mP2PSessionId = sessionId;
                    mP2PUDPSessionModel.mTimeStemp = timestemp;
                }
                else
                {
                    mP2PTCPSessionModel.mP2PSessionId = sessionId;
                    mP2PTCPSessionModel.mTimeStemp = timestemp;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Has no try/catch, so a null model throws to the caller. The id returned is the one given
        /// to the transport when sending and to terminateSendingData when a reply arrives.
        /// </summary>
        private int getUniqueId()
        {
            if (mDeviceDBModel.mP2PConnectionMode == MxP2PConnectionMode.UDP)
            {
                return mP2PUDPSessionModel.mMsgUniqueId;
            }
            else
            {
                return mP2PTCPSessionModel.mMsgUniqueId;
            }
        }

        /// <summary>
        /// Returns null until prepareP2PSessionModel has run for the current mode, and again after
        /// Dispose. prepareConnectionRequestForMsgType relies on this to build a model lazily.
        /// </summary>
        private object getSessionModel()
        {
            if (mDeviceDBModel.mP2PConnectionMode == MxP2PConnectionMode.UDP)
            {
                return mP2PUDPSessionModel;
            }
            else
            {
                return mP2PTCPSessionModel;
            }
        }

        /// <summary>
        /// Builds and sends one session message. Every call stamps a new UTC timestamp and session
        /// id, so each message carries a fresh id, including repeated heartbeats. The switch then
        /// sets the type and message id, passes the transport its per-type numeric arguments, and
        /// updates the handshake stage or device status.
        /// </summary>
        private void prepareConnectionRequestForMsgType(MxP2PSessionMsgType msgType, bool tryWithSecondIp = false)
        {
            try
            {
                if (getSessionModel() == null)
                {
                    prepareP2PSessionModel();
                }

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "PrepareConnectionRequestForMsgType ::: " + msgType.ToString());

                // Incoming timestamps are formatted the same way in isResponseValid without any
                // time-zone conversion, so both sides work with the UTC value as sent.
                DateTime timestemp = DateTime.UtcNow;
                string strDate = MxDateTimeUtil.getStringFromDateWithFormate(timestemp, MxDateTimeUtil.Mx_DateTime_Formate_e.yyyyMMddHHmmssfff);

                // In relay mode the relay port fills both port slots; on a direct connection the
                // client's and the device's public ports are used. isResponseValid makes the same
                // choice, so both must see the same mRelayConnectionOn.
                if (mRelayConnectionOn)
                {
                    updateSessionId(MxP2PDataUtils.generateEncryptedP2PSessionIdForDevice(mDeviceDBModel.mDeviceToken, mDeviceDBModel.mRelayServerPort, mDeviceDBModel.mRelayServerPort, strDate, mDeviceDBModel.mDeviceIdentifier, MxP2PClientType.MOBILE), timestemp);
                }
                else
                {
                    updateSessionId(MxP2PDataUtils.generateEncryptedP2PSessionIdForDevice(mDeviceDBModel.mDeviceToken, mDeviceDBModel.mClientPublicPort, mDeviceDBModel.mP2PPublicPort, strDate, mDeviceDBModel.mDeviceIdentifier, MxP2PClientType.MOBILE), timestemp);
                }
                
                switch (msgType)
                {
                    case MxP2PSessionMsgType.HANDSHAKE_REQ:
                        {
                            updateMessageType(MxP2PSessionMsgType.HANDSHAKE_REQ);
                            
                            // The id is 20000 unless the status is CONNECTING_RELAY, in which case
                            // it is 30000. Only this message passes the public IP and port as the
                            // alternative address; every other type sends an empty address and
                            // port 0.
                            if (mDeviceDBModel.mP2PDeviceStatus != MxDeviceManager.DEVICE_STATUS.CONNECTING_RELAY)
                            {
                                updateUniqueID(20000);
                            }
                            else
                            {
                                updateUniqueID(30000);
                            }

                            mP2PCommunicationManager.sendP2PSessionMsg(getSessionModel(), this,
                                                                       getUniqueId(),
                                                                       2,
                                                                       30,
                                                                       tryWithSecondIp, mDeviceDBModel.mP2PPublicIP,
                                                                       mDeviceDBModel.mP2PPublicPort, false);

                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "P2P Trying request sent from Client");

                            // Stage 0 is set after sending. At this stage every handshake reply is
                            // accepted again, and a later timeout counts as a hole-punch failure.
                            mP2PConnectionRequestStatus = 0;
                        }
                        break;

                    case MxP2PSessionMsgType.HANDSHAKE_RESP:
                        {
                            // No id is set here. The message reuses the device's id, which
                            // onResponseReceived adopted just before calling this.
                            updateMessageType(MxP2PSessionMsgType.HANDSHAKE_RESP);

                            mP2PCommunicationManager.sendP2PSessionMsg(getSessionModel(), this,
                                                                       getUniqueId(),
                                                                       5,
                                                                       20,
                                                                       tryWithSecondIp,
                                                                       string.Empty, 0, false);

                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "P2P Trying Success Sent from client");

                            mP2PConnectionRequestStatus = 1;
                        }
                        break;

                    case MxP2PSessionMsgType.HANDSHAKE_ACK:
                        {
                            updateMessageType(MxP2PSessionMsgType.HANDSHAKE_ACK);
                            // The id goes back to 20000 for the ACK, which, like HOLD_REQ and
                            // CLOSE, is sent with -1 for both numeric transport arguments.
                            updateUniqueID(20000);

                            mP2PCommunicationManager.sendP2PSessionMsg(getSessionModel(), this,
                                                                       getUniqueId(),
                                                                       -1,
                                                                       -1,
                                                                       tryWithSecondIp,
                                                                       string.Empty, 0, false);

                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "P2P Ack request sent from Client");

                            // Stage 2 is recorded before login starts, so a HANDSHAKE_REQ or
                            // HANDSHAKE_RESP arriving during login is ignored.
                            mP2PConnectionRequestStatus = 2;

                            sendLoginRequest();
                        }
                        break;

                    case MxP2PSessionMsgType.HEARTBEAT_REQ:
                        {
                            updateMessageType(MxP2PSessionMsgType.HEARTBEAT_REQ);
                            // Id 25000, the same id that sendHoldRequestToP2PDevice and the
                            // HOLD_REQ branch end. This is the only message type sent with the
                            // last argument set to true.
                            updateUniqueID(25000);

                            mP2PCommunicationManager.sendP2PSessionMsg(getSessionModel(), this,
                                                                       getUniqueId(),
                                                                       5,
                                                                       15,
                                                                       tryWithSecondIp,
                                                                       string.Empty, 0, true);

                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "P2P HeartBeat request sent from Client");
                        }
                        break;

                    case MxP2PSessionMsgType.HOLD_REQ:
                        {
                            updateMessageType(MxP2PSessionMsgType.HOLD_REQ);
                            // The hold request uses 22000. The heartbeat send with id 25000 is
                            // ended first, and status HOLD is set after sending so later failures
                            // are only logged.
                            updateUniqueID(22000);

                            mP2PCommunicationManager.terminateSendingData(25000, true, true);

                            mP2PCommunicationManager.sendP2PSessionMsg(getSessionModel(), this,
                                                                       getUniqueId(),
                                                                       -1,
                                                                       -1,
                                                                       tryWithSecondIp,
                                                                       string.Empty, 0, false);

                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "P2P HOLD_REQ request sent from Client");

                            mDeviceDBModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.HOLD;
                        }
                        break;

                    case MxP2PSessionMsgType.RESUME_REQ:
                        {
                            updateMessageType(MxP2PSessionMsgType.RESUME_REQ);
                            // Id 23000. The device status stays CONNECTING_DEVICE until a valid
                            // RESUME_RESP sets it to connected.
                            updateUniqueID(23000);

                            mP2PCommunicationManager.sendP2PSessionMsg(getSessionModel(), this,
                                                                       getUniqueId(),
                                                                       5,
                                                                       3,
                                                                       tryWithSecondIp,
                                                                       string.Empty, 0, false);

                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "P2P RESUME_REQ request sent from Client");
                        }
                        break;

                    case MxP2PSessionMsgType.CLOSE:
                        {
                            updateMessageType(MxP2PSessionMsgType.CLOSE);
                            // Id 20000. closeP2PDeviceConnection sends this just before disposing
                            // the communication manager.
                            updateUniqueID(20000);

                            mP2PCommunicationManager.sendP2PSessionMsg(getSessionModel(), this,
                                                                       getUniqueId(),
                                                                       -1,
                                                                       -1,
                                                                       tryWithSecondIp,
                                                                       string.Empty, 0, false);

                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "P2P Device CLOSE request sent from Client");
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// For requests marked PUSH_DISABLE, success is reported at once with no config task. No
        /// heartbeat follows either, since the loop starts only in onConfigSuccess or on a resume
        /// reply. Otherwise one MxConfigTask is started, and its two callbacks finish the login.
        /// </summary>
        public void sendLoginRequest()
        {
            try
            {
                if (mDeviceDBModel.mRequestFrom == MxDeviceDBModel.MxRequestFromPage.PUSH_DISABLE)
                {
                    if (mListener != null)
                    {
                        mListener.onDeviceLoginResponse(MxError.ERR_NONE, mDeviceDBModel);
                    }
                }
                else
                {
                    if (mConfigTask == null)
                    {
                        mConfigTask = new MxConfigTask(mDeviceDBModel, this);
                        mConfigTask.startDeviceConfigTask(false, false);

                        // The relay-login status is shown only when relay mode is already on,
                        // either through fallback or after an earlier relay login.
                        if (mRelayConnectionOn && mListener != null)
                        {
                            mListener.updateProcessStatus(LOGIN_PROCESS_STATUS.ATTEMPTING_RELAY_LOGIN, true, false, false);
                        }

                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Login Request sending...");
                    }
                    else
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1} : {2}", this.GetType(), MxUtils.getCallerName("sendLoginRequest"), " Task is already running.");
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Accepts a device message only if its decrypted session id matches. Decryption uses the
        /// message's own timestamp string, the same port pair as outgoing ids and the device
        /// identifier. The result must equal the text built from this device's token and identifier
        /// with the NVR client type, while outgoing ids use MOBILE. Any exception yields false.
        /// </summary>
        private bool isResponseValid(DateTime dateTime, string sessionId)
        {
            bool retVal = false;

            try
            {
                string strDate = MxDateTimeUtil.getStringFromDateWithFormate(dateTime, MxDateTimeUtil.Mx_DateTime_Formate_e.yyyyMMddHHmmssfff);
                string finalSessionStr = string.Empty;

                if (mRelayConnectionOn)
                {
                    finalSessionStr = MxP2PDataUtils.getDecryptedP2PSessionIdFromDevice(sessionId, mDeviceDBModel.mRelayServerPort, mDeviceDBModel.mRelayServerPort, strDate, mDeviceDBModel.mDeviceIdentifier);
                }
                else
                {
                    finalSessionStr = MxP2PDataUtils.getDecryptedP2PSessionIdFromDevice(sessionId, mDeviceDBModel.mClientPublicPort, mDeviceDBModel.mP2PPublicPort, strDate, mDeviceDBModel.mDeviceIdentifier);
                }

                string actualSessionStr = MxP2PDataUtils.getP2PSessionIDTextToEncryptForDevice(mDeviceDBModel.mDeviceToken, mDeviceDBModel.mDeviceIdentifier, MxP2PClientType.NVR);

                if (finalSessionStr.Equals(actualSessionStr))
                {
                    retVal = true;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }

            return retVal;
        }

        /// <summary>
        /// Clears the field after disposing, so a later sendLoginRequest may start a new task.
        /// </summary>
        private void disposeConfigTask() 
        {
            try
            {
                if (mConfigTask != null)
                {
                    mConfigTask.Dispose();
                    mConfigTask = null;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Single place that reports a failed connection. A timeout at stage 0 becomes
        /// ERR_HOLE_PUNCH with the authentication-failure status, and every other error gets
        /// CONNECTION_FAILED. The result then goes to the configuration adapter when it is current
        /// and not in edit mode; otherwise the listener receives it with a null model.
        /// </summary>
        private void callListenerMethod(int error)
        {
            try
            {
                mHeartBeatFailCounter = 0;

                if (mP2PConnectionRequestStatus == 0 && error == MxError.ERR_SOCK_TIME_OUT)
                {
                    error = MxError.ERR_HOLE_PUNCH;

                    if (mListener != null)
                    {
                        mListener.updateProcessStatus(LOGIN_PROCESS_STATUS.CONNECTION_FAIL_WITH_AUTHENTICATION, false, true, false);
                    }
                }
                else
                {
                    if (mListener != null)
                    {
                        mListener.updateProcessStatus(LOGIN_PROCESS_STATUS.CONNECTION_FAILED, false, true, false);
                    }
                }

                if (mDeviceDBModel?.mRequestFrom != MxDeviceDBModel.MxRequestFromPage.PUSH_DISABLE)
                {
                    if (MxApplication.mSharedInstance.mCurrentAdapter?.GetType() == typeof(MxDeviceConfigurationAdapter))
                    {
                        // If the adapter's listener is null, the null-conditional yields null,
                        // which differs from MODE_EDIT, so the adapter is still notified.
                        if (((MxDeviceConfigurationAdapter)MxApplication.mSharedInstance.mCurrentAdapter).mListener?.getCurrentMode() != MxDeviceConfigurationPageMode.MODE_EDIT)
                        {
                            ((MxDeviceConfigurationAdapter)(MxApplication.mSharedInstance.mCurrentAdapter)).onP2PConnectionFailed(mDeviceDBModel, error, string.Empty);
                        }
                        else
                        {
                            if (mListener != null)
                            {
                                mListener.onDeviceLoginResponse(error, null);
                            }
                        }
                    }
                    else
                    {
                        if (mListener != null)
                        {
                            mListener.onDeviceLoginResponse(error, null);
                        }
                    }
                }
                else
                {
                    if (mListener != null)
                    {
                        mListener.onDeviceLoginResponse(error, null);
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
                
                // The listener is still told on an exception, so a failure is reported even when
                // the routing above threw.
                if (mListener != null)
                {
                    mListener.onDeviceLoginResponse(error, null);
                }
            }
        }
        #endregion

        #region Implemented Methods

        /// <summary>
        /// Relay mode is decided by the status at this moment: CONNECTING_RELAY means the login ran
        /// over the relay. The resolved address and port then point at the relay server or the
        /// device's public endpoint. The record is saved and pushed to the application's lists
        /// before the listener hears of success.
        /// </summary>
        public void onConfigSuccess(MxConfigTask task, MxDeviceDBModel deviceDbModel)
        {
            try
            {
                mDeviceDBModel.mCurrentModeRelay = mRelayConnectionOn = (mDeviceDBModel.mP2PDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTING_RELAY);

                mDeviceDBModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE;
                mDeviceDBModel.mResolvedIpAddr = mRelayConnectionOn ? mDeviceDBModel.mRelayServerIp : mDeviceDBModel.mP2PPublicIP;
                mDeviceDBModel.mResolvedPort = mRelayConnectionOn ? mDeviceDBModel.mRelayServerPort : mDeviceDBModel.mP2PPublicPort;

                MxSightDBHelper.sharedInstance.updateData(mDeviceDBModel);
                MxApplication.mSharedInstance.updateDeviceList(mDeviceDBModel, false);
                MxApplication.mSharedInstance.updateSelectedChannelList();

                if (mRelayConnectionOn)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Login done Relay");

                    if (mListener != null)
                    {
                        mListener.updateProcessStatus(LOGIN_PROCESS_STATUS.RELAY_LOGIN_SUCCESS, true, true, false);
                    }
                }

                if (mListener != null)
                {
                    mListener.onDeviceLoginResponse(MxError.ERR_NONE, mDeviceDBModel);
                }
                
                // The task is released before the first heartbeat goes out, and that heartbeat's
                // response keeps the loop running. mShouldGetEvent is set only after the first
                // request is sent.
                disposeConfigTask();

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Login done successfully");
                
                prepareConnectionRequestForMsgType(MxP2PSessionMsgType.HEARTBEAT_REQ);
                
                mShouldGetEvent = MxUtils.isCommVrsnCompatibleForPushNotificationSupport(mDeviceDBModel.mCommVersion);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Marks the login failed and shows a relay or device failure status, depending on
        /// mRelayConnectionOn. Unlike callListenerMethod, this passes the error and the task's
        /// debug message to the configuration adapter whenever it is the current adapter, edit mode
        /// included.
        /// </summary>
        public void onConfigFail(MxConfigTask task, int errorCode, string debugErrorMsg)
        {
            try
            {
                mDeviceDBModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.LOGIN_FAILED;
                
                if (mRelayConnectionOn)
                {
                    if (mListener != null)
                    {
                        mListener.updateProcessStatus(LOGIN_PROCESS_STATUS.RELAY_LOGIN_FAIL, false, true, false);
                    }
                }
                else
                {
                    if (mListener != null)
                    {
                        mListener.updateProcessStatus(LOGIN_PROCESS_STATUS.DEVICE_LOGIN_FAIL, false, true, false);
                    }
                }

                if (mDeviceDBModel?.mRequestFrom != MxDeviceDBModel.MxRequestFromPage.PUSH_DISABLE)
                {
                    if (MxApplication.mSharedInstance.mCurrentAdapter?.GetType() == typeof(MxDeviceConfigurationAdapter))
                    {
                        ((MxDeviceConfigurationAdapter)MxApplication.mSharedInstance.mCurrentAdapter).onP2PConnectionFailed(mDeviceDBModel, errorCode, debugErrorMsg);
                    }
                    else
                    {
                        if (mListener != null)
                        {
                            mListener.onDeviceLoginResponse(errorCode, null);
                        }
                    }
                }
                else
                {
                    if (mListener != null)
                    {
                        mListener.onDeviceLoginResponse(errorCode, null);
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        #endregion

        #region HeartBeat Timer

        /// <summary>
        /// With true, any existing timer is torn down first, so at most one timer exists. With
        /// false, it stops, unhooks and disposes the timer, and does nothing when there is none.
        /// </summary>
        private void startHeartBeatTimer(bool start)
        {
            try
            {
                if (start)
                {
                    startHeartBeatTimer(false);

                    // 5 * 1000 milliseconds, so the next heartbeat request goes out 5 seconds
                    // after a valid response.
                    mHeartBeatTimer = new System.Timers.Timer(5 * 1000);
                    mHeartBeatTimer.Enabled = true;
                    mHeartBeatTimer.Elapsed += heartBeatTimer_Elapsed;
                    mHeartBeatTimer.Start();
                }
                else
                {
                   if (mHeartBeatTimer != null)
                    {
                        mHeartBeatTimer.Stop();
                        mHeartBeatTimer.Enabled = false;
                        mHeartBeatTimer.Elapsed -= heartBeatTimer_Elapsed;
                        mHeartBeatTimer.Close();
                        mHeartBeatTimer.Dispose();
                        mHeartBeatTimer = null;
                    }
                   
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, as System.Timers events do without a synchronizing object.
        /// It discards its own timer before sending, which makes each timer fire once. The next
        /// timer starts only when a valid response arrives, so a lost response is handled by the
        /// failure path instead.
        /// </summary>
        private void heartBeatTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                startHeartBeatTimer(false);
                prepareConnectionRequestForMsgType(MxP2PSessionMsgType.HEARTBEAT_REQ);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Removes the listener first so no further callbacks from this class reach it, then clears
        /// the models and stops the heartbeat timer and config task. Finally it disposes and
        /// releases the communication manager. Later calls on this instance that need the manager
        /// throw and are only logged.
        /// </summary>
        private void Dispose(bool disposing)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, string.Format("{0} : {1} - disposing : {2}, isDisposed : {3}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, disposing, isDisposed));

                if (!isDisposed)
                {
                    // Assigning through the property wraps null in a new weak reference, so
                    // mListener reads as null from now on.
                    mListener = null;
                    mP2PTCPSessionModel = null;
                    mP2PUDPSessionModel = null;
                    mHeartBeatFailCounter = 0;
                    startHeartBeatTimer(false);

                    if (mConfigTask != null)
                    {
                        mConfigTask.Dispose();
                        mConfigTask = null;
                    }
                    
                    mP2PCommunicationManager.Dispose();
                    mP2PCommunicationManager = null;

                    isDisposed = true;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Shares the isDisposed guard with closeP2PDeviceConnection, so calling both performs the
        /// cleanup once and the second call only logs.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message));
            }
        }

        #endregion
    }
}
