/*
 * Fetches pending events from a device and passes them to a listener that is held weakly.
 * startReceiveEventTask takes a fresh copy of the given device model, makes that copy the task's
 * current model, builds a RECEIVE_EVENTS command from it and starts the base task with a 15 second
 * timeout. taskResult parses the reply into one list that the task owns and reuses, logs the
 * outcome, and passes the error code and that list to the listener. Because the list is cleared at
 * the start of every successful result, a listener that keeps the reference will see it change on
 * the next reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace MeldaLor
{
    public class MxReceiveEventsTask : MxBaseTask
    {
        private WeakReference mWeakRefListr;
        /// <summary>
        /// Holds the copy made by prepareDeviceModel; it is replaced on every start.
        /// </summary>
        private MxDeviceDBModel mTempDBModel;
        private IMxReceiveEventsTaskListner mReceiveEventsTaskListener { get { return mWeakRefListr != null ? mWeakRefListr.Target as IMxReceiveEventsTaskListner : null; } set { mWeakRefListr = new WeakReference(value); } }
        /// <summary>
        /// This single list object is what each onReceiveEvents call receives.
        /// </summary>
        private List<MxEventsDBModel> eventsList = new List<MxEventsDBModel>();
        public MxReceiveEventsTask(MxDeviceDBModel deviceDbModel, IMxReceiveEventsTaskListner listener) : base(deviceDbModel.mLocalIP, deviceDbModel.mLocalPort)
        {
            try
            {
                mReceiveEventsTaskListener = listener;
                mDeviceDBModel = deviceDbModel;
                // Math.Abs turns a negative hash code into a positive number, so the value passed
                // here is never negative.
                setP2PVariables(MxUDPConnMsgType.P2P_Control, 5, 10, false, Math.Abs(GetHashCode()));
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        ~MxReceiveEventsTask()
        {
            Dispose();
        }

        #region Public Methods
        public void startReceiveEventTask(MxDeviceDBModel deviceDbModel)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "startReceiveEventTask at: " + DateTime.Now.ToString());
                // The command is built from this copy, and parsing uses the same copy, so changes
                // to the caller's model during the request do not affect this task.
                prepareDeviceModel(deviceDbModel, ref mTempDBModel);
                mDeviceDBModel = mTempDBModel;
                string command = MxCommandBuilder.getDeviceCommand(MxCommandBuilder.MxDeviceCommand.RECEIVE_EVENTS, mTempDBModel, null);
                startTaskWithCommand(command, 8, false, null, (int)MxBaseTask.TASK_TIME_OUT.MX_TASK_TIME_OUT_15_SEC);
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Always builds a new model; because copyTo is a ref parameter, a failure part way leaves
        /// the caller holding a partly filled copy. mStrKey and mDeviceUUID are copied only when
        /// they are not empty, so otherwise they keep a new model's defaults.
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
                copyTo.mSession = copyFrom.mSession;
                if (!string.IsNullOrEmpty(copyFrom.mStrKey))
                {
                    copyTo.mStrKey = copyFrom.mStrKey;
                }

                if (!string.IsNullOrEmpty(copyFrom.mDeviceUUID))
                {
                    copyTo.mDeviceUUID = copyFrom.mDeviceUUID;
                    // The channel list comes from the application's device list entry with the
                    // same UUID, not from copyFrom. If no entry matches, copyTo keeps whatever a
                    // new model starts with.
                    MxDeviceDBModel deviceObj = MxApplication.mSharedInstance.getDeviceList().Find((obj) => obj.mDeviceUUID.Equals(copyFrom.mDeviceUUID));
                    if (deviceObj != null)
                    {
                        copyTo.mChannelList = deviceObj.mChannelList;
                    }
                    if (copyTo.mChannelList.Count > 0)
                    {
                        // This is a console trace only and does not affect the result.
                        Console.WriteLine("Channel List Found");
                    }
                }
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        #endregion
        #region overridden
        protected override void taskResult(int error, MxBaseTask baseTask, byte[] recBytes)
        {
            try
            {
                base.taskResult(error, baseTask, recBytes);

                // On a transport error the list is not cleared, so it still holds whatever the
                // last successful parse left in it.
                if (error == MxError.ERR_NONE)
                {
                    eventsList.Clear();
                    // The parser's return value replaces the transport code, so a parse failure is
                    // also passed on to the listener.
                    error = MxResponseParser.parseReceiveEventResponse(recBytes, mDeviceDBModel, ref eventsList);
                }


                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format(
                    "MxReceiveEventsTask: {0} - error: {1}, eventsList Count: {2}",
                    mDeviceDBModel?.mDeviceIdentifier,
                    error,
                    eventsList?.Count
                ));

                if (mReceiveEventsTaskListener != null)
                {
                    // The listener is called on both success and failure, each time with the
                    // shared list.
                    mReceiveEventsTaskListener.onReceiveEvents(error, eventsList);
                }
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        /// <summary>
        /// Drops the listener link first, so no callback can arrive after cleanup, and then runs
        /// the base disposal.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                mWeakRefListr = null;
                mReceiveEventsTaskListener = null;
                base.Dispose();
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        #endregion
    }
}
