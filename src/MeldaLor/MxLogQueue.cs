/*
 * Hands log entries from any thread to one background worker thread, which raises onDequeueMessage
 * for each entry in arrival order. enque drops entries instead of blocking once MAX_PENDING_LOGS
 * are waiting. Dispose stops new entries; the worker then drains what is already queued and exits.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace MeldaLor
{
    public class MxLogQueueDetail
    {
        public string mMessage;
        public MxLogger.LOG_TAG mLogTag;
    }

    // Log lines waiting to be written to the log file by a background worker
    public class MxLogQueue : IDisposable
    {
        private const int MAX_PENDING_LOGS = 10000;
        private readonly BlockingCollection<MxLogQueueDetail> mQueue = new BlockingCollection<MxLogQueueDetail>(new ConcurrentQueue<MxLogQueueDetail>());
        private readonly Thread mWorker;

        public event Action<MxLogQueueDetail> onDequeueMessage;

        public MxLogQueue()
        {
            mWorker = new Thread(processQueue);
            mWorker.IsBackground = true;
            mWorker.Name = "MxLogQueue";
            mWorker.Start();
        }

        public void enque(MxLogQueueDetail logDetail)
        {
            // Null entries, entries arriving after Dispose, and entries beyond the pending limit
            // are dropped silently.
            if (logDetail == null || mQueue.IsAddingCompleted || mQueue.Count >= MAX_PENDING_LOGS)
            {
                return;
            }
            try
            {
                // Add throws InvalidOperationException if Dispose completes adding between the
                // check above and this call; the entry is then dropped.
                mQueue.Add(logDetail);
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void processQueue()
        {
            try
            {
                foreach (MxLogQueueDetail logDetail in mQueue.GetConsumingEnumerable())
                {
                    try
                    {
                        // Handler exceptions are caught per entry, so one failing handler does not
                        // end the worker; with no subscriber, entries are simply discarded.
                        onDequeueMessage?.Invoke(logDetail);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("MxLogQueue: " + ex.Message);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            mQueue.CompleteAdding();
        }
    }
}
