/*
 * Works through the devices stored for push disabling one at a time, as a chain of asynchronous
 * steps. startDisablePush loads the list from MxSightDBHelper and starts a worker thread, which
 * makes only the first startNextProcess call. Every later step is started from the listener
 * callbacks in this class. For each device it logs in, with P2P devices first connecting through
 * the pool manager. It then sends a disable-push command with MxEnablePushTask, disconnects or
 * logs out, and moves on. currentIndex, curProcDevice and the task fields are shared by all
 * callbacks, and each step starts only after the previous one reports back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace MeldaLor
{
    public class MxDisablePushManager : IDisposable, IMxLoginTaskListener, IMxEnablePushTaskListener, IMxLogoutTaskListener, IMxDeviceLoginListener
    {
        /// <summary>
        /// Reloaded by hasDevices on every start and read by currentIndex. Dispose empties it and
        /// sets it to null.
        /// </summary>
        private List<MxDisablePushDeviceModel> mDeviceList;
        private MxLoginTask mLoginTask;
        private MxLogoutTask mLogoutTask;
        private MxEnablePushTask mEnablePushTask;
        /// <summary>
        /// Index of the entry in progress. It is -1 before the first entry, so the first increment
        /// in startNextProcess selects entry 0.
        /// </summary>
        private int currentIndex = -1;
        /// <summary>
        /// Entries whose login or disable-push step failed during the current run. It is cleared on
        /// each start and handed to updateDisablePushDevice when the run ends.
        /// </summary>
        private List<MxDisablePushDeviceModel> mFailureDeviceList = new List<MxDisablePushDeviceModel>();

        /// <summary>
        /// Model of the device in progress. The login callbacks replace it with the model they hand
        /// back. It decides between P2P disconnect and logout, and it is matched against P2P login
        /// results.
        /// </summary>
        private MxDeviceDBModel curProcDevice;
        /// <summary>
        /// Worker that makes the first startNextProcess call. It is set to null when the run ends,
        /// so a new run can start.
        /// </summary>
        private Thread thread;

        public MxDisablePushManager() { }

        public void startDisablePush()
        {
            try
            {
                // A new run starts only when there is no worker or the previous worker has
                // finished. A call made during a run does nothing.
                if (thread == null || (thread != null && !thread.IsAlive))
                {
                    if (hasDevices())
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, device count = {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, mDeviceList.Count));
                        // Reset before the worker starts, so a second run begins at entry 0 with
                        // an empty failure list.
                        currentIndex = -1;
                        mFailureDeviceList.Clear();
                        thread = new Thread(new ThreadStart(() =>
                        {
                            startNextProcess();
                        }));
                        thread.Start();
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Reloads mDeviceList from the database and reports whether it holds at least one entry. A
        /// null list, an empty list or an exception all give false.
        /// </summary>
        private bool hasDevices()
        {
            try
            {
                mDeviceList = MxSightDBHelper.sharedInstance.getDisablePushDeviceList();
                return mDeviceList != null && mDeviceList.Count > 0;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

            return false;
        }

        /// <summary>
        /// Advances to the next entry and starts its first step. Example with 3 entries: the calls
        /// see index 0, 1 and 2 and start a login for each. The fourth call sees 3, which equals
        /// Count, and finishes the run.
        /// </summary>
        private void startNextProcess()
        {
            try
            {
                // Disposes and clears the previous device's task objects before the next device
                // gets new ones.
                resetProcess();
                currentIndex++;
                if (currentIndex < mDeviceList.Count)
                {
                    curProcDevice = mDeviceList[currentIndex].mDeviceDbModel;
                    // P2P devices need a pool-manager connection first, and their MxLoginTask is
                    // created later in onDeviceLoginResult. All other devices get an MxLoginTask
                    // right away.
                    if (curProcDevice.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                    {
                        curProcDevice.mRequestFrom = MxDeviceDBModel.MxRequestFromPage.PUSH_DISABLE;
                        MxApplication.mSharedInstance.mPoolManager.startDeviceConnection(curProcDevice, (IMxDeviceLoginListener)this);
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Login request sent from Disable Push Manager for P2P device");
                    }
                    else
                    {
                        mLoginTask = new MxLoginTask(curProcDevice, this, true);
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Login request sent from Disable Push Manager for Non P2P device");
                        mLoginTask.startLoginTask();
                    }
                }
                else
                {                    
                    // All entries are done. The failures are persisted first, then the worker is
                    // ended and the field cleared, so startDisablePush can begin a new run.
                    MxSightDBHelper.sharedInstance.updateDisablePushDevice(mFailureDeviceList);
                    thread.Abort();
                    thread = null;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        #region - MxLoginTaskListener methods -
        /// <summary>
        /// Login is complete for the current device. false is passed as enablePush, so the command
        /// carries "0", and the chain continues in onEnablePushResult.
        /// </summary>
        public void onLoginSuccess(MxLoginTask task, MxDeviceDBModel deviceDbModel)
        {
            try
            {
                curProcDevice = deviceDbModel;
                // Disable Push Notification for given device.
                mEnablePushTask = new MxEnablePushTask(curProcDevice, this);
                mEnablePushTask.startEnablePushTask(false);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// A failed login marks the current entry failed and goes straight to the next entry, with
        /// no logout sent.
        /// </summary>
        public void onLoginFail(MxLoginTask task, int errorCode, String errorMsg)
        {
            try
            {
                mFailureDeviceList.Add(mDeviceList[currentIndex]);
                startNextProcess();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion

        #region - MxEnablePushTaskListener methods -
        /// <summary>
        /// Any code other than ERROR_NONE or ERROR_NOTIFICATION_NOT_ALLOWED marks the entry failed;
        /// both of those count as done. Either way the device is then released. P2P devices are
        /// disconnected and the next entry starts at once. Other devices are logged out, and the
        /// next entry starts from the logout callbacks.
        /// </summary>
        public void onEnablePushResult(int errorCode)
        {
            try
            {
                if (errorCode != MxConstants.ERROR_NONE && errorCode != MxConstants.ERROR_NOTIFICATION_NOT_ALLOWED)
                {
                    mFailureDeviceList.Add(mDeviceList[currentIndex]);
                }

                if (curProcDevice.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                {
                    // Its a P2P device so disconnect P2P
                    MxApplication.mSharedInstance.stopP2PDeviceConnection(curProcDevice.mDeviceUUID, true);
                    startNextProcess();
                }
                else
                {
                    // Send Logout Request
                    mLogoutTask = new MxLogoutTask(curProcDevice, this);
                    mLogoutTask.startLogoutTask();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion

        #region - MxLogoutTaskListener methods -
        /// <summary>
        /// Logout success and logout failure both just move on, and a logout failure is not added
        /// to the failure list.
        /// </summary>
        public void onLogoutSuccess(MxLogoutTask task, MxDeviceDBModel deviceDbModel)
        {
            try
            {
                startNextProcess();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Same as onLogoutSuccess, because the entry's result was already settled in
        /// onEnablePushResult.
        /// </summary>
        public void onLogoutFail(MxLogoutTask task, int errorCode, String errorMsg)
        {
            try
            {
                startNextProcess();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion

        #region - DEVICE LOGIN LISTENER -
        /// <summary>
        /// Pool-manager results for non-P2P devices, or for a UUID other than curProcDevice's, are
        /// ignored. On success the login is completed with an MxLoginTask, whose onLoginSuccess
        /// sends the disable-push command. On failure the entry is recorded and the next one
        /// starts.
        /// </summary>
        public void onDeviceLoginResult(bool isLoginSuccess, MxDeviceManager deviceMgr, int errorCode, String errorMsg)
        {
            try
            {
                if (deviceMgr.mDeviceDBModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P && deviceMgr.mDeviceUUID.Equals(curProcDevice.mDeviceUUID))
                {
                    // It is P2P device.
                    if (isLoginSuccess)
                    {
                        curProcDevice = deviceMgr.mDeviceDBModel;
                        mLoginTask = new MxLoginTask(curProcDevice, this, true);
                        mLoginTask.startLoginTask();
                    }
                    else
                    {
                        // Device login failed. move to next device.
                        mFailureDeviceList.Add(mDeviceList[currentIndex]);
                        startNextProcess();
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// A poll failure reported for any P2P device manager records the current entry as failed
        /// and moves to the next entry. No UUID comparison is made here.
        /// </summary>
        public void onDevicePollfail(MxDeviceManager deviceMgr, int errorCode)
        {
            try
            {
                if (deviceMgr.mDeviceDBModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                {
                    mFailureDeviceList.Add(mDeviceList[currentIndex]);
                    startNextProcess();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Device logouts are ignored.
        /// </summary>
        public void onDeviceLogout(MxDeviceManager deviceMgr, int errorCode) { }
        #endregion

        /// <summary>
        /// Disposes and drops the login, enable-push and logout tasks. It is called at the start of
        /// every startNextProcess, so each device begins with no leftover task.
        /// </summary>
        private void resetProcess()
        {
            try
            {
                if (mLoginTask != null)
                {
                    mLoginTask.Dispose();
                }
                mLoginTask = null;
                if (mEnablePushTask != null)
                {
                    mEnablePushTask.Dispose();
                }
                mEnablePushTask = null;
                if (mLogoutTask != null)
                {
                    mLogoutTask.Dispose();
                }
                mLogoutTask = null;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Releases the same tasks as resetProcess, and also empties and drops the device list. The
        /// worker thread, failure list and currentIndex are left as they are.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Dispose All objects
                if (mLoginTask != null)
                {
                    mLoginTask.Dispose();
                }
                mLoginTask = null;
                if (mEnablePushTask != null)
                {
                    mEnablePushTask.Dispose();
                }
                mEnablePushTask = null;
                if (mLogoutTask != null)
                {
                    mLogoutTask.Dispose();
                }
                mLogoutTask = null;
                if (mDeviceList != null)
                {
                    mDeviceList.Clear();
                }
                mDeviceList = null;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
    }
}
