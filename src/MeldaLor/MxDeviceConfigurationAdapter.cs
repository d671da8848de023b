/*
 * Drives a device add, edit and delete screen. It holds a live device model and an origin
 * snapshot, validates input for each connection mode, starts device connections through the
 * application's pool manager, and turns their callbacks into UI results. A request starts in
 * addDeviceConfiguration or updateDeviceConfiguration, which fill the live model in
 * addUpdateDeviceConfiguration, run format and duplicate checks, then call connectToThisDevice.
 * Login and P2P callbacks arrive in onDeviceLoginResult, onP2PConnectionFailed and
 * onDevicePollfail, and end in callListenerMethods, which clears the in-flight flag and dispatches
 * on the page mode. Failures roll the live model back from the origin snapshot and a successful
 * update copies it forward, while edits and deletes of push-enabled devices first try a
 * disable-push command and resume in onEnablePushResult.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace MeldaLor
{
    /// <summary>
    /// Serves as the screen's adapter and also as the listener for device login and push results:
    /// startConnectionForDevice and the push task are handed this instance, so their results come
    /// back into the methods below.
    /// </summary>
    public class MxDeviceConfigurationAdapter : MxBaseAdapter, IMxEnablePushTaskListener, IMxDeviceLoginListener
    {
        /// <summary>
        /// Display labels for the five connection modes, indexed by mCurrentConnectionModeIndex.
        /// The constructor casts the stored enum to this index and addUpdateDeviceConfiguration
        /// casts the index back to the enum, so positions here are tied to the numeric values of
        /// MxDeviceConnectionMode_e.
        /// </summary>
        public readonly string[] mConnectionModeArray =
            {"IP Address", "DDNS", "Matrix DNS-MAC Address", "Matrix DNS-Host Name", "P2P"};

        /// <summary>
        /// Label for the identifier field in each mode, parallel to mConnectionModeArray. Both
        /// arrays are always read with the same index, so adding a mode means adding an entry to
        /// both at the same position.
        /// </summary>
        public readonly string[] mConnectionModeTitleArray =
            {"IP Address", "Host Name", "MAC Address", "Host Name", "MAC Address"};

        private readonly string mTitle = "Configuration";
        /// <summary>
        /// Selected mode position, 0 to 4. The cycling methods keep it inside the arrays, and
        /// validation and duplicate checks branch on this index rather than on the model's stored
        /// mode.
        /// </summary>
        public int mCurrentConnectionModeIndex;
        /// <summary>
        /// Live model the screen edits. It is the same instance the constructor received, so
        /// changes made here show in the caller's object.
        /// </summary>
        private MxDeviceDBModel mCurrentDeviceConfigModel;
        private MxConnectivityTask mConnectivityTask;
        private MxConfigTask mConfigTask;

        /// <summary>
        /// Set to ADD_DEVICE or UPDATE_DEVICE in addUpdateDeviceConfiguration. Until then it holds
        /// the enum default, its first member, TEST_CONNECTION.
        /// </summary>
        private MxDeviceConfigPageMode_e mCurrentPageMode;
        /// <summary>
        /// Snapshot of the device as it was when the screen opened or after the last successful
        /// update. It is used to roll back the live model after failures and to detect changed
        /// connection details before recording a device for push disabling.
        /// </summary>
        private MxDeviceDBModel mOriginDeviceConfigModel;
        /// <summary>
        /// Holds the listener weakly, so the adapter does not keep the screen object alive.
        /// </summary>
        private System.WeakReference _listener;
        /// <summary>
        /// Raised by retryWithUDP and cleared by getTCPDetail or by a UDP login result. While it is
        /// set, P2P results are reported with the TCP error text.
        /// </summary>
        private bool mP2PUDPFallbackRequestIsOn = false;
        /// <summary>
        /// Mode that resetDeviceConnection restarts with. It is refreshed after each successful
        /// update, so it follows saved settings rather than edits in progress.
        /// </summary>
        public MxDeviceDBModel.MxDeviceConnectionMode_e mOriginalConnectionMode;
        /// <summary>
        /// Code whose message getTCPDetail reports when a UDP fallback finishes.
        /// </summary>
        private int mP2PTCPErrorCode = MxError.ERR_FAILED;
        /// <summary>
        /// Set when push is enabled on the device but the disable command could not be sent or came
        /// back with an error. When it is set, the origin model is passed to
        /// insertDisablePushDevice on delete, or on an update that changed connection details.
        /// </summary>
        bool mDisablePushOnAppLaunch = false;

        public IMxDeviceConfigurationAdapterListener mListener
        {
            // Returns null once the target has been collected or after dispose.
            // callListenerMethods reads it once into a local because each read can give a
            // different result.
            get => _listener?.Target as IMxDeviceConfigurationAdapterListener;
            set => _listener = new WeakReference(value);
        }

        /// <summary>
        /// True for the update flow and false for add and delete. It decides which UI callback
        /// receives validation errors, whether connectToThisDevice reconnects an existing device,
        /// and what onEnablePushResult resumes.
        /// </summary>
        private bool mIsUpdating { get; set; }
        /// <summary>
        /// In-flight guard: add and update calls are ignored while it is set. It is cleared when
        /// validation fails and in callListenerMethods when a connection result arrives.
        /// </summary>
        public bool mIsRequestOn { get; set; }

        public MxDeviceConfigurationAdapter(IMxDeviceConfigurationAdapterListener devConfigAdapterListener,
            MxApplication app, ref MxDeviceDBModel deviceConfigModel)
            : base(devConfigAdapterListener, app)
        {
            try
            {
                // The listener is stored weakly here and also handed to the base class.
                mListener = devConfigAdapterListener;
                // The ref parameters let copyConfigDBModel give both variables new models when the
                // caller passes null. The origin is a field-by-field copy, while the live model
                // below is the caller's own instance.
                copyConfigDBModel(ref deviceConfigModel, ref mOriginDeviceConfigModel);
                mCurrentDeviceConfigModel = deviceConfigModel;
                mIsUpdating = false;
                // Starts the mode cycling at the device's stored mode, relying on enum values
                // matching array positions.
                mCurrentConnectionModeIndex = (int) mOriginDeviceConfigModel.mConnectionMode;
                mOriginalConnectionMode = mOriginDeviceConfigModel.mConnectionMode;
            }
            catch (Exception e)
            {
                // Most methods here follow this pattern: the exception is logged with the
                // declaring type and method name, found through reflection, and is not rethrown.
                // Callers therefore get whatever default the method had set, such as null, false
                // or a disconnected status.
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        ~MxDeviceConfigurationAdapter()
        {
            // Runs dispose from the finalizer, which nulls the listener and both models.
            dispose();
        }

        public string getNavigationTitle()
        {
            // Constant title for the screen.
            return mTitle;
        }

        public void updateCurrentAdapter()
        {
            // Makes this instance the one reachable through mApplication.mCurrentAdapter.
            mApplication.mCurrentAdapter = this;
        }

        /// <summary>
        /// Starts an add request unless one is already in flight. mIsUpdating is set false before
        /// addUpdateDeviceConfiguration reads it to choose the ADD page mode and the save callback.
        /// </summary>
        public void addDeviceConfiguration(string deviceName, string hostIpMac, string port, string username,
            string passwd, string privateIp, string privatePort, MxPreferredNetworkMode networkMode,
            MxP2PConnectionMode p2PConnectionMode = MxP2PConnectionMode.TCP, bool fallbackToRelay = false)
        {
            try
            {
                // A call made while another request is running returns silently, without any
                // callback.
                if (!mIsRequestOn)
                {
                    mIsUpdating = false;
                    mIsRequestOn = true;
                    addUpdateDeviceConfiguration(deviceName, hostIpMac, port, username, passwd, privateIp, privatePort,
                        networkMode, p2PConnectionMode, fallbackToRelay);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Same as addDeviceConfiguration but with mIsUpdating true. This selects the UPDATE page
        /// mode, the edit callback, and the reconnect path in connectToThisDevice.
        /// </summary>
        public void updateDeviceConfiguration(string deviceName, string hostIpMac, string port, string username,
            string passwd, string privateIp, string privatePort, MxPreferredNetworkMode networkMode,
            MxP2PConnectionMode p2PConnectionMode = MxP2PConnectionMode.TCP, bool fallbackToRelay = false)
        {
            try
            {
                if (!mIsRequestOn)
                {
                    mIsUpdating = true;
                    mIsRequestOn = true;
                    addUpdateDeviceConfiguration(deviceName, hostIpMac, port, username, passwd, privateIp, privatePort,
                        networkMode, p2PConnectionMode, fallbackToRelay);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Deletes the device, first trying to disable push on it. If a disable command was sent,
        /// deletion waits for onEnablePushResult, which sees mIsUpdating false and deletes.
        /// Otherwise deletion happens here, recording the origin for later push disabling when push
        /// was enabled but the device was not connected.
        /// </summary>
        public void disablePushNotiIfEnableAndDeleteDevice()
        {
            try
            {
                // Must be false before the push command goes out, because onEnablePushResult uses
                // it to choose delete over reconnect.
                mIsUpdating = false;
                if (!isDisablePushCommandSent())
                {
                    if(mDisablePushOnAppLaunch)
                    {
                        MxSightDBHelper.sharedInstance.insertDisablePushDevice(mOriginDeviceConfigModel);
                    }
                    deleteDeviceConfiguration();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Stops any P2P session, removes the stored configuration, refreshes the application's
        /// selected and device lists, then reports the database result to the listener on the UI
        /// thread with a null message.
        /// </summary>
        public void deleteDeviceConfiguration()
        {
            try
            {
                // Only P2P sessions are stopped; stopP2PDeviceConnection returns at once for other
                // modes.
                stopP2PDeviceConnection();
                var isDeleted = MxSightDBHelper.sharedInstance.deleteDeviceConfiguaration(mCurrentDeviceConfigModel);
                // The list refreshes run whether or not the database delete succeeded; only the
                // callback's flag reflects that result.
                mApplication.updateSelectedListForDevice(mCurrentDeviceConfigModel, true, true);
                mApplication.updateDeviceList(mCurrentDeviceConfigModel, false);
                if (mListener != null)
                {
                    if (isDeleted)
                        MxUtils.runOnMainUIThread(() => { mListener.deleteConfigurationCallBack(null, true); });
                    else
                        MxUtils.runOnMainUIThread(() => { mListener.deleteConfigurationCallBack(null, false); });
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Cycles forward through the five modes and returns the two labels through the ref
        /// parameters. Example: index 4 becomes 5, which equals the array length and wraps to 0,
        /// giving the IP address labels.
        /// </summary>
        public void getNextConnectionMode(ref string strConnectionHost, ref string strConnectionMode)
        {
            try
            {
                mCurrentConnectionModeIndex++;
                if (mCurrentConnectionModeIndex == mConnectionModeArray.Length)
                {
                    mCurrentConnectionModeIndex = 0;
                }

                strConnectionHost = mConnectionModeTitleArray[mCurrentConnectionModeIndex];
                strConnectionMode = mConnectionModeArray[mCurrentConnectionModeIndex];
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Cycles backward. Example: index 0 becomes -1 and wraps to 4, the last entry.
        /// </summary>
        public void getPreviousConnectionMode(ref string strConnectionHost, ref string strConnectionMode)
        {
            try
            {
                mCurrentConnectionModeIndex--;
                if (mCurrentConnectionModeIndex == -1)
                {
                    mCurrentConnectionModeIndex = mConnectionModeArray.Length - 1;
                }

                strConnectionHost = mConnectionModeTitleArray[mCurrentConnectionModeIndex];
                strConnectionMode = mConnectionModeArray[mCurrentConnectionModeIndex];
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Returns the label pair for the current index without changing it.
        /// </summary>
        public void getCurrentConnectionMode(ref string strConnectionHost, ref string strConnectionMode)
        {
            try
            {
                strConnectionHost = mConnectionModeTitleArray[mCurrentConnectionModeIndex];
                strConnectionMode = mConnectionModeArray[mCurrentConnectionModeIndex];
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }

        }

        /// <summary>
        /// Sets the index directly, for example to restore a stored mode. connectionMode must lie
        /// between 0 and 4, the valid positions of both arrays.
        /// </summary>
        public void resetPreviousConnectionMode(ref string strConnectionHost, ref string strConnectionMode,
            int connectionMode)
        {
            try
            {
                mCurrentConnectionModeIndex = connectionMode;
                strConnectionHost = mConnectionModeTitleArray[connectionMode];
                strConnectionMode = mConnectionModeArray[connectionMode];
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// True only during an update request whose device UUID matches and whose listener is not
        /// in MODE_EDIT.
        /// </summary>
        public bool shouldUpdateRequestMode(string deviceUUID)
        {
            var shouldUpdateMode = false;
            try
            {
                if (mIsUpdating && mIsRequestOn)
                {
                    // With a null listener the null-conditional yields null, which is unequal to
                    // MODE_EDIT, so this check passes.
                    if (mListener?.getCurrentMode() != MxDeviceConfigurationPageMode.MODE_EDIT)
                        if (mCurrentDeviceConfigModel.mDeviceUUID.Equals(deviceUUID))
                        {
                            shouldUpdateMode = true;
                        }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }

            return shouldUpdateMode;
        }

        /// <summary>
        /// Continues after validation has passed. For an update it tries to disable push first: if
        /// no command was sent it reconnects right away, otherwise onEnablePushResult reconnects
        /// later. For an add it starts a fresh connection. The method works on the live model
        /// field.
        /// </summary>
        public void connectToThisDevice(MxDeviceDBModel deviceConfigModel, bool shouldTestConnection = false)
        {
            try
            {
                if (mIsUpdating)
                {
                    if (!isDisablePushCommandSent())
                    {
                        updateDeviceonConfigChange();
                    }
                    
                    // Runs in both push cases, removing stored live events for this device.
                    MxSightDBHelper.sharedInstance.deleteLiveEvent(mCurrentDeviceConfigModel.mDeviceUUID);
                    
                }
                else
                {
                    startConnectionForDevice();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
            
        }

        /// <summary>
        /// Tags the model as coming from the configuration page and hands it to the pool manager
        /// together with this adapter, choosing the P2P or non-P2P start by the live model's mode.
        /// Results return through the login and failure callbacks below.
        /// </summary>
        private void startConnectionForDevice()
        {
            try
            {
                mCurrentDeviceConfigModel.mRequestFrom = MxDeviceDBModel.MxRequestFromPage.DEVICE_CONFIGURATION;
                if (mCurrentDeviceConfigModel.mConnectionMode ==
                                MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                {
                    mApplication.mPoolManager.startDeviceConnection(mCurrentDeviceConfigModel, this);
                }
                else
                {
                    mApplication.mPoolManager.startNonP2PDeviceConnection(mCurrentDeviceConfigModel, this);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Tears down the old session before reconnecting with the edited model. The branch follows
        /// the origin mode: a device that was P2P also gets stopP2PDeviceConnection and a
        /// disconnected notice to the listener through updateP2PConnectivityStatus. Both branches
        /// mark the live model disconnected and pass it to updateP2PDeviceStatus before
        /// startConnectionForDevice.
        /// </summary>
        private void updateDeviceonConfigChange()
        {
            try
            {
                if (mOriginDeviceConfigModel.mConnectionMode ==
                                    MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                {
                    stopP2PDeviceConnection();
                    mCurrentDeviceConfigModel.mP2PDeviceStatus =
                        MxDeviceManager.DEVICE_STATUS.DISCONNECTED_DEVICE;
                    mApplication.updateSelectedListForDevice(mCurrentDeviceConfigModel, true, true);
                    MxApplication.mSharedInstance.updateP2PDeviceStatus(mCurrentDeviceConfigModel);
                    updateP2PConnectivityStatus(mCurrentDeviceConfigModel, false);
                }
                else
                {
                    mApplication.updateSelectedListForDevice(mCurrentDeviceConfigModel, true, true);
                    mCurrentDeviceConfigModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.DISCONNECTED_DEVICE;
                    MxApplication.mSharedInstance.updateP2PDeviceStatus(mCurrentDeviceConfigModel);
                }

                // The live model now carries the edited mode, so the restart may use a different
                // connection type than the one just stopped.
                startConnectionForDevice();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Copies the origin snapshot back over the live model, restoring only the fields
        /// copyConfigDBModel handles; the UUID and the P2P transport mode are not among them.
        /// </summary>
        public void getOriginDeviceConfigModel()
        {
            try
            {
                copyConfigDBModel(ref mOriginDeviceConfigModel, ref mCurrentDeviceConfigModel);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Looks up the device by UUID in the application's device list and returns its P2P status.
        /// Returns DISCONNECTED_DEVICE when the list is null or empty, or when no entry matches.
        /// </summary>
        public MxDeviceManager.DEVICE_STATUS getConnectivityStatus()
        {
            var status = MxDeviceManager.DEVICE_STATUS.DISCONNECTED_DEVICE;
            try
            {
                if (mApplication.mDeviceList != null && mApplication.mDeviceList.Any())
                    foreach (var device in mApplication.mDeviceList)
                        if (device.mDeviceUUID.Equals(mCurrentDeviceConfigModel.mDeviceUUID))
                        {
                            status = device.mP2PDeviceStatus;
                            break;
                        }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }

            return status;
        }

        /// <summary>
        /// Cancels an in-flight request and, on the update page, restarts the connection the device
        /// had before editing. Stopping happens only while mIsRequestOn is set, and the restart
        /// uses mOriginalConnectionMode, not the edited mode.
        /// </summary>
        public void resetDeviceConnection()
        {
            try
            {
                if (mIsRequestOn)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Stop Ongoing connection...");
                    if (mCurrentDeviceConfigModel.mConnectionMode ==
                        MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Stop Ongoing P2P connection...");
                        stopP2PDeviceConnection();
                    }

                    // The live model is marked disconnected and announced even for non-P2P modes,
                    // where no stop call was made.
                    mApplication.updateSelectedListForDevice(mCurrentDeviceConfigModel, true, true);
                    mCurrentDeviceConfigModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.DISCONNECTED_DEVICE;
                    MxApplication.mSharedInstance.updateP2PDeviceStatus(mCurrentDeviceConfigModel);
                }

                // On the add page the method ends after the stop step.
                if (mCurrentPageMode == MxDeviceConfigPageMode_e.CONFIG_PAGE_MODE_UPDATE_DEVICE)
                {
                    if (mOriginalConnectionMode ==
                        MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Start P2P Connection...");
                        startP2PConnection();
                    }
                    else
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Start Non P2P Connection...");
                        startNonP2PConnection();
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Runs startBgTask on a new thread, so the caller does not block on its one-second wait.
        /// </summary>
        public void startP2PConnection()
        {
            try
            {
                var thread = new Thread(startBgTask);
                thread.Start();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Runs startBgConnectionTask on a new thread for the same reason as startP2PConnection.
        /// </summary>
        public void startNonP2PConnection()
        {
            try
            {
                var thread = new Thread(startBgConnectionTask);
                thread.Start();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Reports to the listener whether the pool's device manager for this UUID is connected.
        /// TryGetValue leaves deviceMgr null when there is no entry, so reading its status throws
        /// and is logged, and no callback is made.
        /// </summary>
        public void getDeviceConnectionStatus()
        {
            try
            {
                mApplication.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(mCurrentDeviceConfigModel.mDeviceUUID,
                    out var deviceMgr);
                if (deviceMgr.mDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
                {
                    if (mListener != null)
                        MxUtils.runOnMainUIThread(() =>
                        {
                            mListener.connectionCallback("Connection successful.", true);
                        });
                }
                else
                {
                    MxUtils.runOnMainUIThread(() =>
                    {
                        // The failure text is the error helper's message for DEVICE_DISCONNECTED.
                        var errMsg = MxErrorCodeHelper.getSharedInstance().getErrorMsg(MxError.DEVICE_DISCONNECTED
                            .ToString());
                        mListener.connectionCallback(errMsg, false);
                    });
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Runs on its own thread: it blocks for one second, then restarts the device's entry from
        /// the application list, looked up by UUID. That entry is passed instead of the edited live
        /// model, and null is passed as the second argument where startConnectionForDevice passes
        /// this adapter.
        /// </summary>
        private void startBgTask()
        {
            try
            {
                Task.Delay(1000).Wait();
                var deviceObj = mApplication.mDeviceList.Find(obj =>
                    obj.mDeviceUUID.Equals(mCurrentDeviceConfigModel.mDeviceUUID));
                mApplication.mPoolManager.startDeviceConnection(deviceObj, null);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Non-P2P counterpart of startBgTask, with the same one-second wait, list lookup and null
        /// second argument.
        /// </summary>
        private void startBgConnectionTask()
        {
            try
            {
                Task.Delay(1000).Wait();
                var deviceObj = mApplication.mDeviceList.Find(obj =>
                    obj.mDeviceUUID.Equals(mCurrentDeviceConfigModel.mDeviceUUID));
                mApplication.mPoolManager.startNonP2PDeviceConnection(deviceObj, null);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Returns true only when push is enabled for the device in the application list and its
        /// pool device manager is connected. In that case a disable command is sent through
        /// MxEnablePushTask with false, and the result arrives in onEnablePushResult. Push enabled
        /// but not connected sets mDisablePushOnAppLaunch instead.
        /// </summary>
        private bool isDisablePushCommandSent()
        {
            var disableCommandSent = false;
            try
            {
                // Reset first, so the flag reflects only this check and not an earlier request.
                mDisablePushOnAppLaunch = false;
                var deviceObj = mApplication.mDeviceList.Find(obj =>
                    obj.mDeviceUUID.Equals(mCurrentDeviceConfigModel.mDeviceUUID));
                if (deviceObj.mIsPushNotificationEnable)
                {
                    mApplication.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(mCurrentDeviceConfigModel.mDeviceUUID,
                        out var deviceMgr);
                    if (deviceMgr.mDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
                    {
                        // This adapter is the task's result listener, so the flow continues in
                        // onEnablePushResult.
                        var enablePushTask = new MxEnablePushTask(deviceObj, this);
                        enablePushTask.startEnablePushTask(false);
                        disableCommandSent = true;
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Disable Push Command sent");
                    }
                    else
                    {
                        // Callers read this flag right after the call to decide whether to record
                        // the origin for later disabling.
                        mDisablePushOnAppLaunch = true;
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }

            return disableCommandSent;
        }

        /// <summary>
        /// Validates the private IP and port in order and returns the first problem, or null.
        /// Example: an empty IP with port 0 gives the combined message, while a valid IP with port
        /// 80 falls through to getPortErrorMsg, which returns the 1024 to 65535 range message.
        /// </summary>
        private string getPrivateNetworkErrorMsg()
        {
            string errMsg = null;
            try
            {
                if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP) &&
                    mCurrentDeviceConfigModel.mPrivatePort == 0)
                {
                    errMsg = "Enter Private Network details";
                }
                else if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP))
                {
                    errMsg = "Enter IP Address";
                }
                else if (!MxValidation.checkPrivateIPAddress(mCurrentDeviceConfigModel.mPrivateIP))
                {
                    errMsg = "Enter valid IP Address";
                }
                else
                {
                    errMsg = getPortErrorMsg(mCurrentDeviceConfigModel.mPrivatePort.ToString());
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }

            return errMsg;
        }

        /// <summary>
        /// Turns a port string into a message, or null when it passes. Zero means the port is
        /// missing, values outside 1024 to 65535 get the range message, and others go to
        /// checkPortAddress. Example: "8080" passes the range test and its result depends on
        /// checkPortAddress.
        /// </summary>
        public string getPortErrorMsg(string port)
        {
            string errMsg = null;
            // Convert.ToInt32 runs before the try, so non-numeric text throws to the caller, while
            // a null string converts to 0. Callers in this class pass int.ToString() values, which
            // always parse.
            var number = Convert.ToInt32(port);
            try
            {
                if (number == 0)
                {
                    errMsg = "Enter Device Port";
                }
                else if (number < 1024 || number > 65535)
                {
                    errMsg = "Enter Port no. in the range of 1024 to 65535";
                }
                else
                {
                    if (!MxValidation.checkPortAddress(number.ToString()))
                    {
                        errMsg = "Enter valid Device Port";
                    }
                }

            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }

            return errMsg;
        }

        /// <summary>
        /// Returns the first validation error for the live model, or null. The order is: device
        /// name; then the address and port rules of the selected mode index; then the same-details
        /// check for modes 0, 1 and 3; and user name and password only when no earlier error
        /// exists. Within modes 0 to 3 the preferred network mode picks public only, private only,
        /// or combined rules that accept either side.
        /// </summary>
        private string checkValidationForConfiguration()
        {
            string errMsg = null;
            try
            {
                if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceName))
                {
                    errMsg = "Enter Device Name";
                }
                else if (mCurrentDeviceConfigModel.mDeviceName.Length > 16 || !MxValidation.isValidDeviceName(mCurrentDeviceConfigModel.mDeviceName))
                {
                    errMsg = "Maximum 16 characters are allowed";
                }
                else if (mCurrentConnectionModeIndex == 0)
                {
                    if (mCurrentDeviceConfigModel.mPreferredNetworkMode == MxPreferredNetworkMode.PUBLIC)
                    {
                        // Empty address and zero port together give one combined message before
                        // the separate checks.
                        if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier) &&
                            mCurrentDeviceConfigModel.mLocalPort == 0)
                        {
                            errMsg = "Enter Public Network details";
                        }
                        else if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier))
                        {
                            errMsg = "Enter IP Address";
                        }
                        else if (!MxValidation.checkIPAddress(mCurrentDeviceConfigModel.mDeviceIdentifier))
                        {
                            errMsg = "Enter valid IP Address";
                        }
                        else
                        {
                            errMsg = getPortErrorMsg(mCurrentDeviceConfigModel.mLocalPort.ToString());
                        }
                    }
                    else if(mCurrentDeviceConfigModel.mPreferredNetworkMode == MxPreferredNetworkMode.PRIVATE)
                    {
                        // The private-only path uses the same rules in every mode, through
                        // getPrivateNetworkErrorMsg.
                        errMsg = getPrivateNetworkErrorMsg();
                    }
                    else
                    {
                        // Neither public nor private preferred: at least one address is needed,
                        // each address given must be valid, at least one port is needed, and the
                        // local port is checked before the private port. The second pass below
                        // then requires one complete pair.
                        if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier) &&
                            MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP))
                        {
                            errMsg = "Enter IP Address";
                        }
                        else if ((!MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier) &&
                                (!MxValidation.checkIPAddress(mCurrentDeviceConfigModel.mDeviceIdentifier))) || (
                                !MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP) &&
                                (!MxValidation.checkPrivateIPAddress(mCurrentDeviceConfigModel.mPrivateIP))))
                        {
                            errMsg = "Enter valid IP Address";
                        }
                        else if (mCurrentDeviceConfigModel.mLocalPort == 0 &&
                                mCurrentDeviceConfigModel.mPrivatePort == 0)
                        {
                            errMsg = "Enter Device Port";
                        }
                        else if (mCurrentDeviceConfigModel.mLocalPort != 0)
                        {
                            errMsg = getPortErrorMsg(mCurrentDeviceConfigModel.mLocalPort.ToString());
                        }
                        else if (mCurrentDeviceConfigModel.mPrivatePort != 0)
                        {
                            errMsg = getPortErrorMsg(mCurrentDeviceConfigModel.mPrivatePort.ToString());
                        }

                        if (String.IsNullOrEmpty(errMsg))
                        {
                            if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier) ||
                                mCurrentDeviceConfigModel.mLocalPort == 0)
                            {
                                if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP) ||
                                    mCurrentDeviceConfigModel.mPrivatePort == 0)
                                {
                                    if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier))
                                    {
                                        errMsg = "Enter IP Address";
                                    }
                                    else if (mCurrentDeviceConfigModel.mLocalPort == 0)
                                    {
                                        errMsg = "Enter Device Port";
                                    }
                                    else if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP))
                                    {
                                        errMsg = "Enter IP Address";
                                    }
                                    else if (mCurrentDeviceConfigModel.mPrivatePort == 0)
                                    {
                                        errMsg = "Enter Device Port";
                                    }
                                }
                            }
                        }
                    }
                    
                    if (String.IsNullOrEmpty(errMsg) && !string.IsNullOrEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier)
                                                     && !string.IsNullOrEmpty(mCurrentDeviceConfigModel.mLocalPort.ToString())
                                                     && !string.IsNullOrEmpty(mCurrentDeviceConfigModel.mPrivateIP)
                                                     && !string.IsNullOrEmpty(mCurrentDeviceConfigModel.mPrivatePort.ToString())
                                                     && mCurrentDeviceConfigModel.mDeviceIdentifier.Equals(mCurrentDeviceConfigModel.mPrivateIP)
                                                     && mCurrentDeviceConfigModel.mLocalPort.ToString().Equals(mCurrentDeviceConfigModel.mPrivatePort.ToString()))
                    {
                        errMsg = "Public and Private Network details cannot be same";
                    }
                }
                else if (mCurrentConnectionModeIndex == 1)
                {
                    if (mCurrentDeviceConfigModel.mPreferredNetworkMode == MxPreferredNetworkMode.PUBLIC)
                    {
                        if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier) &&
                            mCurrentDeviceConfigModel.mLocalPort == 0)
                        {
                            errMsg = "Enter Public Network details";
                        }
                        else if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier))
                        {
                            errMsg = "Enter Host Name";
                        }
                        else if (!MxValidation.isValidHostName(mCurrentDeviceConfigModel.mDeviceIdentifier) ||
                                 mCurrentDeviceConfigModel.mDeviceIdentifier.Length > 40)
                        {
                            errMsg = "Enter valid Host Name";
                        }
                        else
                        {
                            errMsg = getPortErrorMsg(mCurrentDeviceConfigModel.mLocalPort.ToString());
                        }
                    }
                    else if(mCurrentDeviceConfigModel.mPreferredNetworkMode == MxPreferredNetworkMode.PRIVATE)
                    {
                        errMsg = getPrivateNetworkErrorMsg();
                    }
                    else
                    {
                        if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier) &&
                            MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP))
                        {
                            errMsg = "Enter Host Name";
                        }
                        else if (!MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier) && (
                                     !MxValidation.isValidHostName(mCurrentDeviceConfigModel.mDeviceIdentifier) ||
                                     mCurrentDeviceConfigModel.mDeviceIdentifier.Length > 40))
                        {
                            errMsg = "Enter valid Host Name";
                        }
                        else if (!MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP) &&
                                 (!MxValidation.checkPrivateIPAddress(mCurrentDeviceConfigModel.mPrivateIP)))
                        {
                            errMsg = "Enter valid IP Address";
                        }
                        else if (mCurrentDeviceConfigModel.mLocalPort == 0 && mCurrentDeviceConfigModel.mPrivatePort == 0)
                        {
                            errMsg = "Enter Device Port";
                        }
                        else if (mCurrentDeviceConfigModel.mLocalPort != 0)
                        {
                            errMsg = getPortErrorMsg(mCurrentDeviceConfigModel.mLocalPort.ToString());
                        }
                        else if (mCurrentDeviceConfigModel.mPrivatePort != 0)
                        {
                            errMsg = getPortErrorMsg(mCurrentDeviceConfigModel.mPrivatePort.ToString());
                        }


                        if (String.IsNullOrEmpty(errMsg))
                        {
                            if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier) ||
                                mCurrentDeviceConfigModel.mLocalPort == 0)
                            {
                                if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP) ||
                                    mCurrentDeviceConfigModel.mPrivatePort == 0)
                                {
                                    if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier))
                                    {
                                        errMsg = "Enter Host Name";
                                    }
                                    else if (mCurrentDeviceConfigModel.mLocalPort == 0)
                                    {
                                        errMsg = "Enter Device Port";
                                    }
                                    else if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP))
                                    {
                                        errMsg = "Enter IP Address";
                                    }
                                    else if (mCurrentDeviceConfigModel.mPrivatePort == 0)
                                    {
                                        errMsg = "Enter Device Port";
                                    }
                                }
                            }
                        }
                    }

                    if (String.IsNullOrEmpty(errMsg) && !string.IsNullOrEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier)
                                                     && !string.IsNullOrEmpty(mCurrentDeviceConfigModel.mLocalPort.ToString())
                                                     && !string.IsNullOrEmpty(mCurrentDeviceConfigModel.mPrivateIP)
                                                     && !string.IsNullOrEmpty(mCurrentDeviceConfigModel.mPrivatePort.ToString())
                                                     && mCurrentDeviceConfigModel.mDeviceIdentifier.Equals(mCurrentDeviceConfigModel.mPrivateIP)
                                                     && mCurrentDeviceConfigModel.mLocalPort.ToString().Equals(mCurrentDeviceConfigModel.mPrivatePort.ToString()))
                    {
                        errMsg = "Public and Private Network details cannot be same";
                    }
                }
                else if (mCurrentConnectionModeIndex == 2)
                {
                    if (mCurrentDeviceConfigModel.mPreferredNetworkMode == MxPreferredNetworkMode.PUBLIC)
                    {
                        if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier) &&
                            mCurrentDeviceConfigModel.mLocalPort == 0)
                        {
                            errMsg = "Enter Public Network details";
                        }
                        else if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier))
                        {
                            errMsg = "Enter MAC Address";
                        }
                        else if (!MxValidation.isValidMacAddress(mCurrentDeviceConfigModel.mDeviceIdentifier))
                        {
                            errMsg = "Enter valid MAC Address";
                        }
                        else
                        {
                            errMsg = getPortErrorMsg(mCurrentDeviceConfigModel.mLocalPort.ToString());
                        }
                    }
                    else if(mCurrentDeviceConfigModel.mPreferredNetworkMode == MxPreferredNetworkMode.PRIVATE)
                    {
                        errMsg = getPrivateNetworkErrorMsg();
                    }
                    else
                    {
                        if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier) &&
                            MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP))
                        {
                            errMsg = "Enter MAC Address";
                        }
                        else if (!MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier) &&
                                 (!MxValidation.isValidMacAddress(mCurrentDeviceConfigModel.mDeviceIdentifier)))
                        {
                            errMsg = "Enter valid MAC Address";
                        }
                        else if (!MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP) &&
                                 (!MxValidation.checkPrivateIPAddress(mCurrentDeviceConfigModel.mPrivateIP)))
                        {
                            errMsg = "Enter valid IP Address";
                        }
                        else if (mCurrentDeviceConfigModel.mLocalPort == 0 && mCurrentDeviceConfigModel.mPrivatePort == 0)
                        {
                            errMsg = "Enter Device Port";
                        }
                        else if (mCurrentDeviceConfigModel.mLocalPort != 0)
                        {
                            errMsg = getPortErrorMsg(mCurrentDeviceConfigModel.mLocalPort.ToString());
                        }
                        else if (mCurrentDeviceConfigModel.mPrivatePort != 0)
                        {
                            errMsg = getPortErrorMsg(mCurrentDeviceConfigModel.mPrivatePort.ToString());
                        }

                        if (String.IsNullOrEmpty(errMsg))
                        {
                            if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier) ||
                                mCurrentDeviceConfigModel.mLocalPort == 0)
                            {
                                if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP) ||
                                    mCurrentDeviceConfigModel.mPrivatePort == 0)
                                {
                                    if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier))
                                    {
                                        errMsg = "Enter MAC Address";
                                    }
                                    else if (mCurrentDeviceConfigModel.mLocalPort == 0)
                                    {
                                        errMsg = "Enter Device Port";
                                    }
                                    else if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP))
                                    {
                                        errMsg = "Enter IP Address";
                                    }
                                    else if (mCurrentDeviceConfigModel.mPrivatePort == 0)
                                    {
                                        errMsg = "Enter Device Port";
                                    }
                                }
                            }
                        }
                    }
                }
                else if (mCurrentConnectionModeIndex == 3)
                {
                    if (mCurrentDeviceConfigModel.mPreferredNetworkMode == MxPreferredNetworkMode.PUBLIC)
                    {
                        if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier) &&
                            mCurrentDeviceConfigModel.mLocalPort == 0)
                        {
                            errMsg = "Enter Public Network details";
                        }
                        else if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier))
                        {
                            errMsg = "Enter Host Name";
                        }
                        else if (!MxValidation.isValidMDNSHostName(mCurrentDeviceConfigModel.mDeviceIdentifier) ||
                                 mCurrentDeviceConfigModel.mDeviceIdentifier.Length > 40)
                        {
                            errMsg = "Enter valid Host Name";
                        }
                        else
                        {
                            errMsg = getPortErrorMsg(mCurrentDeviceConfigModel.mLocalPort.ToString());
                        }
                    }
                    else if(mCurrentDeviceConfigModel.mPreferredNetworkMode == MxPreferredNetworkMode.PRIVATE)
                    {
                        errMsg = getPrivateNetworkErrorMsg();
                    }
                    else
                    {
                        if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier) &&
                            MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP))
                        {
                            errMsg = "Enter Host Name";
                        }
                        else if (!MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier) && (
                                     !MxValidation.isValidMDNSHostName(
                                         mCurrentDeviceConfigModel.mDeviceIdentifier) ||
                                     mCurrentDeviceConfigModel.mDeviceIdentifier.Length > 40))
                        {
                            errMsg = "Enter valid Host Name";
                        }
                        else if (!MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP) &&
                                 (!MxValidation.checkPrivateIPAddress(mCurrentDeviceConfigModel.mPrivateIP)))
                        {
                            errMsg = "Enter valid IP Address";
                        }
                        else if (mCurrentDeviceConfigModel.mLocalPort == 0 && mCurrentDeviceConfigModel.mPrivatePort == 0)
                        {
                            errMsg = "Enter Device Port";
                        }
                        else if (mCurrentDeviceConfigModel.mLocalPort != 0)
                        {
                            errMsg = getPortErrorMsg(mCurrentDeviceConfigModel.mLocalPort.ToString());
                        }
                        else if (mCurrentDeviceConfigModel.mPrivatePort != 0)
                        {
                            errMsg = getPortErrorMsg(mCurrentDeviceConfigModel.mPrivatePort.ToString());
                        }


                        if (String.IsNullOrEmpty(errMsg))
                        {
                            if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier) ||
                                mCurrentDeviceConfigModel.mLocalPort == 0)
                            {
                                if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP) ||
                                    mCurrentDeviceConfigModel.mPrivatePort == 0)
                                {
                                    if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier))
                                    {
                                        errMsg = "Enter Host Name";
                                    }
                                    else if (mCurrentDeviceConfigModel.mLocalPort == 0)
                                    {
                                        errMsg = "Enter Device Port";
                                    }
                                    else if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mPrivateIP))
                                    {
                                        errMsg = "Enter IP Address";
                                    }
                                    else if (mCurrentDeviceConfigModel.mPrivatePort == 0)
                                    {
                                        errMsg = "Enter Device Port";
                                    }
                                }
                            }
                        }
                    }

                    if (String.IsNullOrEmpty(errMsg) && !string.IsNullOrEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier)
                                                     && !string.IsNullOrEmpty(mCurrentDeviceConfigModel.mLocalPort.ToString())
                                                     && !string.IsNullOrEmpty(mCurrentDeviceConfigModel.mPrivateIP)
                                                     && !string.IsNullOrEmpty(mCurrentDeviceConfigModel.mPrivatePort.ToString())
                                                     && mCurrentDeviceConfigModel.mDeviceIdentifier.Equals(mCurrentDeviceConfigModel.mPrivateIP)
                                                     && mCurrentDeviceConfigModel.mLocalPort.ToString().Equals(mCurrentDeviceConfigModel.mPrivatePort.ToString()))
                    {
                        errMsg = "Public and Private Network details cannot be same";
                    }
                }
                else if (mCurrentConnectionModeIndex == 4)
                {
                    if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier))
                    {
                        errMsg = "Enter MAC Address";
                    }
                    else if (!MxValidation.isValidMacAddress(mCurrentDeviceConfigModel.mDeviceIdentifier))
                    {
                        errMsg = "Enter valid MAC Address";
                    }
                }

                // An address error returns here, so credential errors appear only once the address
                // part passes.
                if (errMsg != null) return errMsg;

                if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mUsrNm))
                {
                    errMsg = "Enter User Name";
                }
                else if (!MxValidation.isValidUserName(mCurrentDeviceConfigModel.mUsrNm))
                {
                    errMsg = "Enter valid User Name";
                }
                else if (MxValidation.isEmpty(mCurrentDeviceConfigModel.mPswd))
                {
                    errMsg = "Enter Password";
                }
                else if (!MxValidation.isValidPassword(mCurrentDeviceConfigModel.mPswd))
                {
                    errMsg = "Enter valid Password";
                }

                
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }

            return errMsg;
        }

        /// <summary>
        /// Checks the live model against saved configurations and returns the first conflict, or
        /// null. In update mode the device's own saved entry is skipped, matched by UUID for the
        /// name test and by mStrKey for the others. The order is name, then MAC for modes 2 and 4,
        /// then address and port for mode 0, then host name and port for modes 1, 2 and 3.
        /// </summary>
        private string checkDuplicationValidation()
        {
            string errMsg = null;
            try
            {
                var mDevicesList = MxSightDBHelper.sharedInstance.getDeviceConfigList();
                // With no saved devices nothing can clash, so the method returns null.
                if (mDevicesList == null || mDevicesList.Count == 0)
                    return errMsg;

                // && binds tighter than ?:, so the whole condition selects the self-skip. Any
                // other entry matches on an exact, case-sensitive comparison of names.
                var filteredList = mDevicesList.FindAll(configModel =>
                    mCurrentDeviceConfigModel != null &&
                    mCurrentPageMode == MxDeviceConfigPageMode_e.CONFIG_PAGE_MODE_UPDATE_DEVICE
                    && mCurrentDeviceConfigModel.mDeviceUUID.Equals(configModel.mDeviceUUID)
                        ? false
                        : configModel.mDeviceName.Equals(mCurrentDeviceConfigModel.mDeviceName));
                if (filteredList != null && filteredList.Count > 0)
                {
                    errMsg = "Device name already used";
                    return errMsg;
                }

                // The MAC comparison runs only when the identifier contains a colon or a hyphen.
                // Otherwise filteredList is still the empty result of the name test, so the count
                // check passes. Both sides are uppercased and stripped of colons only. Example:
                // new aa:bb:cc:dd:ee:ff and saved AABBCCDDEEFF both become AABBCCDDEEFF and match.
                if (mCurrentConnectionModeIndex == 2 || mCurrentConnectionModeIndex == 4)
                {
                    if (mCurrentDeviceConfigModel.mDeviceIdentifier.Contains(":") || mCurrentDeviceConfigModel.mDeviceIdentifier.Contains("-"))
                    {
                        filteredList = mDevicesList.FindAll(configModel =>
                            mCurrentDeviceConfigModel != null &&
                            mCurrentPageMode == MxDeviceConfigPageMode_e.CONFIG_PAGE_MODE_UPDATE_DEVICE
                            && mCurrentDeviceConfigModel.mStrKey.Equals(configModel.mStrKey)
                                ? false
                                : getStringWithoutSeperator(configModel.mDeviceIdentifier.ToUpper()).Equals(getStringWithoutSeperator(mCurrentDeviceConfigModel.mDeviceIdentifier.ToUpper())));
                    }
                    if (filteredList != null && filteredList.Count > 0)
                    {
                        errMsg = "Device with same MAC already added";
                        return errMsg;
                    }
                }

                if (mCurrentConnectionModeIndex == 0)
                {
                    filteredList = mDevicesList.FindAll(configModel =>
                    {
                        if (mCurrentDeviceConfigModel != null &&
                            mCurrentPageMode == MxDeviceConfigPageMode_e.CONFIG_PAGE_MODE_UPDATE_DEVICE
                            && mCurrentDeviceConfigModel.mStrKey.Equals(configModel.mStrKey))
                            return false;

                        var returnValue = false;
                        if (!String.IsNullOrEmpty(mCurrentDeviceConfigModel.mDeviceIdentifier))
                        {
                            // mLocalPort.ToString() is never empty, so this inner test always
                            // passes; the identifier check above is the effective guard.
                            if (!String.IsNullOrEmpty(mCurrentDeviceConfigModel.mLocalPort.ToString()))
                            {
                                returnValue = mCurrentDeviceConfigModel.mDeviceIdentifier.Equals(configModel.mDeviceIdentifier) &&
                                              mCurrentDeviceConfigModel.mLocalPort.Equals(configModel.mLocalPort) ||
                                              (mCurrentDeviceConfigModel.mDeviceIdentifier.Equals(configModel.mPrivateIP) && mCurrentDeviceConfigModel.mLocalPort.Equals(configModel.mPrivatePort));
                            }
                        }

                        // The private pair is compared only when the public pair found no match
                        // and a private IP is given.
                        if (!returnValue && !String.IsNullOrEmpty(mCurrentDeviceConfigModel.mPrivateIP))
                        {
                            if (!String.IsNullOrEmpty(mCurrentDeviceConfigModel.mPrivatePort.ToString()))
                            {
                                returnValue = mCurrentDeviceConfigModel.mPrivateIP.Equals(configModel.mDeviceIdentifier) &&
                                              mCurrentDeviceConfigModel.mPrivatePort.Equals(configModel.mLocalPort) ||
                                              (mCurrentDeviceConfigModel.mPrivateIP.Equals(configModel.mPrivateIP) && mCurrentDeviceConfigModel.mPrivatePort.Equals(configModel.mPrivatePort));
                            
                            }
                        }
                        return returnValue;
                    });
                    if (filteredList != null && filteredList.Count > 0)
                    {
                        errMsg = "Device with same Address and Port already added";
                        return errMsg;
                    }
                }

                // For the host-name modes and mode 2, the message is set inside the predicate
                // whenever an entry matches and is never cleared. The returned text therefore
                // comes from the last matching entry, and filteredList itself is not read
                // afterwards.
                if (mCurrentConnectionModeIndex == 1 || mCurrentConnectionModeIndex == 3 || mCurrentConnectionModeIndex == 2)
                {
                    var result = false;

                    filteredList = mDevicesList.FindAll(configModel =>
                    {
                        if (mCurrentDeviceConfigModel != null &&
                            mCurrentPageMode == MxDeviceConfigPageMode_e.CONFIG_PAGE_MODE_UPDATE_DEVICE
                            && mCurrentDeviceConfigModel.mStrKey.Equals(configModel.mStrKey))
                            return false;

                        // Matches the public identifier and local port exactly; the identifier
                        // comparison is case-sensitive.
                        result = configModel.mDeviceIdentifier.Equals(mCurrentDeviceConfigModel.mDeviceIdentifier) &&
                                 configModel.mLocalPort.Equals(mCurrentDeviceConfigModel.mLocalPort);
                        if (result)
                            errMsg = "Device with same Host Name and Port already added";

                        if (!result && !String.IsNullOrEmpty(mCurrentDeviceConfigModel.mPrivateIP))
                        {
                            if (!String.IsNullOrEmpty(mCurrentDeviceConfigModel.mPrivatePort.ToString()))
                            {
                                result = mCurrentDeviceConfigModel.mPrivateIP.Equals(configModel.mDeviceIdentifier) &&
                                         mCurrentDeviceConfigModel.mPrivatePort.Equals(configModel.mLocalPort)
                                         || (mCurrentDeviceConfigModel.mPrivateIP.Equals(configModel.mPrivateIP) &&
                                             mCurrentDeviceConfigModel.mPrivatePort.Equals(configModel.mPrivatePort));
                                if (result)
                                    errMsg = "Device with same Address and Port already added";
                            }
                        }

                        return result;
                    });
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }

            return errMsg;
        }

        /// <summary>
        /// Removes colons only; hyphens and other separators stay in the string.
        /// </summary>
        private string getStringWithoutSeperator(string originStr)
        {
            try
            {
                if (originStr.Contains(":"))
                {
                    originStr = originStr.Replace(":", "");
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }

            return originStr;
        }

        /// <summary>
        /// Core of add and update. It writes the form values into the live model, sets the page
        /// mode, validates, and connects on success. On failure it clears mIsRequestOn and sends
        /// the message to the edit or save callback on the UI thread.
        /// </summary>
        private void addUpdateDeviceConfiguration(string deviceName, string hostIpMac, string port, string username,
            string passwd, string privateIp, string privatePort, MxPreferredNetworkMode networkMode,
            MxP2PConnectionMode p2PConnectionMode = MxP2PConnectionMode.TCP, bool fallbackToRelay = false)
        {
            string validationErrMsg;
            try
            {
                // The constructor normally supplies a model, but a null one is replaced here so
                // the field writes below have a target.
                if (mCurrentDeviceConfigModel == null)
                {
                    mCurrentDeviceConfigModel = new MxDeviceDBModel();
                }

                //converting string to int
                var deviceLocalPort = 0;
                // TryParse yields 0 for empty or non-numeric text. Example: "abc" becomes 0, which
                // validation then reports as a missing port.
                int.TryParse(port, out deviceLocalPort);
                var privateDevicePort = 0;
                int.TryParse(privatePort, out privateDevicePort);

                mCurrentDeviceConfigModel.mDeviceName = deviceName;
                // The same host, IP or MAC string is stored in both mDeviceIdentifier and
                // mLocalIP.
                mCurrentDeviceConfigModel.mDeviceIdentifier = hostIpMac;
                mCurrentDeviceConfigModel.mLocalIP = hostIpMac;
                mCurrentDeviceConfigModel.mLocalPort = deviceLocalPort;
                mCurrentDeviceConfigModel.mUsrNm = username;
                mCurrentDeviceConfigModel.mPswd = passwd;
                // The selected index becomes the connection mode through a direct cast.
                mCurrentDeviceConfigModel.mConnectionMode = (MxDeviceDBModel.MxDeviceConnectionMode_e)mCurrentConnectionModeIndex;
                mCurrentDeviceConfigModel.mP2PConnectionMode = p2PConnectionMode;
                mCurrentDeviceConfigModel.mPrivateIP = privateIp;
                mCurrentDeviceConfigModel.mPrivatePort = privateDevicePort;
                mCurrentDeviceConfigModel.mPreferredNetworkMode = networkMode;
                mCurrentDeviceConfigModel.mIsFallbackToRelayEnable = fallbackToRelay;
                
                
                //Set request page
                if (mIsUpdating)
                    mCurrentPageMode = MxDeviceConfigPageMode_e.CONFIG_PAGE_MODE_UPDATE_DEVICE;
                else
                    mCurrentPageMode = MxDeviceConfigPageMode_e.CONFIG_PAGE_MODE_ADD_DEVICE;

                //Check Validation
                validationErrMsg = checkValidationForConfiguration();

                // mCurrentPageMode is already set at this point; checkDuplicationValidation reads
                // it to skip the device's own entry on update.
                if (validationErrMsg == null)
                {
                    // P2P identifiers are uppercased before the duplicate check, so comparisons
                    // and the saved model use uppercase. The second uppercase below repeats this
                    // on the same strings.
                    if (mCurrentDeviceConfigModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                    {
                        mCurrentDeviceConfigModel.mDeviceIdentifier = mCurrentDeviceConfigModel.mDeviceIdentifier.ToUpper();
                        mCurrentDeviceConfigModel.mLocalIP = mCurrentDeviceConfigModel.mLocalIP.ToUpper();
                    }

                    validationErrMsg = checkDuplicationValidation();
                    
                }

                if (validationErrMsg == null)
                {
                    if (mCurrentDeviceConfigModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                    {
                        mCurrentDeviceConfigModel.mDeviceIdentifier = mCurrentDeviceConfigModel.mDeviceIdentifier.ToUpper();
                        mCurrentDeviceConfigModel.mLocalIP = mCurrentDeviceConfigModel.mLocalIP.ToUpper();
                    }

                    // On this path mIsRequestOn stays set until callListenerMethods clears it when
                    // a connection result arrives.
                    connectToThisDevice(mCurrentDeviceConfigModel);
                }
                else
                {
                    // Clearing the guard lets the user correct the form and submit again.
                    mIsRequestOn = false;
                    if (mIsUpdating)
                    {
                        if (mListener != null)
                        {
                            MxUtils.runOnMainUIThread(() => { mListener.editConfigurationCallBack(validationErrMsg, false); });
                        }
                    }
                    else
                    {
                        if (mListener != null)
                            MxUtils.runOnMainUIThread(() =>
                            {
                                mListener.saveConfigurationCallBack(validationErrMsg, false);
                            });
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Copies the listed fields between models. A null copyTo is replaced by a new model, and
        /// through ref the caller's variable then holds it. A null copyFrom is replaced by an empty
        /// model and nothing is copied. The UUID, P2P transport mode, device status and request
        /// source are not copied.
        /// </summary>
        private void copyConfigDBModel(ref MxDeviceDBModel copyFrom, ref MxDeviceDBModel copyTo)
        {
            try
            {
                if (copyTo == null)
                    copyTo = new MxDeviceDBModel();
                if (copyFrom != null)
                {
                    copyTo.mStrKey = copyFrom.mStrKey;
                    copyTo.mDeviceIdentifier = copyFrom.mDeviceIdentifier;
                    copyTo.mLocalIP = copyFrom.mLocalIP;
                    copyTo.mLocalPort = copyFrom.mLocalPort;
                    copyTo.mDeviceName = copyFrom.mDeviceName;
                    copyTo.mConnectionMode = copyFrom.mConnectionMode;
                    copyTo.mUsrNm = copyFrom.mUsrNm;
                    copyTo.mPswd = copyFrom.mPswd;
                    copyTo.mPrivateIP = copyFrom.mPrivateIP;
                    copyTo.mPrivatePort = copyFrom.mPrivatePort;
                    copyTo.mPreferredNetworkMode = copyFrom.mPreferredNetworkMode;
                    copyTo.mIsPushNotificationEnable = copyFrom.mIsPushNotificationEnable;
                    copyTo.mIsFallbackToRelayEnable = copyFrom.mIsFallbackToRelayEnable;
                    copyTo.mCommVersion = copyFrom.mCommVersion;
                }
                else
                {
                    copyFrom = new MxDeviceDBModel();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Ends a request: it clears mIsRequestOn, reads the weak listener once, and picks the
        /// callback by page mode, posting it to the UI thread. For a successful update it also
        /// accepts the edit by copying the live model into the origin snapshot and refreshing
        /// mOriginalConnectionMode; after a failure the origin is left unchanged.
        /// </summary>
        private void callListenerMethods(string message, bool success)
        {
            try
            {
                mIsRequestOn = false;
                var listener = mListener;
                if (listener != null)
                {
                    switch (mCurrentPageMode)
                    {
                        case MxDeviceConfigPageMode_e.CONFIG_PAGE_MODE_TEST_CONNECTION:
                            MxUtils.runOnMainUIThread(() =>
                            {
                                listener.connectionCallback(message, success);
                            });
                            break;
                        case MxDeviceConfigPageMode_e.CONFIG_PAGE_MODE_ADD_DEVICE:
                            MxUtils.runOnMainUIThread(() =>
                            {
                                listener.saveConfigurationCallBack(message, success);
                            });
                            break;
                        case MxDeviceConfigPageMode_e.CONFIG_PAGE_MODE_UPDATE_DEVICE:

                            // The origin is recorded only when push could not be disabled earlier
                            // and a connection field changed. Example: with
                            // mDisablePushOnAppLaunch set, a local port changed from 8000 to 8001
                            // stores the old origin, which still holds 8000.
                            var shouldDisablePush = false;
                            if (success)
                            {
                                mIsUpdating = false;
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Mode : " + mOriginDeviceConfigModel.mConnectionMode.ToString() + " " + mCurrentDeviceConfigModel.mConnectionMode.ToString()
                                                                                   + " /n Device Identifier : " + mOriginDeviceConfigModel.mDeviceIdentifier + " " + mCurrentDeviceConfigModel.mDeviceIdentifier
                                                                                    + " Local IP : " + mOriginDeviceConfigModel.mLocalIP + " " + mCurrentDeviceConfigModel.mLocalIP
                                                                                    + " Local Port : " + mOriginDeviceConfigModel.mLocalPort.ToString() + " " + mCurrentDeviceConfigModel.mLocalPort.ToString()
                                                                                    + " Preferred Mode : " + mOriginDeviceConfigModel.mPreferredNetworkMode.ToString() + " " + mCurrentDeviceConfigModel.mPreferredNetworkMode.ToString()
                                                                                    + " Private IP : " + mOriginDeviceConfigModel.mPrivateIP + " " + mCurrentDeviceConfigModel.mPrivateIP
                                                                                    + " Private Port : " + mOriginDeviceConfigModel.mPrivatePort.ToString() + " " + mCurrentDeviceConfigModel.mPrivatePort.ToString());

                                if (mDisablePushOnAppLaunch)
                                {
                                    if (!mOriginDeviceConfigModel.mConnectionMode.Equals(mCurrentDeviceConfigModel.mConnectionMode)
                                        || !mOriginDeviceConfigModel.mDeviceIdentifier.Equals(mCurrentDeviceConfigModel.mDeviceIdentifier)
                                        || !mOriginDeviceConfigModel.mLocalIP.Equals(mCurrentDeviceConfigModel.mLocalIP)
                                        || !mOriginDeviceConfigModel.mLocalPort.Equals(mCurrentDeviceConfigModel.mLocalPort)
                                        || !mOriginDeviceConfigModel.mPreferredNetworkMode.Equals(mCurrentDeviceConfigModel.mPreferredNetworkMode)
                                        || !mOriginDeviceConfigModel.mPrivateIP.Equals(mCurrentDeviceConfigModel.mPrivateIP)
                                        || !mOriginDeviceConfigModel.mPrivatePort.Equals(mCurrentDeviceConfigModel.mPrivatePort))
                                    {
                                        shouldDisablePush = true;
                                    }
                                }

                                if (shouldDisablePush)
                                {
                                    MxSightDBHelper.sharedInstance.insertDisablePushDevice(mOriginDeviceConfigModel);
                                }

                                // The flag is reset and the origin overwritten only after the
                                // insert above has used the old values.
                                mDisablePushOnAppLaunch = false;
                                copyConfigDBModel(ref mCurrentDeviceConfigModel, ref mOriginDeviceConfigModel);
                                mOriginalConnectionMode = mOriginDeviceConfigModel.mConnectionMode;
                            }

                            MxUtils.runOnMainUIThread(() =>
                            {
                                listener.editConfigurationCallBack(message, success);
                            });
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Acts only when the live model is in P2P mode; other modes return without doing anything.
        /// </summary>
        private void stopP2PDeviceConnection()
        {
            try
            {
                if (mCurrentDeviceConfigModel.mConnectionMode ==
                    MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                {
                    mApplication.stopP2PDeviceConnection(mCurrentDeviceConfigModel.mDeviceUUID, false);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Switches the given model to UDP and raises mP2PUDPFallbackRequestIsOn, which changes how
        /// P2P results are reported in onDeviceLoginResult and onP2PConnectionFailed.
        /// </summary>
        void retryWithUDP(MxDeviceDBModel deviceDBModel)
        {
            try
            {
                deviceDBModel.mP2PConnectionMode = MxP2PConnectionMode.UDP;
                mP2PUDPFallbackRequestIsOn = true;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// True only when app settings exist with enableLog on, no UDP fallback is already running,
        /// and the live model uses TCP.
        /// </summary>
        bool shouldCheckWithUDP()
        {
            bool isShouldCheckWithUDP = false;
            try
            {
                MxDBAppSettingsModel settingsModel = mApplication.getAppSettingsInfoModel();
                if (settingsModel != null && settingsModel.enableLog)
                {
                    if (!mP2PUDPFallbackRequestIsOn && mCurrentDeviceConfigModel?.mP2PConnectionMode ==
                        MxP2PConnectionMode.TCP)
                    {
                        isShouldCheckWithUDP = true;
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }

            return isShouldCheckWithUDP;
        }

        /// <summary>
        /// Looks up the message for mP2PTCPErrorCode and logs the UDP outcome, where an empty
        /// errorMessage means the UDP attempt succeeded. It then clears the fallback flag and
        /// returns the TCP message, so callers report the TCP failure text.
        /// </summary>
        string getTCPDetail(string errorMessage)
        {
            string tcpErrorMsg = String.Empty;
            try
            {
                tcpErrorMsg = MxErrorCodeHelper.getSharedInstance().getErrorMsg(mP2PTCPErrorCode.ToString());
                if (string.IsNullOrEmpty(errorMessage))
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG,
                        $"P2PUDP_ATTEMP_TEST :: UDP ATTEMPT RESULT : SUCCESS, TCP WAS FAILED - INFO: CODE : {mP2PTCPErrorCode} AND MESSAGE : {tcpErrorMsg}");
                }
                else
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG,
                        $"P2PUDP_ATTEMP_TEST :: UDP ATTEMPT RESULT : FAILED - INFO: MESSAGE : {errorMessage}, TCP WAS FAILED - INFO: CODE : {mP2PTCPErrorCode} AND MESSAGE : {tcpErrorMsg}");
                }

                mP2PUDPFallbackRequestIsOn = false;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }

            return tcpErrorMsg;
        }

        /// <summary>
        /// Login result from the pool. P2P results are handled without a UUID check, while non-P2P
        /// results are handled only for this device's UUID or on the add page. Each handled result
        /// ends in callListenerMethods, which clears mIsRequestOn.
        /// </summary>
        public void onDeviceLoginResult(bool isLoginSuccess, MxDeviceManager deviceMgr, int errorCode, string errorMsg)
        {
            try
            {
                if (deviceMgr.mDeviceDBModel.mConnectionMode ==
                    MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                {
                    if (isLoginSuccess)
                    {
                        mCurrentDeviceConfigModel.mCommVersion = deviceMgr.mDeviceDBModel.mCommVersion;
                        // After a UDP fallback, even a successful login is reported as a failure
                        // carrying the TCP error text.
                        if (mP2PUDPFallbackRequestIsOn)
                        {
                            string tcpError = getTCPDetail(String.Empty);
                            callListenerMethods(tcpError, false);
                            mP2PUDPFallbackRequestIsOn = false;
                        }
                        else
                        {
                            callListenerMethods("Connection successful.", true);
                        }
                    }
                    else
                    {
                        // An empty message from the pool is replaced by the helper's text for the
                        // error code.
                        if (String.IsNullOrEmpty(errorMsg))
                        {
                            errorMsg = MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString());
                        }

                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG,
                            "{0} - {1} : Debug Error Message  {2}", GetType(), MxUtils.getCallerName("onDeviceLoginResult"),
                            errorMsg);

                        callListenerMethods(errorMsg, false);

                        // On the add page the failed device manager is removed from the pool.
                        if (mCurrentPageMode == MxDeviceConfigPageMode_e.CONFIG_PAGE_MODE_ADD_DEVICE)
                        {
                            mApplication.mPoolManager.mDevicePool.removeDeviceFromDeviceMngr(deviceMgr);
                        }
                    }
                }
                else if (deviceMgr.mDeviceUUID.Equals(mCurrentDeviceConfigModel.mDeviceUUID) ||
                         mCurrentPageMode == MxDeviceConfigPageMode_e.CONFIG_PAGE_MODE_ADD_DEVICE)
                {
                    if (isLoginSuccess)
                    {
                        // The device's communication version is kept in the live model after a
                        // successful login.
                        mCurrentDeviceConfigModel.mCommVersion = deviceMgr.mDeviceDBModel.mCommVersion;
                        callListenerMethods("Connection successful.", true);
                        mApplication.mHasCameraStarted = true;
                    }
                    else
                    {
                        // A failure rolls the live model back to the origin before reporting. The
                        // message shown is looked up from errorCode; the errorMsg argument is only
                        // logged.
                        copyConfigDBModel(ref mOriginDeviceConfigModel, ref mCurrentDeviceConfigModel);
                        var errMsg = MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString());
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG,
                            "{0} - {1} : Debug Error Message  {2}", GetType(),
                            MxUtils.getCallerName("onDeviceLoginResult"),
                            errorMsg);
                        callListenerMethods(errMsg, false);
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Poll failures are reported only for P2P devices; other modes are ignored here.
        /// </summary>
        public void onDevicePollfail(MxDeviceManager deviceMgr, int errorCode)
        {
            try
            {
                if (deviceMgr.mDeviceDBModel.mConnectionMode ==
                    MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                {
                    var errorMsg = MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString());
                    callListenerMethods(errorMsg, false);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        public void onDeviceLogout(MxDeviceManager deviceMgr, int errorCode)
        {
        }

        /// <summary>
        /// Forwards connectivity changes for this device only, on the UI thread; other UUIDs are
        /// ignored.
        /// </summary>
        public override void updateP2PConnectivityStatus(MxDeviceDBModel deviceDBModel, bool isConnected = false)
        {
            try
            {
                if (deviceDBModel.mDeviceUUID.Equals(mCurrentDeviceConfigModel.mDeviceUUID))
                {
                    if (mListener != null)
                        MxUtils.runOnMainUIThread(() =>
                        {
                            mListener.onP2PConnectivityStatus(isConnected);
                        });
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Handles P2P failures according to the listener mode. For this device: in MODE_NAV it
        /// rolls back, reports and drops the pool entry; in MODE_EDIT_MODIFY it retries on error
        /// code 4 without reporting, and otherwise rolls back, reports and saves the app entry as
        /// disconnected. In other modes it calls initConnectionRequest(false) on the device
        /// manager. With a null listener nothing happens for this device.
        /// </summary>
        public void onP2PConnectionFailed(MxDeviceDBModel deviceDBModel, int errorCode, string debugErrorMsg)
        {
            try
            {
                if (deviceDBModel.mDeviceUUID.Equals(mCurrentDeviceConfigModel.mDeviceUUID))
                {
                    var errorMsg = MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString());
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG,
                        "{0} - {1} : Debug Error Message  {2}", GetType(),
                        MxUtils.getCallerName("onP2PConnectionFailed"),
                        errorMsg);

                    if (mListener != null)
                    {
                        if (mListener.getCurrentMode() == MxDeviceConfigurationPageMode.MODE_NAV)
                        {
                            copyConfigDBModel(ref mOriginDeviceConfigModel, ref mCurrentDeviceConfigModel);
                            callListenerMethods(errorMsg, false);
                            updateP2PConnectivityStatus(deviceDBModel, false);
                            MxDeviceManager deviceMgr = null;
                            // The pool entry is removed only if one exists for the UUID.
                            if (mApplication.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(mCurrentDeviceConfigModel.mDeviceUUID, out deviceMgr))
                            {
                                mApplication.mPoolManager.mDevicePool.removeDeviceFromDeviceMngr(deviceMgr);
                            }
                        }
                        else if (mListener.getCurrentMode() == MxDeviceConfigurationPageMode.MODE_EDIT_MODIFY)
                        {
                            // Error code 4 restarts the P2P connection with the live model and
                            // this adapter, and returns without reporting, leaving mIsRequestOn
                            // set.
                            if (errorCode == 4)
                            {
                                mCurrentDeviceConfigModel.mRequestFrom =
                                    MxDeviceDBModel.MxRequestFromPage.DEVICE_CONFIGURATION;
                                mApplication.mPoolManager.startDeviceConnection(mCurrentDeviceConfigModel, this);
                                return;
                            }

                            copyConfigDBModel(ref mOriginDeviceConfigModel, ref mCurrentDeviceConfigModel);
                            callListenerMethods(errorMsg, false);
                            updateP2PConnectivityStatus(deviceDBModel, false);
                            // The application list entry, not the live model, is marked
                            // disconnected, saved through updateData and refreshed in the list.
                            var deviceObj = MxApplication.mSharedInstance.mDeviceList.Find(obj =>
                                obj.mDeviceUUID.Equals(mCurrentDeviceConfigModel.mDeviceUUID));
                            deviceObj.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.DISCONNECTED_DEVICE;
                            MxSightDBHelper.sharedInstance.updateData(deviceObj);
                            MxApplication.mSharedInstance.updateDeviceList(deviceObj, false);
                        }
                        else
                        {
                            mApplication.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(
                                mCurrentDeviceConfigModel.mDeviceUUID, out var deviceMgr);
                            deviceMgr.initConnectionRequest(false);
                        }
                    }
                }
                else
                {
                    // Failure for a different UUID. In MODE_NAV it is reported as this screen's
                    // result, with the TCP detail when a UDP fallback is running. Otherwise that
                    // device's manager gets initConnectionRequest(false).
                    if (mListener != null && mListener.getCurrentMode() == MxDeviceConfigurationPageMode.MODE_NAV)
                    {
                        var errorMsg = MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString());
                        if (mP2PUDPFallbackRequestIsOn)
                        {
                            errorMsg = getTCPDetail(errorMsg);
                        }

                        copyConfigDBModel(ref mOriginDeviceConfigModel, ref mCurrentDeviceConfigModel);
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG,
                            "{0} - {1} : Debug Error Message  {2}", GetType(),
                            MxUtils.getCallerName("onP2PConnectionFailed"),
                            errorMsg);
                        callListenerMethods(errorMsg, false);
                        return;
                    }

                    mApplication.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(deviceDBModel.mDeviceUUID,
                        out var devMgr);
                    devMgr.initConnectionRequest(false);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Drops the listener and both models before the base dispose. Later calls that read the
        /// models throw, and the exception is logged.
        /// </summary>
        public override void dispose()
        {
            try
            {
                mListener = null;
                mOriginDeviceConfigModel = null;
                mCurrentDeviceConfigModel = null;
                base.dispose();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Page modes stored in mCurrentPageMode. callListenerMethods maps TEST_CONNECTION to
        /// connectionCallback, ADD_DEVICE to saveConfigurationCallBack and UPDATE_DEVICE to
        /// editConfigurationCallBack.
        /// </summary>
        private enum MxDeviceConfigPageMode_e
        {
            CONFIG_PAGE_MODE_TEST_CONNECTION,
            CONFIG_PAGE_MODE_ADD_DEVICE,
            CONFIG_PAGE_MODE_UPDATE_DEVICE
        }

        /// <summary>
        /// Result of the disable-push command sent by isDisablePushCommandSent. Any code other than
        /// ERR_NONE sets mDisablePushOnAppLaunch so that the origin gets recorded. The flow then
        /// resumes: an update reconnects through updateDeviceonConfigChange, and a delete records
        /// the origin if needed and deletes.
        /// </summary>
        public void onEnablePushResult(int errorCode)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "DISABLE PUSH NOTIFICATION RESPONSE :: {0} ", errorCode);
                if (errorCode != MxError.ERR_NONE)
                {
                    mDisablePushOnAppLaunch = true;
                }
                // mIsUpdating was fixed before the command was sent, so it tells which flow paused
                // to wait for this result.
                if (mIsUpdating)
                {
                    updateDeviceonConfigChange();
                }
                else
                {
                    if (mDisablePushOnAppLaunch)
                    {
                        MxSightDBHelper.sharedInstance.insertDisablePushDevice(mOriginDeviceConfigModel);
                    }
                    deleteDeviceConfiguration();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION,
                    $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }
    }
}
