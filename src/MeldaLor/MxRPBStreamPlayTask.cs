/*
 * Starts playback streaming for one channel and delivers each received media frame to a play
 * listener. startRPBPlayTask sends the PLAY_RPB_STREAM command. taskResult checks the reply and,
 * through startLiveEOMResponse, starts reading frames and tells the listener the stream began.
 * Frames then arrive through taskResultForLEN in a loop: a header of FSH_LEN bytes, then its
 * payload, then the next header, with the current frame held in mdownloadMediaFrame between reads.
 * The loop stops at a header with nonzero playback status, at a header that cannot be followed by
 * a payload read, or on a read error.
 */
using System;
using static MeldaLor.MxCommandBuilder;

namespace MeldaLor
{
    public class MxRPBStreamPlayTask : MxBaseTask
    {
        #region variable declaration
        private WeakReference mWeakChnnelModel;
        private WeakReference mWeakLisntener;
        /// <summary>
        /// Frame being assembled across a header read and the payload read that follows it; each
        /// new header replaces it.
        /// </summary>
        private MxMediaFrame mdownloadMediaFrame;
        #endregion
        private MxChannelDBModel mChnlDbModel
        {
            get
            {
                if (mWeakChnnelModel != null)
                {
                    return mWeakChnnelModel.Target as MxChannelDBModel;
                }
                return null;
            }
            set { mWeakChnnelModel = new WeakReference(value); }
        }
        /// <summary>
        /// Held weakly like the channel model; each callback checks for null, so a collected
        /// listener simply stops receiving events.
        /// </summary>
        private IMxRPBStreamPlayListener mRPBStreamPlayListener
        {
            get
            {
                if (mWeakLisntener != null)
                {
                    return mWeakLisntener.Target as IMxRPBStreamPlayListener;
                }
                return null;
            }
            set { mWeakLisntener = new WeakReference(value); }
        }

        /// <summary>
        /// Takes the device's local IP and port from the channel model for the base connection; a
        /// null channel model throws before the body runs.
        /// </summary>
        public MxRPBStreamPlayTask(MxChannelDBModel chnlDbModel,IMxRPBStreamPlayListener listner):base(chnlDbModel.mDeviceRefObj.mLocalIP, chnlDbModel.mDeviceRefObj.mLocalPort)
        {
            mRPBStreamPlayListener = listner;
            mChnlDbModel = chnlDbModel;
            mDeviceDBModel = mChnlDbModel.mDeviceRefObj;
        }

        ~MxRPBStreamPlayTask()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", GetType().Name, MxUtils.getCallerName(nameof(Finalize)));
            Dispose();
        }

