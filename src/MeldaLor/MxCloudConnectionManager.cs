/*
 * Drives one client's connection handshake with a cloud server for a single device and reports the
 * outcome to a weakly held listener. initCloudConnectionRequest asks MxDNSUtils, which holds this
 * object as its listener, to resolve the server address. resolvedURL then opens a UDP or TCP
 * communication manager and sends either a normal request or a relay fallback request. Replies
 * arrive in onResponseReceived, which parses them into the shared MxCloudConnectionModel and,
 * depending on the command id, re-sends an authenticating request, starts a 45-second wait timer,
 * or stops the timer and hands a newly built MxDeviceDBModel and the open communication manager to
 * the listener. Failure paths mostly end in showConnectionError, which marks the model
 * disconnected and calls connectionFailed; Dispose tears down the socket manager and the timer.
 */
using System;
using System.Reflection;
using System.Timers;

namespace MeldaLor
{
    /// <summary>
    /// Implements four callback interfaces at once: DNS results, replies and failures from the
    /// communication manager, and device-pool login and poll events. Each of these callbacks ends
    /// up in the same connection state and the same listener.
    /// </summary>
    public class MxCloudConnectionManager : MxP2PCommunicationManager.IMxListener, IMxDNSUtilsListener, IDisposable, IMxDevicePoolListener
    {
        /// <summary>
        /// Serves as the input for every outgoing request and holds the handshake status. It is
        /// replaced by the parsed copy after each successful reply and set to null by Dispose.
        /// </summary>
        private MxCloudConnectionModel mConnectionModel { get; set; }
        /// <summary>
        /// Created in resolvedURL as either the UDP or the TCP variant. On success it is passed to
        /// the listener together with the device model, and Dispose also disposes it.
        /// </summary>
        private MxP2PCommunicationManager mP2PCommunicationManager { get; set; }
        /// <summary>
        /// Stays null until a success reply has been handled. After that, the timer handler and
        /// onDeviceLoginResult read it.
        /// </summary>
        private MxDeviceDBModel mDeviceDBModel;

        /// <summary>
        /// Because the listener is held only through this weak reference, this manager does not
        /// keep it alive. Once the listener is collected, the getter returns null and every
        /// notification is skipped.
        /// </summary>
        private System.WeakReference mWeakRef;
        /// <summary>
        /// Assigning null stores a WeakReference whose Target is null. The getter then returns
        /// null, which is how unRegisterListener and Dispose silence notifications.
        /// </summary>
        private IMxCloudConnectionManagerListener mListener
        {
            get
            {
                return mWeakRef?.Target as IMxCloudConnectionManagerListener;
            }
            set
            {
                mWeakRef = new System.WeakReference(value);
            }
        }

        /// <summary>
        /// Runs while the code waits for device credentials after an acknowledgement reply. Only
        /// startConnectionDetailsTimer creates or destroys it.
        /// </summary>
        private System.Timers.Timer mConnectionAckTimer;
        /// <summary>
        /// Interval in milliseconds for System.Timers.Timer, so the wait lasts 45 seconds.
        /// </summary>
        private const int CONNECTION_ACK_WAIT_TIME = 45000;

        private MxDNSUtils dNSUtils;
        private bool mIsConnectingRelayServer = false;
        private bool isDisposed = false;

        /// <summary>
        /// Creating the DNS helper with this object as its listener only wires things up. No
        /// network work begins until initCloudConnectionRequest is called.
        /// </summary>
        public MxCloudConnectionManager(MxCloudConnectionModel connectionModel, IMxCloudConnectionManagerListener listener)
        {
            mConnectionModel = connectionModel;
            mListener = listener;
            dNSUtils = new MxDNSUtils(this);
        }

        /// <summary>
        /// Replaces the weakly held listener. The caller must keep its own strong reference, or
        /// notifications stop once the listener is collected.
        /// </summary>
        public void registerListener(IMxCloudConnectionManagerListener listener)
        {
            mListener = listener;
        }

        public void unRegisterListener()
        {
            mListener = null;
        }

