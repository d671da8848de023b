/*
 * Provides the shared base for a peer-to-peer UDP messenger: a command record that moves through a
 * FIFO queue, and a manager class that owns one receive thread and one long-running send task. The
 * manager's public send and connect methods and its socket hooks are virtual defaults that do
 * nothing or report MxError.ERR_NONE, so the base class itself touches no socket.
 * startReceivingData and startSendingData start loops that call receiveDataFromSocket and
 * sendDataToSocket over and over until their continue flags are cleared, with ManualResetEvents
 * used to pause and wake them. Dispose runs shutdownSystem once, which stops sending before
 * receiving and then releases the queue and the listener state.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using DeveloperGit;

namespace MeldaLor
{
    /// <summary>
    /// Carries one outgoing message and its bookkeeping: message type and subtype, retransmission
    /// and KLV intervals in seconds, a unique id, the raw request bytes, any response, and the
    /// listener whose callbacks take the outcome.
    /// </summary>
    public class MxP2PCommandDetails
    {
        public MxUDPConnMsgType mMsgType { get; set; }
        public int mMsgSubType { get; set; }
        public bool mKeepListening { get; set; }
        public int mReTransmissionTimeInSec { get; set; }
        public int mKLVTimeInSec { get; set; }
        public int mUniqueId { get; set; }
        public byte[] mRawRequestData { get; set; }
        public byte[] mRawResponseData { get; set; }
        public Object mResponseData { get; set; }
        public MxP2PCommunicationManager.IMxListener mListener { get; set; }

        /// <summary>
        /// Set together with mSecondIp and mSecondPort by getCommadDetails, which fills those two
        /// from its publicIp and publicPort arguments.
        /// </summary>
        public bool mShouldTryWithSecondIp { get; set; }

        public string mSecondIp { get; set; }

        public int mSecondPort { get; set; }

        public EndPoint mReceivedFromEP { get; set; }

        public Int16 miFrameIndex { get; set; }
        public Int16 mpFrameIndex { get; set; }

        /// <summary>
        /// Filled from the listUIdToBeRemoved argument of getCommadDetails; the list is stored by
        /// reference, not copied.
        /// </summary>
        public List<int> mUniqueToBeRemoved { get; set; }

        public MxP2PCommandDetails() { }

        /// <summary>
        /// Copies field by field. The byte arrays, response object, listener and id list are shared
        /// with oldData rather than duplicated, so a change to their contents through one command
        /// shows in the other. mReceivedFromEP, miFrameIndex and mpFrameIndex are not copied and
        /// stay at null and 0.
        /// </summary>
        public MxP2PCommandDetails(MxP2PCommandDetails oldData)
        {
            this.mMsgType = oldData.mMsgType;
            this.mMsgSubType = oldData.mMsgSubType;
            this.mKeepListening = oldData.mKeepListening;
            this.mReTransmissionTimeInSec = oldData.mReTransmissionTimeInSec;
            this.mKLVTimeInSec = oldData.mKLVTimeInSec;
            this.mUniqueId = oldData.mUniqueId;
            this.mRawRequestData = oldData.mRawRequestData;
            this.mRawResponseData = oldData.mRawResponseData;
            this.mResponseData = oldData.mResponseData;
            this.mListener = oldData.mListener;
            this.mShouldTryWithSecondIp = oldData.mShouldTryWithSecondIp;
            this.mSecondIp = oldData.mSecondIp;
            this.mSecondPort = oldData.mSecondPort;
            this.mUniqueToBeRemoved = oldData.mUniqueToBeRemoved;
        }
    }
    /// <summary>
    /// Base class for one peer connection named by mIdentifier and mUniquentifier. Subclasses
    /// override the virtual send, connect and socket hooks; the protected start, pause and resume
    /// helpers are reachable only from them.
    /// </summary>
    public class MxP2PCommunicationManager : IDisposable
    {
        /// <summary>
        /// Backed by a byte, so Cloud_Server is 0 and Device is 1; stored in mEndPoint and replaced
        /// by setConnectionEndPoint.
        /// </summary>
        public enum MxCommunicationEP : byte
        {
            Cloud_Server,
            Device
        }
        DateTime mRecDateTime = DateTime.Now;

        /// <summary>
        /// Callback contract stored in each command's mListener; this class itself never calls
        /// either method.
        /// </summary>
        public interface IMxListener
        {
            void onCommunicationFailed(int error);
            void onResponseReceived(MxP2PCommandDetails commandDetails);
        }

        #region common
        protected string mIdentifier;
        protected MxCommunicationEP mEndPoint;

        #endregion

        #region for receiving socket
        /// <summary>
        /// Loop condition of performReceiving and also the "already running" test in
        /// startReceivingData; stopReceiving is the only place here that clears it.
        /// </summary>
        private bool mContinueReceiving;
        /// <summary>
        /// Read once at the top of each receive loop turn, so a pause never interrupts a receive
        /// already under way.
        /// </summary>
        private bool mPauseReceiving;
        /// <summary>
        /// Created signaled in initReceiving; only the receive thread resets it, just before it may
        /// wait, and resumeReceiving and stopReceiving set it to release that wait.
        /// </summary>
        private ManualResetEvent mPauseReceivingEvent;
        Task mReceivingTask;
        /// <summary>
        /// A dedicated Thread rather than a pool task, started in initReceiving. Nothing here joins
        /// it, so stopping only asks it to leave.
        /// </summary>
        Thread mReceiverThread;

        #endregion

        #region for sending socket
        /// <summary>
        /// Loop condition of performSending and the "already running" test in startSendingData.
        /// </summary>
        private bool mContinueSending;
        /// <summary>
        /// Both send events start signaled, and this class never waits on either one. stopSending
        /// sets both so that any wait on them returns, and resumeSending sets one of them.
        /// </summary>
        protected ManualResetEvent mSendResetEvent;
        protected ManualResetEvent mPauseSendResetEvent;
        Task mSendingTask;
        /// <summary>
        /// FIFO queue of pending commands. shutdownSystem disposes it and sets it to null, so later
        /// users need a null check like the one in removePTZCommandsFromQueue.
        /// </summary>
        protected MxQueueManager<MxP2PCommandDetails> mMsgQueue;

        /// <summary>
        /// In this class it is only cleared, in shutdownSystem, after its listener is detached.
        /// </summary>
        protected MxP2PCommandDetails mCurrentCommandDetails;
        /// <summary>
        /// shutdownSystem empties this list but keeps the instance, so it is never null after
        /// construction succeeds.
        /// </summary>
        protected List<MxP2PCommandDetails> mListenerList;

        #endregion

        protected const int SEND_NO_DATA_WAIT_TIME = 1000;


        protected string mUniquentifier;

        /// <summary>
        /// Stores the identity and builds the queue and list; no thread starts until
        /// startReceivingData or startSendingData is called. Exceptions are logged and swallowed,
        /// so a failure here leaves an instance with some fields still null.
        /// </summary>
        public MxP2PCommunicationManager(string identifier, MxCommunicationEP endPoint, MxP2PConnectionMode p2PConnectionMode, string uNiqueIdentifier)
        {
            try
            {
                mIdentifier = identifier;
                mEndPoint = endPoint;
                // FIFO: commands leave the queue in the order they were added.
                mMsgQueue = new MxQueueManager<MxP2PCommandDetails>(MxQueueManager_OpType.FIFO, false);
                mListenerList = new List<MxP2PCommandDetails>();
                this.mUniquentifier = uNiqueIdentifier;

                Console.WriteLine("MxP2PCommunicationManager InIt for :: " + mUniquentifier+ "  from  "+ mIdentifier);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Only replaces the field. It takes no lock and restarts nothing; code that reads
        /// mEndPoint later sees the new value.
        /// </summary>
        public void setConnectionEndPoint(MxCommunicationEP endPoint)
        {
            try
            {
                mEndPoint = endPoint;
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1} Updated ConnectionEndPoint : {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, mEndPoint);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Default reports success with localPort set to 0 and opens no socket.
        /// </summary>
        public virtual sbyte initSocket(string localIp, string remoteIp, int remotePort, out int localPort)
        {
            localPort = 0;
            return MxError.ERR_NONE;
        }

        /// <summary>
        /// This default and the three send methods below accept their arguments and return
        /// MxError.ERR_NONE without queuing anything, so on the base class a message is dropped
        /// while the call still reports success.
        /// </summary>
        public virtual sbyte sendP2PCloudMsg(byte[] dataToBeSent, int msgSubType, IMxListener listener, int uniqueId, int retrasmissionTimeInSec, int KLVTimeInSec,bool keepListening)
        {
            return MxError.ERR_NONE;
        }

        public virtual sbyte sendP2PSessionMsg(Object p2pSessionModel, IMxListener listener, int uniqueId, int retrasmissionTimeInSec, int KLVTimeInSec,bool shouldTryWithSecondIp, string publicIp, int publicPort, bool keepListening)
        {
            return MxError.ERR_NONE;
        }

        public virtual sbyte sendP2PControlMsg(byte[] existingMsg, byte msgSubType, IMxListener listener, int uniqueId, int retrasmissionTimeInSec, int KLVTimeInSec,bool keepListening,List<int> listUIdToBeRemoved)
        {
            return MxError.ERR_NONE;
        }

        public virtual sbyte sendP2PDataMsg(byte[] existingMsg, byte msgSubType, IMxListener listener, int uniqueId, int retrasmissionTimeInSec, int KLVTimeInSec, Int16 iFrameIndex, Int16 pFrameIndex,bool keepListening)
        {
            return MxError.ERR_NONE;
        }

        /// <summary>
        /// Default does nothing. The relay and hole-punching defaults below also do nothing and
        /// return ERR_NONE.
        /// </summary>
        public virtual void updateConnectionParams(string remoteIp, int remotePort, bool shouldConnect)
        {

        }

        public virtual sbyte performRelayConnection(string relayIp, int relayPort)
        {
            return MxError.ERR_NONE;
        }
        public virtual sbyte performHolePunching2(string privateIp, int privatePort, string publicIp, int publicPort)
        {
            return MxError.ERR_NONE;
        }

        /// <summary>
        /// Empty defaults for this method and removeFromListenerList; the base class leaves
        /// mMsgQueue and mListenerList unchanged here.
        /// </summary>
        public virtual void terminateSendingData(int uniqueId,bool removeFromListening,bool removeReceivedData)
        {
        }

        public virtual void removeFromListenerList(int uniqueId)
        {
        }

        /// <summary>
        /// Called by initReceiving after the flags and pause event are reset and before the receive
        /// thread starts, so state set here is ready before the thread's first turn.
        /// </summary>
        protected virtual void initReceiveVariables()
        {

        }

        protected virtual void releaseReceiveVariables()
        {

        }

        /// <summary>
        /// Runs once per loop turn on the receive thread. An exception thrown from it ends the
        /// whole receive loop, because performReceiving catches outside its while.
        /// </summary>
        protected virtual void receiveDataFromSocket()
        {

        }

        /// <summary>
        /// Runs once per loop turn on the send task with no delay between calls. The base body
        /// returns at once, so the send loop spins unless an override blocks.
        /// </summary>
        protected virtual void sendDataToSocket()
        {

        }

        /// <summary>
        /// Tears down in a fixed order: sending first, then receiving, then the queue and listener
        /// state. Each stop only clears a flag and signals events; nothing here joins the receive
        /// thread or waits for the send task to end.
        /// </summary>
        protected virtual void shutdownSystem()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "ShutDownSystem Called for :: " + mUniquentifier + "  from  " + mIdentifier);
                stopSending();
                unInitSending();

                stopReceiving();
                unInitReceiving();

                // After this, mMsgQueue is null, and removePTZCommandsFromQueue turns into a
                // no-op.
                if (mMsgQueue != null)
                {
                    mMsgQueue.Dispose();
                    mMsgQueue = null;
                }

                if (mListenerList != null)
                {
                    mListenerList.Clear();
                }

                // Detaches the current command's listener before the reference is dropped, so a
                // holder of that same command object finds no listener to call.
                if (mCurrentCommandDetails != null)
                {
                    if (mCurrentCommandDetails.mListener != null)
                        mCurrentCommandDetails.mListener = null;
                }
                mCurrentCommandDetails = null;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        private void test(byte[] receivedData)
        {
            var iFrameIndex = BitConverter.ToInt16(receivedData, 16);
            var pFrameIndex = BitConverter.ToInt16(receivedData, 18);
            var chunkIndex = BitConverter.ToInt16(receivedData, 23);

            if (pFrameIndex == 0)
            {
                if (iFrameIndex != iFrameChunkIndex)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.INFO, "::::::: === ::::: {0} - {1}", iFrameChunkIndex, chunk);
                    iFrameChunkIndex = iFrameIndex;
                    chunk = 0;
                    pframeCount = 0;
                }
                chunk++;
            }

            if (iFrameIndex - lastIFrame > 1)
                MxLogger.printLine(MxLogger.LOG_TAG.INFO, "::::::: === ::::: I : LI :{0}, CI : {1}, LP : {2}, CP : {3}, LC : {4}, CC : {5}", lastIFrame, iFrameIndex, lastPFrame, pFrameIndex, lastChunk, chunkIndex);

            if (pFrameIndex - lastPFrame > 1 && pFrameIndex != 0)
                MxLogger.printLine(MxLogger.LOG_TAG.INFO, "::::::: === ::::: P : LI :{0}, CI : {1}, LP : {2}, CP : {3}, LC : {4}, CC : {5}", lastIFrame, iFrameIndex, lastPFrame, pFrameIndex, lastChunk, chunkIndex);

            if (chunkIndex - lastChunk != 1 && chunkIndex != 1)
                MxLogger.printLine(MxLogger.LOG_TAG.INFO, "::::::: === ::::: C : LI :{0}, CI : {1}, LP : {2}, CP : {3}, LC : {4}, CC : {5}", lastIFrame, iFrameIndex, lastPFrame, pFrameIndex, lastChunk, chunkIndex);

            lastChunk = chunkIndex;
            lastPFrame = pFrameIndex;
            lastIFrame = iFrameIndex;
        }

        /// <summary>
        /// Does nothing while the loop flag is set. Otherwise it disposes the pause event left from
        /// an earlier run, then initReceiving builds a fresh event and starts a new thread.
        /// </summary>
        protected void startReceivingData()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1} - Is running - {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, mContinueReceiving);
                if (mContinueReceiving)
                    return;

                unInitReceiving();
                initReceiving();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Clears the loop flag and sets the pause event, so a thread parked in WaitOne wakes,
        /// re-tests mContinueReceiving and leaves. A thread busy inside receiveDataFromSocket
        /// leaves only after that call returns.
        /// </summary>
        private void stopReceiving()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name);

                mContinueReceiving = false;
                mPauseReceivingEvent?.Set();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Resets both flags before the thread exists, so its first loop turn neither pauses nor
        /// exits.
        /// </summary>
        private void initReceiving()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name);

                mContinueReceiving = true;
                mPauseReceiving = false;

                // Starts signaled, so a WaitOne can block only after the receive thread's own
                // Reset.
                mPauseReceivingEvent = new ManualResetEvent(true);
                initReceiveVariables();

                mReceiverThread = new Thread(performReceiving);
                mReceiverThread.Start();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Disposes the pause event and sets it to null; the ?. calls in stopReceiving and
        /// resumeReceiving then do nothing.
        /// </summary>
        private void unInitReceiving()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (mReceivingTask != null)
                {
                    mReceivingTask.Dispose();
                    mReceivingTask = null;
                }

                if (mPauseReceivingEvent != null)
                {
                    mPauseReceivingEvent.Dispose();
                    mPauseReceivingEvent = null;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Only sets the flag. The receive thread notices it at the top of its next turn, so the
        /// receive in progress finishes first.
        /// </summary>
        protected void pauseReceiving()
        {
            try
            {
                mPauseReceiving = true;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Clears the flag before setting the event. In this order a thread that re-checks the flag
        /// after its Reset sees false, and a thread already waiting is released.
        /// </summary>
        protected void resumeReceiving()
        {
            try
            {
                mPauseReceiving = false;
                mPauseReceivingEvent?.Set();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        long receiveDataLength = 0;
        int receiveChunks = 0;

        int iFrameChunkIndex = 0;
        int pFrameIndex = 0;
        int chunk = 0;

        private void performReceiving()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name);

                // Raises this dedicated thread's scheduling priority above normal-priority threads
                // for as long as it runs.
                Thread.CurrentThread.Priority = ThreadPriority.Highest;

                while (mContinueReceiving)
                {
                    if (mPauseReceiving)
                    {
                        // Reset, then check again. If resumeReceiving ran between the first check
                        // and Reset, Reset erases its Set, but the flag is already false, so the
                        // second check skips WaitOne instead of blocking with no one left to wake
                        // it.
                        mPauseReceivingEvent.Reset();
                        if (mPauseReceiving)
                            mPauseReceivingEvent.WaitOne();
                    }
                    // Reached each turn once any pause is over; after stopReceiving releases a
                    // paused thread, this runs once more before the loop test ends it.
                    receiveDataFromSocket();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Same guard as startReceivingData: no-op while running; otherwise old send resources are
        /// released before new ones are created.
        /// </summary>
        protected void startSendingData()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1} - Is running - {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, mContinueSending);
                if (mContinueSending)
                    return;

                unInitSending();
                initSending();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Sets both send events as well as clearing the flag, so anything blocked on either event
        /// returns and the loop ends at its next test.
        /// </summary>
        private void stopSending()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name);

                mContinueSending = false;
                mSendResetEvent?.Set();
                mPauseSendResetEvent?.Set();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Unlike performReceiving, the try sits inside the loop. An exception from one
        /// sendDataToSocket call is logged and the next call follows at once, so only clearing
        /// mContinueSending ends the task.
        /// </summary>
        private void performSending()
        {
            try
            {
                while (mContinueSending)
                {
                    try
                    {
                        sendDataToSocket();
                    }
                    catch (Exception e)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Creates both events signaled and sets the flag before starting the task, so the first
        /// loop turn sees mContinueSending true.
        /// </summary>
        private void initSending()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name);

                mContinueSending = true;
                mSendResetEvent = new ManualResetEvent(true);
                mPauseSendResetEvent = new ManualResetEvent(true);
                // LongRunning asks the default scheduler for a dedicated thread, so this endless
                // loop does not hold a pool thread.
                mSendingTask = Task.Factory.StartNew(performSending, TaskCreationOptions.LongRunning);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Disposes both send events and sets them to null; the ?. calls in stopSending and
        /// resumeSending then do nothing.
        /// </summary>
        private void unInitSending()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name);

                if (mSendingTask != null)
                {
                    mSendingTask.Dispose();
                    mSendingTask = null;
                }

                if (mPauseSendResetEvent != null)
                {
                    mPauseSendResetEvent.Dispose();
                    mPauseSendResetEvent = null;
                }

                if (mSendResetEvent != null)
                {
                    mSendResetEvent.Dispose();
                    mSendResetEvent = null;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// true sets mSendResetEvent and false sets mPauseSendResetEvent. Neither choice touches
        /// mContinueSending, and nothing in this class resets either event.
        /// </summary>
        protected void resumeSending(bool sendNextData)
        {
            try
            {
                if (sendNextData)
                {
                    mSendResetEvent?.Set();
                }
                else
                {
                    mPauseSendResetEvent?.Set();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Packs the arguments into a new command without queuing it. publicIp and publicPort go
        /// into mSecondIp and mSecondPort, and requestData and the id list are stored by reference.
        /// The response fields, mReceivedFromEP and both frame indexes stay at their defaults.
        /// </summary>
        protected MxP2PCommandDetails getCommadDetails(byte[] requestData, MxUDPConnMsgType msgType, int msgSubtype, IMxListener listener, int uniqueId, int retrasmissionTimeInSec, int KLVTimeInSec, bool keepListening,bool shouldTryWithSecondIp,string publicIp,int publicPort,List<int> listUIdToBeRemoved)
        {
            MxP2PCommandDetails commandDetails = null;
            try
            {
                commandDetails = new MxP2PCommandDetails();
                commandDetails.mMsgType = msgType;
                commandDetails.mMsgSubType = msgSubtype;
                commandDetails.mReTransmissionTimeInSec = retrasmissionTimeInSec;
                commandDetails.mKLVTimeInSec = KLVTimeInSec;
                commandDetails.mUniqueId = uniqueId;
                commandDetails.mListener = listener;
                commandDetails.mKeepListening = keepListening;
                commandDetails.mRawRequestData = requestData;
                commandDetails.mShouldTryWithSecondIp = shouldTryWithSecondIp;
                commandDetails.mSecondIp = publicIp;
                commandDetails.mSecondPort = publicPort;
                commandDetails.mUniqueToBeRemoved = listUIdToBeRemoved;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return commandDetails;
        }

        private void callListener()
        {
        }

        #region public methods

        /// <summary>
        /// internal, so it is callable from elsewhere in the assembly. The ?. makes it a no-op once
        /// shutdownSystem has set the queue to null.
        /// </summary>
        internal void removePTZCommandsFromQueue()
        {
            try
            {
                mMsgQueue?.removePTZCommands();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        #endregion

        #region Dispose methods

        int pFrameChunk;
        int lastPFrame, lastChunk, lastIFrame;

        int pframeCount;

        /// <summary>
        /// Set only after shutdownSystem returns; because shutdownSystem catches its own
        /// exceptions, the flag is set even when part of the teardown failed.
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// disposing is only logged, and the same shutdown runs either way. The isDisposed guard
        /// makes a second call log and return.
        /// </summary>
        private void Dispose(bool disposing)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, string.Format("{0} : {1} - disposing : {2}, isDisposed : {3}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, disposing, isDisposed));
                if (!isDisposed)
                {
                    shutdownSystem();

                    isDisposed = true;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void Dispose()
        {
            try
            {
                Dispose(true);
                // Tells the runtime that no finalizer has to run for this object once it has been
                // disposed.
                GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        #endregion
    }
}
