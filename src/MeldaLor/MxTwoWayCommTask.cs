/*
 * Sends start-audio and stop-audio requests for two-way communication, addressed either to a whole
 * device or to one of its channels. Each task takes an MxTwoWayCommModel that chooses the mode and
 * target, builds a device command from it and runs it through MxBaseTask against the device's
 * local IP and port. The reply header is parsed for an error code, and the outcome goes to a
 * weakly held listener. If that listener has been collected, no result is delivered.
 */
using System;
using System.Reflection;
using System.Text;

namespace MeldaLor
{
    public class MxSndAudioTask : MxBaseTask
    {
        private MxTwoWayCommModel mCommModel;

        private WeakReference _listener;
        private IMxSndAudioTaskListener mListener
        {
            get
            {
                return (_listener != null) ? _listener.Target as IMxSndAudioTaskListener : null;
            }
            set
            {
                _listener = new WeakReference(value);
            }
        }

        /// <summary>
        /// The base task is created with the device's local address and port before this body runs,
        /// so a null commModel or device model throws there, outside this try block.
        /// </summary>
        public MxSndAudioTask(MxTwoWayCommModel commModel, IMxSndAudioTaskListener listener) : base(commModel.mDeviceModel.mLocalIP, commModel.mDeviceModel.mLocalPort)
        {
            try
            {
                mCommModel = commModel;
                mListener = listener;
                mDeviceDBModel = mCommModel.mDeviceModel;

                // The P2P identifier comes from this instance's hash code made non-negative. The
                // numeric arguments are passed as they stand.
                setP2PVariables(MxUDPConnMsgType.P2P_Control, 10, 20, false, Math.Abs(GetHashCode()));
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

        }

        ~MxSndAudioTask()
        {
            Dispose();
        }

        /// <summary>
        /// Clears the model and listener before the base cleanup; also called from the finalizer.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                mCommModel = null;
                _listener = null;
                mListener = null;
                base.Dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void startSndAudioTask()
        {
            try
            {
                // Device mode sends "0","0" and channel mode sends "1" plus the channel ID. Any
                // other mode leaves both parameters null.
                var eventParams = new string[2];
                if (mCommModel.mCommMode == MxTwoWayCommMode_e.TWO_WAY_DEVICE_MODE)
                {
                    eventParams[0] = "0";
                    eventParams[1] = "0";
                }
                else if (mCommModel.mCommMode == MxTwoWayCommMode_e.TWO_WAY_CHANNEL_MODE)
                {
                    eventParams[0] = "1";
                    eventParams[1] = mCommModel.mChannelModel.mChannelID;
                }
                var eventStr = MxCommandBuilder.getDeviceCommand(MxCommandBuilder.MxDeviceCommand.SEND_AUDIO_REQ, mCommModel.mDeviceModel, eventParams);
                // Start passes true as the third argument, while the stop request below uses the
                // default.
                startTaskWithCommand(eventStr, (int)MxCommandBuilder.MxDeviceCommand.SEND_AUDIO_REQ, true);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        protected override void taskResult(int error, MxBaseTask baseTask, byte[] recBytes)
        {
            try
            {
                // Base handling runs first. A transport success is then re-checked against the
                // error code in the reply header, and that parsed code is what the listener
                // receives.
                base.taskResult(error, baseTask, recBytes);
                if (error == MxError.ERR_NONE)
                {
                    if (recBytes != null && recBytes.Length > 0)
                    {
                        var responseString = Encoding.UTF8.GetString(recBytes, 0, recBytes.Length);
                        error = MxResponseParser.parseHeaderErrorMsg(responseString);

                        if (error == MxError.ERR_NONE)
                        {
                            // Every branch reports to the listener, with the communicator and
                            // unique ID, so success and failure take the same callback.
                            if (mListener != null) mListener.sndAudioTaskResult(error, getCommunicator(), getUniqueId());
                        }
                        else
                        {
                            if (mListener != null) mListener.sndAudioTaskResult(error, getCommunicator(), getUniqueId());
                        }
                    }
                    else
                    {
                        if (mListener != null) mListener.sndAudioTaskResult(error, getCommunicator(), getUniqueId());
                    }
                }
                else
                {
                    // Transport errors are logged with their message text before they are
                    // reported.
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "String error : {0}", MxErrorCodeHelper.getSharedInstance().getErrorMsg(error.ToString()));
                    if (mListener != null) mListener.sndAudioTaskResult(error, getCommunicator(), getUniqueId());
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

    }

    public class MxStpAudioTask : MxBaseTask
    {
        private MxTwoWayCommModel mCommModel;

        private WeakReference _listener;
        private IMxStpAudioTaskListener mListener
        {
            get
            {
                return (_listener != null) ? _listener.Target as IMxStpAudioTaskListener : null;
            }
            set
            {
                _listener = new WeakReference(value);
            }
        }

        public MxStpAudioTask(MxTwoWayCommModel commModel, IMxStpAudioTaskListener listener) : base(commModel.mDeviceModel.mLocalIP, commModel.mDeviceModel.mLocalPort)
        {
            try
            {
                mCommModel = commModel;
                // Unlike the send task, no P2P variables are set here.
                mDeviceDBModel = mCommModel.mDeviceModel;
                mListener = listener;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        ~MxStpAudioTask()
        {
            Dispose();
        }

        public override void Dispose()
        {
            try
            {
                mCommModel = null;
                _listener = null;
                mListener = null;
                base.Dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void startStpAudioTask()
        {
            try
            {
                var eventParams = new string[2];
                // Parameters follow the same device/channel rule as the start request, so both
                // target the same endpoint.
                if (mCommModel.mCommMode == MxTwoWayCommMode_e.TWO_WAY_DEVICE_MODE)
                {
                    eventParams[0] = "0";
                    eventParams[1] = "0";

                }
                else if (mCommModel.mCommMode == MxTwoWayCommMode_e.TWO_WAY_CHANNEL_MODE)
                {
                    eventParams[0] = "1";
                    eventParams[1] = mCommModel.mChannelModel.mChannelID;
                }
                var eventStr = MxCommandBuilder.getDeviceCommand(MxCommandBuilder.MxDeviceCommand.STOP_AUDIO_REQ, mCommModel.mDeviceModel, eventParams);
                startTaskWithCommand(eventStr, (int)MxCommandBuilder.MxDeviceCommand.STOP_AUDIO_REQ);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

        }

        protected override void taskResult(int error, MxBaseTask baseTask, byte[] recBytes)
        {
            try
            {
                // Same flow as the send task's result, but the listener gets only the final error
                // code.
                base.taskResult(error, baseTask, recBytes);
                if (error == MxError.ERR_NONE)
                {
                    if (recBytes != null && recBytes.Length > 0)
                    {
                        var responseString = Encoding.UTF8.GetString(recBytes, 0, recBytes.Length);
                        error = MxResponseParser.parseHeaderErrorMsg(responseString);
                        if (error == MxError.ERR_NONE)
                        {
                            if (mListener != null) mListener.stpAudioTaskResult(error);
                        }
                        else
                        {
                            if (mListener != null) mListener.stpAudioTaskResult(error);
                        }
                    }
                    else
                    {
                        if (mListener != null) mListener.stpAudioTaskResult(error);
                    }
                }
                else
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "String error : {0}", MxErrorCodeHelper.getSharedInstance().getErrorMsg(error.ToString()));
                    if (mListener != null) mListener.stpAudioTaskResult(error);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
    /// <summary>
    /// Shared request description: mCommMode chooses the addressing, and mChannelModel is read only
    /// in channel mode.
    /// </summary>
    public class MxTwoWayCommModel
    {
        public MxTwoWayCommMode_e mCommMode { get; set; }
        public MxDeviceDBModel mDeviceModel { get; set; }
        public MxChannelDBModel mChannelModel { get; set; }

        /// <summary>
        /// Drops both references so the models can be collected; the mode value stays as it is.
        /// </summary>
        public void dispose()
        {
            try
            {
                mDeviceModel = null;
                mChannelModel = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }

    /// <summary>
    /// A dialog row: a display title paired with the cell type.
    /// </summary>
    public class MxDialogCellModel
    {
        public string mTitle;
        public DialogCellType_e mType;

        public MxDialogCellModel(string title, DialogCellType_e type)
        {
            mTitle = title;
            mType = type;
        }
    }
}
