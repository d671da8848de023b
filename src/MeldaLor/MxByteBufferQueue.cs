/*
 * Holds a growing byte list that producers append to and consumers drain from the front in
 * fixed-size chunks, oldest bytes first. enqueueBuffer, dequeueBuffer and getCount each take the
 * list's ICollection.SyncRoot lock, so they can be called from different threads. Failures are
 * returned as MxError codes instead of thrown: each exception is logged and the method returns its
 * failure value. Dispose clears and drops the list, and the finalizer calls Dispose as well.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MeldaLor
{
    public class MxByteBufferQueue
    {
        /// <summary>
        /// Index 0 is the oldest byte, so new data is appended at the end and dequeues remove from
        /// the start.
        /// </summary>
        List<Byte> mBytelist;

        public MxByteBufferQueue()
        {
            try
            {
                mBytelist = new List<byte>();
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
        /// Exceptions are caught and logged here because an exception escaping a finalizer would
        /// end the process.
        /// </summary>
        ~MxByteBufferQueue()
        {
            try
            {
                Dispose();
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
        /// Appends every byte of buffer in order. status becomes ERR_NONE only after AddRange
        /// returns, so a null buffer makes AddRange throw and the call returns ERR_FAILED after
        /// logging.
        /// </summary>
        public int enqueueBuffer(byte[] buffer)
        {
            int status = MxError.ERR_FAILED;
            try
            {
                // All three lock sites use the same SyncRoot object, so an append, a dequeue and a
                // count never interleave.
                lock (((System.Collections.ICollection)mBytelist).SyncRoot)
                {
                    mBytelist.AddRange(buffer);
                }
                status = MxError.ERR_NONE;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                                        MethodBase.GetCurrentMethod().DeclaringType,
                                        MethodBase.GetCurrentMethod().Name,
                                        ex.Message);
            }
            return status;
        }

        /// <summary>
        /// Copies the list to an array and reuses the array overload, keeping the locking in one
        /// place; a null list throws on ToArray and yields ERR_FAILED.
        /// </summary>
        public int enqueueBuffer(List<Byte> buffer)
        {
            int status = MxError.ERR_FAILED;
            try
            {
                status = enqueueBuffer(buffer.ToArray());
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                                        MethodBase.GetCurrentMethod().DeclaringType,
                                        MethodBase.GetCurrentMethod().Name,
                                        ex.Message);
            }
            return status;
        }

        /// <summary>
        /// Removes exactly dequeCount bytes from the front into arrBuffer, or nothing. With 3000
        /// bytes queued and the default 1280, arrBuffer gets bytes 0 to 1279 and 1720 remain; with
        /// 1000 queued, status stays ERR_FAILED and arrBuffer is not touched. A partial chunk is
        /// never returned.
        /// </summary>
        public int dequeueBuffer(ref byte[] arrBuffer, int dequeCount = 1280)
        {
            int status = MxError.ERR_FAILED;
            try
            {
                lock (((System.Collections.ICollection)mBytelist).SyncRoot)
                {
                    // The size check and the removal share one lock, so no other thread can shrink
                    // the list between them.
                    if (mBytelist.Count >= dequeCount)
                    {
                        arrBuffer = mBytelist.GetRange(0, dequeCount).ToArray();
                        mBytelist.RemoveRange(0, dequeCount);
                        status = MxError.ERR_NONE;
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
            return status;
        }

        /// <summary>
        /// A snapshot only: the count can change as soon as the lock is released, which is why
        /// dequeueBuffer checks the size again itself.
        /// </summary>
        public int getCount()
        {
            int count = 0;
            try
            {
                lock (((System.Collections.ICollection)mBytelist).SyncRoot)
                {
                    count = mBytelist.Count;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                                        MethodBase.GetCurrentMethod().DeclaringType,
                                        MethodBase.GetCurrentMethod().Name,
                                        ex.Message);
            }
            return count;
        }

        public void Dispose()
        {
            try
            {
                // The null check makes a second call, such as from the finalizer after an explicit
                // Dispose, do nothing.
                if (null != mBytelist)
                {
                    mBytelist.Clear();
                    mBytelist = null;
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
}
