/*
 * Queries a device's push status for the stored FCM token and reports one result code to a
 * listener. The caller constructs the task with the device model and a listener, calls
 * startGetPushStatusTask, and receives onGetPushStatusResult through the taskResult override. The
 * listener is held through a WeakReference, so a collected listener simply gets no result.
 */
using System;
using System.Reflection;

namespace MeldaLor
{
    public class MxGetPushStatusTask : MxBaseTask
    {
        private WeakReference mWeakRefSearchListr = null;

        private IMxGetPushStatusTaskListener mGetPushStatusTaskListener
        {
            get
            {
                return (mWeakRefSearchListr != null) ? (mWeakRefSearchListr.Target as IMxGetPushStatusTaskListener) : null;
            }
            set
            {
                mWeakRefSearchListr = new WeakReference(value);
            }
        }

        /// <summary>
        /// The base task targets the device's local IP and port. The device model supplies the
        /// session used by the command.
        /// </summary>
        public MxGetPushStatusTask(MxDeviceDBModel deviceDbModel, IMxGetPushStatusTaskListener listener) : base(deviceDbModel.mLocalIP, deviceDbModel.mLocalPort)
        {
            try
            {
                mGetPushStatusTaskListener = listener;
                mDeviceDBModel = deviceDbModel;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// The finalizer runs Dispose, so the listener reference is released when the task is
        /// collected without an explicit Dispose.
        /// </summary>
        ~MxGetPushStatusTask(){
            Dispose();
        }

        /// <summary>
        /// The only command data is the FCM token from the database helper. It is sent as a
        /// GET_PUSH_STATUS notifications command under the device's session.
        /// </summary>
        public void startGetPushStatusTask()
        {
            try
            {
                // Building command string
                var commandData = new string[] { MxSightDBHelper.sharedInstance.getFCMToken() };
                var command = MxCommandBuilder.getNotificationsCommand(MxCommandBuilder.MxNotificationsCommand.GET_PUSH_STATUS, mDeviceDBModel.mSession, commandData);
                startTaskWithCommand(command, 1, false, null, 15000);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// The listener gets just one code. That is the header error parsed from the UTF-8 reply
        /// when the transfer succeeded, or the transport error otherwise. The rest of the reply is
        /// only logged.
        /// </summary>
        protected override void taskResult(int error, MxBaseTask baseTask, byte[] recBytes)
        {
            try
            {
                base.taskResult(error, baseTask, recBytes);
                if (error == MxError.ERR_NONE)
                {
                    // Get Response Json String.
                    var recString = System.Text.Encoding.UTF8.GetString(recBytes, 0, recBytes.Length);
                    error = MxResponseParser.parseHeaderErrorMsg(recString);
                    if (mGetPushStatusTaskListener != null)
                    {
                        mGetPushStatusTaskListener.onGetPushStatusResult(error);
                    }
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, recString));
                }
                else
                {
                    if (mGetPushStatusTaskListener != null)
                    {
                        mGetPushStatusTaskListener.onGetPushStatusResult(error);
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Setting the property to null leaves a WeakReference to null. The getter then returns
        /// null and later results are not delivered.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                mWeakRefSearchListr = null;
                mGetPushStatusTaskListener = null;
                base.Dispose();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
    }
}
