/*
 * Drives one device's connection life cycle, either through a configuration-then-polling path for
 * direct devices or through a cloud-assisted P2P path that can fall back to a relay. Config, poll,
 * logout and event tasks, plus the cloud and P2P login managers, report back through the listener
 * interfaces this class implements, and those callbacks choose the next step, such as polling
 * after a config success or re-running configuration after a poll failure. Connection state lives
 * in mDeviceStatus and in the device model's mP2PDeviceStatus, which is published to the shared
 * application object after changes. Two timers drive delayed work: a ten-second reconnect timer
 * and a five-second event fetch timer. Dispose tears down every task, manager and timer once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using MxDeviceDBModel = MeldaLor.MxDeviceDBModel;
using System.Reflection;

namespace MeldaLor
{
    /// <summary>
    /// Listener objects and the device model are held through WeakReference, so the manager does
    /// not keep them alive; any getter can return null after collection, which is why many methods
    /// look the model up again by mDeviceUUID in MxApplication.mSharedInstance.mDeviceList.
    /// One-shot login results go to mDeviceLoginListener, which is cleared after reporting, while
    /// mListener receives config, polling and logout outcomes.
    /// </summary>
    public class MxDeviceManager : IMxConfigTaskListner, IMxLogoutTaskListener, IMxDevicePollTaskListner, IDisposable, IMxP2PLoginManagerListener, IMxCloudConnectionManagerListener, IMxConnectivityTaskListener, IMxReceiveEventsTaskListner
    {
        /// <summary>
        /// Weak handle behind mDeviceDBModel; its Target becomes null once no other code holds the
        /// model.
        /// </summary>
        WeakReference mWeakDeviceDB;
        /// <summary>
        /// Assigning null is ignored, so the previous weak reference stays. Reading yields null
        /// before the first non-null assignment or after the model has been collected.
        /// </summary>
        public MxDeviceDBModel mDeviceDBModel
        {
            get
            {
                if (mWeakDeviceDB != null)
                    return mWeakDeviceDB.Target as MxDeviceDBModel;
                else
                    return null;
            }
            private set
            {
                if (value != null)
                {
                    mWeakDeviceDB = new WeakReference(value);
                }
            }
        }
        /// <summary>
        /// Snapshot of the login steps of the last failed attempt; updateLoginProcessStatus
        /// replaces it as a whole whenever a step reports failure.
        /// </summary>
        public List<MxLoginProcessStaus> mLoginProcessStatus;
        /// <summary>
        /// Steps of the attempt in progress; cleared when a step asks for it and appended to on
        /// every status update.
        /// </summary>
        public List<MxLoginProcessStaus> mTempLoginProcessStatus;

        /// <summary>
        /// Shared by mDeviceStatus and the model's mP2PDeviceStatus; startP2PDeviceConnection
        /// branches on the model's copy, most other methods on mDeviceStatus.
        /// </summary>
        public enum DEVICE_STATUS
        {
            CONNECTING_CLOUD,
            CONNECTING_CLOUD_FOR_RELAY,
            WAITING_FOR_DEVICE_CREDENTIALS,
            WAITING_FOR_RELAY_DEVICE_CREDENTIALS,
            CONNECTING_DEVICE,
            CONNECTING_RELAY,
            CONNECTED_DEVICE,
            HOLD,
            P2P_DISABLE,
            DISCONNECTED_DEVICE,
            LOG_OUT,
            LOGIN_FAILED,
            AUTHENTICATING_CLOUD,
            AUTHENTICATING_CLOUD_FOR_RELAY,
        }

        /// <summary>
        /// Until a method sets it, this holds CONNECTING_CLOUD, the enum's zero value, which falls
        /// to the default case in startNonP2PDeviceConnection.
        /// </summary>
        public DEVICE_STATUS mDeviceStatus { get; private set; }

        private WeakReference _loginProcessStatusListener;

        /// <summary>
        /// Receives each login step from updateLoginProcessStatus; assigning null drops the weak
        /// handle so the getter returns null.
        /// </summary>
        public IMxLoginProcessStausListener mloginProcessStatusListener
        {
            get { if (_loginProcessStatusListener != null) { return _loginProcessStatusListener.Target as IMxLoginProcessStausListener; } else { return null; } }
            set
            {
                if (value != null)
                {
                    _loginProcessStatusListener = new WeakReference(value);
                }
                else
                {
                    _loginProcessStatusListener = null;
                }
            }
        }

        WeakReference mWeakRefListner;
        /// <summary>
        /// Target of config, polling and logout results. The setter wraps even a null value, in
        /// which case the getter returns null through the empty Target.
        /// </summary>
        private IMxDeviceManagerListener mListener
        {
            get { if (mWeakRefListner != null) { return (mWeakRefListner.Target as IMxDeviceManagerListener); } else { return null; } }
            set { mWeakRefListner = new WeakReference(value); }
        }

        /// <summary>
        /// Each task is created only when its field is null, and is disposed and nulled by the
        /// methods that stop it and by shutDownSystem.
        /// </summary>
        private MxConfigTask mConfigTask;
        private MxDevicePollTask mPollingTask;
        private MxLogoutTask mLogoutTask;
        private MxReceiveEventsTask mReceiveEventsTask;

        private WeakReference _deviceLoginListener;
        /// <summary>
        /// One-shot receiver of the login outcome; each method that reports to it sets it to null
        /// right after, except onConnectionResult, which clears it a few lines later.
        /// </summary>
        public IMxDeviceLoginListener mDeviceLoginListener
        {
            get { if (_deviceLoginListener != null) { return _deviceLoginListener.Target as IMxDeviceLoginListener; } else { return null; } }
            set
            {
                if (value != null)
                {
                    _deviceLoginListener = new WeakReference(value);
                }
                else
                {
                    _deviceLoginListener = null;
                }
            }
        }

        /// <summary>
        /// Transport socket for the P2P path. startP2PDeviceConnection uses a supplied one, keeps
        /// an existing one or creates a UDP or TCP one; closeP2PCommunication leaves it in place,
        /// so a later attempt may reuse it.
        /// </summary>
        public MxP2PCommunicationManager mP2PManager;
        /// <summary>
        /// Replaced on each P2P attempt by a new instance built on a snapshot of the model.
        /// </summary>
        public MxP2PLoginManager mP2PLoginManager { get; set; }
        private MxConnectivityTask mConnectivityTask;
        private MxCloudConnectionManager mCloudConnectionManager;
        /// <summary>
        /// Reconnect timer; at most one exists because starting it first disposes the previous one.
        /// </summary>
        private System.Threading.Timer mConnectionTimer;

        /// <summary>
        /// Cached key used to find the model in the shared device list after the weak reference has
        /// gone empty.
        /// </summary>
        public string mDeviceUUID;
        /// <summary>
        /// Snapshot of the model handed to config tasks and the P2P login manager, rebuilt by
        /// prepareDeviceModel before each hand-off.
        /// </summary>
        private MxDeviceDBModel mTempDBModel;
        /// <summary>
        /// Set once an event fetch has been started, and cleared when results arrive or when the
        /// connection is re-established or resumed.
        /// </summary>
        private bool mEventReceiveIsOn;
        /// <summary>
        /// Five-second delay before an event fetch; restarted on each getEvent call.
        /// </summary>
        private System.Timers.Timer mReceiveEventTimer;

        /// <summary>
        /// Needs a non-null model: a null one leaves the getter returning null, so the UUID read
        /// throws, which is caught and logged, leaving both status lists null.
        /// </summary>
        public MxDeviceManager(IMxDeviceManagerListener listener, MxDeviceDBModel deviceDbModel, IMxDeviceLoginListener loginListener)
        {
            try
            {
                // Stored weakly, so the model stays readable only while other code holds it.
                mDeviceDBModel = deviceDbModel;
                mListener = listener;
                mDeviceLoginListener = loginListener;

                mDeviceUUID = mDeviceDBModel.mDeviceUUID;
                // Builds the first snapshot; prepareDeviceModel matches against the cached
                // mDeviceUUID, so the UUID must be cached first.
                prepareDeviceModel(deviceDbModel, ref mTempDBModel);

                mLoginProcessStatus = new List<MxLoginProcessStaus>();
                mTempLoginProcessStatus = new List<MxLoginProcessStaus>();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Fills a fresh model field by field and assigns it through ref, so the caller's field is
        /// replaced even if copying stops partway on an exception. Copying is explicit, so a field
        /// added to MxDeviceDBModel is not carried into snapshots until it is listed here.
        /// </summary>
        private void prepareDeviceModel(MxDeviceDBModel copyFrom, ref MxDeviceDBModel copyTo)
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
                copyTo.mDeviceType = copyFrom.mDeviceType;
                copyTo.mRelayServerIp = copyFrom.mRelayServerIp;
                copyTo.mRelayServerPort = copyFrom.mRelayServerPort;
                copyTo.mDeviceFallbackEnable = copyFrom.mDeviceFallbackEnable;
                copyTo.mIsFallbackToRelayEnable = copyFrom.mIsFallbackToRelayEnable;
                copyTo.mClientModel = copyFrom.mClientModel;
                copyTo.mClientConnMode = copyFrom.mClientConnMode;
                copyTo.mRequestFrom = copyFrom.mRequestFrom;
                // An empty key or UUID is not copied, leaving the target with whatever default
                // MxDeviceDBModel gives that field.
                if (!string.IsNullOrEmpty(copyFrom.mStrKey))
                {
                    copyTo.mStrKey = copyFrom.mStrKey;
                }
                if (!string.IsNullOrEmpty(copyFrom.mDeviceUUID))
                {
                    copyTo.mDeviceUUID = copyFrom.mDeviceUUID;
                    // The lookup uses this manager's cached mDeviceUUID, not the source model's,
                    // so channels are carried over only when the app's device list holds an entry
                    // for the managed device.
                    if (MxApplication.mSharedInstance.mDeviceList.Find(obj => obj.mDeviceUUID.Equals(mDeviceUUID)) != null)
                    {
                        copyTo.mChannelList = copyFrom.mChannelList;
                    }
                    if (copyTo.mChannelList.Count > 0)
                    {
                        Console.WriteLine("Channel List Found");
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Only logs; Dispose suppresses finalization, so this runs only for instances that were
        /// never disposed.
        /// </summary>
        ~MxDeviceManager()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", GetType().Name, MxUtils.getCallerName());
        }

        /// <summary>
        /// Restarts the direct-device path from scratch: disposes the logout, config, poll and
        /// event tasks, then starts a new config task on a fresh snapshot. onConfigSuccess
        /// continues with startPolling, and onConfigFail reports the failure.
        /// </summary>
        public void getConfiguration()
        {
            try
            {
                if (mLogoutTask != null)
                {
                    mLogoutTask.Dispose();
                    mLogoutTask = null;
                }
                if (mConfigTask != null)
                {
                    mConfigTask.Dispose();
                    mConfigTask = null;
                }
                if (mPollingTask != null)
                {
                    mPollingTask.Dispose();
                    mPollingTask = null;
                }
                if (mReceiveEventsTask != null)
                {
                    mReceiveEventsTask.Dispose();
                    mReceiveEventsTask = null;
                }
                // Always true here because the config task was just cleared above.
                if (mConfigTask == null)
                {
                    mDeviceStatus = DEVICE_STATUS.CONNECTING_DEVICE;
                    // The model is re-fetched by UUID if the weak reference has emptied; the
                    // status is already CONNECTING_DEVICE at this point.
                    if (mDeviceDBModel == null)
                        mDeviceDBModel = MxApplication.mSharedInstance.mDeviceList.Find(obj => obj.mDeviceUUID.Equals(mDeviceUUID));
                    // The snapshot is rebuilt each time so the config task sees the model's
                    // current values.
                    prepareDeviceModel(mDeviceDBModel, ref mTempDBModel);
                    mConfigTask = new MxConfigTask(mTempDBModel, this);
                    // The second argument is true only when the request came from the device
                    // configuration page.
                    mConfigTask.startDeviceConfigTask(true, mDeviceDBModel.mRequestFrom == MxDeviceDBModel.MxRequestFromPage.DEVICE_CONFIGURATION);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Swaps the weak model and re-caches its UUID so later lookups find this device; a null
        /// argument leaves the old model in place because the setter ignores null.
        /// </summary>
        public void updateDeviceModel(MxDeviceDBModel deviceDBModel)
        {
            try
            {
                mDeviceDBModel = deviceDBModel;
                mDeviceUUID = mDeviceDBModel.mDeviceUUID;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Starts or resumes polling with the current model; an existing polling task is reused and
        /// restarted, not recreated. Results arrive in onPollAttemptSuccess, onPollLoginResult and
        /// onDevicePollFail.
        /// </summary>
        public void startPolling()
        {
            try
            {
                if (mLogoutTask != null)
                {
                    mLogoutTask.Dispose();
                    mLogoutTask = null;
                }
                if (mDeviceDBModel == null)
                    mDeviceDBModel = MxApplication.mSharedInstance.mDeviceList.Find(obj => obj.mDeviceUUID.Equals(mDeviceUUID));
                if (mPollingTask == null)
                {
                    mPollingTask = new MxDevicePollTask(mDeviceDBModel, this);
                }
                mDeviceStatus = DEVICE_STATUS.CONNECTING_DEVICE;
                mPollingTask.startDevicePollingTask(mDeviceDBModel);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Switches the manager to the direct path: drops the cloud manager, the P2P login manager
        /// and the transport reference, cancels any pending reconnect, then acts on mDeviceStatus.
        /// </summary>
        public void startNonP2PDeviceConnection()
        {
            try
            {
                if (mCloudConnectionManager != null)
                {
                    mCloudConnectionManager.Dispose();
                }
                mCloudConnectionManager = null;
                if (mP2PLoginManager != null)
                {
                    mP2PLoginManager.Dispose();
                }
                mP2PLoginManager = null;
                // The transport reference is cleared, so a later P2P attempt builds or receives a
                // new one.
                if (mP2PManager != null)
                {
                    mP2PManager = null;
                }
                // Cancels a pending P2P reconnect so it cannot restart the cloud path after the
                // switch.
                startP2PConnectionTimer(false, 10000);
                switch (mDeviceStatus)
                {
                    case DEVICE_STATUS.CONNECTED_DEVICE:
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Device Already connected");
                        mDeviceStatus = DEVICE_STATUS.CONNECTED_DEVICE;
                        break;
                    case DEVICE_STATUS.DISCONNECTED_DEVICE:
                        mDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;
                        getConfiguration();
                        break;
                    // An attempt is already running, so nothing is restarted.
                    case DEVICE_STATUS.CONNECTING_DEVICE:
                        break;
                    // Any other status starts configuration. getConfiguration then sets
                    // CONNECTING_DEVICE, so a new manager still at CONNECTING_CLOUD ends this call
                    // in CONNECTING_DEVICE.
                    default:
                        mDeviceStatus = DEVICE_STATUS.CONNECTED_DEVICE;
                        getConfiguration();
                        break;
                }

            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Advances the P2P path one step based on the model's mP2PDeviceStatus, not mDeviceStatus.
        /// Statuses without a case, such as CONNECTING_CLOUD_FOR_RELAY,
        /// WAITING_FOR_RELAY_DEVICE_CREDENTIALS or P2P_DISABLE, leave the call with only the model
        /// swapped.
        /// </summary>
        public void startP2PDeviceConnection(MxDeviceDBModel deviceDBModel, MxP2PCommunicationManager p2pManager = null)
        {
            try
            {
                mDeviceDBModel = deviceDBModel;
                sbyte error = MxError.ERR_NONE;
                DEVICE_STATUS status = mDeviceDBModel.mP2PDeviceStatus;
                switch (status)
                {
                    // Not yet through the cloud, so a cloud connection request is sent first.
                    case DEVICE_STATUS.CONNECTING_CLOUD:
                    case DEVICE_STATUS.WAITING_FOR_DEVICE_CREDENTIALS:
                    case DEVICE_STATUS.DISCONNECTED_DEVICE:
                        connectToP2PDevice();
                        break;
                    // The cloud has supplied peer details; open or reuse the transport and start
                    // the login handshake.
                    case DEVICE_STATUS.CONNECTING_DEVICE:
                    case DEVICE_STATUS.CONNECTING_RELAY:
                    case DEVICE_STATUS.AUTHENTICATING_CLOUD:
                    case DEVICE_STATUS.AUTHENTICATING_CLOUD_FOR_RELAY:
                        error = MxError.ERR_NONE;
                        // A transport from the caller wins over one kept from an earlier attempt;
                        // only when neither exists is one created, and only that case can set
                        // error.
                        if (p2pManager != null)
                        {
                            mP2PManager = p2pManager;
                        }
                        else if (mP2PManager == null)
                        {
                            // UDP mode gets a UDP transport; every other mode gets TCP.
                            if (mDeviceDBModel.mP2PConnectionMode == MxP2PConnectionMode.UDP)
                            {
                                mP2PManager = new MxUDPCommunicationManager("Cloud_Connection", MxP2PCommunicationManager.MxCommunicationEP.Device); //p2p mode
                            }

                            else
                            {
                                mP2PManager = new MxTCPCommunicationManager("Cloud_Connection", MxP2PCommunicationManager.MxCommunicationEP.Device, mDeviceDBModel.mDeviceIdentifier); //force TCP
                            }

                            int localPort = 0;
                            // Binds the socket toward the peer's public address; the chosen local
                            // port is written back into the live model so the snapshot made below
                            // carries it.
                            error = mP2PManager.initSocket(mDeviceDBModel.mClientLocalIP, mDeviceDBModel.mP2PPublicIP, mDeviceDBModel.mP2PPublicPort, out localPort);
                            if (error == MxError.ERR_NONE)
                            {
                                mDeviceDBModel.mClientLocalPort = localPort;
                            }
                            else
                            {
                                // A failed socket is released so the next attempt builds a new
                                // one.
                                mP2PManager.Dispose();
                                mP2PManager = null;
                            }
                        }

                        // error is still ERR_NONE when a transport was supplied or reused; only a
                        // failed initSocket stops the login here.
                        if (error == MxError.ERR_NONE)
                        {
                            // The login manager gets the snapshot, a separate object from the live
                            // model.
                            prepareDeviceModel(mDeviceDBModel, ref mTempDBModel);
                            mP2PLoginManager = new MxP2PLoginManager(this, mTempDBModel, mP2PManager);
                            // Relay statuses send the request to the relay, the rest directly to
                            // the device; results come back through onDeviceLoginResponse or
                            // onFallbackToRelayRequires.
                            if (mDeviceDBModel.mP2PDeviceStatus == DEVICE_STATUS.CONNECTING_RELAY || mDeviceDBModel.mP2PDeviceStatus == DEVICE_STATUS.AUTHENTICATING_CLOUD_FOR_RELAY)
                            {
                                mP2PLoginManager.initP2PConnectionRequestToRelay();
                            }
                            else
                            {
                                mP2PLoginManager.initP2PConnectionRequestToDevice();
                            }
                        }
                        else
                        {
                            // Requests from the configuration page get a failure report and stop;
                            // other callers go back through the cloud.
                            if (mDeviceDBModel.mRequestFrom == MxDeviceDBModel.MxRequestFromPage.DEVICE_CONFIGURATION)
                            {
                                if (mDeviceLoginListener != null)
                                {
                                    mDeviceLoginListener.onDeviceLoginResult(false, this, MxError.ERR_NO_CONNECTION_TO_CLOUD, null);
                                    mDeviceLoginListener = null;
                                }
                            }
                            else
                            {
                                connectToP2PDevice();
                            }
                        }
                        break;

                    // Nothing to do beyond logging; the status is kept as connected.
                    case DEVICE_STATUS.CONNECTED_DEVICE:
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Device Already connected. on relay: {0}", mP2PLoginManager.mRelayConnectionOn);
                        mDeviceStatus = DEVICE_STATUS.CONNECTED_DEVICE;
                        break;
                   
                    // A held session is resumed rather than rebuilt; the event flag is cleared
                    // first.
                    case DEVICE_STATUS.HOLD:
                        mEventReceiveIsOn = false;
                        mP2PLoginManager.sendResumeRequestToP2PDevice();
                        break;
                    case DEVICE_STATUS.LOG_OUT:
                    case DEVICE_STATUS.LOGIN_FAILED:
                        break;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Pauses a connected P2P session: cancels any pending event fetch, marks both statuses
        /// HOLD with a timestamp, sends the hold request and publishes the status.
        /// startP2PDeviceConnection resumes the session when it sees HOLD, and stopPollingTask
        /// closes it.
        /// </summary>
        public void sendHoldRequestToDevice()
        {
            try
            {
                // A pending fetch is cancelled before the status changes.
                startReceiveEventTimer(false);
                mDeviceStatus = DEVICE_STATUS.HOLD;
                mDeviceDBModel.mP2PDeviceStatus = DEVICE_STATUS.HOLD;
                mDeviceDBModel.mLastUpdatedTime = DateTime.Now;
                mP2PLoginManager.sendHoldRequestToP2PDevice();
                MxApplication.mSharedInstance.updateP2PDeviceStatus(mDeviceDBModel);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Ends the direct session: notifies mListener with code -2, stops config and polling, and
        /// starts a logout task unless one already exists. The result comes back in onLogoutSuccess
        /// or onLogoutFail.
        /// </summary>
        public void deviceLogout()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Device Manager Log Out sent");
                if (mListener != null)
                {
                    mListener.onDevicePollingFail(this, -2, "DevicePollFail");
                }
                if (mConfigTask != null)
                {
                    mConfigTask.Dispose();
                }
                mConfigTask = null;
                if (mPollingTask != null)
                {
                    mPollingTask.Dispose();
                }
                mPollingTask = null;
                // A logout already in progress is not restarted.
                if (mLogoutTask == null)
                {
                    mLogoutTask = new MxLogoutTask(mDeviceDBModel, this);
                    mLogoutTask.startLogoutTask();
                }
                // The model is marked disconnected immediately, without waiting for the logout
                // result.
                mDeviceDBModel.mP2PDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;
                MxApplication.mSharedInstance.updateP2PDeviceStatus(mDeviceDBModel);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Stops both paths for this device: the config and polling tasks, the device connection of
        /// a held P2P session, then the cloud and login managers; both statuses end at
        /// DISCONNECTED_DEVICE.
        /// </summary>
        public void stopPollingTask()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Device Manager stopPollingTask sent");
                if (mListener != null)
                {
                    mListener.onDevicePollingFail(this, -2, "DevicePollFail");
                }
                if (mConfigTask != null)
                {
                    mConfigTask.Dispose();
                    mConfigTask = null;
                }
                if (mPollingTask != null)
                {
                    mPollingTask.Dispose();
                    mPollingTask = null;

                }

                // Only a held P2P session gets an explicit close; other states go straight to
                // closeP2PCommunication.
                if (mDeviceDBModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P
                    && mDeviceDBModel.mP2PDeviceStatus == DEVICE_STATUS.HOLD)
                {
                    mP2PLoginManager.closeP2PDeviceConnection();
                }

                // The managers are released after any close request has gone through the login
                // manager.
                closeP2PCommunication();
                mDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;
                mDeviceDBModel.mP2PDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;
                MxApplication.mSharedInstance.updateP2PDeviceStatus(mDeviceDBModel);

            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

        }
        /// <summary>
        /// Forces a P2P reconnect cycle: tears down the cloud and login managers, marks the device
        /// disconnected and schedules connectToP2PDevice ten seconds later.
        /// </summary>
        public void initConnectionRequest(bool isDeviceClosed = true)
        {
            try
            {
                // Only P2P mode takes part; direct devices fall through with no change.
                if (mDeviceDBModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                {
                    closeP2PCommunication();
                    mDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;
                    mDeviceDBModel.mP2PDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;

                    MxApplication.mSharedInstance.updateP2PDeviceStatus(mDeviceDBModel);

                    if (MxApplication.mSharedInstance.mCurrentAdapter != null)
                    {
                        MxApplication.mSharedInstance.mCurrentAdapter.updateP2PConnectivityStatus(mDeviceDBModel, false);
                    }

                    startP2PConnectionTimer(true, 10000);

                    // Passing false suppresses the polling-listener report, while a waiting
                    // one-shot login listener is always told.
                    if (isDeviceClosed && mListener != null)
                    {
                        mListener.onDevicePollingLogin(false, this, MxError.ERR_NO_CONNECTION_TO_CLOUD, null);
                    }
                    if (mDeviceLoginListener != null)
                    {
                        mDeviceLoginListener.onDeviceLoginResult(false, this, MxError.ERR_NO_CONNECTION_TO_CLOUD, null);
                        mDeviceLoginListener = null;
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        #region MxConnectivityTaskListener

        /// <summary>
        /// Result of the internet check. Success sends a P2P cloud request; failure records
        /// NO_INTERNET_CONNECTION as the only step, reports once per disconnect and may schedule a
        /// retry.
        /// </summary>
        public void onConnectionResult(bool success, int error)
        {
            try
            {
                if (success)
                {
                    sendCloudConnectionRequest(MxCloudConnectionRequestType.P2P_Connection);
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Internet Available");
                }
                else
                {
                    updateProcessStatus(LOGIN_PROCESS_STATUS.NO_INTERNET_CONNECTION, false, false, true);

                    // Listeners hear about the outage only on the transition into
                    // DISCONNECTED_DEVICE, so repeated failures do not repeat the report.
                    if (mDeviceStatus != DEVICE_STATUS.DISCONNECTED_DEVICE)
                    {
                        if (mListener != null)
                        {
                            mListener.onDevicePollingLogin(false, this, MxError.DEVICE_DISCONNECTED, "Check Internet Connectivity");
                        }
                        if (mDeviceLoginListener != null)
                        {
                            mDeviceLoginListener.onDeviceLoginResult(false, this, MxError.DEVICE_DISCONNECTED, "Check Internet Connectivity");

                        }
                    }
                    mDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;
                    // A retry is scheduled only when no caller was waiting for a login result;
                    // either way the listener is dropped afterward. With a waiting listener the
                    // attempt ends after the report; with none, connectToP2PDevice runs again ten
                    // seconds later.
                    if (mDeviceLoginListener == null)
                    {
                        startP2PConnectionTimer(true, 10000);
                    }
                    mDeviceLoginListener = null;

                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Internet Not Available");

                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion

        #region LoginProcessStatus
        /// <summary>
        /// Records one login step. Every step is appended to the in-progress list, and a failed
        /// step copies that list into mLoginProcessStatus. Example: INIT_SERVER_CONNECTION (clear,
        /// success) then SERVER_CONNECTION_FAIL (failure) leaves both lists holding those two
        /// entries.
        /// </summary>
        public void updateLoginProcessStatus(LOGIN_PROCESS_STATUS loginStatus, bool isSuccess, bool isResponse, bool shouldClear)
        {
            try
            {
                if (shouldClear)
                {
                    mTempLoginProcessStatus.Clear();
                }
                MxLoginProcessStaus status = new MxLoginProcessStaus(loginStatus, isSuccess, isResponse);
                mTempLoginProcessStatus.Add(status);

                // Successful steps only extend the in-progress list; mLoginProcessStatus changes
                // only on failure.
                if (!isSuccess)
                {
                    mLoginProcessStatus.Clear();
                    mLoginProcessStatus.AddRange(mTempLoginProcessStatus);
                }

                if (mloginProcessStatusListener != null)
                {
                    mloginProcessStatusListener.onLoginProcessStatusUpdate(status);
                }

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "LOGIN_PROCESS_STATUS: {0}", loginStatus.ToString());
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion

        #region P2P Connection

        /// <summary>
        /// Feeds a success result straight into onConnectionResult, so a cloud request is sent
        /// without a connectivity check, then tells the current adapter the device is not
        /// connected.
        /// </summary>
        private void connectToP2PDevice()
        {
            try
            {
                onConnectionResult(true, MxError.ERR_NONE);

                if (MxApplication.mSharedInstance.mCurrentAdapter != null)
                {
                    MxApplication.mSharedInstance.mCurrentAdapter.updateP2PConnectivityStatus(mDeviceDBModel, false);
                }

            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Opens a cloud session for the device. The request type picks the status placed on both
        /// the request and the model: CONNECTING_CLOUD_FOR_RELAY for relay details,
        /// DISCONNECTED_DEVICE otherwise, which connectionFailed later reads to choose its failure
        /// step.
        /// </summary>
        private void sendCloudConnectionRequest(MxCloudConnectionRequestType requestConnectionType)
        {
            try
            {
                // A relay fallback appends to the steps of the failed direct attempt; a fresh
                // connection clears the list and starts over.
                if (requestConnectionType == MxCloudConnectionRequestType.P2P_Relay_Details)
                {
                    updateProcessStatus(LOGIN_PROCESS_STATUS.FALLBACK_TO_RELAY);
                }
                else
                {
                    updateProcessStatus(LOGIN_PROCESS_STATUS.INIT_SERVER_CONNECTION, true, false, true);
                }
                // Re-resolves the model after the weak reference emptied; the log line reads it
                // right away.
                if (mDeviceDBModel == null)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Device Model Found empty");
                    if (!string.IsNullOrEmpty(mDeviceUUID))
                    {
                        mDeviceDBModel = MxApplication.mSharedInstance.mDeviceList.Find(obj => obj.mDeviceUUID.Equals(mDeviceUUID));
                    }
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Device Model from DB ::: " + mDeviceDBModel.mDeviceName);

                }
                MxCloudConnectionModel connectionModel = new MxCloudConnectionModel();
                connectionModel.mRequestConnectionType = requestConnectionType;
                connectionModel.mClientLocalIP = MxP2PDataUtils.getLocalIPAddress();
                connectionModel.mClientLocalPort = 0;
                connectionModel.mMobileVersion = MxApplication.mSharedInstance.getAppVersion();
                connectionModel.mDeviceName = mDeviceDBModel.mDeviceName;
                connectionModel.mDeviceUserName = mDeviceDBModel.mUsrNm;
                connectionModel.mDevicePassword = mDeviceDBModel.mPswd;
                connectionModel.mDeviceId = mDeviceDBModel.mDeviceIdentifier;
                // The client ID comes from the app settings model, not from the device model.
                connectionModel.mClientUniqueId = MxApplication.mSharedInstance.getAppSettingsInfoModel().mDeviceUUID;
                connectionModel.mClientType = MxP2PClientType.MOBILE;
                connectionModel.mP2PConnectionMode = mDeviceDBModel.mP2PConnectionMode;
                connectionModel.mRequestFrom = mDeviceDBModel.mRequestFrom;
                connectionModel.mIsFallbackToRelayEnable = mDeviceDBModel.mIsFallbackToRelayEnable;
                connectionModel.mClientConnMode = string.Empty;
                connectionModel.mClientModel = MxUtils.getDeviceModelName();
                connectionModel.mStrKey = mDeviceDBModel.mStrKey;
                connectionModel.mDeviceUUID = mDeviceDBModel.mDeviceUUID;
                // Same marker as the one stored on the model below.
                connectionModel.mP2PDeviceStatus = requestConnectionType == MxCloudConnectionRequestType.P2P_Relay_Details ? DEVICE_STATUS.CONNECTING_CLOUD_FOR_RELAY : DEVICE_STATUS.DISCONNECTED_DEVICE;
                connectionModel.mCloudServerIP = MxConstants.CLOUD_SERVER_ADDRESS;
                connectionModel.mCloudServerPort = MxConstants.CLOUD_SERVER_PORT;

                // A new cloud manager replaces the field; its outcome arrives in connectionSuccess
                // or connectionFailed.
                mCloudConnectionManager = new MxCloudConnectionManager(connectionModel, this);
                mCloudConnectionManager.initCloudConnectionRequest();

                mDeviceDBModel.mP2PDeviceStatus = requestConnectionType == MxCloudConnectionRequestType.P2P_Relay_Details ? DEVICE_STATUS.CONNECTING_CLOUD_FOR_RELAY : DEVICE_STATUS.DISCONNECTED_DEVICE;
                MxApplication.mSharedInstance.updateP2PDeviceStatus(mDeviceDBModel);

                if (MxApplication.mSharedInstance.mCurrentAdapter != null)
                {
                    MxApplication.mSharedInstance.mCurrentAdapter.updateP2PConnectivityStatus(mDeviceDBModel, false);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// True when the device configuration list from MxSightDBHelper still holds an entry with
        /// the model's UUID; a null or empty list, or a failing read, gives false.
        /// onDeviceLoginResponse uses it so that only devices still stored are retried.
        /// </summary>
        private bool isValidDbModel()
        {
            bool retVal = false;
            try
            {
                List<MxDeviceDBModel> devices = MxSightDBHelper.sharedInstance.getDeviceConfigList();
                if (devices != null && devices.Any())
                {
                    foreach (MxDeviceDBModel device in devices)
                    {
                        if (device.mDeviceUUID.Equals(mDeviceDBModel.mDeviceUUID))
                        {
                            retVal = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return retVal;
        }

        /// <summary>
        /// Disposes the cloud and P2P login managers but keeps mP2PManager, so
        /// startP2PDeviceConnection may reuse that transport.
        /// </summary>
        private void closeP2PCommunication()
        {
            try
            {
                if (mCloudConnectionManager != null)
                {
                    mCloudConnectionManager.Dispose();
                    mCloudConnectionManager = null;
                }
                if (mP2PLoginManager != null)
                {
                    mP2PLoginManager.Dispose();
                    mP2PLoginManager = null;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        #endregion
        #region ICloudConnectionManagerListener

        /// <summary>
        /// Cloud success: adopts the model the cloud manager returned and the transport it opened,
        /// then runs the next P2P step based on that model's status.
        /// </summary>
        public void connectionSuccess(MxDeviceDBModel deviceDBModel, MxP2PCommunicationManager p2PCommunicationManager)
        {
            try
            {
                updateDeviceModel(deviceDBModel);
                startP2PDeviceConnection(deviceDBModel, p2PCommunicationManager);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Cloud failure: records the failed step, drops the managers, then either reports to a
        /// waiting configuration or push-disable caller or schedules a reconnect in ten seconds,
        /// and finally marks the device disconnected.
        /// </summary>
        public void connectionFailed(string errorMsg)
        {
            try
            {
                if (mDeviceDBModel == null)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Device Model Found empty");
                    if (!string.IsNullOrEmpty(mDeviceUUID))
                    {
                        mDeviceDBModel = MxApplication.mSharedInstance.mDeviceList.Find(obj => obj.mDeviceUUID.Equals(mDeviceUUID));
                    }
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Device Model from DB ::: " + mDeviceDBModel.mDeviceName);
                    // When the model had to be re-fetched and the device configuration screen asks
                    // for it, the request is re-tagged as coming from that page, so the failure
                    // goes to the login listener below instead of a retry.
                    if (MxApplication.mSharedInstance.mCurrentAdapter != null && MxApplication.mSharedInstance.mCurrentAdapter.GetType() == typeof(MxDeviceConfigurationAdapter) && ((MxDeviceConfigurationAdapter)MxApplication.mSharedInstance.mCurrentAdapter).shouldUpdateRequestMode(mDeviceUUID))
                    {
                        mDeviceDBModel.mRequestFrom = MxDeviceDBModel.MxRequestFromPage.DEVICE_CONFIGURATION;
                    }

                }
                // The relay marker stored by sendCloudConnectionRequest tells which connection
                // failed.
                if (mDeviceDBModel.mP2PDeviceStatus == DEVICE_STATUS.CONNECTING_CLOUD_FOR_RELAY)
                {
                    updateProcessStatus(LOGIN_PROCESS_STATUS.CLOUD_CONNECTION_FAIL, false, true, false);
                }
                else
                {
                    updateProcessStatus(LOGIN_PROCESS_STATUS.SERVER_CONNECTION_FAIL, false, true, false);
                }
                closeP2PCommunication();
                if (mDeviceDBModel.mRequestFrom == MxDeviceDBModel.MxRequestFromPage.DEVICE_CONFIGURATION
                    || mDeviceDBModel.mRequestFrom == MxDeviceDBModel.MxRequestFromPage.PUSH_DISABLE)
                {
                    if (mDeviceLoginListener != null)
                    {
                        mDeviceLoginListener.onDeviceLoginResult(false, this, -1, errorMsg);
                        mDeviceLoginListener = null;
                    }
                }
                else
                {
                    startP2PConnectionTimer(true, 10000);
                }

                // The polling listener hears the failure on a transition into DISCONNECTED_DEVICE,
                // and on every failure while the event log list is the current adapter.
                if (mDeviceStatus != DEVICE_STATUS.DISCONNECTED_DEVICE ||
                    (MxApplication.mSharedInstance.mCurrentAdapter != null && MxApplication.mSharedInstance.mCurrentAdapter.GetType() == typeof(MxEventLogListAdapter)))
                {
                    if (mListener != null)
                    {
                        mListener.onDevicePollingLogin(false, this, MxError.ERR_NO_CONNECTION_TO_CLOUD, null);
                    }
                }
                mDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;

                // Only a model re-fetched at this point has its P2P status forced here; otherwise
                // it keeps the value sendCloudConnectionRequest stored.
                if (mDeviceDBModel == null)
                {
                    if (!string.IsNullOrEmpty(mDeviceUUID))
                    {
                        mDeviceDBModel = MxApplication.mSharedInstance.mDeviceList.Find(obj => obj.mDeviceUUID.Equals(mDeviceUUID));
                    }
                    mDeviceDBModel.mP2PDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;
                }
                MxApplication.mSharedInstance.updateP2PDeviceStatus(mDeviceDBModel);
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1} : Debug Error Message  {2} : For : {3} ", GetType(), MxUtils.getCallerName(), errorMsg, mDeviceDBModel.mDeviceIdentifier);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
            }

        }

        /// <summary>
        /// The defaults record a successful, non-response step appended to the current list.
        /// </summary>
        public void updateProcessStatus(LOGIN_PROCESS_STATUS loginStatus, bool isSuccess = true, bool isResponse = false, bool shouldClear = false)
        {
            try
            {
                updateLoginProcessStatus(loginStatus, isSuccess, isResponse, shouldClear);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
            }

        }

        #endregion

        #region ReceiveEvents

        /// <summary>
        /// Schedules an event fetch five seconds from now; a later call before it fires restarts
        /// the wait. Example: calls at 0 s and 3 s give a single fetch at about 8 s.
        /// </summary>
        public void getEvent()
        {
            try
            {
                startReceiveEventTimer(true);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }


        // for eventReceiveTimer
        private void startReceiveEventTimer(bool start)
        {
            try
            {
                // Starting always stops the old timer first, so at most one is alive.
                if (start)
                {
                    startReceiveEventTimer(false);
                    mReceiveEventTimer = new Timer(5000);
                    mReceiveEventTimer.Enabled = true;
                    mReceiveEventTimer.Elapsed += receiveEventTimer_Elapsed;
                    mReceiveEventTimer.Start();
                }
                else if (mReceiveEventTimer != null)
                {
                    // Stops, unhooks and disposes the timer, then clears the field so a later stop
                    // does nothing.
                    mReceiveEventTimer.Stop();
                    mReceiveEventTimer.Enabled = false;
                    mReceiveEventTimer.Elapsed -= receiveEventTimer_Elapsed;
                    mReceiveEventTimer.Close();
                    mReceiveEventTimer.Dispose();
                    mReceiveEventTimer = null;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread. The timer is torn down first, making each start a single
        /// shot, then the fetch runs if the device is connected.
        /// </summary>
        private void receiveEventTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                startReceiveEventTimer(false);
                onDeviceHasEventReceived();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        #endregion

        #region P2P  Connection Timer

        /// <summary>
        /// Schedules connectionTimer_Elapsed after dueTime milliseconds; the callback disposes the
        /// timer before anything else, so each start yields one reconnect attempt. A dueTime of 0
        /// fires almost at once on a thread-pool thread.
        /// </summary>
        private void startP2PConnectionTimer(bool start, int dueTime = 10000)
        {
            try
            {
                if (start)
                {
                    startP2PConnectionTimer(false, 10000);

                    mConnectionTimer = new System.Threading.Timer(
                       (state) =>
                       {
                           connectionTimer_Elapsed();
                       },
                       null, dueTime, 10000);
                }
                else if (mConnectionTimer != null)
                {
                    mConnectionTimer.Dispose();
                    mConnectionTimer = null;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

        }

        /// <summary>
        /// Single shot: the timer is released first, then the cloud path restarts through
        /// connectToP2PDevice.
        /// </summary>
        private void connectionTimer_Elapsed()
        {
            try
            {
                startP2PConnectionTimer(false, 10000);
                connectToP2PDevice();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion

        #region IMxConfigTaskListner

        /// <summary>
        /// Direct-path success: stores and persists the configured model, refreshes the app's
        /// device and channel lists, reports to both listeners, releases the config task and moves
        /// on to polling.
        /// </summary>
        public void onConfigSuccess(MxConfigTask task, MxDeviceDBModel deviceDbModel)
        {
            try
            {
                mEventReceiveIsOn = false;
                mDeviceDBModel = deviceDbModel;
                MxSightDBHelper.sharedInstance.updateData(mDeviceDBModel);
                MxApplication.mSharedInstance.updateDeviceList(mDeviceDBModel, false);
                MxApplication.mSharedInstance.updateSelectedChannelList();

                if (mListener != null)
                {
                    mListener.onDeviceConfigResult(true, this, MxError.ERR_NONE, null);
                }
                if (mDeviceLoginListener != null)
                {
                    mDeviceLoginListener.onDeviceLoginResult(true, this, MxError.ERR_NONE, null);
                    mDeviceLoginListener = null;
                }
                if (mConfigTask != null)
                {
                    mConfigTask.Dispose();
                    mConfigTask = null;
                }
                startPolling();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Direct-path failure: the status becomes disconnected, both listeners are told, and the
        /// model's P2P status is published as disconnected; no retry is scheduled here.
        /// </summary>
        public void onConfigFail(MxConfigTask task, int errorCode, string errorMsg)
        {
            try
            {
                mDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;
                if (mListener != null)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Error Code : {0} {1} - {2}", errorCode, GetType().Name, MxUtils.getCallerName());
                    mListener.onDeviceConfigResult(false, this, errorCode, errorMsg);
                }
                if (mDeviceLoginListener != null)
                {
                    mDeviceLoginListener.onDeviceLoginResult(false, this, errorCode, errorMsg);
                    mDeviceLoginListener = null;
                }
                if (mDeviceDBModel == null)
                    mDeviceDBModel = MxApplication.mSharedInstance.mDeviceList.Find(obj => obj.mDeviceUUID.Equals(mDeviceUUID));
                mDeviceDBModel.mP2PDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;
                MxApplication.mSharedInstance.updateP2PDeviceStatus(mDeviceDBModel);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion


        #region IMxDevicePollTaskListner
        /// <summary>
        /// Only sets the status; no listener is told.
        /// </summary>
        public void onPollAttemptSuccess(MxDevicePollTask task, MxDeviceDBModel deviceDbModel)
        {
            mDeviceStatus = DEVICE_STATUS.CONNECTED_DEVICE;
        }

        /// <summary>
        /// A failed poll reports to mListener and restarts the whole config-then-poll cycle.
        /// </summary>
        public void onDevicePollFail(MxDevicePollTask task, int errorCode, MxDeviceDBModel deviceDbModel)
        {
            try
            {
                mDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;
                if (mListener != null)
                {
                    mListener.onDevicePollingFail(this, errorCode, "DevicePollFail");
                }
                // Re-running configuration also disposes the polling task that just failed.
                getConfiguration();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

        }

        /// <summary>
        /// On success both the task's model and the stored one are marked connected, the session is
        /// copied over, then persisted and pushed to the app and adapter. On failure only the
        /// status changes. Both listeners hear the outcome.
        /// </summary>
        public void onPollLoginResult(bool isloginSuccess, MxDevicePollTask task, int errorCode, MxDeviceDBModel deviceDbModel)
        {
            try
            {
                if (isloginSuccess)
                {
                    mDeviceStatus = DEVICE_STATUS.CONNECTED_DEVICE;
                    // The chained assignment sets the P2P status on both models at once.
                    deviceDbModel.mP2PDeviceStatus = mDeviceDBModel.mP2PDeviceStatus = DEVICE_STATUS.CONNECTED_DEVICE;
                    mDeviceDBModel.mSession = deviceDbModel.mSession;
                    MxSightDBHelper.sharedInstance.updateData(mDeviceDBModel);
                    MxApplication.mSharedInstance.updateDeviceList(mDeviceDBModel, false);
                    MxApplication.mSharedInstance.updateSelectedChannelList();
                    if (MxApplication.mSharedInstance.mCurrentAdapter != null)
                    {
                        MxApplication.mSharedInstance.mCurrentAdapter.pollLoginSuccessForDevice(deviceDbModel);
                    }
                }
                else
                {
                    mDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;
                }
                if (mListener != null)
                {
                    mListener.onDevicePollingLogin(isloginSuccess, this, errorCode, null);
                }
                if (mDeviceLoginListener != null)
                {
                    mDeviceLoginListener.onDeviceLoginResult(isloginSuccess, this, errorCode, null);
                    mDeviceLoginListener = null;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion

        #region IMxDeviceHasEventReceivedListner
        /// <summary>
        /// Starts an event fetch only while connected, reusing the existing events task; results
        /// come back in onReceiveEvents.
        /// </summary>
        public void onDeviceHasEventReceived()
        {
            try
            {
                // In any other status the fetch is skipped and the flag cleared.
                if (mDeviceStatus == DEVICE_STATUS.CONNECTED_DEVICE)
                {
                    if (mDeviceDBModel == null)
                        mDeviceDBModel = MxApplication.mSharedInstance.mDeviceList.Find(obj => obj.mDeviceUUID.Equals(mDeviceUUID));
                    if (mReceiveEventsTask == null)
                    {
                        mReceiveEventsTask = new MxReceiveEventsTask(mDeviceDBModel, this);
                    }
                    mReceiveEventsTask.startReceiveEventTask(mDeviceDBModel);
                    mEventReceiveIsOn = true;
                }
                else
                {
                    mEventReceiveIsOn = false;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion

        #region IMxLogoutTaskListner
        /// <summary>
        /// Logout results only update the status and notify mListener; the logout task stays until
        /// getConfiguration, startPolling or shutDownSystem disposes it.
        /// </summary>
        public void onLogoutSuccess(MxLogoutTask task, MxDeviceDBModel deviceDbModel)
        {
            try
            {
                mDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;
                if (mListener != null)
                {
                    mListener.onDeviceLogoutResult(true, this, MxError.ERR_NONE, null);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void onLogoutFail(MxLogoutTask task, int errorCode, string errorMsg)
        {
            try
            {
                mDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;
                if (mListener != null)
                {
                    mListener.onDeviceLogoutResult(false, this, errorCode, errorMsg);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion

        #region IMxP2PLoginManagerListener

        /// <summary>
        /// Outcome of the P2P login handshake. On success the status and relay flag are taken from
        /// the response; on failure the device is marked disconnected and, if still stored,
        /// reconnected at once. Both listeners and the adapter are then updated.
        /// </summary>
        public void onDeviceLoginResponse(int error, MxDeviceDBModel deviceDBModel)
        {
            try
            {
                // Push-disable logins only answer the waiting caller; statuses, the adapter and
                // the reconnect logic are left alone.
                if (deviceDBModel != null && deviceDBModel.mRequestFrom == MxDeviceDBModel.MxRequestFromPage.PUSH_DISABLE)
                {
                    if (mDeviceLoginListener != null)
                    {
                        mDeviceLoginListener.onDeviceLoginResult(error == MxError.ERR_NONE, this, error, null);
                        mDeviceLoginListener = null;
                    }
                }
                else
                {
                    if (error == MxError.ERR_NONE)
                    {
                        mEventReceiveIsOn = false;
                        // Always re-fetched so the status lands on the object held in the shared
                        // device list; if Find returns null the setter ignores it and the previous
                        // model stays.
                        mDeviceDBModel = MxApplication.mSharedInstance.mDeviceList.Find(obj => obj.mDeviceUUID.Equals(mDeviceUUID));
                        // Without a response model the device is taken as connected.
                        if (deviceDBModel != null)
                        {
                            mDeviceStatus = deviceDBModel.mP2PDeviceStatus;
                            mDeviceDBModel.mP2PDeviceStatus = deviceDBModel.mP2PDeviceStatus;
                            mDeviceDBModel.mCurrentModeRelay = deviceDBModel.mCurrentModeRelay;
                        }
                        else
                        {
                            mDeviceStatus = DEVICE_STATUS.CONNECTED_DEVICE;
                            mDeviceDBModel.mP2PDeviceStatus = DEVICE_STATUS.CONNECTED_DEVICE;
                        }


                        if (MxApplication.mSharedInstance.mCurrentAdapter != null)
                        {
                            MxApplication.mSharedInstance.mCurrentAdapter.pollLoginSuccessForDevice(mDeviceDBModel);
                        }

                    }
                    else
                    {
                        mDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;
                        if (mDeviceDBModel == null)
                        {
                            mDeviceDBModel = MxApplication.mSharedInstance.mDeviceList.Find(obj => obj.mDeviceUUID.Equals(mDeviceUUID));
                        }

                        mDeviceDBModel.mP2PDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;
                        // A device removed from storage is not retried, which ends the reconnect
                        // loop for it.
                        if (isValidDbModel())
                        {
                            closeP2PCommunication();
                            // A dueTime of 0 makes the reconnect fire almost at once instead of
                            // after ten seconds.
                            startP2PConnectionTimer(true, 0);
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, string.Format(" Starting Connection request instantly "));
                        }
                    }
                    if (mListener != null)
                    {
                        mListener.onDevicePollingLogin(error == MxError.ERR_NONE, this, error, null);
                    }
                    if (mDeviceLoginListener != null)
                    {
                        mDeviceLoginListener.onDeviceLoginResult(error == MxError.ERR_NONE, this, error, null);
                        mDeviceLoginListener = null;
                    }

                    // Publishes the final status after the listeners have been told.
                    MxApplication.mSharedInstance.updateP2PDeviceStatus(mDeviceDBModel);
                    if (MxApplication.mSharedInstance.mCurrentAdapter != null)
                    { MxApplication.mSharedInstance.mCurrentAdapter.updateP2PConnectivityStatus(mDeviceDBModel, error == MxError.ERR_NONE); }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// The direct P2P login cannot complete, so the current managers are dropped and the cloud
        /// is asked for relay details. The result returns through connectionSuccess or
        /// connectionFailed, and the latter records CLOUD_CONNECTION_FAIL for this request.
        /// </summary>
        public void onFallbackToRelayRequires(int error)
        {
            try
            {
                closeP2PCommunication();
                sendCloudConnectionRequest(MxCloudConnectionRequestType.P2P_Relay_Details);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion

        #region IMxReceiveEventsTaskListner

        /// <summary>
        /// Clears the fetch flag for any result. ERR_NONE and ERROR_MORE_EVENT_AVAILABLE store a
        /// non-empty list and notify the adapter; other codes drop the results.
        /// </summary>
        public void onReceiveEvents(int errorCode, List<MxEventsDBModel> eventsList)
        {
            try
            {
                mEventReceiveIsOn = false;
                // Both codes count as success, so a partial batch is stored the same way as a
                // complete one.
                if (errorCode == MxError.ERR_NONE || errorCode == MxConstants.ERROR_MORE_EVENT_AVAILABLE)
                {
                    if (eventsList != null && eventsList.Count > 0)
                    {
                        MxSightDBHelper.sharedInstance.insertLiveEventList(eventsList);
                    }
                    if (MxApplication.mSharedInstance.mCurrentAdapter != null)
                    {
                        MxApplication.mSharedInstance.mCurrentAdapter.notificationEventReceived();
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        #endregion


        #region Dispose
        /// <summary>
        /// Guards shutDownSystem so repeated Dispose calls do nothing after the first.
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// The disposing flag is only logged; both paths do the same work.
        /// </summary>
        private void Dispose(bool disposing)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, string.Format("{0} : {1} - disposing : {2}, isDisposed : {3}",
                    MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, disposing, isDisposed));

                // Marked disposed only after shutDownSystem returns; since that method catches its
                // own exceptions, the flag is set even when it stopped partway.
                if (!isDisposed)
                {
                    shutDownSystem();
                    isDisposed = true;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        /// <summary>
        /// Clears the guard so the next Dispose runs shutDownSystem again; it does not dispose
        /// anything by itself.
        /// </summary>
        public void disposeForceFully()
        {
            isDisposed = false;
        }

        /// <summary>
        /// Public entry point; exceptions are logged, not thrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Dispose(true);
                // The finalizer only logs, so skipping it after Dispose loses nothing.
                GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Stops everything in order: tasks, cloud and login managers, the transport, both timers,
        /// then the connectivity and events tasks. mDeviceStatus is set to DISCONNECTED_DEVICE
        /// first, but the model's status is not published.
        /// </summary>
        private void shutDownSystem()
        {
            try
            {
                mDeviceStatus = DEVICE_STATUS.DISCONNECTED_DEVICE;
                if (mConfigTask != null)
                {
                    mConfigTask.Dispose();
                }
                mConfigTask = null;
                if (mPollingTask != null)
                {
                    mPollingTask.Dispose();
                }
                mPollingTask = null;
                if (mLogoutTask != null)
                {
                    mLogoutTask.Dispose();
                }
                mLogoutTask = null;
                if (mCloudConnectionManager != null)
                {
                    mCloudConnectionManager.Dispose();
                }
                mCloudConnectionManager = null;
                if (mP2PLoginManager != null)
                {
                    mP2PLoginManager.Dispose();
                }
                mP2PLoginManager = null;
                // Unlike closeP2PCommunication, shutdown also disposes the transport.
                if (mP2PManager != null)
                {
                    mP2PManager.Dispose();
                    mP2PManager = null;
                }
                startP2PConnectionTimer(false, 10000);
                startReceiveEventTimer(false);
                if (mConnectivityTask != null)
                {
                    mConnectivityTask.Dispose();
                    mConnectivityTask = null;
                }
                if (mReceiveEventsTask != null)
                {
                    mReceiveEventsTask.Dispose();
                    mReceiveEventsTask = null;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion D
    }
}