        /// <summary>
        /// Besides dropping the weak references, disposes any frame still held in
        /// mdownloadMediaFrame before base.Dispose runs.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                mRPBStreamPlayListener = null;
                disposeSelfSocket();
                mWeakChnnelModel = null;
                mChnlDbModel = null;
                mWeakLisntener = null;
                if (mdownloadMediaFrame != null)
                {
                    mdownloadMediaFrame.Dispose();
                }
                mdownloadMediaFrame = null;
                base.Dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void disposeSelfSocket()
        {
        }
        /// <summary>
        /// Asks the base task to read exactly FSH_LEN bytes tagged as a header; those bytes come
        /// back later through taskResultForLEN with that subtype.
        /// </summary>
        private void startDownloadMedia()
        {
            try
            {
                receiveData(MxConstants.FSH_LEN, (byte)MxChannelManager.LEN_SUB_TYPE.LEN_SUB_TYPE_HEADER);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        /// <summary>
        /// Handles the reply to the play command. With no transport error, the reply text is parsed
        /// for its header error code. On success, the first header read is started before the
        /// listener hears onStartLiveTaskStarted. Otherwise the listener gets onStartLiveTaskError
        /// with a message looked up for the code. A transport error also goes to
        /// onStartLiveTaskError with its looked-up message.
        /// </summary>
        private void startLiveEOMResponse(byte[] recvBytes, int errorCode)
        {
            try
            {
                if (errorCode == MxError.ERR_NONE)
                {
                    int error = MxResponseParser.parseHeaderErrorMsg(System.Text.Encoding.UTF8.GetString(recvBytes, 0, recvBytes.Length));
                    if (error == MxError.ERR_NONE)
                    {
                        MxDeviceDBModel deviceDBObj = mChnlDbModel.mDeviceRefObj;
                        startDownloadMedia();
                        if (mRPBStreamPlayListener != null)
                        {
                            mRPBStreamPlayListener.onStartLiveTaskStarted(this, mChnlDbModel);
                        }
                    }
                    else
                    {
                        // The inner try keeps a failure in the message lookup or the callback from
                        // reaching the outer handler; both handlers only log.
                        try
                        {
                            if (mRPBStreamPlayListener != null)
                            {
                                string errMsg = MxErrorCodeHelper.getSharedInstance().getErrorMsg(error.ToString());
                                mRPBStreamPlayListener.onStartLiveTaskError(this, mChnlDbModel, error, errMsg);
                            }
                        }
                        catch(Exception ex)
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
                        }                      
                    }
                }
                else
                {
                    if (mRPBStreamPlayListener != null)
                    {
                        mRPBStreamPlayListener.onStartLiveTaskError(this, mChnlDbModel, errorCode, MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void startRPBPlayTask(MxRPBRequestModel reqModel)
        {
            try
            {
                if (mChnlDbModel != null)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Start RPB Play with : " + reqModel.playTime);
                    string command = MxCommandBuilder.getRPBCommand(MxCommandBuilder.MxRPBCommand.PLAY_RPB_STREAM, mChnlDbModel, reqModel);
                    // The flag is true here, whereas the single-reply tasks pass false; after the
                    // play reply, this task keeps reading media through receiveData.
                    startTaskWithCommand(command, (byte)MxChannelManager.MxChannelTask.PLAY_RPB_STREAM, true);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Unlike the other RPB tasks, this override does not call base.taskResult first. A
        /// nonempty reply goes to startLiveEOMResponse. An empty one is reported as an error
        /// carrying ERR_NONE and the text "Receive byte is Zero". For a transport error, a positive
        /// code is reported as an error with no message, and any other code asks the listener to
        /// retry.
        /// </summary>
        protected override void taskResult(int error, MxBaseTask baseTask, byte[] recBytes)
        {
            try
            {
                if (error == MxError.ERR_NONE)
                {
                    if (recBytes != null && recBytes.Length != 0)
                    {
                        startLiveEOMResponse(recBytes, error);
                    }
                    else
                    {
                        if (mRPBStreamPlayListener != null)
                        {
                            mRPBStreamPlayListener.onStartLiveTaskError(this, mChnlDbModel, error, "Receive byte is Zero");
                        }
                    }
                }
                else
                {
                    if (mRPBStreamPlayListener != null)
                    {
                        if (error > 0)
                        {
                            mRPBStreamPlayListener.onStartLiveTaskError(this, mChnlDbModel, error, null);
                        }
                        else
                        {
                            mRPBStreamPlayListener.onStartLiveTaskRetry(this, mChnlDbModel);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        /// <summary>
        /// Converts a count of seconds since the Unix epoch into a time of day with the date part
        /// dropped, so 3725 gives 01:02:05 and 90000 gives 01:00:00. Returns null if AddSeconds
        /// throws for a value beyond DateTime's range.
        /// </summary>
        private string getHHMMSSFromSecond(double second)
        {
            string stTime = null;
            try
            {
                DateTime date = new DateTime(1970, 1, 1);
                date = date.AddSeconds(second);
                stTime = date.Hour.ToString("D2") + ":" +
                         date.Minute.ToString("D2") + ":" +
                    date.Second.ToString("D2");
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return stTime;
        }
        /// <summary>
        /// Receives the bytes requested by receiveData, tagged with the subtype given at request
        /// time. The header and payload cases chain reads, so each finishes by requesting the next
        /// piece. The MAX case decodes a whole frame from one buffer and requests nothing further.
        /// </summary>
        protected override void taskResultForLEN(int error, MxBaseTask baseTask, byte[] recBytes, byte receiveSubType)
        {
            try
            {
                base.taskResultForLEN(error, baseTask, recBytes, receiveSubType);
                if (error == MxError.ERR_NONE && recBytes != null && recBytes.Length != 0)
                {
                    MxChannelManager.LEN_SUB_TYPE subType = (MxChannelManager.LEN_SUB_TYPE)receiveSubType;
                    switch (subType)
                    {
                        case MxChannelManager.LEN_SUB_TYPE.LEN_SUB_TYPE_HEADER:
                            {
                                // A new frame is created for each header, so the payload case
                                // attaches its bytes to the header read just before it.
                                mdownloadMediaFrame = new MxMediaFrame();
                                if (recBytes != null)
                                {
                                    bool decodeFrmHdr = mdownloadMediaFrame.frameHeader.DecodeFrameHeader(recBytes);
                                    // A nonzero playback status ends the read loop, and no further
                                    // read is requested. The frame goes to the listener when
                                    // streamType is 0 and again when the status is EOF; the two
                                    // checks are independent, so a frame meeting both is delivered
                                    // twice.
                                    if (mdownloadMediaFrame.frameHeader.playBackStatus != 0)
                                    {  
                                       if (mdownloadMediaFrame.frameHeader.streamType == 0)
                                       {
                                            if (mRPBStreamPlayListener != null)
                                            {
                                                mRPBStreamPlayListener.onStartLiveTaskMediaDownload(this, mChnlDbModel, MxError.ERR_NONE, mdownloadMediaFrame);
                                            }

                                        }
                                        if (mdownloadMediaFrame.frameHeader.playBackStatus == (ushort)MxRPBMediaStreamStatus.EOF)
                                        {
                                            if (mRPBStreamPlayListener != null)
                                            {
                                                mRPBStreamPlayListener.onStartLiveTaskMediaDownload(this, mChnlDbModel, MxError.ERR_NONE, mdownloadMediaFrame);
                                            }
                                        }

                                        return;
                                    }
                                    else
                                    {
                                        // A header flagged with vidLoss 1 gets no payload read:
                                        // the header-only frame goes to the listener and the next
                                        // header is requested at once.
                                        if (mdownloadMediaFrame.frameHeader.vidLoss == 1)
                                        {                                         
                                            if (mRPBStreamPlayListener != null)
                                            {
                                                mRPBStreamPlayListener.onStartLiveTaskMediaDownload(this, mChnlDbModel, MxError.ERR_NONE, mdownloadMediaFrame);
                                            }
                                            startDownloadMedia();
                                        }
                                        else
                                        {
                                            // mediaFrmLen counts the header too, so only the
                                            // remainder is requested as payload. If the header
                                            // fails to decode, or mediaFrmLen is smaller than
                                            // FSH_LEN, no read is requested and the loop stops
                                            // here.
                                            if (decodeFrmHdr)
                                            {
                                                Int32 mediaLen = (Int32)mdownloadMediaFrame.frameHeader.mediaFrmLen - MxConstants.FSH_LEN;
                                                if (mediaLen >= 0)
                                                {
                                                    receiveData(mediaLen, (byte)MxChannelManager.LEN_SUB_TYPE.LEN_SUB_TYPE_PAYLOAD);
                                                }
                                            }
                                        }
                                    }
                                    // Reached only when playBackStatus is 0, since any nonzero
                                    // status returned above.
                                    if (mdownloadMediaFrame.frameHeader.playBackStatus == (ushort)MxRPBMediaStreamStatus.EOF)
                                    {
                                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Header Finish at : " + getHHMMSSFromSecond(mdownloadMediaFrame.frameHeader.timeStampSec) + " With Status " + mdownloadMediaFrame.frameHeader.playBackStatus.ToString());
                                    }
                                }
                            }
                            break;
                        case MxChannelManager.LEN_SUB_TYPE.LEN_SUB_TYPE_PAYLOAD:
                            {
                                // recBytes becomes the payload of the frame whose header was read
                                // last; the complete frame is delivered and the next header
                                // requested, which continues the loop.
                                mdownloadMediaFrame.payload = recBytes;
                                if (mRPBStreamPlayListener != null)
                                {
                                    mRPBStreamPlayListener.onStartLiveTaskMediaDownload(this, mChnlDbModel, MxError.ERR_NONE, mdownloadMediaFrame);
                                }
                                startDownloadMedia();
                            }
                            break;
                        case MxChannelManager.LEN_SUB_TYPE.LEN_SUB_TYPE_MAX:
                            {
                                // Header and payload arrive together in this case; buffers no
                                // longer than FSH_LEN are ignored.
                                if (recBytes != null && recBytes.Length > MxConstants.FSH_LEN)
                                {
                                    MxMediaFrame frame = new MxMediaFrame();
                                    //Update Frame header and payload
                                    byte[] headerBytes = new byte[MxConstants.FSH_LEN];
                                    Array.Copy(recBytes, headerBytes, MxConstants.FSH_LEN);
                                    bool decodeFrmHdr = frame.frameHeader.DecodeFrameHeader(headerBytes);
                                    if (decodeFrmHdr)
                                    {
                                        // Frames with vidLoss 1 are delivered with the header only
                                        // and no payload assigned.
                                        if (frame.frameHeader.vidLoss != 1)
                                        {
                                            int payloadLen = (int)frame.frameHeader.mediaFrmLen - MxConstants.FSH_LEN;
                                            // The payload must fit in the bytes after the header,
                                            // and a negative length or one running past the buffer
                                            // end drops the frame without notifying. For example,
                                            // if recBytes holds FSH_LEN + 100 bytes, a mediaFrmLen
                                            // of FSH_LEN + 120 gives a payloadLen of 120, and the
                                            // frame is dropped.
                                            if (payloadLen < 0 || payloadLen > recBytes.Length - MxConstants.FSH_LEN)
                                            {
                                                return;
                                            }
                                            frame.payload = new byte[payloadLen];
                                            Array.Copy(recBytes, MxConstants.FSH_LEN, frame.payload, 0, payloadLen);
                                        }

                                        //Update Frame header and payload logic end here.

                                        if (mRPBStreamPlayListener != null)
                                        {
                                            mRPBStreamPlayListener.onStartLiveTaskMediaDownload(this, mChnlDbModel, MxError.ERR_NONE, frame);
                                        }
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // Reached on a read error or on an empty buffer; only the error case asks the
                    // listener to retry, and neither requests another read.
                    if (mRPBStreamPlayListener != null && error != MxError.ERR_NONE)
                    {
                        mRPBStreamPlayListener.onStartLiveTaskRetry(this, mChnlDbModel);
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
