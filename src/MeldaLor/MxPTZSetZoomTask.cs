/*
 * Sends one zoom command for a camera channel and forwards the outcome to a listener. The base
 * task targets the local IP and port of the device, startSetZoomTask turns the zoom type into a
 * SET_ZOOM command and starts it, and the taskResult override parses the reply and calls
 * onPTZSetZoomTaskResult. The channel and listener live only behind WeakReferences: a collected
 * channel means no command, and a collected listener means the result is dropped.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MeldaLor
{
    public class MxPTZSetZoomTask : MxBaseTask
    {
        private WeakReference mWeakRef;
        /// <summary>
        /// Returns null when the reference is unset or the channel has been collected; every
        /// assignment creates a new WeakReference, including one assignment of null.
        /// </summary>
        private MxChannelDBModel mChnlDbModel
        {
            get => (mWeakRef != null) ? mWeakRef.Target as MxChannelDBModel : null;
            set => mWeakRef = new WeakReference(value);
        }

        private WeakReference mWeakRefListr;
        private IMxPTZSetZoomTaskListener mPTZSetZoomTaskListener
        {
            get => (mWeakRefListr != null) ? mWeakRefListr.Target as IMxPTZSetZoomTaskListener : null;
            set => mWeakRefListr = new WeakReference(value);
        }

        /// <summary>
        /// The base call reads chnlDbModel.mDeviceRefObj before the body runs, so both must be
        /// non-null or construction throws.
        /// </summary>
        public MxPTZSetZoomTask(MxChannelDBModel chnlDbModel, IMxPTZSetZoomTaskListener listner)
            : base(chnlDbModel.mDeviceRefObj.mLocalIP, chnlDbModel.mDeviceRefObj.mLocalPort)
        {
            mChnlDbModel = chnlDbModel;
            mDeviceDBModel = mChnlDbModel.mDeviceRefObj;
            mPTZSetZoomTaskListener = listner;
        }

        ~MxPTZSetZoomTask()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", GetType().Name, MxUtils.getCallerName("Finalize"));
            Dispose();
        }

        /// <summary>
        /// Runs from the finalizer as well; after it, both getters return null, so a late reply is
        /// parsed but reported to no one.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                mWeakRef = null;
                mChnlDbModel = null;
                mWeakRefListr = null;
                mPTZSetZoomTaskListener = null;
                base.Dispose();
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod()?.DeclaringType, MethodInfo.GetCurrentMethod()?.Name, exp.Message));
            }
        }

        /// <summary>
        /// Before building the command, re-applies the device's current local IP and port through
        /// setConnectionParam, so address changes made to the device model since construction are
        /// used. If mDeviceRefObj is null, the earlier address stays.
        /// </summary>
        public void startSetZoomTask(PTZ_ZOOM_TYPE_e zoomType)
        {
            try
            {
                if (mChnlDbModel != null)
                {
                    if (mChnlDbModel.mDeviceRefObj != null)
                    {
                        setConnectionParam(mChnlDbModel.mDeviceRefObj.mLocalIP, mChnlDbModel.mDeviceRefObj.mLocalPort);
                        int connMode = (int)mChnlDbModel.mDeviceRefObj.mConnectionMode;
                    }

                    // Set PTZ zoom command dictionary elements
                    Dictionary<MxConstants.CMD_DICT_PARAM_e, string> param = new Dictionary<MxConstants.CMD_DICT_PARAM_e, string>();
                    // The zoom type is sent as the decimal text of its byte value.
                    param.Add(MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_PTZ_ZOOM_TYPE, ((byte)zoomType).ToString());

                    // Build command using dictionary values
                    string cmd = MxCommandBuilder.getChannelCommand(MxCommandBuilder.MxChannelCommand.SET_ZOOM, mChnlDbModel, param);
                    startTaskWithCommand(cmd, COMM_TASK_TYPE_e.DVRIP_PTZ_SET_ZOOM, false);
                }
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod()?.DeclaringType, MethodInfo.GetCurrentMethod()?.Name, exp.Message));
            }
        }

        /// <summary>
        /// Calls base.taskResult first, then gives the listener one result: the header error parsed
        /// from a non-empty reply, "Receive byte is Zero" with the unchanged error for an empty
        /// reply, or the transport error as passed in.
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

                        // A successful transport can still carry a device-side error in the reply
                        // header, and that parsed value is what the listener sees.
                        error = MxResponseParser.parseHeaderErrorMsg(receivedString);

                        if (mPTZSetZoomTaskListener != null)
                        {
                            mPTZSetZoomTaskListener.onPTZSetZoomTaskResult(this, mChnlDbModel, error, null);
                        }
                    }
                    else
                    {
                        if (mPTZSetZoomTaskListener != null)
                        {
                            mPTZSetZoomTaskListener.onPTZSetZoomTaskResult(this, mChnlDbModel, error, "Receive byte is Zero");
                        }
                    }
                }
                else
                {
                    if (mPTZSetZoomTaskListener != null)
                    {
                        mPTZSetZoomTaskListener.onPTZSetZoomTaskResult(this, mChnlDbModel, error, null);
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
