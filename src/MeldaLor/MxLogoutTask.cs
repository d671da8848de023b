/*
 * Sends a logout command built from a device model through the base task, and tells a weakly held
 * listener once the task's result arrives.
 */
using System;
using System.Reflection;

namespace MeldaLor
{
    public class MxLogoutTask : MxBaseTask
    {
        WeakReference mWeakRefListr = null;
        /// <summary>
        /// Held weakly, so a collected listener simply receives no callback, and the getter returns
        /// null when none was set.
        /// </summary>
        IMxLogoutTaskListener mLogoutTaskListener
        {
            get
            {
                if (mWeakRefListr != null)
                    return mWeakRefListr.Target as IMxLogoutTaskListener;
                return null;
            }
            set
            {
                mWeakRefListr = new WeakReference(value);
            }
        }
        
        public MxLogoutTask(MxDeviceDBModel deviceDbModel, IMxLogoutTaskListener listner)
            : base(deviceDbModel.mLocalIP, deviceDbModel.mLocalPort)
        {
            try
            {
                mLogoutTaskListener = listner;
                mDeviceDBModel = deviceDbModel;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        /// <summary>
        /// Finalizer that runs the same cleanup as Dispose on the GC finalizer thread.
        /// </summary>
        ~MxLogoutTask()
        {
            Dispose();
        }
        /// <summary>
        /// Drops the listener before the base cleanup so no late result reaches it; exceptions are
        /// only logged.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                mWeakRefListr = null;
                mLogoutTaskListener = null;
                base.Dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        public void startLogoutTask() 
        {
            try
            {
                // The command is built from mDeviceDBModel, so the model set in the constructor
                // must describe the device to log out.
                String loginCmd = MxCommandBuilder.getDeviceCommand(MxCommandBuilder.MxDeviceCommand.LOGOUT, mDeviceDBModel);
                startTaskWithCommand(loginCmd, 3, false, null, 15000);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        /// <summary>
        /// Calls onLogoutSuccess whatever the error code and ignores recBytes, so the listener
        /// learns that the task finished, not that the logout succeeded.
        /// </summary>
        protected override void taskResult(int error, MxBaseTask baseTask, Byte[] recBytes)
        {
            try
            {
                base.taskResult(error, baseTask, recBytes);

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Logout : {0} - {1}", this.GetType().Name, MxUtils.getCallerName("taskResult"));
                if (mLogoutTaskListener != null)
                    mLogoutTaskListener.onLogoutSuccess(this, mDeviceDBModel);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
