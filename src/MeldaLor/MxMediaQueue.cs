/*
 * Holds media frames in arrival order under one lock, bounded by a frame count that depends on
 * whether the queue carries video or audio, and by a total payload size. Producers call enque,
 * which rejects a frame rather than blocking when a limit is hit. Consumers take frames from the
 * front with deque or, for audio kept in step with video, dequeAudioFrameIfTimeMatched. Each call
 * reports the buffered duration, taken from the first and last frame timestamps, and each removal
 * also reports the timestamp gap to the next frame for pacing. Audio reads wait briefly for a
 * frame, and enque and resetQueue wake those waiters.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace MeldaLor
{
    // Bounded FIFO of media frames between the stream download tasks and the decoders
    public class MxMediaQueue : IDisposable
    {
        public enum MEDIA_QUEUE_TYPE_e
        {
            MEDIA_QUEUE_TYPE_VIDEO,
            MEDIA_QUEUE_TYPE_AUDIO
        }

        private const int MAX_VIDEO_FRAMES = 2000;
        private const int MAX_AUDIO_FRAMES = 1000;
        private const long MAX_QUEUE_BYTES = 16L * 1024 * 1024;
        private const int AUDIO_WAIT_MS = 20;

        private readonly object mLock = new object();
        private LinkedList<MxMediaFrame> mFrames = new LinkedList<MxMediaFrame>();
        /// <summary>
        /// Sum of the payload lengths of the queued frames, kept in step with mFrames by enque and
        /// removeFirst.
        /// </summary>
        private long mBufSz;
        private int mMaxFrames;
        private bool mIsDisposed;
        private MEDIA_QUEUE_TYPE_e mQueueType;
        /// <summary>
        /// Public switch; while it is false, every enque is rejected without touching the queue.
        /// </summary>
        public bool mEnableEnqueF = true;

        public MxMediaQueue(MEDIA_QUEUE_TYPE_e queueType)
        {
            mQueueType = queueType;
            mMaxFrames = queueType == MEDIA_QUEUE_TYPE_e.MEDIA_QUEUE_TYPE_VIDEO ? MAX_VIDEO_FRAMES : MAX_AUDIO_FRAMES;
        }

        private static long frameSize(MxMediaFrame frame)
        {
            return frame.payload != null ? frame.payload.Length : 0;
        }

        private long getDurationMs()
        {
            if (mFrames.Count < 2)
            {
                return 0;
            }
            // Clamped at zero, so timestamps that go backwards never yield a negative duration.
            return Math.Max(0, mFrames.Last.Value.getTimeInMs() - mFrames.First.Value.getTimeInMs());
        }

        public sbyte enque(MxMediaFrame frame, out long queueDurationMs)
        {
            queueDurationMs = 0;
            try
            {
                lock (mLock)
                {
                    if (mIsDisposed || !mEnableEnqueF || frame == null || frame.frameHeader == null)
                    {
                        return MxError.ERROR_ENQUE;
                    }
                    long size = frameSize(frame);
                    // A full queue drops the incoming frame, not the oldest one, and still reports
                    // the current duration so the caller can see how much is buffered.
                    if (mFrames.Count >= mMaxFrames || mBufSz + size > MAX_QUEUE_BYTES)
                    {
                        queueDurationMs = getDurationMs();
                        return MxError.ERROR_ENQUE;
                    }
                    mFrames.AddLast(frame);
                    mBufSz += size;
                    queueDurationMs = getDurationMs();
                    // Wakes consumers blocked in the timed waits of the audio dequeue methods.
                    Monitor.PulseAll(mLock);
                }
                return MxError.ERR_NONE;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return MxError.ERROR_ENQUE;
        }

        private MxMediaFrame removeFirst(out long queueSize, out long queueDurationMs, out long sleepTimeMs)
        {
            MxMediaFrame frame = mFrames.First.Value;
            mFrames.RemoveFirst();
            mBufSz = Math.Max(0, mBufSz - frameSize(frame));
            queueSize = mBufSz;
            queueDurationMs = getDurationMs();
            // The timestamp gap from the removed frame to the new head; for example, a frame at
            // 1000 ms followed by one at 1040 ms gives 40, and an empty queue gives 0.
            sleepTimeMs = mFrames.Count > 0 ? Math.Max(0, mFrames.First.Value.getTimeInMs() - frame.getTimeInMs()) : 0;
            return frame;
        }

        public sbyte deque(out MxMediaFrame frame, out long queueSize, out long queueDurationMs, out long sleepTimeMs)
        {
            frame = null;
            queueSize = 0;
            queueDurationMs = 0;
            sleepTimeMs = 0;
            try
            {
                lock (mLock)
                {
                    // Only audio queues wait, for at most AUDIO_WAIT_MS; video reads return
                    // ERR_NO_FRAME at once when the queue is empty.
                    if (!mIsDisposed && mFrames.Count == 0 && mQueueType == MEDIA_QUEUE_TYPE_e.MEDIA_QUEUE_TYPE_AUDIO)
                    {
                        Monitor.Wait(mLock, AUDIO_WAIT_MS);
                    }
                    // Checked again after the wait, because the wait can end by timeout, reset or
                    // disposal with nothing to take.
                    if (mIsDisposed || mFrames.Count == 0)
                    {
                        return MxError.ERR_NO_FRAME;
                    }
                    frame = removeFirst(out queueSize, out queueDurationMs, out sleepTimeMs);
                }
                return MxError.ERR_NONE;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return MxError.ERR_FAILED;
        }

        public sbyte dequeAudioFrameIfTimeMatched(int videoFrameTime, byte videoFPS, int videoFrameCountForSecond, out MxMediaFrame frame, out long queueSize, out long queueDurationMs, out long sleepTimeMs)
        {
            frame = null;
            queueSize = 0;
            queueDurationMs = 0;
            sleepTimeMs = 0;
            try
            {
                long videoTimeMs = (long)videoFrameTime * 1000;
                if (videoFPS > 0)
                {
                    // Adds the offset of this frame within the video second, capped at 999 ms; for
                    // example, second 5 at 25 fps with a count of 11 gives 5000 + 10 × 1000 / 25 =
                    // 5400 ms, and a count of 0 or 1 adds nothing.
                    videoTimeMs += Math.Min(999, (long)Math.Max(0, videoFrameCountForSecond - 1) * 1000 / videoFPS);
                }
                lock (mLock)
                {
                    // Waits once if there is no audio or the oldest audio frame is still ahead of
                    // the video time, so a new frame can arrive.
                    if (!mIsDisposed && (mFrames.Count == 0 || mFrames.First.Value.getTimeInMs() > videoTimeMs))
                    {
                        Monitor.Wait(mLock, AUDIO_WAIT_MS);
                    }
                    if (mIsDisposed || mFrames.Count == 0)
                    {
                        return MxError.ERR_NO_FRAME;
                    }
                    // An audio frame newer than the video time stays queued and the caller gets
                    // ERR_DELAYED_FRAME; older or equal frames are released at once, so lagging
                    // audio drains without waiting.
                    if (mFrames.First.Value.getTimeInMs() > videoTimeMs)
                    {
                        return MxError.ERR_DELAYED_FRAME;
                    }
                    frame = removeFirst(out queueSize, out queueDurationMs, out sleepTimeMs);
                }
                return MxError.ERR_NONE;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return MxError.ERR_FAILED;
        }

        public int getCount()
        {
            lock (mLock)
            {
                return mFrames.Count;
            }
        }

        public long getLastBufSz()
        {
            lock (mLock)
            {
                return mBufSz;
            }
        }

        public void resetQueue()
        {
            lock (mLock)
            {
                mFrames.Clear();
                mBufSz = 0;
                Monitor.PulseAll(mLock);
            }
        }

        /// <summary>
        /// Clears first so any waiters are pulsed, then marks the queue disposed so later enque
        /// calls fail and dequeues return ERR_NO_FRAME.
        /// </summary>
        public void Dispose()
        {
            resetQueue();
            lock (mLock)
            {
                mIsDisposed = true;
            }
        }
    }
}
