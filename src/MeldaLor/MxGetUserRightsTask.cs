/*
 * Fetches a device's per-channel user rights over TCP and reports the outcome to a listener that
 * is held only by weak reference. The constructor hands the device's local IP and port to the base
 * task. startGetUserRightsTask then either sends the GET_USR_RIGHTS command or, for devices that
 * don't qualify, grants default rights locally and reports at once. For a sent command, taskResult
 * receives the error code and bytes, decodes them as UTF-8, checks the header, parses rights into
 * the same device model and notifies the listener.
 */
using System;
using System.Text;

namespace MeldaLor
{
    public class MxGetUserRightsTask : MxBaseTask
    {
        /// <summary>
        /// Because the reference is weak, the task never keeps the listener alive. If the listener
        /// has been collected, mListener yields null and results are dropped without notice.
        /// </summary>
        private WeakReference _listener = null;
        private IMxGetUserRightsTaskListener mListener
        {
            get { if (_listener != null) { return _listener.Target as IMxGetUserRightsTaskListener; } return null; }
            // Even a null value is wrapped in a new WeakReference, so _listener ends up non-null
            // with a null Target, and the getter still returns null.
            set { _listener = new WeakReference(value); }
        }

        /// <summary>
        /// deviceDbModel is dereferenced in the base call before the try block, so a null model
        /// throws out of the constructor instead of being logged.
        /// </summary>
        public MxGetUserRightsTask(MxDeviceDBModel deviceDbModel, IMxGetUserRightsTaskListener listener) : base(deviceDbModel.mLocalIP, deviceDbModel.mLocalPort)
        {
            try
            {
                this.mDeviceDBModel = deviceDbModel;
                this.mListener = listener;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        ~MxGetUserRightsTask()
        {
            Dispose();
        }

        public override void Dispose()
        {
            try
            {
                this._listener = null;
                this.mListener = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void startGetUserRightsTask()
        {
            try
            {
                // Only models flagged mbIsDVRTiModel with a comm version of at least 4.2 are
                // queried. For example, a model at 4.1 takes the fallback branch.
                if (this.mDeviceDBModel.mbIsDVRTiModel && this.mDeviceDBModel.mCommVersionFlt >= 4.2)
                {
                    var commandString = MxCommandBuilder.getDeviceCommand(MxCommandBuilder.MxDeviceCommand.GET_USR_RIGHTS, this.mDeviceDBModel);

                    // The reply comes back asynchronously through taskResult, not from this call.
                    this.startTaskWithCommand(commandString, TCP_READ_TIMEOUT: 15000);
                }
                else
                {
                    this.setDefaultMonitoringAndRPBRight(this.mDeviceDBModel);

                    if (this.mListener != null)
                    {
                        // The fallback reports ERR_NONE, just like a real fetch. Only the non-null
                        // message tells the two apart.
                        this.mListener.onGetUserRightsTaskResult(this, MxError.ERR_NONE, "It is not supported model.");
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        private void setDefaultMonitoringAndRPBRight(MxDeviceDBModel deviceDBModel)
        {
            try
            {
                // A null model or an empty channel list changes nothing, but the caller still
                // notifies the listener.
                if (deviceDBModel == null || deviceDBModel.mChannelList == null || deviceDBModel.mChannelList.Count == 0)
                {
                    return;
                }

                // FindAll is used only to visit every element: the predicate always returns true
                // and the returned list is discarded. The exact type check skips instances of
                // subclasses of MxChannelDBModel.
                deviceDBModel.mChannelList.FindAll(ch =>
                {
                    if (ch != null && ch.GetType() == typeof(MxChannelDBModel))
                    {
                        ch.mHasMonitoringRights = true;
                        ch.mHasPlaybackRights = true;
                    }

                    return true;
                });
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        protected override void taskResult(int error, MxBaseTask baseTask, byte[] recBytes)
        {
            try
            {
                base.taskResult(error, baseTask, recBytes);

                if (error == MxError.ERR_NONE)
                {
                    if (recBytes != null && recBytes.Length > 0)
                    {
                        var respMsg = Encoding.UTF8.GetString(recBytes, 0, recBytes.Length);

                        // A header error code skips parsing. parseUserRights writes the rights
                        // into mDeviceDBModel, which the listener can then read.
                        error = MxResponseParser.parseHeaderErrorMsg(respMsg);

                        if (error == MxError.ERR_NONE)
                        {
                            error = MxResponseParser.parseUserRights(respMsg, this.mDeviceDBModel);
                        }

                        // A failure from either the header check or the parser is reported with
                        // its own code and "Parsing Error".
                        if (error == MxError.ERR_NONE)
                        {
                            if (this.mListener != null)
                            {
                                this.mListener.onGetUserRightsTaskResult(this, error, null);
                            }
                        }
                        else
                        {
                            if (this.mListener != null)
                            {
                                this.mListener.onGetUserRightsTaskResult(this, error, "Parsing Error");
                            }
                        }
                    }
                    else
                    {
                        // An empty or null payload still carries ERR_NONE, so the "Receive fail"
                        // message is the only sign of failure.
                        if (this.mListener != null)
                        {
                            this.mListener.onGetUserRightsTaskResult(this, error, "Receive fail");
                        }
                    }
                }
                else
                {
                    // Transport-level errors are logged with their looked-up text, then reported
                    // as "TCP Error" with the original code.
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "String error : {0}", 
                        MxErrorCodeHelper.getSharedInstance().getErrorMsg(error.ToString()));
               
                   if (this.mListener != null)
                   {
                       this.mListener.onGetUserRightsTaskResult(this, error, "TCP Error");
                    }
                }

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "taskResult 3");
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

    }
}
