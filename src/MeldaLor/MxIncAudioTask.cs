/*
 * Three task types share one pattern: each derives from MxBaseTask and sends a single channel
 * command to the device that owns a given channel model. The commands are include live audio,
 * exclude live audio and resume PTZ tour. Each task holds its channel model and its listener
 * through WeakReference, so the task does not keep either alive, and every read must be checked
 * for null. The caller builds a task from a channel model, whose device supplies the base task's
 * local IP and port, then calls the start method; this builds a command string with
 * MxCommandBuilder and passes it to startTaskWithCommand. The taskResult override receives the
 * outcome, turns any reply into an error code and reports it to the listener, and every method
 * logs its exceptions instead of rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MeldaLor
{
    /// <summary>
    /// Sends the include-live-audio command for one channel and reports the parsed result to an
    /// IMxIncAudioTaskListener.
    /// </summary>
    public class MxIncAudioTask : MxBaseTask
    {
        #region Private var

        /// <summary>
        /// Backing weak reference for mChnlDbModel; it is null before the constructor sets it and
        /// after Dispose.
        /// </summary>
        WeakReference mWeakRef;
        /// <summary>
        /// The getter returns null when the reference is unset or the model has been collected, so
        /// callers test it before use. Setting null still creates a WeakReference, whose Target is
        /// then null.
        /// </summary>
        MxChannelDBModel mChnlDbModel
        {
            get { return mWeakRef != null ? mWeakRef.Target as MxChannelDBModel : null; }
            set { mWeakRef = new WeakReference(value); }
        }

        /// <summary>
        /// Backing weak reference for the listener; the listener must be kept alive elsewhere or
        /// its callbacks are silently skipped.
        /// </summary>
        WeakReference mWeakRefListr;
        IMxIncAudioTaskListener mIncAudioTaskListener
        {
            get { return mWeakRefListr != null ? mWeakRefListr.Target as IMxIncAudioTaskListener : null; }
            set { mWeakRefListr = new WeakReference(value); }
        }

        #endregion Private  var

        #region Constructor

        /// <summary>
        /// The base call dereferences chnlDbModel.mDeviceRefObj before the body runs, so a null
        /// model or a model without a device throws here. The device model is also stored in the
        /// inherited mDeviceDBModel.
        /// </summary>
        public MxIncAudioTask(MxChannelDBModel chnlDbModel, IMxIncAudioTaskListener listner) : base(chnlDbModel.mDeviceRefObj.mLocalIP, chnlDbModel.mDeviceRefObj.mLocalPort)
        {
            mChnlDbModel = chnlDbModel;
            mDeviceDBModel = mChnlDbModel.mDeviceRefObj;
            mIncAudioTaskListener = listner;
        }


        /// <summary>
        /// The finalizer logs its call and then runs Dispose, so the weak references are cleared
        /// even if the caller never disposes the task.
        /// </summary>
        ~MxIncAudioTask()
        {
        	MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", this.GetType().Name, MxUtils.getCallerName("Finalize"));
            Dispose();
        }

        /// <summary>
        /// Clears the channel and listener references, then lets the base task release its own
        /// state. Any exception is logged and swallowed, so Dispose never throws to the caller.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                mWeakRef = null;
                mChnlDbModel = null;
                mWeakRefListr = null;
                mIncAudioTaskListener = null;
                base.Dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        #endregion Constructor

        #region Utility Methods
        /// <summary>
        /// The byte is sent as decimal text under CMD_PARAM_CAM_STREAM_TYPE; for example, 1 becomes
        /// "1". If the channel model is already gone, nothing is sent and the listener is never
        /// called.
        /// </summary>
        public void startIncAudioTask(byte streamType)
        {
            try
            {
                if (mChnlDbModel != null)
                {
                    Dictionary<MxConstants.CMD_DICT_PARAM_e, string> paramsDict = new Dictionary<MxConstants.CMD_DICT_PARAM_e, string>();
                    paramsDict.Add(MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_STREAM_TYPE, streamType.ToString());
                    String cmd = MxCommandBuilder.getChannelCommand(MxCommandBuilder.MxChannelCommand.INCLUDE_LIVE_AUDIO, mChnlDbModel, paramsDict);
                    startTaskWithCommand(cmd, 15, false, null, 15000);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        #endregion Utility Methods

        #region protected methods
        /// <summary>
        /// There are three outcomes. A non-zero base error is forwarded unchanged with a null
        /// message. Success with a reply has its error replaced by the code parsed from the reply
        /// header. Success with a null or empty reply keeps ERR_NONE but adds a message.
        /// </summary>
        protected override void taskResult(int error, MxBaseTask baseTask, byte[] recBytes)
        {
            try
            {
                // Base handling runs before the listener is told, so the base task's own result
                // processing has finished by the time the callback fires.
                base.taskResult(error, baseTask, recBytes);

                if (error == MxError.ERR_NONE)
                {
                    if (recBytes != null && recBytes.Length != 0)
                    {
                        // The whole reply is decoded as UTF-8 text before the header is parsed.
                        String dataStr = System.Text.Encoding.UTF8.GetString(recBytes, 0, recBytes.Length);
                        // The transport succeeded, but the device may still report a failure in
                        // its reply header; the parsed code replaces ERR_NONE.
                        error = MxResponseParser.parseHeaderErrorMsg(dataStr);
                        if (mIncAudioTaskListener != null)
                        {
                            mIncAudioTaskListener.onIncAudioTaskResult(this, mChnlDbModel, error, null);
                        }
                    }
                    else
                    {
                        if (mIncAudioTaskListener != null)
                        {
                            // Here error is still ERR_NONE, so a listener that checks only the
                            // code treats an empty reply as success; the text message is the only
                            // sign of it.
                            mIncAudioTaskListener.onIncAudioTaskResult(this, mChnlDbModel, error, "Receive byte is Zero");
                        }
                    }
                }
                else
                {
                    if (mIncAudioTaskListener != null)
                    {
                        mIncAudioTaskListener.onIncAudioTaskResult(this, mChnlDbModel, error, null);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #endregion protected methods
    }

    /// <summary>
    /// Mirrors MxIncAudioTask, but sends the exclude-live-audio command, passes 16 to
    /// startTaskWithCommand and reports to an IMxExcAudioTaskListener.
    /// </summary>
    public class MxExcAudioTask : MxBaseTask
    {
        #region Private var

        WeakReference mWeakRef;
        MxChannelDBModel mChnlDbModel
        {
            get { return mWeakRef != null ? mWeakRef.Target as MxChannelDBModel : null; }
            set { mWeakRef = new WeakReference(value); }
        }

        WeakReference mWeakRefListr;
        /// <summary>
        /// Weakly held like the channel model; a collected listener means results are dropped
        /// without notice.
        /// </summary>
        IMxExcAudioTaskListener mExcAudioTaskListener
        {
            get { return mWeakRefListr != null ? mWeakRefListr.Target as IMxExcAudioTaskListener : null; }
            set { mWeakRefListr = new WeakReference(value); }
        }

        #endregion Private  var

        #region Constructor

        /// <summary>
        /// As with the include task, a null channel model or device throws in the base call before
        /// any field is set.
        /// </summary>
        public MxExcAudioTask(MxChannelDBModel chnlDbModel, IMxExcAudioTaskListener listner) : base(chnlDbModel.mDeviceRefObj.mLocalIP, chnlDbModel.mDeviceRefObj.mLocalPort)
        {
            mChnlDbModel = chnlDbModel;
            mDeviceDBModel = mChnlDbModel.mDeviceRefObj;
            mExcAudioTaskListener = listner;
        }


        /// <summary>
        /// Logs the finalizer call and runs Dispose as a last cleanup.
        /// </summary>
        ~MxExcAudioTask()
        {
        	MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", this.GetType().Name, MxUtils.getCallerName("Finalize"));
            Dispose();
        }

        /// <summary>
        /// Clears both weak references before the base dispose; exceptions are logged only.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                mWeakRef = null;
                mChnlDbModel = null;
                mWeakRefListr = null;
                mExcAudioTaskListener = null;
                base.Dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        #endregion Constructor

        #region Utility Methods
        /// <summary>
        /// Like startIncAudioTask, but it also logs a debug line before building the command.
        /// Nothing is sent if the channel model has been collected.
        /// </summary>
        public void startExcAudioTask(byte streamType)
        {
            try
            {
                if (mChnlDbModel != null)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("{0} - {1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));
                    Dictionary<MxConstants.CMD_DICT_PARAM_e, string> paramsDict = new Dictionary<MxConstants.CMD_DICT_PARAM_e, string>();
                    paramsDict.Add(MxConstants.CMD_DICT_PARAM_e.CMD_PARAM_CAM_STREAM_TYPE, streamType.ToString());
                    String cmd = MxCommandBuilder.getChannelCommand(MxCommandBuilder.MxChannelCommand.EXCLUDE_LIVE_AUDIO, mChnlDbModel, paramsDict);
                    startTaskWithCommand(cmd, 16, false, null, 15000);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        #endregion Utility Methods

        #region protected methods
        /// <summary>
        /// Same three outcomes as the include task: a base error is passed on, a reply is parsed
        /// into an error code, and an empty reply keeps ERR_NONE with a message.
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
                        // Decodes the full reply as UTF-8 so that its header error can be parsed.
                        String dataStr = System.Text.Encoding.UTF8.GetString(recBytes, 0, recBytes.Length);
                        error = MxResponseParser.parseHeaderErrorMsg(dataStr);
                        if (mExcAudioTaskListener!=null)
                        {
                            mExcAudioTaskListener.onExcAudioTaskResult(this, mChnlDbModel, error, null);
                        }
                    }
                    else
                    {
                        if (mExcAudioTaskListener != null)
                        {
                            // The error is still ERR_NONE here, so the message is what marks the
                            // missing reply.
                            mExcAudioTaskListener.onExcAudioTaskResult(this, mChnlDbModel, error, "Receive byte is Zero");
                        }
                    }
                }
                else
                {
                    if (mExcAudioTaskListener != null)
                    {
                        mExcAudioTaskListener.onExcAudioTaskResult(this, mChnlDbModel, error, null);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #endregion protected methods
    }

    /// <summary>
    /// Sends the resume-PTZ-tour command for one channel and reports the parsed result to an
    /// IMxPTZResumeTourTaskListener.
    /// </summary>
    public class MxPTZResumeTourTask : MxBaseTask
    {
        #region Private var

        WeakReference mWeakRef;
        MxChannelDBModel mChnlDbModel
        {
            get { return mWeakRef != null ? mWeakRef.Target as MxChannelDBModel : null; }
            set { mWeakRef = new WeakReference(value); }
        }

        WeakReference mWeakRefListr;
        /// <summary>
        /// Weakly held listener; the getter yields null after collection or Dispose, and callbacks
        /// are then skipped.
        /// </summary>
        IMxPTZResumeTourTaskListener mPTZResumeTourTaskListener
        {
            get { return mWeakRefListr != null ? mWeakRefListr.Target as IMxPTZResumeTourTaskListener : null; }
            set { mWeakRefListr = new WeakReference(value); }
        }

        #endregion Private  var

        #region Constructor

        /// <summary>
        /// The base call reads the device's local IP and port, so the channel model and its device
        /// must be non-null.
        /// </summary>
        public MxPTZResumeTourTask(MxChannelDBModel chnlDbModel, IMxPTZResumeTourTaskListener listner) : base(chnlDbModel.mDeviceRefObj.mLocalIP, chnlDbModel.mDeviceRefObj.mLocalPort)
        {
            mChnlDbModel = chnlDbModel;
            mDeviceDBModel = mChnlDbModel.mDeviceRefObj;
            mPTZResumeTourTaskListener = listner;
        }


        /// <summary>
        /// Logs the finalizer call, then runs Dispose.
        /// </summary>
        ~MxPTZResumeTourTask()
        {
        	MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", this.GetType().Name, MxUtils.getCallerName("Finalize"));
            Dispose();
        }

        /// <summary>
        /// Drops the channel and listener references, then disposes the base task; failures are
        /// only logged.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                mWeakRef = null;
                mChnlDbModel = null;
                mWeakRefListr = null;
                mPTZResumeTourTaskListener = null;
                base.Dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        #endregion Constructor

        #region Utility Methods
        /// <summary>
        /// Takes no stream type. If the channel model is gone, the call does nothing and no result
        /// is ever reported.
        /// </summary>
        public void startPTZResumeTourTask()
        {
            try
            {
                if (mChnlDbModel != null)
                {
                    // No extra parameters are needed, so null is passed in place of a parameter
                    // dictionary.
                    String cmd = MxCommandBuilder.getChannelCommand(MxCommandBuilder.MxChannelCommand.RESUME_PTZ_TOUR, mChnlDbModel, null);
                    startTaskWithCommand(cmd, 18, false, null, 15000);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        #endregion Utility Methods

        #region protected methods
        /// <summary>
        /// Uses the same result handling as the audio tasks: the base error is forwarded, a reply
        /// header is parsed into the error code, and an empty reply is flagged by message only.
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
                        String dataStr = System.Text.Encoding.UTF8.GetString(recBytes, 0, recBytes.Length);
                        // The device's header code replaces ERR_NONE, so a refused tour resume
                        // reaches the listener as an error.
                        error = MxResponseParser.parseHeaderErrorMsg(dataStr);
                        if (mPTZResumeTourTaskListener != null)
                        {
                            mPTZResumeTourTaskListener.onPTZResumeTourTaskResult(this, mChnlDbModel, error, null);
                        }
                    }
                    else
                    {
                        if (mPTZResumeTourTaskListener != null)
                        {
                            // ERR_NONE with this message means the command went through but no
                            // bytes came back.
                            mPTZResumeTourTaskListener.onPTZResumeTourTaskResult(this, mChnlDbModel, error, "Receive byte is Zero");
                        }
                    }
                }
                else
                {
                    if (mPTZResumeTourTaskListener != null)
                    {
                        mPTZResumeTourTaskListener.onPTZResumeTourTaskResult(this, mChnlDbModel, error, null);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #endregion protected methods
    }
}
