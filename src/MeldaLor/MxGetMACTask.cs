/*
 * Asks a device for its MAC address and reports the answer to a listener that is held only weakly.
 * startGetMACTask builds a GET_MAC command from the device model and hands it to the base task.
 * The reply comes back through taskResult. That method decodes the reply, checks its header for a
 * device error, reads the MAC from the framed payload and also writes it into the shared device
 * model. Every outcome ends in a single onGetMACTaskResult call whose message text names the stage
 * that failed: TCP, receive, device or parsing.
 */
using System;
using System.Collections.Generic;
using System.Text;
namespace MeldaLor
{
    public class MxGetMACTask : MxBaseTask
    {
        private WeakReference _listener;
        /// <summary>
        /// The weak reference means this task does not keep the listener alive; once the listener
        /// is collected, the getter returns null and no callback is made.
        /// </summary>
        private IMxGetMACTaskListener mListener { get { return _listener != null ? _listener.Target as IMxGetMACTaskListener : null; } set { _listener = new WeakReference(value); } }
        public MxGetMACTask(MxDeviceDBModel deviceDbModel, IMxGetMACTaskListener listener) : base(deviceDbModel.mLocalIP, deviceDbModel.mLocalPort)
        {
            try
            {
                mDeviceDBModel = deviceDbModel;
                mListener = listener;
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        /// <summary>
        /// The finalizer runs the same cleanup as an explicit Dispose, so the listener link is
        /// dropped either way.
        /// </summary>
        ~MxGetMACTask()
        {
            Dispose();
        }
        public override void Dispose()
        {
            try
            {
                _listener = null;
                // The setter wraps null in a new WeakReference, so after this the getter returns
                // null and no further callbacks reach the old listener.
                mListener = null;
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        public void startGetMACTask()
        {
            try
            {
                string command = MxCommandBuilder.getDeviceCommand(MxCommandBuilder.MxDeviceCommand.GET_MAC, mDeviceDBModel, null);
                // The command is sent with a 15 second timeout, and the reply or failure arrives
                // later in taskResult.
                startTaskWithCommand(command, 9, false, null, (int)MxBaseTask.TASK_TIME_OUT.MX_TASK_TIME_OUT_15_SEC);
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }

        protected override void taskResult(int error, MxBaseTask baseTask, byte[] recBytes)
        {
            try
            {
                // The base class handles the result first, before this override reads the bytes.
                base.taskResult(error, baseTask, recBytes);
                if (error == MxError.ERR_NONE)
                {
                    string MacAddress = string.Empty;
                    if (recBytes != null && recBytes.Length > 0)
                    {
                        string rxMsg = Encoding.UTF8.GetString(recBytes, 0, recBytes.Length);
                        // error is replaced by the code parsed from the reply header, so a
                        // device-side failure is reported even though the transport succeeded.
                        error = MxResponseParser.parseHeaderErrorMsg(rxMsg);
                        if (error == MxError.ERR_NONE)
                        {
                            try
                            {
                                // Only the first block found between the SOI and EOI markers is
                                // used.
                                List<string> extractedData = rxMsg.ExtractFromString(Convert.ToString(MxConstants.SOI),Convert.ToString(MxConstants.EOI));
                                if (extractedData != null && extractedData.Count > 0)
                                {
                                    string[] respFields = extractedData[0].Split(MxConstants.FSP);
                                    if (respFields != null && respFields.Length>0)
                                    {
                                        // The second field of the split payload is taken as the
                                        // MAC. It is stored on the device model, which other code
                                        // shares, as well as being passed back.
                                        mDeviceDBModel.mDeviceMAC = MacAddress = respFields[1];
                                    }
                                }
                                // This success callback also fires when no framed block was found;
                                // MacAddress is then still empty.
                                if (mListener != null)
                                    mListener.onGetMACTaskResult(error, string.Empty, MacAddress);
                            }
                            catch (Exception npEx)
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, npEx.Message));
                                if (mListener != null)
                                    mListener.onGetMACTaskResult(error, "Parsing Error", MacAddress);
                            }
                        }
                        else
                        {
                            if (mListener != null)
                                mListener.onGetMACTaskResult(error, "Device Error", MacAddress);
                        }
                    }
                    else
                    {
                        if (mListener != null)
                            mListener.onGetMACTaskResult(error, "Receive fail", MacAddress);
                    }
                }
                else
                {
                    // A transport error skips parsing, and an empty MAC is reported.
                    if (mListener != null)
                        mListener.onGetMACTaskResult(error, "TCP Error", string.Empty);
                }
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }

    }
}
