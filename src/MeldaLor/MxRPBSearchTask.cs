/*
 * Runs a playback search on one device through a network task and reports the outcome to a
 * listener. startRPBSearchTask checks that the device's manager in the shared device pool is
 * connected, then sends a search command built from the search data model; otherwise it reports a
 * login failure. The reply arrives in taskResult, which parses it into playback records and calls
 * the listener's success or fail callback. The listener is held only weakly, and each callback is
 * skipped once it is gone.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MeldaLor
{
    public class MxRPBSearchTask : MxBaseTask
    {
        public MxRPBSearchTaskDataModel mSearchTaskDataModel;
        /// <summary>
        /// A weak reference, so the task does not keep the listener alive. The getter yields null
        /// once the target is collected or the field is null.
        /// </summary>
        private WeakReference mWeakRefListr;
        List<MxPlayBackInfoModel> rpbInfoModel;
        private IMxRPBSearchTaskListner mRPBSearchTaskListener
        {
            get { return mWeakRefListr != null ? mWeakRefListr.Target as IMxRPBSearchTaskListner : null; }
            set { mWeakRefListr = new WeakReference(value); }
        }
        MxApplication mApp;
        /// <summary>
        /// The base task is given the device's local IP and port.
        /// </summary>
        public MxRPBSearchTask(MxDeviceDBModel deviceDbModel ,IMxRPBSearchTaskListner listner, MxRPBSearchTaskDataModel searchModel,MxApplication app) : base(deviceDbModel.mLocalIP,deviceDbModel.mLocalPort)
        {
            try
            {
                mRPBSearchTaskListener = listner;
                mSearchTaskDataModel = searchModel;
                mDeviceDBModel = deviceDbModel;
                mApp= app;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The finalizer logs and runs Dispose, so Dispose can run twice and relies on its null
        /// checks.
        /// </summary>
        ~MxRPBSearchTask()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", GetType().Name, MxUtils.getCallerName());
            Dispose();
        }
        public override void Dispose()
        {
            try
            {
                if(mSearchTaskDataModel != null)
                {
                    mSearchTaskDataModel.Dispose();
                }
                mSearchTaskDataModel = null;
                mWeakRefListr = null;
                // Setting the property to null wraps null in a new WeakReference whose Target is
                // null, so the getter still returns null.
                mRPBSearchTaskListener = null;
                mApp = null;
                base.Dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void startRPBSearchTask()
        {
            try
            {
                MxDeviceManager deviceMgr = null;
                // TryGetValue leaves deviceMgr null when no manager is registered for the UUID.
                // The status check then throws and is only logged, with no listener callback.
                MxApplication.mSharedInstance.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(mDeviceDBModel.mDeviceUUID, out deviceMgr);
                if (deviceMgr.mDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
                {
                    sendRPBSearchCommand();
                }
                else
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Unable to start RPBSearch : {0} - {1}", GetType().Name, MxUtils.getCallerName());
                    if (mRPBSearchTaskListener != null)
                    {
                        // A device that is not connected is reported as a login failure with code
                        // 501 and the device model.
                        mRPBSearchTaskListener.onRPBSearchLoginFail(this, 501, mDeviceDBModel, "Login Fail while RPB search command");
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }


        private void sendRPBSearchCommand()
        {
            try
            {
                // The command takes the five search values from getPropArray in camera, type,
                // start, end and record-count order.
                String searchRPBCommand = MxCommandBuilder.getDeviceCommand(MxCommandBuilder.MxDeviceCommand.RPB_SEARCH, mDeviceDBModel, mSearchTaskDataModel.getPropArray());

                startTaskWithCommand((searchRPBCommand), 4, false, null,15000);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        protected override void taskResult(int error, MxBaseTask baseTask, byte[] recBytes)
        {
            try
            {
                // Base handling runs before the reply is examined.
                base.taskResult(error, baseTask, recBytes);
                if (error == MxError.ERR_NONE)
                {

                    if (recBytes != null && recBytes.Length != 0)
                    {
                        String response = Encoding.UTF8.GetString(recBytes, 0, recBytes.Length);
                        // The list is reset before parsing, so a failed parse cannot report
                        // records from an earlier reply. The parser fills it by ref and returns
                        // its own error code.
                        rpbInfoModel = null;
                        error = MxResponseParser.parseSearchPlayBackResponse(response, ref rpbInfoModel, mDeviceDBModel);
                        // An empty or missing list counts as failure even when the parser returned
                        // no error. The fail callback then carries the parser's code with the text
                        // Parsing Fail.
                        if (rpbInfoModel != null && rpbInfoModel.Count > 0)
                        {
                            if (mRPBSearchTaskListener != null)
                            {
                                mRPBSearchTaskListener.onRPBSearchSuccess(this, mDeviceDBModel, rpbInfoModel);
                            }
                        }
                        else
                        {
                            if (mRPBSearchTaskListener != null)
                            {
                                mRPBSearchTaskListener.onRPBSearchFail(this, error, null,"Parsing Fail");
                            }
                        }


                    }
                    else
                    {
                        // A successful task with no bytes is only logged; the listener gets no
                        // callback.
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Receive byte is Zero : {0} - {1}", GetType().Name, MxUtils.getCallerName());
                    }
                }
                else
                {
                    if (mRPBSearchTaskListener != null)
                    {
                        // A task error goes straight to the listener with no device and no
                        // message.
                        mRPBSearchTaskListener.onRPBSearchFail(this, error, null, null);
                    }
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

    }
}
