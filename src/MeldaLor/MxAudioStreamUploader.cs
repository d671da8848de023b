using System;
using System.Reflection;
using System.Threading;

namespace MeldaLor
{
    public class MxAudioStreamUploader : IMxAudioRecorderOutput, IMxStreamUploaderTaskListener
    {
        private IMxAudioRecorder mRecorder;
        private MxTransportLayerCommunicator mTLSCommunicator;
        private int mCommandUniqueId;
        private MxTwoWayCommModel mCommModel;

        private WeakReference _listener;
        /// <summary>
        /// Held weakly so this uploader does not keep the listener alive. Reads null once the
        /// listener is collected, so callers check before use.
        /// </summary>
        private IMxAudioStreamUploaderListener mListener
        {
            get
            {
                return (_listener != null) ? _listener.Target as IMxAudioStreamUploaderListener : null;
            }
            set
            {
                _listener = new WeakReference(value);
            }
        }

        private MxByteBufferQueue mAudioQueue;
        private MxStreamUploaderTask mStreamUploaderTask;

        private MxEncoderAudio mEncodeAudio;

        private string docDir;
        public string soundPath;
        public byte[] audioBytes;
        private MxFrameHeader mFrameHeader;

        private AutoResetEvent mAudioBufferAutoEvent;

        public MxAudioStreamUploader(MxTwoWayCommModel commModel, MxTransportLayerCommunicator tlsCommunicator, IMxAudioRecorder recorder, IMxAudioStreamUploaderListener listener, int uniqueId)
        {
            try
            {
                mCommModel = commModel;
                mListener = listener;
                mRecorder = recorder;
                mTLSCommunicator = tlsCommunicator;
                mCommandUniqueId = uniqueId;

                mAudioQueue = new MxByteBufferQueue();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The finalizer runs the same cleanup, so capture is stopped even if dispose was never
        /// called.
        /// </summary>
        ~MxAudioStreamUploader()
        {
            dispose();
        }

        public void dispose()
        {
            try
            {
                if (mAudioBufferAutoEvent != null)
                {
                    // Signalled before disposal so anything waiting on this event, such as the
                    // uploader task it was handed to, is released rather than left blocked.
                    mAudioBufferAutoEvent.Set();
                    mAudioBufferAutoEvent.Dispose();
                    mAudioBufferAutoEvent = null;
                }
                if (mStreamUploaderTask != null)
                {
                    mStreamUploaderTask.Dispose();
                    mStreamUploaderTask = null;
                }
                if (mRecorder != null)
                {
                    mRecorder.stopAudioCapturing();
                    mRecorder = null;
                }
                mEncodeAudio = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void startTask()
        {
            try
            {
                // Fixed 8 kHz capture, paired with the G.711 u-law codec set in the frame header
                // below.
                int sampleRate = 8000;
                if (mRecorder != null)
                {
                    mRecorder.startAudioCapturing(MxAudioEncoderType_e.AUD_ENCODER_G711, sampleRate, this);
                }
                mFrameHeader = prepareFrameHeader(eMainEncoderType.AUDIO_ENCODER_G711_ULAW);

                mAudioBufferAutoEvent = new AutoResetEvent(false);
                // The event is created before the task field is set. receivedCapturedAudio checks
                // only the task for null before signalling the event, so this order keeps it from
                // using a null event.
                mStreamUploaderTask = new MxStreamUploaderTask(mTLSCommunicator, mAudioQueue, this, mFrameHeader, mAudioBufferAutoEvent, mCommandUniqueId);
                mStreamUploaderTask.startAudioUploadTask();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void receivedCapturedAudio(short[] audioShortBuffer, byte[] audioByteBuffer, int sampleRate, MxAudioEncoderType_e encoderType, bool isEncoded)
        {
            // Buffers that arrive before startTask has created the uploader task, or after
            // dispose, are dropped.
            if (mStreamUploaderTask != null)
            {
                if (isEncoded)
                {
                    // Already-encoded audio goes straight onto the queue with no local encoding.
                    mAudioQueue.enqueueBuffer(audioByteBuffer);
                    mAudioBufferAutoEvent.Set();
                    audioByteBuffer = null;
                    return;
                }
                var error = MxError.ERR_FAILED;
                // The encoder is created and initialised once, on the first raw buffer. Later
                // buffers reuse it.
                if (mEncodeAudio == null)
                {
                    mEncodeAudio = new MxEncoderAudio();
                    /* Step-2:: Initialise Encoder */
                    error = (sbyte)mEncodeAudio.InitAudEncoder(1);
                }
                else
                {
                    error = MxError.ERR_NONE;
                }

                if (error == MxError.ERR_NONE)
                {
                    uint encoded_len = 0, encode_req_len = 0;

                    /* Step-3: Encode Small Data To Encoder Which Is required to generate Single Encode Data */
                    mEncodeAudio.encodeChunk(audioShortBuffer, out encoded_len, out encode_req_len);
                    // some time DLL Is not Returning Valid Length => This Condition Add To Cross Check
                    if (encoded_len != 0)
                    {
                        var outBuf = new byte[encoded_len];
                        /* Step 4: Extracting Encoded Frame */
                        mEncodeAudio.LoadAudioData(outBuf);
                        mAudioQueue.enqueueBuffer(outBuf);
                        outBuf = null;
                    }
                    // Signalled even when no frame was queued, so the uploader wakes once per
                    // captured buffer.
                    mAudioBufferAutoEvent.Set();
                }
                else
                {
                    // Failure goes to the listener, and the event is still set so the uploader is
                    // not left waiting.
                    if (mListener != null)
                    {
                        mListener.streamUploaderFailed(error, mCommModel);
                    }
                    mAudioBufferAutoEvent.Set();
                }
                audioShortBuffer = null;
            }
        }

        /// <summary>
        /// Returns null if building the header throws. The exception is only logged.
        /// </summary>
        private MxFrameHeader prepareFrameHeader(eMainEncoderType encoderType = eMainEncoderType.AUDIO_ENCODER_G711_ULAW)
        {
            MxFrameHeader frameHeader = null;

            try
            {
                frameHeader = new MxFrameHeader();

                frameHeader.codecType = (byte)encoderType;
                frameHeader.streamType = (byte)MxConstants.StreamType.AUDIO;
                frameHeader.mediaFrmLen = 1320;
                frameHeader.frmType = 0;
                frameHeader.vidLoss = 0;
                frameHeader.playBackStatus = 0;
                frameHeader.vidResolution = 0;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return frameHeader;
        }

        /// <summary>
        /// Only a result other than ERR_NONE reaches the listener. Success is not reported.
        /// </summary>
        public void streamUploaderTaskResult(int errorCode)
        {
            try
            {
                if (errorCode != MxError.ERR_NONE && mListener != null)
                {
                    mListener.streamUploaderFailed(errorCode, mCommModel);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
