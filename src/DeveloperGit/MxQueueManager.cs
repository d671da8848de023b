/*
 * Holds objects in a lock-guarded linked list and hands them out either on demand through dequeObj
 * or, once startExecution runs, from a background thread that raises performExecution for each
 * one. The FIFO or LIFO mode is fixed at construction and decides which end is taken.
 * keepLatestOnly makes each enqueue replace whatever is still pending. Producers and the worker
 * share mLock: enqueObj and stopExecution pulse it to wake a waiting worker. Dispose stops the
 * worker, empties the list and makes later enqueues fail.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using MeldaLor;

namespace DeveloperGit
{
    // FIFO/LIFO object queue; optionally drained by a worker raising performExecution per object
    public class MxQueueManager<T> : IDisposable where T : class
    {
        private class QueueEntry
        {
            public T mObj;
        }

        /// <summary>
        /// Sub-command names that removePTZCommands looks for; each counts only when
        /// MxConstants.FSP surrounds it on both sides.
        /// </summary>
        private static readonly string[] PTZ_SUB_COMMANDS = { "SETPANTILT", "SETZOOM" };

        private readonly object mLock = new object();
        private readonly LinkedList<QueueEntry> mEntries = new LinkedList<QueueEntry>();
        private readonly MxQueueManager_OpType mOpType;
        /// <summary>
        /// When true, each enqueue discards what is pending first, so at most one object waits. For
        /// example, enqueuing A and then B before the worker takes A leaves only B.
        /// </summary>
        private readonly bool mKeepLatestOnly;
        /// <summary>
        /// The thread currently entitled to run executionLoop; a worker that finds a different
        /// thread here leaves its loop.
        /// </summary>
        private Thread mWorker;
        /// <summary>
        /// Volatile because executionLoop's outer loop condition reads it without holding the lock.
        /// </summary>
        private volatile bool mIsExecuting;
        /// <summary>
        /// Set once by Dispose; enqueObj and startExecution check it under the lock, so both refuse
        /// work afterwards.
        /// </summary>
        private bool mIsDisposed;

        public event Action<T> performExecution;

        public MxQueueManager(MxQueueManager_OpType opType, bool keepLatestOnly)
        {
            mOpType = opType;
            mKeepLatestOnly = keepLatestOnly;
        }

        public sbyte enqueObj(T obj, int id)
        {
            // A null object is rejected before locking, with the same error code a disposed queue
            // returns.
            if (obj == null)
            {
                return MxError.ERROR_ENQUE;
            }
            lock (mLock)
            {
                if (mIsDisposed)
                {
                    return MxError.ERROR_ENQUE;
                }
                if (mKeepLatestOnly)
                {
                    mEntries.Clear();
                }
                mEntries.AddLast(new QueueEntry { mObj = obj });
                // Wakes the worker blocked in Monitor.Wait in executionLoop so it can take the new
                // entry.
                Monitor.PulseAll(mLock);
            }
            return MxError.ERR_NONE;
        }

        /// <summary>
        /// The caller must hold mLock and make sure the list is not empty, or node is null. With 1,
        /// 2 and 3 enqueued, FIFO returns 1 and LIFO returns 3.
        /// </summary>
        private T takeNext()
        {
            LinkedListNode<QueueEntry> node = mOpType == MxQueueManager_OpType.LIFO ? mEntries.Last : mEntries.First;
            mEntries.Remove(node);
            return node.Value.mObj;
        }

        /// <summary>
        /// Returns EMPTY_QUEUE and leaves obj null when nothing is pending. It can run next to the
        /// worker; both take entries under the same lock, so each entry is handed out once.
        /// </summary>
        public sbyte dequeObj(out T obj)
        {
            obj = null;
            lock (mLock)
            {
                if (mEntries.Count == 0)
                {
                    return MxError.EMPTY_QUEUE;
                }
                obj = takeNext();
            }
            return MxError.ERR_NONE;
        }

        public void removePTZCommands()
        {
            lock (mLock)
            {
                LinkedListNode<QueueEntry> node = mEntries.First;
                while (node != null)
                {
                    // Next is read before Remove because the node is detached from the list once
                    // it is removed.
                    LinkedListNode<QueueEntry> next = node.Next;
                    if (isPTZCommand(node.Value.mObj))
                    {
                        mEntries.Remove(node);
                    }
                    node = next;
                }
            }
        }

        private static bool isPTZCommand(T obj)
        {
            MxP2PCommandDetails details = obj as MxP2PCommandDetails;
            if (details == null || details.mRawRequestData == null)
            {
                return false;
            }
            // The raw request bytes are read as ASCII so a plain substring search can find the
            // delimited sub-command names.
            string request = Encoding.ASCII.GetString(details.mRawRequestData);
            foreach (string subCommand in PTZ_SUB_COMMANDS)
            {
                if (request.Contains(MxConstants.FSP + subCommand + MxConstants.FSP))
                {
                    return true;
                }
            }
            return false;
        }

        public void startExecution()
        {
            lock (mLock)
            {
                // A call while a worker runs, or any call after Dispose, does nothing, so at most
                // one worker is started per running period.
                if (mIsExecuting || mIsDisposed)
                {
                    return;
                }
                mIsExecuting = true;
                mWorker = new Thread(executionLoop);
                // A background thread does not keep the process alive on exit.
                mWorker.IsBackground = true;
                mWorker.Name = "MxQueueManager<" + typeof(T).Name + ">";
                mWorker.Start();
            }
        }

        public void stopExecution()
        {
            lock (mLock)
            {
                // The pulse wakes a worker waiting on an empty queue so it rechecks the flag and
                // exits. A worker busy in a handler exits once the handler returns.
                mIsExecuting = false;
                Monitor.PulseAll(mLock);
            }
        }

        private void executionLoop()
        {
            while (mIsExecuting)
            {
                T obj = null;
                lock (mLock)
                {
                    // The worker sleeps only while execution is on, it is still mWorker and the
                    // list is empty. A restart assigns a new mWorker, so a thread left over from
                    // before stopExecution exits here instead of competing for entries.
                    while (mIsExecuting && mWorker == Thread.CurrentThread && mEntries.Count == 0)
                    {
                        Monitor.Wait(mLock);
                    }
                    if (!mIsExecuting || mWorker != Thread.CurrentThread)
                    {
                        break;
                    }
                    obj = takeNext();
                }
                // The handler runs outside the lock so producers and dequeObj are not blocked
                // while it works. An exception is logged and the loop moves on to the next object.
                try
                {
                    performExecution?.Invoke(obj);
                }
                catch (Exception ex)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
                }
            }
        }

        public void Dispose()
        {
            // Stopping first wakes the worker so it exits. The thread is not joined, so a handler
            // already running may still finish.
            stopExecution();
            lock (mLock)
            {
                mIsDisposed = true;
                mEntries.Clear();
            }
            // Clearing the event detaches every subscriber.
            performExecution = null;
        }
    }
}