        /// <summary>
        /// Starts the handshake by resolving mCloudServerIP. Exceptions thrown here are only
        /// logged, so the listener hears nothing about them.
        /// </summary>
        public void initCloudConnectionRequest()
        {
            try
            {
                dNSUtils.resolveIP(mConnectionModel.mCloudServerIP);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Receives the DNS result. It builds the communication manager that matches
        /// mP2PConnectionMode, binds it, and sends the first request. A null resolved address and
        /// any exception both report the generic "-1" error message to the listener.
        /// </summary>
        public void resolvedURL(MxDNSInfo dnsInfo)
        {
            try
            {
                if (dnsInfo.mResolvedIPAddress != null)
                {
                    // Any mode other than UDP falls through to TCP. Only the TCP manager receives
                    // the device id.
                    if (mConnectionModel.mP2PConnectionMode == MxP2PConnectionMode.UDP)
                    {
                        mP2PCommunicationManager = new MxUDPCommunicationManager("Cloud_Connection", MxP2PCommunicationManager.MxCommunicationEP.Cloud_Server);
                    }
                    else
                    {
                        mP2PCommunicationManager = new MxTCPCommunicationManager("Cloud_Connection", MxP2PCommunicationManager.MxCommunicationEP.Cloud_Server, mConnectionModel.mDeviceId);
                    }

                    // initSocket writes the local port it bound through the out parameter. That
                    // port is stored as mClientLocalPort and later copied into the device model.
                    int port = 0;
                    if (mP2PCommunicationManager.initSocket(
                                mConnectionModel.mClientLocalIP,
                                dnsInfo.mResolvedIPAddress.ToString(),
                                mConnectionModel.mCloudServerPort,
                                out port) == MxError.ERR_NONE)
                    {
                        mConnectionModel.mClientLocalPort = port;
                        // A model already marked CONNECTING_CLOUD_FOR_RELAY takes the fallback
                        // route, which sends command 2002. Otherwise the plain request goes out as
                        // command 2001.
                        if (mConnectionModel.mP2PDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTING_CLOUD_FOR_RELAY)
                        {
                            prepareFallbackConnectionRequest();
                        }
                        else
                        {
                            prepareConnectionRequest();
                            // The status is set to CONNECTING_CLOUD only after the request has
                            // been sent. The relay path keeps its existing status.
                            mConnectionModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.CONNECTING_CLOUD;
                        }

                    }
                    else
                    {
                        showConnectionError(MxError.ERR_NO_CONNECTION_TO_CLOUD);
                        if (mConnectionModel?.mP2PDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTING_CLOUD_FOR_RELAY)
                        {
                            if (mListener != null)
                                mListener.updateProcessStatus(LOGIN_PROCESS_STATUS.CLOUD_CONNECTION_FAIL, false, true, false);
                        }
                        else
                        {
                            if (mListener != null)
                                mListener.updateProcessStatus(LOGIN_PROCESS_STATUS.SERVER_CONNECTION_FAIL, false, true, false);
                        }
                    }
                }
                else
                {
                    // No address could be resolved, so the listener is told about the failure
                    // directly. The model status is left unchanged here, unlike in
                    // showConnectionError.
                    if (mListener != null)
                        mListener.connectionFailed(MxErrorCodeHelper.getSharedInstance().getErrorMsg("-1"));
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
                if (mListener != null)
                    mListener.connectionFailed(MxErrorCodeHelper.getSharedInstance().getErrorMsg("-1"));
            }
        }

        /// <summary>
        /// Handles every reply to a request sent with this object as its callback. A null
        /// commandDetails is ignored. A parse error goes to showConnectionError. A nonzero
        /// errorCode in the reply is turned into text by getErrorMsg.
        /// </summary>
        public void onResponseReceived(MxP2PCommandDetails commandDetails)
        {
            try
            {
                if (commandDetails != null)
                {
                    var connectionModel = mConnectionModel;
                    // The parser receives the current model as its source and returns a result
                    // model through the out variable. mConnectionModel is replaced only when
                    // parsing returns ERR_NONE, so a bad reply leaves the previous state in place.
                    var resType = MxUDPCommandParser.parseCloudConnectionResponse(commandDetails.mRawResponseData, out connectionModel, mConnectionModel);

                    if (resType == MxError.ERR_NONE)
                    {
                        mConnectionModel = connectionModel;
                        if (mConnectionModel.errorCode == MxError.ERR_NONE)
                        {
                            switch (mConnectionModel.mCommandId)
                            {
                                // Reply 2503 switches the request type to P2P_Authentication and
                                // sends request 2001 again with keepListening set.
                                case 2503:
                                    mConnectionModel.mRequestConnectionType = MxCloudConnectionRequestType.P2P_Authentication;
                                    prepareConnectionRequest(true);
                                    break;
                                // Reply 2504 moves the status to WAITING_FOR_DEVICE_CREDENTIALS
                                // and starts the 45-second timer. If no 2501 reply arrives before
                                // it fires, the handshake fails.
                                case 2504:
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "P2P Acknowledgement recevied");
                                    mConnectionModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.WAITING_FOR_DEVICE_CREDENTIALS;
                                    startConnectionDetailsTimer(true);
                                    break;
                                // Reply 2501 completes the direct path. The timer is stopped first
                                // so it cannot report a failure after success, then the listener
                                // hears SERVER_CONNECTION_SUCCESS before it receives the device
                                // model.
                                case 2501:
                                    startConnectionDetailsTimer(false);

                                    if (mListener != null)
                                        mListener.updateProcessStatus(LOGIN_PROCESS_STATUS.SERVER_CONNECTION_SUCCESS, true, true, false);

                                    startConnectionToP2PDevice();
                                    break;
                                // Reply 2506 is the relay counterpart of 2503: the request type
                                // becomes P2P_Relay_Authentication and the fallback request 2002
                                // is sent again with keepListening set.
                                case 2506:
                                    mConnectionModel.mRequestConnectionType = MxCloudConnectionRequestType.P2P_Relay_Authentication;
                                    prepareFallbackConnectionRequest(true);
                                    break;
                                // Reply 2507 is the relay counterpart of 2504. It waits up to 45
                                // seconds for the 2505 reply.
                                case 2507:
                                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "P2P Relay Acknowledgement recevied");
                                    mConnectionModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.WAITING_FOR_RELAY_DEVICE_CREDENTIALS;
                                    startConnectionDetailsTimer(true);
                                    break;
                                // Reply 2505 completes the relay path. It works like 2501 but
                                // reports CLOUD_CONNECTION_SUCCESS and builds the device model
                                // with the relay status.
                                case 2505:
                                    startConnectionDetailsTimer(false);

                                    if (mListener != null)
                                        mListener.updateProcessStatus(LOGIN_PROCESS_STATUS.CLOUD_CONNECTION_SUCCESS, true, true, false);

                                    startConnectionToRelayDevice();
                                    break;
                            }
                        }
                        else
                        {
                            // The server answered but included a nonzero error code. Only the
                            // codes listed in getErrorMsg produce text, and this branch leaves the
                            // model status unchanged.
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "P2P Connection failure error");
                            var errorMsg = getErrorMsg(mConnectionModel.errorCode);
                            if (mListener != null)
                                mListener.connectionFailed(errorMsg);
                        }
                    }
                    else
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "P2P Response Parser Error");
                        showConnectionError(resType);

                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Called when the communication manager gives up. A socket timeout is reported as
        /// ERR_NO_CONNECTION_TO_CLOUD, and any other code is passed through unchanged.
        /// </summary>
        public void onCommunicationFailed(int error)
        {
            try
            {
                if (error == MxError.ERR_SOCK_TIME_OUT)
                    error = MxError.ERR_NO_CONNECTION_TO_CLOUD;

                showConnectionError(error);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Builds the request from the current model and sends it as command 2001. The
        /// keepListening variant passes 15525 instead of 15000 and true instead of false, and both
        /// variants pass 5 and 20. If building fails, the error is reported and nothing is sent.
        /// </summary>
        private void prepareConnectionRequest(bool keepListening = false)
        {
            try
            {
                byte[] data = null;
                var resType = MxUDPCommandBuilder.getCloudConnectionRequestData(mConnectionModel, out data);

                if (resType == MxError.ERR_NONE)
                {
                    if (keepListening)
                        mP2PCommunicationManager.sendP2PCloudMsg(data, 2001, this, 15525, 5, 20, keepListening);
                    else
                        mP2PCommunicationManager.sendP2PCloudMsg(data, 2001, this, 15000, 5, 20, keepListening);
                }
                else
                {
                    showConnectionError(resType);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Sets the request type to P2P_Details_Ack on the shared model before building. That type
        /// persists in mConnectionModel for any request built later.
        /// </summary>
        private void prepareConnectionAckRequest()
        {
            try
            {
                byte[] data = null;
                mConnectionModel.mRequestConnectionType = MxCloudConnectionRequestType.P2P_Details_Ack;
                var resType = MxUDPCommandBuilder.getCloudConnectionRequestData(mConnectionModel, out data);

                if (resType == MxError.ERR_NONE)
                {
                    // Sent as command 2004 with -1 for both of the arguments that the other sends
                    // set to 5 and 20.
                    mP2PCommunicationManager.sendP2PCloudMsg(data, 2004, this, 15000, -1, -1, false);
                }
                else
                {
                    showConnectionError(resType);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The relay counterpart of prepareConnectionRequest. It sends command 2002, passing 16525
        /// with keepListening or 16000 without it, and it is public, so code outside this class may
        /// also start the relay path.
        /// </summary>
        public void prepareFallbackConnectionRequest(bool keepListening = false)
        {
            try
            {
                byte[] data = null;
                var resType = MxUDPCommandBuilder.getCloudConnectionRequestData(mConnectionModel, out data);

                if (resType == MxError.ERR_NONE)
                {
                    if (keepListening)
                        mP2PCommunicationManager.sendP2PCloudMsg(data, 2002, this, 16525, 5, 20, true);
                    else
                        mP2PCommunicationManager.sendP2PCloudMsg(data, 2002, this, 16000, 5, 20, false);
                }
                else
                {
                    showConnectionError(resType);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The common failure sink. It marks the model DISCONNECTED_DEVICE and passes the text
        /// looked up for the error code, converted to a string, to connectionFailed. The null check
        /// lets it run after Dispose has cleared the model.
        /// </summary>
        private void showConnectionError(int error)
        {
            try
            {
                if (mConnectionModel != null)
                    mConnectionModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.DISCONNECTED_DEVICE;
                if (mListener != null)
                {
                    mListener.connectionFailed(MxErrorCodeHelper.getSharedInstance().getErrorMsg(error.ToString()));
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

        }

        /// <summary>
        /// Maps server-side error codes in the reply to fixed messages. For example, 102 yields
        /// "Device is offline". Any code not listed, such as 999, yields an empty message, which is
        /// still passed to connectionFailed.
        /// </summary>
        private string getErrorMsg(int errorCode)
        {
            var errorMsg = string.Empty;
            try
            {
                switch (errorCode)
                {
                    case 1:
                        errorMsg = "Incomplete data";
                        break;
                    case 101:
                        errorMsg = "Invalid device ID";
                        break;
                    case 102:
                        errorMsg = "Device is offline";
                        break;
                    case 103:
                        errorMsg = "Invalid data";
                        break;
                    case 104:
                        errorMsg = "Client is not active";
                        break;
                    case 105:
                        errorMsg = "Maximum P2P session limit reached";
                        break;
                    case 106:
                        errorMsg = "Resource not available";
                        break;
                    case 107:
                        errorMsg = "Device cannot obtain Public IP";
                        break;
                    case 300:
                        errorMsg = "Device Failed to connect with Contoso Cloud Server";
                        break;
                    case 301:
                        errorMsg = "Bandwidth not available with Contoso Cloud Server";
                        break;
                    case 302:
                        errorMsg = "Resource not available with Contoso Cloud Server";
                        break;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return errorMsg;
        }

        /// <summary>
        /// Final step of the direct path. prepareDeviceModel logs its own exceptions, so
        /// connectionSuccess is still called even if copying stopped partway through.
        /// </summary>
        private void startConnectionToP2PDevice()
        {
            try
            {
                // Making Device Model With Available Details
                prepareDeviceModel();
                if (mListener != null)
                {
                    mListener.connectionSuccess(mDeviceDBModel, mP2PCommunicationManager);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Same as startConnectionToP2PDevice, except that the device model is marked
        /// AUTHENTICATING_CLOUD_FOR_RELAY.
        /// </summary>
        private void startConnectionToRelayDevice()
        {
            try
            {
                // Making Device Model With Available Details
                prepareDeviceModel(true);
                if (mListener != null)
                {
                    mListener.connectionSuccess(mDeviceDBModel, mP2PCommunicationManager);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Copies the negotiated connection details into a new MxDeviceDBModel. The connection mode
        /// is always set to P2P, whichever path succeeded. The new object replaces any earlier one.
        /// </summary>
        private void prepareDeviceModel(bool isConnectingRelay = false)
        {
            try
            {
                mDeviceDBModel = new MxDeviceDBModel();
                mDeviceDBModel.mDeviceIdentifier = mConnectionModel.mDeviceId;
                mDeviceDBModel.mLocalIP = mConnectionModel.mDeviceLocalIP;
                mDeviceDBModel.mLocalPort = mConnectionModel.mDeviceLocalPort;
                mDeviceDBModel.mP2PPublicIP = mConnectionModel.mDevicePublicIP;
                mDeviceDBModel.mP2PPublicPort = mConnectionModel.mDevicePublicPort;
                mDeviceDBModel.mDeviceName = mConnectionModel.mDeviceName;
                mDeviceDBModel.mConnectionMode = MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P;
                mDeviceDBModel.mUsrNm = mConnectionModel.mDeviceUserName;
                mDeviceDBModel.mPswd = mConnectionModel.mDevicePassword;

                mDeviceDBModel.mCloudServerIP = mConnectionModel.mCloudServerIP;
                mDeviceDBModel.mCloudServerPort = mConnectionModel.mCloudServerPort;

                mDeviceDBModel.mClientLocalIP = mConnectionModel.mClientLocalIP;
                mDeviceDBModel.mClientLocalPort = mConnectionModel.mClientLocalPort;
                mDeviceDBModel.mClientPublicIP = mConnectionModel.mClientPublicIP;
                mDeviceDBModel.mClientPublicPort = mConnectionModel.mClientPublicPort;
                mDeviceDBModel.mDeviceToken = mConnectionModel.mDeviceToken;
                mDeviceDBModel.mP2PConnectionMode = mConnectionModel.mP2PConnectionMode;
                mDeviceDBModel.mRequestFrom = mConnectionModel.mRequestFrom;
                mDeviceDBModel.mIsFallbackToRelayEnable = mConnectionModel.mIsFallbackToRelayEnable;
                mDeviceDBModel.mRelayServerIp = mConnectionModel.mRelayServerIp;
                mDeviceDBModel.mRelayServerPort = mConnectionModel.mRelayServerPort;

                mDeviceDBModel.mDeviceFallbackEnable = mConnectionModel.mDeviceFallbackEnable; ;
                mDeviceDBModel.mClientModel = mConnectionModel.mClientModel;
                mDeviceDBModel.mClientConnMode = mConnectionModel.mClientConnMode;

                // The status in the device model tells whoever receives it which authentication
                // step comes next.
                if (isConnectingRelay)
                    mDeviceDBModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.AUTHENTICATING_CLOUD_FOR_RELAY;
                else
                    mDeviceDBModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.AUTHENTICATING_CLOUD;

                // mStrKey and mDeviceUUID are copied only when they are non-empty, so the new
                // model keeps its own defaults for them otherwise.
                if (!string.IsNullOrEmpty(mConnectionModel.mStrKey))
                {
                    mDeviceDBModel.mStrKey = mConnectionModel.mStrKey;
                }
                if (!string.IsNullOrEmpty(mConnectionModel.mDeviceUUID))
                {
                    mDeviceDBModel.mDeviceUUID = mConnectionModel.mDeviceUUID;
                    // Looks up an already known device with the same UUID in the application-wide
                    // list so its channel list can be reused. If no device matches, the new model
                    // keeps whatever channel list it was created with.
                    var dev = MxApplication.mSharedInstance.mDeviceList.Find(obj =>
                    {
                        return obj.mDeviceUUID.Equals(mDeviceDBModel.mDeviceUUID);
                    });
                    if (dev != null)
                    {
                        mDeviceDBModel.mChannelList = dev.mChannelList;
                    }

                    if (mDeviceDBModel.mChannelList.Count > 0)
                    {
                        Console.WriteLine("Channel List Found");
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Passing true always clears any existing timer first, so at most one timer and one
        /// Elapsed subscription exist at a time. Passing false is a no-op when no timer exists.
        /// </summary>
        private void startConnectionDetailsTimer(bool start)
        {
            try
            {
                if (start)
                {
                    // Without this step, a second acknowledgement would leave the old timer
                    // running, and its handler would later report a failure.
                    startConnectionDetailsTimer(false);
                    mConnectionAckTimer = new Timer(CONNECTION_ACK_WAIT_TIME);
                    mConnectionAckTimer.Enabled = true;
                    mConnectionAckTimer.Elapsed += connetionDetailsTimer_Elapsed;
                    mConnectionAckTimer.Start();
                }
                else
                {
                    // The handler is unsubscribed before disposal so that a tick already queued
                    // for a stopped timer does not reach this object through the old subscription.
                    if (mConnectionAckTimer != null)
                    {
                        mConnectionAckTimer.Stop();
                        mConnectionAckTimer.Enabled = false;
                        mConnectionAckTimer.Elapsed -= connetionDetailsTimer_Elapsed;
                        mConnectionAckTimer.Close();
                        mConnectionAckTimer.Dispose();
                        mConnectionAckTimer = null;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when no credentials reply arrived in time. It stops the
        /// timer, reports the matching DETAILS_NOT_RECEIVED status, reports the connection error,
        /// and then detaches the listener.
        /// </summary>
        private void connetionDetailsTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                startConnectionDetailsTimer(false);
                // This compares the status of the device model, not the connection model. The
                // device model is null until a success reply, in which case the comparison is
                // false and the direct-path messages are sent.
                if (mDeviceDBModel?.mP2PDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTING_CLOUD_FOR_RELAY)
                {
                    if (mListener != null)
                        mListener.updateProcessStatus(LOGIN_PROCESS_STATUS.RELAY_DEVICE_DETAILS_NOT_RECEIVED, false, true, false);
                    showConnectionError(MxError.ERR_FAILED_TO_CONNECT_TO_CLOUD);
                }
                else
                {
                    if (mListener != null)
                        mListener.updateProcessStatus(LOGIN_PROCESS_STATUS.DEVICE_DETAILS_NOT_RECEIVED, false, true, false);
                    showConnectionError(MxError.ERR_NO_RESPONSE_FRM_CLOUD);
                }
                // Unregistering comes last so that both notifications above still reach the
                // listener. Later replies are still processed but no longer notify anyone.
                unRegisterListener();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #region DevicePoolListener
        /// <summary>
        /// Device-pool callback. A failed login affects this handshake only when the device is in
        /// P2P mode and its identifier equals the one in mDeviceDBModel. In that case the pool's
        /// error code is reported through showConnectionError.
        /// </summary>
        public void onDeviceLoginResult(bool isLoginSuccess, MxDeviceManager deviceMgr, int errorCode, string errorMsg)
        {
            try
            {
                if (isLoginSuccess)
                {
                    if (mListener != null)
                    {
                    }
                }
                else
                {
                    // Login failures of devices in other connection modes are ignored.
                    if (deviceMgr.mDeviceDBModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                    {
                        // Compares against the device model built by this manager, so it only
                        // matches after a success reply has created that model.
                        if (deviceMgr.mDeviceDBModel.mDeviceIdentifier.Equals(mDeviceDBModel.mDeviceIdentifier))
                        {
                            Console.WriteLine("Same Login Falied");
                            showConnectionError(errorCode);
                        }
                        else
                        {
                            Console.WriteLine("Same Login Falied Not");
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
        /// A poll failure on any device in P2P mode is reported as this connection's error. Unlike
        /// the login case, the device identifier is not checked.
        /// </summary>
        public void onDevicePollfail(MxDeviceManager deviceMgr, int errorCode)
        {
            try
            {
                if (deviceMgr.mDeviceDBModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                {
                    showConnectionError(errorCode);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Logouts from the device pool are accepted but have no effect on this manager.
        /// </summary>
        public void onDeviceLogout(MxDeviceManager deviceMgr, int errorCode)
        {

        }
        #endregion

        #region Dispose
        /// <summary>
        /// Runs its cleanup only once, guarded by isDisposed. Clearing the listener first means
        /// that any notifications triggered during teardown go nowhere.
        /// </summary>
        private void Dispose(bool disposing)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, string.Format("{0} : {1} - disposing : {2}, isDisposed : {3}",
                                            MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, disposing, isDisposed));
                if (!this.isDisposed)
                {
                    mListener = null;
                    mConnectionModel = null;

                    // This disposes the communication manager that connectionSuccess may already
                    // have handed to the listener.
                    mP2PCommunicationManager?.Dispose();

                    // Stops and disposes any pending credentials timer so it cannot fire after
                    // teardown.
                    startConnectionDetailsTimer(false);

                    isDisposed = true;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        /// <summary>
        /// Public entry point. Exceptions are logged and not rethrown, so callers never see a
        /// failure from Dispose.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        #endregion
    }
}
