/*
 * Sends a change-live-stream command for one camera channel through the MxBaseTask command
 * machinery and reports the outcome to a listener. The constructor gives the base task the
 * channel's device address. It keeps the channel and the listener only through weak references, so
 * the task never keeps either one alive. A caller constructs the task and then calls
 * startChngStreamTask. When taskResult is later invoked with the reply, it first lets the base
 * handle it and then turns it into a single listener callback. Dispose drops both references and
 * passes the rest of the cleanup to the base.
 */
using System;
using System.Collections.Generic;

using static MeldaLor.MxConstants;
using static MeldaLor.MxError;

namespace MeldaLor
{
    public class MxChangeLiveStreamTask : MxBaseTask
    {
        // Member variables.
        private WeakReference mWeakRef = null;
        /// <summary>
        /// This holder and mWeakRef above back the two private properties below. Each getter
        /// returns null once its holder is cleared or its target has been collected.
        /// </summary>
        private WeakReference mWeakRefListr = null;
        private MxChannelDBModel mChnlDbModel
        {
            get
            {
                if (mWeakRef != null)
                {
                    return mWeakRef.Target as MxChannelDBModel;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                mWeakRef = new WeakReference(value);
            }
        }
        private IMxChangeLiveStreamTaskListener mChngStreamTaskListener
        {
            get
            {
                if (mWeakRefListr != null)
                {
                    return mWeakRefListr.Target as IMxChangeLiveStreamTaskListener;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                mWeakRefListr = new WeakReference(value);
            }
        }
        // Public Interface.
        public MxChangeLiveStreamTask(MxChannelDBModel chnlDbModel, IMxChangeLiveStreamTaskListener listner) : base(chnlDbModel.mDeviceRefObj.mLocalIP, chnlDbModel.mDeviceRefObj.mLocalPort)
        {
            // The base-call arguments read chnlDbModel.mDeviceRefObj before this try block runs,
            // so a null channel or device reference throws out of the constructor instead of being
            // logged here.
            try
            {
                this.mChnlDbModel = chnlDbModel;
                // mDeviceDBModel is read back through the weak property; the caller's strong
                // chnlDbModel argument still keeps the target alive at this point.
                this.mDeviceDBModel = this.mChnlDbModel.mDeviceRefObj;
                this.mChngStreamTaskListener = listner;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Logs the finalization, then runs the same cleanup as an explicit Dispose call.
        /// </summary>
        ~MxChangeLiveStreamTask()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG,  "{0} - {1}", this.GetType().Name, MxUtils.getCallerName("Finalize"));
            Dispose();
        }

        // Public Interface.
        public override void Dispose()
        {
            try
            {
                mWeakRef = null;
                // Assigning null through the property wraps null in a new WeakReference, so the
                // getter still yields null afterward.
                mChnlDbModel = null;
                mWeakRefListr = null;
                mChngStreamTaskListener = null;
                base.Dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
        public void startChngStreamTask(byte streamType)
        {
            try
            {
                // No command is sent when the channel model has been collected or disposed.
                if (this.mChnlDbModel != null)
                {
                    var customDict = new Dictionary<CMD_DICT_PARAM_e, string>();
                    // The stream type travels as its decimal text, so a streamType of 1 becomes
                    // "1".
                    customDict.Add(CMD_DICT_PARAM_e.CMD_PARAM_CAM_STREAM_TYPE, streamType.ToString());

                    string changeLiveStreamCmd = MxCommandBuilder.getChannelCommand(MxCommandBuilder.MxChannelCommand.CHANGE_LIVE_STREAM, this.mChnlDbModel, customDict);

                    // Uses the two-argument overload, so no encryption flag and no custom ID list
                    // are passed, unlike the P2P handling in the mobile-number and stop-stream
                    // tasks.
                    this.startTaskWithCommand(changeLiveStreamCmd, (int)MxTCPTaskResult.TASK_RESULT_CHANGE_LIVE_STREAM);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        // Private Implementation.
        protected override void taskResult(int error, MxBaseTask baseTask, byte[] recBytes)
        {
            try
            {
                base.taskResult(error, baseTask, recBytes);

                if(error == MxError.ERR_NONE) //Response received Successfully
                {
                    // A transport success with an empty or null reply is reported with the error
                    // still ERR_NONE but with the message "parsing Fail", so listeners need to
                    // check the message as well as the code.
                    if (recBytes != null && recBytes.Length > 0)
                    {
                        // The whole reply is decoded as UTF-8, and its header error replaces the
                        // transport error code before it is passed to the listener.
                        error = MxResponseParser.parseHeaderErrorMsg(System.Text.Encoding.UTF8.GetString(recBytes, 0, recBytes.Length));
                        if (error == MxError.ERR_NONE)
                        {
                            // Send the response to the UI Thread.
                            if (this.mChngStreamTaskListener != null)
                            {
                                this.mChngStreamTaskListener.changeLiveStreamTaskResult(this, this.mChnlDbModel, error, null);
                            }
                        }
                        else
                        {
                            if (this.mChngStreamTaskListener != null)
                            {
                                this.mChngStreamTaskListener.changeLiveStreamTaskResult(this, this.mChnlDbModel, error, "parsing Fail");
                            }
                        }
                    }
                    else
                    {
                        if (this.mChngStreamTaskListener != null)
                        {
                            this.mChngStreamTaskListener.changeLiveStreamTaskResult(this, this.mChnlDbModel, error, "parsing Fail");
                        }
                    }
                }
                else
                {
                    // A transport error is passed through unchanged with a null message.
                    if (this.mChngStreamTaskListener != null)
                    {
                        this.mChngStreamTaskListener.changeLiveStreamTaskResult(this, this.mChnlDbModel, error, null);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
