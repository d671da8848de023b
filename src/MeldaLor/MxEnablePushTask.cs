/*
 * Sends one enable or disable push-notification command to a device, using the session in its
 * MxDeviceDBModel, and reports a single result code back. The caller creates the task and calls
 * startEnablePushTask, then receives onEnablePushResult through the taskResult override. The
 * listener is held only through a WeakReference, so this task does not keep it alive. If the
 * listener has been collected, the result is dropped.
 */
using System;
using System.Reflection;

namespace MeldaLor
{
    public class MxEnablePushTask : MxBaseTask
    {
        /// <summary>
        /// Backs the listener property and stays null until the constructor sets it.
        /// </summary>
        private WeakReference mWeakRefSearchListr = null;

        private IMxEnablePushTaskListener mEnablePushTaskListener
        {
            get
            {
                return (mWeakRefSearchListr != null) ? (mWeakRefSearchListr.Target as IMxEnablePushTaskListener) : null;
            }
            set
            {
                mWeakRefSearchListr = new WeakReference(value);
            }
        }

        /// <summary>
        /// The base task is set up with the device's local IP and port. The device model is stored
        /// for the session used by the command.
        /// </summary>
        public MxEnablePushTask(MxDeviceDBModel deviceDbModel, IMxEnablePushTaskListener listener) : base(deviceDbModel.mLocalIP, deviceDbModel.mLocalPort)
        {
            try
            {
                mEnablePushTaskListener = listener;
                mDeviceDBModel = deviceDbModel;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// The finalizer runs the same Dispose, releasing the listener reference when the task is
        /// collected without an explicit Dispose.
        /// </summary>
        ~MxEnablePushTask()
        {
            Dispose();
        }

        /// <summary>
        /// The command data is, in order: "1" or "0" for enablePush, the FCM token from the
        /// database helper, and this device's model name. It is sent as an ENABLE_PUSH
        /// notifications command under the device's session.
        /// </summary>
        public void startEnablePushTask(bool enablePush)
        {
            try
            {
                // Building command string
                var commandData = new string[] { enablePush ? "1" : "0", MxSightDBHelper.sharedInstance.getFCMToken(), MxUtils.getDeviceModelName() };
                var command = MxCommandBuilder.getNotificationsCommand(MxCommandBuilder.MxNotificationsCommand.ENABLE_PUSH, mDeviceDBModel.mSession, commandData);
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "ENABLE/DISABLE PUSH NOTIFICATION COMMAND :: {0} ", enablePush ? "1" : "0");
                startTaskWithCommand(command, 2, false, null, 15000);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// On a transport success, the reply is decoded as UTF-8 and its header error code replaces
        /// error, so the listener sees a protocol error even when the transfer worked. Otherwise
        /// the transport error is passed on unchanged. The result is reported before the reply is
        /// logged.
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

                    if (mEnablePushTaskListener != null)
                    {
                        mEnablePushTaskListener.onEnablePushResult(error);
                    }
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, recString));
                }
                else
                {
                    if (mEnablePushTaskListener != null)
                    {
                        mEnablePushTaskListener.onEnablePushResult(error);
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Assigning null through the property wraps null in a new WeakReference. Afterwards the
        /// getter yields null and no result is delivered.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                mWeakRefSearchListr = null;
                mEnablePushTaskListener = null;
                base.Dispose();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
    }
}
