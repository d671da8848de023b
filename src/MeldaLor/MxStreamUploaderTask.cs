/*
 * Runs a background loop that sends queued audio over the communicator held by MxBaseTask, as
 * 1280-byte payloads each prefixed by a freshly time-stamped frame header. A producer fills the
 * shared MxByteBufferQueue and signals the audio AutoResetEvent, and the loop waits on that event
 * whenever fewer than 1280 bytes are queued. After each frame the loop blocks on mSndWait until
 * isMoreDataToSend or an error result through taskResult sets it, which paces sending to the base
 * task. The listener, the queue and the audio event are held through weak references, so this task
 * does not keep them alive. Dispose cancels the token, releases the send wait and drops these
 * references.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace MeldaLor
{
    public class MxStreamUploaderTask : MxBaseTask
    {
        /// <summary>
        /// While the listener is alive the getter returns it; once it has been collected the getter
        /// returns null.
        /// </summary>
        WeakReference _listener;
        IMxStreamUploaderTaskListener mListener
        {
            get
            {
                return (null != _listener) ? _listener.Target as IMxStreamUploaderTaskListener : null;
            }
            set
            {
                _listener = new WeakReference(value);
            }
        }

        /// <summary>
        /// Loop condition of performAudioUploadTask: startAudioUploadTask sets it to true and
        /// Dispose sets it to false.
        /// </summary>
        private bool mIsTaskOn;
        /// <summary>
        /// Only weakly referenced, so the owner must keep the queue alive for as long as the loop
        /// runs.
        /// </summary>
        WeakReference _byteBufferQueue;
        public MxByteBufferQueue mByteBufferQueue
        {
            get
            {
                return (null != _byteBufferQueue) ? _byteBufferQueue.Target as MxByteBufferQueue : null;
            }
            set
            {
                _byteBufferQueue = new WeakReference(value);
            }
        }
        private MxFrameHeader mFrameHeader;
        private System.Threading.CancellationTokenSource mTaskToken = null;
        /// <summary>
        /// Auto-reset gate between frames: the loop waits on it after each frame, and
        /// isMoreDataToSend, an error in taskResult, or Dispose sets it.
        /// </summary>
        private System.Threading.AutoResetEvent mSndWait = null;
        private bool mIsFrmSent;

        WeakReference _audioBufferAutoEvent;
        public System.Threading.AutoResetEvent mAudioBufferAutoEvent
        {
            get
            {
                return (null != _audioBufferAutoEvent) ? _audioBufferAutoEvent.Target as System.Threading.AutoResetEvent : null;
            }
            set
            {
                _audioBufferAutoEvent = new WeakReference(value);
            }
        }

        /// <summary>
        /// Configures the base task as a P2P_Data sender on the given communicator with uniqueId;
        /// nothing is sent until startAudioUploadTask runs the loop.
        /// </summary>
        public MxStreamUploaderTask(MxTransportLayerCommunicator tlsCommunicator, MxByteBufferQueue byteBufferQueue, IMxStreamUploaderTaskListener listener, MxFrameHeader frameHeader, System.Threading.AutoResetEvent audioBufferAutoEvent, int uniqueId) : base(string.Empty, 0)
        {
            try
            {
                this.setCommunicator(tlsCommunicator);
                setP2PVariables(MxUDPConnMsgType.P2P_Data, -1, -1, true, uniqueId);

                this.mListener = listener;
                this.mByteBufferQueue = byteBufferQueue;
                this.mFrameHeader = frameHeader;
                mTaskToken = new System.Threading.CancellationTokenSource();
                mSndWait = new System.Threading.AutoResetEvent(false);
                this.mAudioBufferAutoEvent = audioBufferAutoEvent;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                                        MethodBase.GetCurrentMethod().DeclaringType,
                                        MethodBase.GetCurrentMethod().Name,
                                        ex.Message);
            }
        }

        ~MxStreamUploaderTask()
        {
            Dispose();
        }

        /// <summary>
        /// Cancelling the token only stops a loop task that has not begun running; a loop already
        /// running ends when it next checks mIsTaskOn. Setting mSndWait before disposing it
        /// releases a loop thread blocked there after a send.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                if (this.mTaskToken != null)
                {
                    this.mTaskToken.Cancel();
                    this.mTaskToken = null;
                }
                if (this.mSndWait != null)
                {
                    this.mSndWait.Set();
                    this.mSndWait.Dispose();
                    this.mSndWait = null;
                }

                this.mIsTaskOn = false;
                this.mFrameHeader = null;

                this._byteBufferQueue = null;
                // Assigning the property after clearing the field stores a WeakReference to null,
                // so the getter returns null either way; the listener below is handled the same
                // way.
                this.mByteBufferQueue = null;
                this._listener = null;
                this.mListener = null;

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                                        MethodBase.GetCurrentMethod().DeclaringType,
                                        MethodBase.GetCurrentMethod().Name,
                                        ex.Message);
            }
        }

        /// <summary>
        /// mIsTaskOn is set before StartNew so that the loop's first check already sees true.
        /// </summary>
        public void startAudioUploadTask()
        {
            try
            {
                this.mIsTaskOn = true;
                Task.Factory.StartNew(() => this.performAudioUploadTask(), mTaskToken.Token);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                                        MethodBase.GetCurrentMethod().DeclaringType,
                                        MethodBase.GetCurrentMethod().Name,
                                        ex.Message);
            }

        }

        private void performAudioUploadTask()
        {
            try
            {
                while (mIsTaskOn)
                {
                    try
                    {
                        byte[] payload = null;
                        // The size is checked before a header is built, so no header or timestamp
                        // is produced for a partial chunk.
                        int buffSize = mByteBufferQueue.getCount();
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "payload size - {0}", buffSize);
                        if (buffSize >= 1280)
                        {
                            // The header gets the whole seconds of the span and its milliseconds
                            // part: a span of 90.250 seconds gives timeStampSec 90 and
                            // timeStampMsec 250. The milliseconds part is 0 to 999, which fits the
                            // UInt16.
                            var span = MxDateTimeUtil.getTimeSpanFor1970(DateTime.Now);
                            mFrameHeader.timeStampSec = (UInt32)span.TotalSeconds;
                            mFrameHeader.timeStampMsec = (UInt16)(span.Milliseconds);

                            byte[] encData = null;
                            mFrameHeader.EncodeFrameHeader(out encData);
                            // A frame is sent only when the header encodes to exactly FSH_LEN
                            // bytes; otherwise this pass dequeues nothing and the loop goes round
                            // again.
                            if (encData.Length == MxConstants.FSH_LEN)
                            {
                                // dequeueBuffer checks the size again under its own lock, so if
                                // another consumer took the bytes since getCount it returns
                                // ERR_FAILED and no frame is built.
                                if (mByteBufferQueue.dequeueBuffer(ref payload, 1280) == MxError.ERR_NONE)
                                {
                                    // The frame is the header followed by the payload, so with a
                                    // 1280-byte payload it is FSH_LEN + 1280 bytes long.
                                    byte[] arrFsHeader = new byte[MxConstants.FSH_LEN + payload.Length];
                                    Array.Copy(encData, arrFsHeader, MxConstants.FSH_LEN);
                                    Array.Copy(payload, 0, arrFsHeader, MxConstants.FSH_LEN, payload.Length);

                                    this.sendData(arrFsHeader, 0);
                                }
                                // The loop waits here even when the dequeue failed and nothing was
                                // sent, until mSndWait is next set.
                                mSndWait.WaitOne();
                            }
                        }
                        else
                        {
                            // Sleeps until the producer signals that more audio has been queued,
                            // and then re-checks the size.
                            this.mAudioBufferAutoEvent.WaitOne();
                        }
                    }
                    catch (Exception ex)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                                            MethodBase.GetCurrentMethod().DeclaringType,
                                            MethodBase.GetCurrentMethod().Name,
                                            ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                                        MethodBase.GetCurrentMethod().DeclaringType,
                                        MethodBase.GetCurrentMethod().Name,
                                        ex.Message);
            }
        }


        /// <summary>
        /// Runs the base handling first and then acts only on errors: it releases mSndWait so the
        /// loop is not left blocked and passes the code to the listener if it is still alive. A
        /// successful result is left to isMoreDataToSend to release the loop.
        /// </summary>
        protected override void taskResult(int error, MxBaseTask baseTask, byte[] recBytes)
        {
            base.taskResult(error, baseTask, recBytes);
            try
            {
                if (error != MxError.ERR_NONE)
                {
                    this.mSndWait.Set();
                    if (null != this.mListener)
                    {
                        this.mListener.streamUploaderTaskResult(error);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                                        MethodBase.GetCurrentMethod().DeclaringType,
                                        MethodBase.GetCurrentMethod().Name,
                                        ex.Message);
            }
        }

        /// <summary>
        /// Used here only to release the upload loop for its next frame; it always returns true.
        /// </summary>
        public override bool isMoreDataToSend()
        {
            try
            {
                this.mSndWait.Set();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                                        MethodBase.GetCurrentMethod().DeclaringType,
                                        MethodBase.GetCurrentMethod().Name,
                                        ex.Message);
            }
            return true;
        }
    }

}
