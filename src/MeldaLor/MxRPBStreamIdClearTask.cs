/*
 * Sends the clear-stream-ID playback command for one channel and reports the device's answer to a
 * listener. The caller builds the task with a channel model and a listener, then calls
 * startRPBClearStrmIDTask. MxBaseTask sends the command to the device's local IP and port and
 * later calls taskResult with the reply. The channel, listener and request model are all held
 * through weak references, so the task never keeps them alive. A reply whose header carries no
 * error also clears the session ID on the stored request model.
 */
using System;
using System.Text;

namespace MeldaLor
{
    public class MxRPBStreamIdClearTask : MxBaseTask
    {
        #region variable
        private WeakReference mWeakRef;
        private WeakReference mWeakRefListr;
        private WeakReference mWeakRequestModel;
        #endregion
        /// <summary>
        /// Reads through mWeakRef and returns null after Dispose or once the channel model has been
        /// collected, so callers check for null before use.
        /// </summary>
        private MxChannelDBModel mChnlDbModel
        {
            get
            {
                if (mWeakRef != null)
                {
                    return mWeakRef.Target as MxChannelDBModel;
                }
                return null;
            }
            set { mWeakRef = new WeakReference(value); }
        }
        private IMxRPBClearStrmTaskListener mRPBClearStrmTaskListener
        {
            get
            {
                if (mWeakRefListr != null)
                {
                    return mWeakRefListr.Target as IMxRPBClearStrmTaskListener;
                }
                return null;
            }
            set { mWeakRefListr = new WeakReference(value); }
        }
        /// <summary>
        /// The setter ignores null, so assigning null leaves any earlier weak reference in place.
        /// </summary>
        private MxRPBRequestModel mRPBRequestModel
        {
            get
            {
                if (mWeakRequestModel != null)
                {
                    return mWeakRequestModel.Target as MxRPBRequestModel;
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    mWeakRequestModel = new WeakReference(value);
                }
            }
        }

        /// <summary>
        /// The base call reads chnlDbModel.mDeviceRefObj before the body runs, so a null channel
        /// model throws here rather than producing a task.
        /// </summary>
        public MxRPBStreamIdClearTask(MxChannelDBModel chnlDbModel, IMxRPBClearStrmTaskListener listner):base(chnlDbModel.mDeviceRefObj.mLocalIP, chnlDbModel.mDeviceRefObj.mLocalPort)
        {
            mChnlDbModel = chnlDbModel;
            mDeviceDBModel = mChnlDbModel.mDeviceRefObj;
            mRPBClearStrmTaskListener = listner;
        }

        /// <summary>
        /// Runs Dispose from the finalizer if the task is collected without being disposed.
        /// </summary>
        ~MxRPBStreamIdClearTask()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", GetType().Name, MxUtils.getCallerName(nameof(Finalize)));
            Dispose();
        }

        public override void Dispose()
        {
            try
            {
                // Assigning through the property after clearing mWeakRef stores a weak reference
                // to null, so the getter still returns null afterwards.
                mWeakRef = null;
                mChnlDbModel = null;
                mWeakRefListr = null;
                mRPBClearStrmTaskListener = null;
                base.Dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        
        public void startRPBClearStrmIDTask(MxRPBRequestModel reqModel)
        {
            try
            {
                // If the channel model is gone, nothing is sent and the listener is never called.
                if (mChnlDbModel != null)
                {
                    mRPBRequestModel = reqModel;
                    string command = MxCommandBuilder.getRPBCommand(MxCommandBuilder.MxRPBCommand.CLEAR_RPB_STREAM_ID, mChnlDbModel, reqModel);
                    // The final flag is false here, while the play task passes true before it goes
                    // on to read frames.
                    startTaskWithCommand(command, (byte)MxChannelManager.MxChannelTask.STOP_STREAM_ID, false);
                }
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
                base.taskResult(error, baseTask, recBytes);
                // Three outcomes reach the listener. A transport error passes through with no
                // message. An empty reply keeps ERR_NONE but adds the text "Receive byte is Zero",
                // so listeners must check the message as well as the code. Otherwise the reply is
                // decoded as UTF-8 and its header error code replaces error.
                if (error == MxError.ERR_NONE)
                {
                    if (recBytes != null && recBytes.Length != 0)
                    {
                        error = MxResponseParser.parseHeaderErrorMsg(Encoding.UTF8.GetString(recBytes, 0, recBytes.Length));
                        if (error == MxError.ERR_NONE)
                        {
                            // The session ID is cleared only when the reply header reports no
                            // error, and it is cleared on the request model that
                            // startRPBClearStrmIDTask stored.
                            mRPBRequestModel.mRPBSessionID = null;
                        }
                        if (mRPBClearStrmTaskListener != null)
                        {
                            mRPBClearStrmTaskListener.onRPBClearStreamTaskResult(this, mChnlDbModel, error, null);
                        }
                    }
                    else
                    {
                        if (mRPBClearStrmTaskListener != null)
                        {
                            mRPBClearStrmTaskListener.onRPBClearStreamTaskResult(this, mChnlDbModel, error, "Receive byte is Zero");
                        }
                    }
                }
                else
                {
                    if (mRPBClearStrmTaskListener != null)
                    {
                        mRPBClearStrmTaskListener.onRPBClearStreamTaskResult(this, mChnlDbModel, error, null);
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
