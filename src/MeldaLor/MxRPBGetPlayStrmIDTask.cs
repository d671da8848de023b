/*
 * Asks a device for a playback stream ID for a channel and stores the returned ID in the caller's
 * request model. startRPBGetPlayStremID keeps the request model and sends a GET_PLAY_STREAM_ID
 * command built from the channel and that model. The taskResult override splits the reply into
 * fields, reads the error code and, on success, the stream ID, then calls the listener. The
 * channel, listener and request model are all held through WeakReferences, so the caller must keep
 * the request model alive until the result arrives. MxRPBRequestModel, defined alongside, is a
 * plain holder for playback parameters.
 */
using System;
using System.Reflection;

namespace MeldaLor
{
    public class MxRPBGetPlayStrmIDTask : MxBaseTask
    {
        private WeakReference mWeakRef;
        private MxChannelDBModel mChnlDbModel
        {
            get => (mWeakRef != null) ? mWeakRef.Target as MxChannelDBModel : null;
            set => mWeakRef = new WeakReference(value);
        }

        private WeakReference mWeakRefListr;
        private IMxRPBPlayStrmIDTaskListener mRPBPlayStrmIDTaskListener
        {
            get => (mWeakRefListr != null) ? mWeakRefListr.Target as IMxRPBPlayStrmIDTaskListener : null;
            set => mWeakRefListr = new WeakReference(value);
        }
        /// <summary>
        /// Set by startRPBGetPlayStremID and written by taskResult; if the caller's model has been
        /// collected by then, writing the session ID throws, which is logged, and the listener is
        /// not called.
        /// </summary>
        private WeakReference mWeakRequestModel;
        private MxRPBRequestModel mRPBRequestModel
        {
            get => (mWeakRequestModel != null) ? mWeakRequestModel.Target as MxRPBRequestModel : null;
            set => mWeakRequestModel = new WeakReference(value);
        }

        /// <summary>
        /// chnlDbModel and its mDeviceRefObj must be non-null, because the base call reads the
        /// device's local address before this body runs.
        /// </summary>
        public MxRPBGetPlayStrmIDTask(MxChannelDBModel chnlDbModel, IMxRPBPlayStrmIDTaskListener listner)
            : base(chnlDbModel.mDeviceRefObj.mLocalIP, chnlDbModel.mDeviceRefObj.mLocalPort)
        {
            mChnlDbModel = chnlDbModel;
            mDeviceDBModel = mChnlDbModel.mDeviceRefObj;
            mRPBPlayStrmIDTaskListener = listner;
        }

        ~MxRPBGetPlayStrmIDTask()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", GetType().Name, MxUtils.getCallerName("Finalize"));
            Dispose();
        }

        public override void Dispose()
        {
            try
            {
                mWeakRef = null;
                mChnlDbModel = null;
                mWeakRefListr = null;
                mRPBPlayStrmIDTaskListener = null;
                base.Dispose();
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod()?.DeclaringType, MethodInfo.GetCurrentMethod()?.Name, exp.Message));
            }
        }

        /// <summary>
        /// Does nothing when the channel has been collected. reqModel is stored before the command
        /// is built, so this same instance later receives the session ID.
        /// </summary>
        public void startRPBGetPlayStremID(MxRPBRequestModel reqModel)
        {
            try
            {
                if (mChnlDbModel != null)
                {
                    mRPBRequestModel = reqModel;
                    // Build command using request model values
                    string cmd = MxCommandBuilder.getRPBCommand(MxCommandBuilder.MxRPBCommand.GET_PLAY_STREAM_ID, mChnlDbModel, reqModel);
                    startTaskWithCommand(cmd, COMM_TASK_TYPE_e.DVRIP_RPB_PLAY_STREAM_ID, false);
                }
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod()?.DeclaringType, MethodInfo.GetCurrentMethod()?.Name, exp.Message));
            }
        }

        /// <summary>
        /// Calls base.taskResult first. On transport success with data, the reply's own error code
        /// replaces error. An empty reply reports "Receive byte is Zero". A transport failure is
        /// passed through with no message.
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
                        string[] replyParamArr;
                        string receivedStr = System.Text.Encoding.UTF8.GetString(recBytes, 0, recBytes.Length); // To convert byte to string
                        // StringSplitOptions.None keeps empty fields, so field positions stay
                        // fixed even when a field is blank.
                        replyParamArr = receivedStr.Split(MxConstants.FSP, StringSplitOptions.None);

                        // Field 1 holds the error code; fewer than two fields or non-numeric text
                        // throws, which the catch logs, and no listener is told.
                        error = int.Parse(replyParamArr[1]);

                        // To get session Id
                        if (error == MxError.ERR_NONE)
                        {
                            // Field 3 holds the stream ID: a reply that splits into four fields
                            // takes its error from the second and the ID from the fourth. The ID
                            // goes into the request model, not to the listener.
                            string streamId = replyParamArr[3];
                            mRPBRequestModel.mRPBSessionID = streamId;
                        }

                        if (mRPBPlayStrmIDTaskListener != null)
                        {
                            mRPBPlayStrmIDTaskListener.onRPBGetStreamIDTaskResult(this, mChnlDbModel, error, null);
                        }
                    }
                    else
                    {
                        if (mRPBPlayStrmIDTaskListener != null)
                        {
                            mRPBPlayStrmIDTaskListener.onRPBGetStreamIDTaskResult(this, mChnlDbModel, error, "Receive byte is Zero");
                        }
                    }

                }
                else
                {
                    if (mRPBPlayStrmIDTaskListener != null)
                    {
                        mRPBPlayStrmIDTaskListener.onRPBGetStreamIDTaskResult(this, mChnlDbModel, error, null);
                    }
                }
            }
            catch (Exception exp)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod()?.DeclaringType, MethodInfo.GetCurrentMethod()?.Name, exp.Message));
            }
        }
    }


    /// <summary>
    /// Carries the parameters of one playback request; every field is a value type, enum or string,
    /// so the copy from copy() can have its fields reassigned without touching the original.
    /// </summary>
    public class MxRPBRequestModel
    {
        public const int DEFAULT_RPB_PARAM_VAL = 0;
        public enum PLAY_MODE_VAL
        {
            PLAY_MODE_SEEK = 1
        }
        public int rsID;
        public int rpbID;
        /// <summary>
        /// Filled by MxRPBGetPlayStrmIDTask from the device's reply when the request succeeds.
        /// </summary>
        public string mRPBSessionID;
        public int chNo;
        public int dir;
        public string mIndex;
        public string mStreamID;
        public string mStartTime;
        public string mEndTime;
        public string mType;
        public string mchannelID;
        public string mOverlapIndicator;
        public string mHDDIndicator;
        public string mHDDPartitionIndicator;
        public string mPlaybackSrc;

        public int audio;
        public int speed;
        public int mode;
        public int playMode;
        private string _playTime;
        public string playTime
        {
            get
            {
                return _playTime;
            }
            set
            {
                _playTime = value;
            }
        }

        public MxDeviceDBModel.MxDeviceType_e mDeviceType;
        public bool mIsDVRTiModel;

        /// <summary>
        /// MemberwiseClone makes a shallow copy of all fields, including the session ID already
        /// received.
        /// </summary>
        internal MxRPBRequestModel copy()
        {
            return (MxRPBRequestModel)this.MemberwiseClone();
        }

        public void dispose()
        {
        }

    }
}
