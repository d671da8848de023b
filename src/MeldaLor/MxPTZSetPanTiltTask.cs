/*
 * Sends one pan/tilt command for a camera channel and reports the device's reply to a listener.
 * The constructor points the base task at the local IP and port of the channel's device.
 * startPTZPanTiltTask builds a SET_PAN_TILT command from a parameter dictionary and hands it to
 * startTaskWithCommand, and the base task delivers the reply through the taskResult override. The
 * channel and listener are held only through WeakReferences: a collected channel means no command
 * is sent, and a collected listener means the result is dropped. Dispose, which the finalizer also
 * runs, clears both references before the base Dispose.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MeldaLor
{
    public class MxPTZSetPanTiltTask : MxBaseTask
    {
        /// <summary>
        /// Each value is sent as its decimal text, so PTZ_PAN_RIGHT becomes "2".
        /// </summary>
        public enum PTZ_PAN_TYPE_e
        {
            PTZ_PAN_NONE = 0x00,
            PTZ_PAN_LEFT = 0x01,
            PTZ_PAN_RIGHT = 0x02
        }

        public enum PTZ_TILT_TYPE_e
        {
            PTZ_TILT_NONE = 0x00,
            PTZ_TILT_UP = 0x01,
            PTZ_TILT_DOWN = 0x02
        }

        private WeakReference mWeakRef;
        /// <summary>
        /// The getter yields null when no reference is set or the channel has been collected; the
        /// setter always wraps the value in a new WeakReference, even when the value is null.
        /// </summary>
        private MxChannelDBModel mChnlDbModel
        {
            get => (mWeakRef != null) ? mWeakRef.Target as MxChannelDBModel : null;
            set => mWeakRef = new WeakReference(value);
        }

        private WeakReference mWeakRefListr;
        private IMxPTZPanTiltTaskListener mPTZPanTiltTaskListener
        {
            get => (mWeakRefListr != null) ? mWeakRefListr.Target as IMxPTZPanTiltTaskListener : null;
            set => mWeakRefListr = new WeakReference(value);
        }

        /// <summary>
        /// chnlDbModel and its mDeviceRefObj must be non-null, because the base call reads the
        /// device address before the body runs and nothing here catches that.
        /// </summary>
        public MxPTZSetPanTiltTask(MxChannelDBModel chnlDbModel, IMxPTZPanTiltTaskListener listner)
            : base(chnlDbModel.mDeviceRefObj.mLocalIP, chnlDbModel.mDeviceRefObj.mLocalPort)
        {
            mChnlDbModel = chnlDbModel;
            mDeviceDBModel = mChnlDbModel.mDeviceRefObj;
            mPTZPanTiltTaskListener = listner;
        }

        /// <summary>
        /// Runs Dispose when the object is collected, so the references are cleared even if the
        /// caller never disposes it.
        /// </summary>
        ~MxPTZSetPanTiltTask()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", GetType().Name, MxUtils.getCallerName("Finalize"));
            Dispose();
        }

        /// <summary>
        /// Assigning null to the properties after clearing the fields stores a WeakReference to
        /// null, so the getters still return null and later results reach no listener.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                mWeakRef = null;
                mChnlDbModel = null;
                mWeakRefListr = null;
                mPTZPanTiltTaskListener = null;
                base.Dispose();
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod()?.DeclaringType, MethodInfo.GetCurrentMethod()?.Name, exp.Message));
            }
        }

        public void startPTZPanTiltTask(PTZ_PAN_TYPE_e panType, PTZ_TILT_TYPE_e tiltType, int speed)
        {
            try
            {
                // The speed argument is overwritten here, so every command carries a speed of 8
                // whatever the caller passes.
                speed = 8;

                if (mChnlDbModel != null)
                {
                    // Set PTZ pan command dictionary elements
                    Dictionary<MxConstants.CMD_DICT_PARAM_e, string> param = new Dictionary<MxConstants.CMD_DICT_PARAM_e, string>();
                    // Enum values are cast to byte and sent as decimal text; for example,
                    // PTZ_PAN_LEFT with PTZ_TILT_DOWN gives a pan of "1" and a tilt of "2".
                    param.Add(MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_PTZ_PAN, ((byte)panType).ToString());
                    param.Add(MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_PTZ_TITL, ((byte)tiltType).ToString());
                    param.Add(MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_PTZ_SPEED, speed.ToString());

                    // Build command using dictionary values
                    string cmd = MxCommandBuilder.getChannelCommand(MxCommandBuilder.MxChannelCommand.SET_PAN_TILT, mChnlDbModel, param);
                    startTaskWithCommand(cmd, COMM_TASK_TYPE_e.DVRIP_PTZ_SET_PANTILT, false);
                }
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod()?.DeclaringType, MethodInfo.GetCurrentMethod()?.Name, exp.Message));
            }
        }

        /// <summary>
        /// Runs base.taskResult first, then reports one outcome. A transport success with data
        /// reports the error code parsed from the reply header. A success with no data reports the
        /// unchanged error plus "Receive byte is Zero". Any other case reports the transport error.
        /// Nothing is reported once the listener has been collected.
        /// </summary>
        protected override void taskResult(int error, MxBaseTask baseTask, Byte[] recBytes)
        {
            try
            {
                base.taskResult(error, baseTask, recBytes);
                if (error == MxError.ERR_NONE)
                {
                    if ((recBytes != null) && (recBytes.Length > 0))
                    {
                        string receivedString = System.Text.Encoding.UTF8.GetString(recBytes, 0, recBytes.Length);

                        // The transport succeeded, but the reply header can still carry a device
                        // error, which replaces error for the listener.
                        error = MxResponseParser.parseHeaderErrorMsg(receivedString);

                        if (mPTZPanTiltTaskListener != null)
                        {
                            mPTZPanTiltTaskListener.onPTZPanTiltTaskResult(this, mChnlDbModel, error, null);
                        }
                    }
                    else
                    {
                        if (mPTZPanTiltTaskListener != null)
                        {
                            mPTZPanTiltTaskListener.onPTZPanTiltTaskResult(this, mChnlDbModel, error, "Receive byte is Zero");
                        }
                    }
                }
                else
                {
                    if (mPTZPanTiltTaskListener != null)
                    {
                        mPTZPanTiltTaskListener.onPTZPanTiltTaskResult(this, mChnlDbModel, error, null);
                    }
                }
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod()?.DeclaringType, MethodInfo.GetCurrentMethod()?.Name, exp.Message));
            }
        }
    }
}
