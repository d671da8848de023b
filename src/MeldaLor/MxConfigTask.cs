/*
 * Runs a device configuration as a chain of callbacks: log in, request the configuration, fetch
 * user rights, fetch the MAC, then optionally log out, and report one result to a weakly held
 * listener. Each step starts the next from its completion callback: startDeviceConfigTask,
 * onLoginSuccess, sendConfigCommand, taskResult, onGetUserRightsTaskResult, onGetMACTaskResult,
 * then optionally onLogoutSuccess or onLogoutFail. Whether the configuration reply parsed is kept
 * in mIsConfigRespSuccess, which the last step reads to pick success or failure. Failures after
 * login do not stop the chain, so the user-rights and MAC steps still run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace MeldaLor
{
    public class MxConfigTask : MxBaseTask, IMxLoginTaskListener, IMxLogoutTaskListener, IMxGetUserRightsTaskListener, IMxGetMACTaskListener
    {
        /// <summary>
        /// Holds the listener weakly, so this task does not keep the listener alive; once it is
        /// collected, the property below yields null and every report is skipped.
        /// </summary>
        private WeakReference mWeakRefListr;
        private IMxConfigTaskListner mConfigTaskListener
        {
            get
            {
                if (mWeakRefListr != null)
                {
                    return mWeakRefListr.Target as IMxConfigTaskListner;
                }
                else return null;
            }
            set
            {
                mWeakRefListr = new WeakReference(value);
            }
        }

        private MxLoginTask mLoginTask;
        private MxLogoutTask mLogoutTask;
        /// <summary>
        /// Chosen in startDeviceConfigTask and read in onGetMACTaskResult to decide whether the
        /// chain ends with a logout or reports straight away.
        /// </summary>
        private bool mShouldLogOut { get; set; }
        /// <summary>
        /// Set only when the configuration reply parses without error, and cleared again after a
        /// result is reported or on Dispose.
        /// </summary>
        private bool mIsConfigRespSuccess;
        private MxGetUserRightsTask mGetUserRightsTask;
        private MxGetMACTask mGetMACTask;
        /// <summary>
        /// The base-constructor arguments are read before the try block, so a null deviceDbModel
        /// throws to the caller instead of being logged.
        /// </summary>
        public MxConfigTask(MxDeviceDBModel deviceDbModel, IMxConfigTaskListner listner) : base(deviceDbModel.mLocalIP, deviceDbModel.mLocalPort)
        {
            try
            {
                mConfigTaskListener = listner;
                mDeviceDBModel = deviceDbModel;

            }
            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }

        ~MxConfigTask()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", GetType().Name, MxUtils.getCallerName("Finalize"));
            // Runs the same cleanup as an explicit Dispose, so a task that was never disposed
            // still releases its child tasks.
            Dispose();
        }

        public override void Dispose()
        {
            try
            {
                mIsConfigRespSuccess = false;
                // The login, MAC and logout children are disposed and then dropped, so a later
                // startDeviceConfigTask would build a new login task.
                if (mLoginTask != null)
                {
                    mLoginTask.Dispose();
                }
                mLoginTask = null;
                if (mLogoutTask != null)
                {
                    mLogoutTask.Dispose();
                }
                if(mGetMACTask != null)
                {
                    mGetMACTask.Dispose();
                }
                 mGetMACTask = null;
                mLogoutTask = null;
                mWeakRefListr = null;
                // Setting the property stores a fresh weak reference to null, so the getter still
                // returns null after this.
                mConfigTaskListener = null;
                base.Dispose();
            }
            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }

        public  void startDeviceConfigTask( bool shouldLogOut = true,  bool isRequestFromLogin = false)
        {
            try
            {

                // A second call while a login task exists does nothing, not even updating
                // mShouldLogOut, so one instance runs the chain only once until disposed.
                if (mLoginTask == null)
                {
                    mLoginTask = new MxLoginTask(mDeviceDBModel, this, isRequestFromLogin);
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Login request sent from Config Task");

                    mLoginTask.startLoginTask();
                    // Assigned after the login is started; the value is first read when the MAC
                    // step finishes.
                    mShouldLogOut = shouldLogOut;

                }



            }
            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }


        /// <summary>
        /// Called from onLoginSuccess; the reply to this command arrives in taskResult.
        /// </summary>
        private void sendConfigCommand()
        {
            try
            {

                string configCommand = MxCommandBuilder.getDeviceCommand(MxCommandBuilder.MxDeviceCommand.GET_CONFIGURATION, mDeviceDBModel, null);
                startTaskWithCommand(configCommand, 2, false, null, 15000);


            }
            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }

        /// <summary>
        /// Handles the configuration reply. A transport error, an empty reply or a parse failure
        /// leaves mIsConfigRespSuccess false but never stops the chain.
        /// </summary>
        protected override void taskResult(int error, MxBaseTask baseTask, byte[] recBytes)
        {
            try
            {

            base.taskResult(error, baseTask, recBytes);
            if (error == MxError.ERR_NONE)
            {
                    if (recBytes != null && recBytes.Length != 0)
                    {
                        List<MxPair> deviceParamList = null;
                        // The reply is decoded as UTF-8 and handed to the parser with the device
                        // model; deviceParamList is not used after the call.
                        error = MxResponseParser.parseGetConfigResponse(Encoding.UTF8.GetString(recBytes, 0, recBytes.Length), ref deviceParamList, mDeviceDBModel);
                        if (error == MxError.ERR_NONE)
                        {
                            mIsConfigRespSuccess = true;
                        }
                        else
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Parsing Fail :{0} - {1}", GetType().Name, MxUtils.getCallerName("taskResult"));
                        }
                    }
                    else
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Config Receive byte is Zero : {0} - {1}", GetType().Name, MxUtils.getCallerName("taskResult"));
                    }


                
                }
            // Runs on every outcome of the configuration request, so a failed configuration is
            // still followed by the user-rights and MAC steps and only reported at the end.
            if (mGetUserRightsTask == null)
            {
                    mGetUserRightsTask = new MxGetUserRightsTask(mDeviceDBModel, this);
                mGetUserRightsTask.startGetUserRightsTask();
            
                    // send Get User Rights Command
                }


            }
            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }

        public void onLoginSuccess(MxLoginTask task, MxDeviceDBModel deviceDbModel)
        {
            try
            {

                sendConfigCommand();
               

            }
            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }

        /// <summary>
        /// A login failure ends the chain at once and passes the login error code through; no
        /// configuration, rights, MAC or logout step follows.
        /// </summary>
        public void onLoginFail(MxLoginTask task, int errorCode, string errorMsg)
        {
            try
            {

                if (mConfigTaskListener != null)
                {
                    mConfigTaskListener.onConfigFail(this, errorCode, "Config Login fail");
                }

            }
            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }

        /// <summary>
        /// Final step when logging out: the result depends only on whether the configuration
        /// parsed, so a MAC error is not reported on this path.
        /// </summary>
        public void onLogoutSuccess(MxLogoutTask task, MxDeviceDBModel deviceDbModel)
        {
            try
            {
                if (mIsConfigRespSuccess)
                {
                    if (mConfigTaskListener != null)
                    {
                        mConfigTaskListener.onConfigSuccess(this, mDeviceDBModel);
                    }
                }
                else
                {
                    if (mConfigTaskListener != null)
                    {
                        // Failure is reported with ERR_NONE as the code, so a listener must use
                        // the message, not the code, to tell this case from a real error.
                        mConfigTaskListener.onConfigFail(this, MxError.ERR_NONE, "Config fail");
                    }
                }
                mIsConfigRespSuccess = false;

            }
            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }

        /// <summary>
        /// A failed logout is reported as failure even when the configuration itself parsed, with
        /// the logout error code passed through.
        /// </summary>
        public void onLogoutFail(MxLogoutTask task, int errorCode, string errorMsg)
        {
            try
            {
                if (mConfigTaskListener != null)
                {
                    mConfigTaskListener.onConfigFail(this, errorCode, "Config logout fail");
                }
                mIsConfigRespSuccess = false;




            }
            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }

        /// <summary>
        /// The rights error code is ignored; the MAC step always follows.
        /// </summary>
        public void onGetUserRightsTaskResult(MxGetUserRightsTask task, int errorCode, string errorMsg)
        {
            try
            {
                if (mGetMACTask == null)
                {
                    mGetMACTask = new MxGetMACTask(mDeviceDBModel, this);
                }
                
                // Started on each call, including when the MAC task already exists, unlike the
                // login and logout tasks, which are created and started only once.
                mGetMACTask.startGetMACTask();
               
            }

            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }

        /// <summary>
        /// Final step without logout. For example, with shouldLogOut false, a parsed configuration
        /// and a MAC errorCode of ERR_NONE, the listener gets onConfigSuccess; a MAC error alone
        /// turns it into onConfigFail.
        /// </summary>
        public void onGetMACTaskResult(int errorCode, string errorMsg, string mac)
        {
            try
            { 
                if (mShouldLogOut)
                {
                    // The logout task is created only once, so a repeated MAC result while logging
                    // out does not send a second logout.
                    if (mLogoutTask == null)
                    {
                        mLogoutTask = new MxLogoutTask(mDeviceDBModel, this);
                        mLogoutTask.startLogoutTask();
                    }
                }
                else
                {
                    if (errorCode == MxError.ERR_NONE && mIsConfigRespSuccess)
                    {
                        if (mConfigTaskListener != null)
                        {
                            mConfigTaskListener.onConfigSuccess(this, mDeviceDBModel);
                        }
                    }
                    else
                    {
                        if (mConfigTaskListener != null)
                        {
                            mConfigTaskListener.onConfigFail(this, MxError.ERR_NONE, "Config fail");
                        }
                    }
                }
                    
                
            }

            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }
    }
}
