/*
 * Runs one peer-to-peer link over TCP. It frames outgoing messages, sends them one at a time from
 * a queue, reads framed replies and hands each reply to the listener that asked for it. It also
 * opens the link by hole punching or through a relay. initSocket starts the send and receive
 * loops. The send* methods turn input into command details, queue them and wake the sender.
 * sendDataToSocket sends one command, then blocks until performPostReceiveOperation or the KLV
 * timer releases it. The reader, the receive-queue handler, the KLV timer and the socket callbacks
 * all share mCurrentCommandDetails, mListenerList and the hole-punch result fields.
 */
using DeveloperGit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;

namespace MeldaLor
{
    public class MxTCPCommunicationManager : MxP2PCommunicationManager, MxTCPSocket.IMxListener
    {
        #region ENUMS

        /// <summary>
        /// Outcome of a hole-punch or relay attempt. The socket callbacks write it, and the thread
        /// waiting in performHolePunching2 or performRelayConnection reads it. FAILED is 0, so a
        /// zero test in performPublicHolePunch means "no success yet". performHolePunching2 returns
        /// CONNECTION_CLOSED to its caller as the sbyte 4.
        /// </summary>
        private enum MxHolePunchResult : byte
        {
            FAILED = 0,
            CONNECT_SUCCESS = 0x01,
            LISTEN_SUCCESS = 0x02,
            IN_PROGRESS = 0x03,
            CONNECTION_CLOSED = 0x04
        }

        #endregion ENUMS

        #region VARIABLE DECLARATIONS

        /// <summary>
        /// Created by initSocket. Every send, read, hole-punch and relay step goes through this
        /// socket, so nothing here works before initSocket has run.
        /// </summary>
        private MxTCPSocket mTCPSocket;

        /// <summary>
        /// True only while performHolePunching2 waits for the first listen or connect success. The
        /// callbacks clear it so that later successes are logged and ignored.
        /// </summary>
        private bool mPerformHolePunching = false;
        /// <summary>
        /// True only while performRelayConnection waits. It makes onConnectCallback report to the
        /// relay fields instead of the hole-punch fields.
        /// </summary>
        private bool mPerformingRelayConnection = false;

        /// <summary>
        /// Cloud-server frames start with two Int16 values, a header version and a payload length,
        /// which is why this is 4 bytes.
        /// </summary>
        private const byte CLOUD_SERVER_HEADER_LENGTH = 4;
        /// <summary>
        /// How long performHolePunching2 and performRelayConnection block on their reset events
        /// before treating the attempt as failed: 5 × 1000 = 5000 ms.
        /// </summary>
        private const int HOLE_PUNCH_TIMEOUT_IN_MILI = 5 * 1000;

        /// <summary>
        /// Carries parsed device messages from the socket reader to
        /// performExecution_RecvMsgQueueDetail. Matching against listeners therefore runs in the
        /// queue's own execution rather than inside the read.
        /// </summary>
        private MxQueueManager<MxP2PTCPBaseModel> mReceivedMsgDetailsQueue;
        /// <summary>
        /// Set to FAILED when an attempt starts, then moved to LISTEN_SUCCESS, CONNECT_SUCCESS or
        /// CONNECTION_CLOSED by the callbacks or by shutdownSystem. It is read after
        /// mHolePunchResetEvent wakes the waiter.
        /// </summary>
        private MxHolePunchResult mHolePunchResult;
        private MxHolePunchResult mRelayConnectionResult;

        /// <summary>
        /// One-shot timer for the command being sent. If it fires before a reply arrives, the
        /// listener is told the command timed out and the sender is released.
        /// </summary>
        private System.Timers.Timer mKLVTimer;
        /// <summary>
        /// A callback or shutdownSystem signals this to wake performHolePunching2 before its 5000
        /// ms timeout runs out.
        /// </summary>
        private ManualResetEvent mHolePunchResetEvent;
        private ManualResetEvent mRelayConnectionResetEvent;

        /// <summary>
        /// Endpoint details of the last hole-punch or relay attempt. onConnectCallback reuses
        /// mPublicIp and mPublicPort when it retries a punch.
        /// </summary>
        private string mPrivateIp;
        private string mPublicIp;
        private int mPrivatePort;
        private int mPublicPort;
        private System.Threading.Timer mPublicHolePunchingTimer;
        /// <summary>
        /// Counts hole-punch retries made from onConnectCallback. performHolePunching2 resets it to
        /// 0 at the start of each attempt.
        /// </summary>
        private int mRetryAttmept;
        private System.Threading.Timer mHolePunchingTimer;
        private int mHolePunchRetryAttempt;
        /// <summary>
        /// State of the dedicated reader thread. mContinueReading keeps the loop running.
        /// mPauseReading makes the loop block on mPauseReadingEvent until resumeReading or
        /// stopReading signals it.
        /// </summary>
        private bool mContinueReading = false;
        private bool mPauseReading = false;
        private ManualResetEvent mPauseReadingEvent;
        private Thread mReaderThread;

        #endregion VARIABLE DECLARATIONS

        #region CONSTRUCTOR

        /// <summary>
        /// Constructor
        /// </summary>
        public MxTCPCommunicationManager(String identifier, MxCommunicationEP endPoint, String uNiqueIdentifier)
            : base(identifier, endPoint, MxP2PConnectionMode.TCP, uNiqueIdentifier)
        {
            // If the receive queue cannot be created, the field stays null. initReceiveVariables
            // will then fail in its own catch block, so no device messages are dispatched.
            try
            {
                mReceivedMsgDetailsQueue = new MxQueueManager<MxP2PTCPBaseModel>(MxQueueManager_OpType.FIFO, false);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #endregion CONSTRUCTOR

        #region PUBLIC METHODS

        /// <summary>
        /// Opens the TCP socket toward remoteIp and remotePort and reports the local port chosen.
        /// The send and receive loops start only when the socket reports ERR_NONE. Any other
        /// status, or an exception (which returns ERR_INIT_SOCK), leaves both loops stopped and
        /// localPort at 0.
        /// </summary>
        public override SByte initSocket(String localIp, String remoteIp, int remotePort, out int localPort)
        {
            SByte resultStatus = MxError.ERR_INIT_SOCK;
            localPort = 0;

            try
            {
                // The manager passes itself as the socket listener, so the socket's listen and
                // connect results come back through onSocketListenResult and onConnectCallback.
                mTCPSocket = new MxTCPSocket(localIp, remoteIp, remotePort, mIdentifier, this);
                resultStatus = mTCPSocket.initTCPConnection(out localPort);
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1} - Init Result - {2}, With LocalPort : {3}",
                    MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, resultStatus, localPort);

                if (resultStatus == MxError.ERR_NONE)
                {
                    startSendingData();
                    startReceivingData();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return resultStatus;
        }

        /// <summary>
        /// Wraps a payload for the cloud server in a 4-byte header and queues it. keepListening
        /// keeps the command registered so a reply that arrives after the current command has moved
        /// on can still find it. Null or empty data returns ERR_INVALID_INPUT without queueing
        /// anything.
        /// </summary>
        public override SByte sendP2PCloudMsg(byte[] dataToBeSent, int msgSubType, MxP2PCommunicationManager.IMxListener listener, int uniqueId, int retrasmissionTimeInSec, int KLVTimeInSec, Boolean keepListening)
        {
            SByte resultStatus = MxError.ERR_SEND_TO_SOCK;
            try
            {
                if (dataToBeSent != null && dataToBeSent.Length > 0)
                {
                    List<byte> dataList = new List<byte>();
                    // The reader accepts a cloud frame only when its first Int16 is 1, so this
                    // version has to match readDataFromSocketOld. The length is cast to a signed
                    // 16-bit value without a check, so payloads must stay at or below 32767 bytes.
                    short headerVersion = 1;
                    short payloadDataLength = (short)dataToBeSent.Length;
                    // BitConverter uses the machine's byte order. For a 10-byte payload on
                    // little-endian hardware the frame is 01 00 0A 00 followed by the 10 payload
                    // bytes, 14 bytes in all.
                    dataList.AddRange(BitConverter.GetBytes(headerVersion));
                    dataList.AddRange(BitConverter.GetBytes(payloadDataLength));
                    dataList.AddRange(dataToBeSent);

                    // Passing -1 for the retransmission and KLV times means sendDataToSocket does
                    // not wait for a reply. Any other values start the KLV timer and block the
                    // sender until a reply or a timeout.
                    MxP2PCommandDetails details = getCommadDetails(dataList.ToArray(), MxUDPConnMsgType.Cloud_Server, msgSubType, listener, uniqueId, retrasmissionTimeInSec, KLVTimeInSec, keepListening, false, string.Empty, 0, null);
                    if (getMessageQueue().enqueObj(details, -1) == MxError.ERR_NONE)
                    {
                        resultStatus = MxError.ERR_NONE;
                        // Called only after the enqueue succeeds, so the send loop wakes to find a
                        // message waiting.
                        resumeSending(false);

                        if (keepListening)
                        {
                            // Only one listener entry is kept per unique id. The newest entry for
                            // this id is replaced, so a repeated request does not leave two
                            // listeners answering the same reply.
                            MxP2PCommandDetails lastDetails = mListenerList.FindLast(cmd => cmd.mUniqueId == uniqueId);
                            if (lastDetails != null)
                            {
                                mListenerList.Remove(lastDetails);
                            }
                            mListenerList.Add(details);
                        }
                    }
                    else
                    {
                        resultStatus = MxError.ERROR_ENQUE;
                    }
                }
                else
                {
                    resultStatus = MxError.ERR_INVALID_INPUT;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return resultStatus;
        }

        /// <summary>
        /// Builds a P2P session message from a MxP2PTCPSessionModel and queues it. An argument of
        /// another type becomes null through the as cast. Whenever no command details can be built,
        /// the method returns ERR_INVALID_INPUT.
        /// </summary>
        public override SByte sendP2PSessionMsg(Object p2pSessionModel, MxP2PCommunicationManager.IMxListener listener, int uniqueId, int retrasmissionTimeInSec, int KLVTimeInSec, Boolean shouldTryWithSecondIp, String publicIp, int publicPort,  Boolean keepListening)
        {
            SByte resultStatus = MxError.ERR_SEND_TO_SOCK;
            try
            {
                MxP2PTCPSessionModel model = p2pSessionModel as MxP2PTCPSessionModel;

                MxP2PCommandDetails details = getTCPCommadDetailsForSessionMsg(model, listener, uniqueId, retrasmissionTimeInSec, KLVTimeInSec, shouldTryWithSecondIp, publicIp, publicPort);
                if (details != null)
                {
                    // Unlike the other send methods, which pass -1, this enqueue passes the unique
                    // id as its second argument.
                    if (getMessageQueue().enqueObj(details, uniqueId) == MxError.ERR_NONE)
                    {
                        resultStatus = MxError.ERR_NONE;
                        resumeSending(false);

                        if (keepListening)
                        {
                            MxP2PCommandDetails lastDetails = mListenerList.FindLast(cmd => cmd.mUniqueId == uniqueId);
                            if (lastDetails != null)
                            {
                                mListenerList.Remove(lastDetails);
                            }
                            mListenerList.Add(details);
                        }
                    }
                    else
                    {
                        resultStatus = MxError.ERROR_ENQUE;
                    }
                }
                else
                {
                    resultStatus = MxError.ERR_INVALID_INPUT;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }


            return resultStatus;
        }

        /// <summary>
        /// Wraps existingMsg in a control model and queues it. Unlike the other senders, it does
        /// not remove an earlier listener with the same id, so several entries can share an id. The
        /// receive handler's FindLast then picks the newest. A failed enqueue leaves the initial
        /// ERR_SEND_TO_SOCK as the result.
        /// </summary>
        public override SByte sendP2PControlMsg(byte[] existingMsg, byte msgSubType, MxP2PCommunicationManager.IMxListener listener, int uniqueId, int retrasmissionTimeInSec, int KLVTimeInSec, Boolean keepListening, List<int> listUIdToBeRemoved)
        {
            SByte resultStatus = MxError.ERR_SEND_TO_SOCK;
            try
            {
                if (existingMsg != null && existingMsg.Length > 0)
                {
                    MxP2PCommandDetails details = getUDPCommandDetailsForControlMsg(existingMsg, msgSubType, listener, uniqueId, retrasmissionTimeInSec, KLVTimeInSec, keepListening, listUIdToBeRemoved);
                    if (getMessageQueue().enqueObj(details, -1) == MxError.ERR_NONE)
                    {
                        resultStatus = MxError.ERR_NONE;
                        resumeSending(false);

                        if (keepListening)
                        {
                            mListenerList.Add(details);
                        }
                    }
                }
                else
                {
                    resultStatus = MxError.ERR_INVALID_INPUT;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }


            return resultStatus;
        }

        /// <summary>
        /// Wraps existingMsg in a data model and queues it. uniqueId is passed on as the camera
        /// number, which becomes the message unique id and, cast to a byte, the stored subtype. For
        /// example, an id of 300 is stored as subtype 44.
        /// </summary>
        public override SByte sendP2PDataMsg(byte[] existingMsg, byte msgSubType, MxP2PCommunicationManager.IMxListener listener, int uniqueId, int retrasmissionTimeInSec, int KLVTimeInSec, short iFrameIndex, short pFrameIndex, Boolean keepListening)
        {
            SByte resultStatus = MxError.ERR_SEND_TO_SOCK;
            try
            {
                if (existingMsg != null && existingMsg.Length > 0)
                {
                    MxP2PCommandDetails details = getUDPCommandDetailsForDataMsg(existingMsg, listener, uniqueId, iFrameIndex, pFrameIndex, retrasmissionTimeInSec, KLVTimeInSec, keepListening);
                    if (getMessageQueue().enqueObj(details, -1) == MxError.ERR_NONE)
                    {
                        resultStatus = MxError.ERR_NONE;
                        resumeSending(false);

                        if (keepListening)
                        {
                            MxP2PCommandDetails lastDetails = mListenerList.FindLast(cmd => cmd.mUniqueId == uniqueId);
                            if (lastDetails != null)
                            {
                                mListenerList.Remove(lastDetails);
                            }
                            mListenerList.Add(details);
                        }
                    }
                }
                else
                {
                    resultStatus = MxError.ERR_INVALID_INPUT;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }


            return resultStatus;
        }

        public override void updateConnectionParams(string remoteIp, int remotePort, bool shouldConnect)
        {
            base.updateConnectionParams(remoteIp, remotePort, shouldConnect);
        }

        /// <summary>
        /// After the base class stops the command, the current command is released here only if it
        /// already holds response data. performPostReceiveOperation(false) does nothing for a
        /// command that is still waiting. removeFromListening drops only the first listener found
        /// with this id.
        /// </summary>
        public override void terminateSendingData(int uniqueId, bool removeFromListening, bool removeReceivedData)
        {
            base.terminateSendingData(uniqueId, removeFromListening, removeReceivedData);
            try
            {
                if (mCurrentCommandDetails != null && mCurrentCommandDetails.mUniqueId == uniqueId)
                {
                    performPostReceiveOperation(false);
                }

                if (removeFromListening)
                {
                    MxP2PCommandDetails detailsToBeRemoved = mListenerList.Find(obj => obj.mUniqueId == uniqueId);
                    if (detailsToBeRemoved != null)
                    {
                        mListenerList.Remove(detailsToBeRemoved);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public override void removeFromListenerList(int uniqueId)
        {
            base.removeFromListenerList(uniqueId);
        }

        #endregion PUBLIC METHODS

        #region PRIVATE METHODS

        /// <summary>
        /// Marks any hole-punch attempt as CONNECTION_CLOSED and signals its event before tearing
        /// anything down. A thread blocked in performHolePunching2 wakes at once and returns the
        /// closed status instead of waiting out the 5000 ms timeout.
        /// </summary>
        protected override void shutdownSystem()
        {
            base.shutdownSystem();

            try
            {
                mHolePunchResult = MxHolePunchResult.CONNECTION_CLOSED;
                mHolePunchResetEvent?.Set();
                mPerformHolePunching = false;

                disposeSocket();

                if (mReceivedMsgDetailsQueue != null)
                {
                    // The handler is detached before the queue is stopped and disposed, so no
                    // queued device message can reach it after shutdown. The field is then nulled.
                    mReceivedMsgDetailsQueue.performExecution -= performExecution_RecvMsgQueueDetail;
                    mReceivedMsgDetailsQueue.stopExecution();
                    mReceivedMsgDetailsQueue.Dispose();
                    mReceivedMsgDetailsQueue = null;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Socket callback for an incoming connection on the listening side of a hole punch. Only
        /// the first success during an active punch counts. It takes the remote endpoint as the
        /// connection target, records LISTEN_SUCCESS and wakes performHolePunching2. Successes that
        /// arrive later, or when no punch is running, are only logged.
        /// </summary>
        public void onSocketListenResult(SByte result, EndPoint remoteEP)
        {
            try
            {
                if (result == MxError.ERR_NONE)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "PUNCH HOLE CONNECTION ACCEPTED FROM REMOTE ENDPOINT LISTENING MODE");
                    // A connect success recorded earlier wins over a later accepted connection, so
                    // the two sides of a punch cannot both claim the link.
                    if (mPerformHolePunching && mHolePunchResult != MxHolePunchResult.CONNECT_SUCCESS)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "PUNCH HOLE Success :: CONNECTION ACCEPTED FROM REMOTE ENDPOINT LISTENING MODE: {0}", remoteEP);
                        mPerformHolePunching = false;

                        mHolePunchResult = MxHolePunchResult.LISTEN_SUCCESS;
                        // The cast assumes an IP endpoint. Any other EndPoint type throws and is
                        // caught below, which leaves the punch waiting until its timeout.
                        IPEndPoint remoteIP = (IPEndPoint) remoteEP;
                        mTCPSocket.setConnectionParams(remoteIP.Address.ToString(), remoteIP.Port);
                        mHolePunchResetEvent.Set();
                    }
                    else
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "PUNCH HOLE Success Ignoring :: CONNECTION ACCEPTED FROM REMOTE ENDPOINT : {0}", remoteEP);
                    }
                }
                else
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "PUNCH HOLE Success Listening Failed");
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }


        }

        /// <summary>
        /// Socket callback for outbound connects, used by both hole punching and relay connections.
        /// The flags decide which attempt the result belongs to. On success the remote endpoint
        /// becomes the connection target, the result field is set and the matching waiter is woken.
        /// On failure a relay attempt is woken with FAILED, and a punch may be retried.
        /// </summary>
        public void onConnectCallback(SByte result, EndPoint remoteEP)
        {
            try
            {
                if (result == MxError.ERR_NONE)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Connection Success :: CONNECTION MODE CONNECTED ON  : {0}", remoteEP);
                    if (mPerformHolePunching)
                    {
                        // Whichever of listen or connect succeeds first settles the punch. A
                        // connect that completes after a listen success is ignored.
                        if (mHolePunchResult != MxHolePunchResult.CONNECT_SUCCESS && mHolePunchResult != MxHolePunchResult.LISTEN_SUCCESS)
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "PUNCH HOLE Connection Success :: CONNECTED ON : {0}", remoteEP);
                            mPerformHolePunching = false;
                            IPEndPoint remoteIP = (IPEndPoint)remoteEP;
                            mTCPSocket.setConnectionParams(remoteIP.Address.ToString(), remoteIP.Port);

                            mHolePunchResult = MxHolePunchResult.CONNECT_SUCCESS;
                            mHolePunchResetEvent.Set();
                        }
                        else
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "PUNCH HOLE Success Ignoring :: CONNECTION ACCEPTED FROM REMOTE ENDPOINT : {0}", remoteEP);
                        }
                    }
                    else if (mPerformingRelayConnection)
                    {
                        if (mRelayConnectionResult != MxHolePunchResult.CONNECT_SUCCESS)
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Relay Connection Success :: CONNECTED ON : {0}", remoteEP);
                            mPerformingRelayConnection = false;
                            IPEndPoint remoteIP = (IPEndPoint)remoteEP;
                            mTCPSocket.setConnectionParams(remoteIP.Address.ToString(), remoteIP.Port);

                            mRelayConnectionResult = MxHolePunchResult.CONNECT_SUCCESS;
                            mRelayConnectionResetEvent.Set();
                        }
                        else
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Relay Connection Fail");
                        }
                    }
                }
                else if (mPerformingRelayConnection)
                {
                    mPerformingRelayConnection = false;
                    mRelayConnectionResult = MxHolePunchResult.FAILED;
                    mRelayConnectionResetEvent.Set();
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "Relay Connection failed :: FAILED ON : {0}", remoteEP);
                }
                else if (mHolePunchResult == MxHolePunchResult.IN_PROGRESS || result == -54)
                {
                    // mRetryAttmept starts at 0 for each punch and is incremented before the limit
                    // check, so the retry path below runs only while the incremented count is
                    // still under the limit of 1.
                    mRetryAttmept += 1;
                    if (mRetryAttmept < 1)
                    {
                        // A retry reconnects the socket, waits SEND_NO_DATA_WAIT_TIME and listens
                        // again before punching, the same order that performHolePunching2 uses.
                        mTCPSocket.reconnectSocket();
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "performHolePunching Retry Wait at : " + DateTime.Now.ToString());
                        System.Threading.Tasks.Task.Delay(SEND_NO_DATA_WAIT_TIME).Wait();
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "performHolePunching Retry Start at : " + DateTime.Now.ToString());
                        if (mTCPSocket.startListening() == MxError.ERR_NONE)
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "PUNCH HOLE Failed :: ON : {0} - RETRYING", remoteEP);
                            mTCPSocket.doHolePunching(mPublicIp, mPublicPort, "2");
                        }
                    }
                }
                else
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "PUNCH HOLE failed on Connection Ignoring");
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Creates the base class's outgoing queue on first use, so a send made before the base
        /// class has set it up still has a FIFO queue to use.
        /// </summary>
        private MxQueueManager<MxP2PCommandDetails> getMessageQueue()
        {
            if (mMsgQueue == null)
            {
                mMsgQueue = new MxQueueManager<MxP2PCommandDetails>(MxQueueManager_OpType.FIFO, false);
            }
            return mMsgQueue;
        }

        /// <summary>
        /// One pass of the send loop. It takes one queued command, makes it the current command,
        /// pushes its bytes to the socket and then blocks. Cloud-style commands (-1 for both times)
        /// wait only 1 ms. Other commands start the KLV timer and wait with no timeout on
        /// mSendResetEvent until a reply or the timer releases the sender. An empty queue waits up
        /// to SEND_NO_DATA_WAIT_TIME before the next pass.
        /// </summary>
        protected override void sendDataToSocket()
        {
            base.sendDataToSocket();

            try
            {
                MxP2PCommandDetails details = null;
                if (getMessageQueue().dequeObj(out details) == MxError.ERR_NONE)
                {
                    // Set before sending, so that a reply arriving while the send is still
                    // returning is already matched against this command.
                    mCurrentCommandDetails = details;
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1} : DebugSend : Sending Msg With Type : {2}, SubType : {3}, UniqueNo : {4}, RetryTime : {5}, KLV Time : {6}",
                            MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, details.mMsgType, details.mMsgSubType, details.mUniqueId,
                            details.mReTransmissionTimeInSec, details.mKLVTimeInSec);

                    SByte result = MxError.ERR_FAILED;
                    // Any status other than ERR_NONE or ERR_SEND_TO_SOCK causes an immediate
                    // resend. ERR_SEND_TO_SOCK ends the pass and reports the failure to the
                    // command's listener.
                    while (result != MxError.ERR_NONE)
                    {
                        result = mTCPSocket.sendData(details.mRawRequestData);
                        if (result == MxError.ERR_SEND_TO_SOCK)
                        {
                            if (details.mListener != null)
                            {
                                details.mListener.onCommunicationFailed(result);
                            }

                            return;
                        }
                    }
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1} Result : {2}",
                        MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, result);

                    // If End point is cloud. No need to wait
                    if (details.mReTransmissionTimeInSec == -1 && details.mKLVTimeInSec == -1)
                    {
                        mSendResetEvent.Reset();
                        mSendResetEvent.WaitOne(1);
                    }
                    else
                    {
                        // The timer is armed before the wait, so a missing reply still releases
                        // this thread through onKLVTimerElapsed.
                        startKLVTimer(details.mKLVTimeInSec);
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "startKLVTimer For : " + mUniquentifier + " Cmd : " + details.mMsgSubType + " Unique Id : " + details.mUniqueId);
                        mSendResetEvent.Reset();
                        mSendResetEvent.WaitOne();
                    }
                }
                else
                {
                    mPauseSendResetEvent.Reset();
                    mPauseSendResetEvent.WaitOne(SEND_NO_DATA_WAIT_TIME);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Each call reads exactly one framed message, or fails while reading one. It delegates to
        /// readDataFromSocketOld, which blocks on the socket.
        /// </summary>
        protected override void receiveDataFromSocket()
        {
            base.receiveDataFromSocket();
            try
            {
                readDataFromSocketOld();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Subscribes the dispatch handler and starts the receive queue. Each call adds another
        /// subscription, so it must run only once per start. Otherwise every device message would
        /// be dispatched twice. shutdownSystem removes the subscription again.
        /// </summary>
        protected override void initReceiveVariables()
        {
            base.initReceiveVariables();
            try
            {
                mReceivedMsgDetailsQueue.performExecution += performExecution_RecvMsgQueueDetail;
                mReceivedMsgDetailsQueue.startExecution();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }


        /// <summary>
        /// Connects through a relay at relayIp:relayPort and blocks for up to 5000 ms until
        /// onConnectCallback reports the outcome. It returns ERR_NONE only on CONNECT_SUCCESS and
        /// ERR_HOLE_PUNCH otherwise, including when there is no socket or the reconnect fails.
        /// </summary>
        public override sbyte performRelayConnection(String relayIp, int relayPort)
        {
            sbyte resultStatus = MxError.ERR_HOLE_PUNCH;

            try
            {
                if (mTCPSocket != null)
                {
                    mPublicIp = relayIp;
                    mPublicPort = relayPort;

                    if (mTCPSocket.reconnectSocket() == MxError.ERR_NONE)
                    {
                        // The flag and the FAILED result are set before doRelayConnection, so the
                        // callback sees an active relay attempt and the waiter reads FAILED unless
                        // a success was recorded.
                        mPerformingRelayConnection = true;
                        mRelayConnectionResult = MxHolePunchResult.FAILED;
                        mRelayConnectionResetEvent = new ManualResetEvent(true);
                        mTCPSocket.doRelayConnection(relayIp, relayPort);
                        mRelayConnectionResetEvent.Reset();
                        mRelayConnectionResetEvent.WaitOne(HOLE_PUNCH_TIMEOUT_IN_MILI);
                        if (mRelayConnectionResult == MxHolePunchResult.CONNECT_SUCCESS)
                        {
                            resultStatus = MxError.ERR_NONE;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return resultStatus;
        }

        /// <summary>
        /// Runs a TCP hole punch toward publicIp:publicPort while also listening for the peer's
        /// inbound connection. Receiving is paused for the whole attempt and resumed only when it
        /// succeeds. A listen win keeps the accepted socket, and a connect win closes the listener.
        /// Any other outcome closes the connection and returns ERR_HOLE_PUNCH, or 4
        /// (CONNECTION_CLOSED) if shutdownSystem ran meanwhile.
        /// </summary>
        public override sbyte performHolePunching2(String privateIp, int privatePort, String publicIp, int publicPort)
        {
            sbyte resultStatus = MxError.ERR_HOLE_PUNCH;

            try
            {
                if (mTCPSocket != null)
                {
                    mPrivateIp = privateIp;
                    mPrivatePort = privatePort;
                    mPublicIp = publicIp;
                    mPublicPort = publicPort;

                    // Paused so that the receive loop does not read from a socket that is about to
                    // be reconnected and turned into a listener.
                    pauseReceiving();

                    mTCPSocket.reconnectSocket();
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "performHolePunching Listening Wait at : " + DateTime.Now.ToString());
                    System.Threading.Tasks.Task.Delay(SEND_NO_DATA_WAIT_TIME).Wait();
                    // shutdownSystem may have run during the delay. Returning here avoids starting
                    // a punch on a socket that has been disposed.
                    if(mHolePunchResult == MxHolePunchResult.CONNECTION_CLOSED)
                    {
                        return Convert.ToSByte(mHolePunchResult);
                    }
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "performHolePunching Listening Start at : " + DateTime.Now.ToString());

                    if (mTCPSocket.startListening() == MxError.ERR_NONE)
                    {
                        // State is armed before doHolePunching so that a connect or accept
                        // callback arriving right away is recognised as belonging to this attempt.
                        mPerformHolePunching = true;
                        mHolePunchResult = MxHolePunchResult.FAILED;
                        mHolePunchResetEvent = new ManualResetEvent(true);

                        mRetryAttmept = 0;
                        mTCPSocket.doHolePunching(publicIp, publicPort, "2");

                        mHolePunchResetEvent.Reset();
                        mHolePunchResetEvent.WaitOne(HOLE_PUNCH_TIMEOUT_IN_MILI);

                        if (mHolePunchResult == MxHolePunchResult.LISTEN_SUCCESS)
                        {
                            resultStatus = MxError.ERR_NONE;
                            mTCPSocket.updateListeningSocket();

                            resumeReceiving();
                        }
                        else if (mHolePunchResult == MxHolePunchResult.CONNECT_SUCCESS)
                        {
                            resultStatus = MxError.ERR_NONE;
                            mTCPSocket.closeListenerSocket();

                            resumeReceiving();
                        }
                        else
                        {
                            if (mHolePunchResult == MxHolePunchResult.CONNECTION_CLOSED)
                            {
                                resultStatus = Convert.ToSByte(mHolePunchResult);
                            }

                            mTCPSocket.closeTCPConnection();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }


            return resultStatus;
        }

       

        /// <summary>
        /// Punches toward the public endpoint only while mHolePunchResult is still FAILED (0). It
        /// then disposes mPublicHolePunchingTimer, so a timer that calls it runs at most once.
        /// </summary>
        private void performPublicHolePunch(String publicIP, int publicPort)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("Hole Punch at Public Details : " + DateTime.Now.ToString()));
                if (mHolePunchResult == 0)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("Hole Punch at Public Details starts at : " + DateTime.Now.ToString()));
                    mTCPSocket.doHolePunching(publicIP, publicPort, "2");
                }

                if (mPublicHolePunchingTimer != null)
                {
                    mPublicHolePunchingTimer.Dispose();
                    mPublicHolePunchingTimer = null;
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("Switching Timer Stopped At : " + DateTime.Now.ToString()));
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }


        /// <summary>
        /// Reconnects the socket, waits 500 ms and punches toward the public endpoint again without
        /// listening. It then disposes mHolePunchingTimer so that the retry runs at most once per
        /// timer.
        /// </summary>
        private void performHolePunch(String privateIp, int privatePort, String publicIp, int publicPort)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("Hole Punch Retry at Only Public : " + DateTime.Now.ToString()));
                mTCPSocket.reconnectSocket();
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "performHolePunching Again at : " + DateTime.Now.ToString());
                System.Threading.Tasks.Task.Delay(1 * 500).Wait();
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "performHolePunching again at : " + DateTime.Now.ToString());
                mTCPSocket.doHolePunching(publicIp, publicPort, "2");

                if (mHolePunchingTimer != null)
                {
                    mHolePunchingTimer.Dispose();
                    mHolePunchingTimer = null;
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("Hole Punching Only Public Timer Stopped At : " + DateTime.Now.ToString()));
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Serialises the session model through MxUDPCommandBuilder and wraps the bytes as a
        /// P2P_Session command, using the model's session message type as the subtype. It returns
        /// null if building fails or throws, and the caller turns that into ERR_INVALID_INPUT.
        /// </summary>
        private MxP2PCommandDetails getTCPCommadDetailsForSessionMsg(MxP2PTCPSessionModel p2PSessionModel, MxP2PCommunicationManager.IMxListener listener, int uniqueId, int retrasmissionTimeInSec, int KLVTimeInSec, Boolean shouldTryWithSecondIp, String publicIp, int publicPort)
        {
            MxP2PCommandDetails details = null;

            try
            {
                byte[] dataToBeSent = null;
                MxUDPCommandBuilder cmdBuilder = new MxUDPCommandBuilder();
                if (cmdBuilder.buildP2PCommnunicationMessage(p2PSessionModel, out dataToBeSent) == MxError.ERR_NONE)
                {
                    details = getCommadDetails(dataToBeSent, MxUDPConnMsgType.P2P_Session, (byte)p2PSessionModel.mP2PSessionMsgType, listener, uniqueId, retrasmissionTimeInSec, KLVTimeInSec, false, shouldTryWithSecondIp, publicIp, publicPort, null);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }


            return details;
        }

        /// <summary>
        /// Wraps an existing message as the payload of a control model with a TCP header. The
        /// header's payload length is the length of data, and its unique id is uniqueId.
        /// listUIdToBeRemoved travels with the command so that removeFromListener can clear those
        /// ids once the reply arrives.
        /// </summary>
        private MxP2PCommandDetails getUDPCommandDetailsForControlMsg(byte[] data, byte msgSubtype, MxP2PCommunicationManager.IMxListener listener, int uniqueId, int retrasmissionTimeInSec, int KLVTimeInSec, Boolean keepListening, List<int> listUIdToBeRemoved)
        {
            MxP2PCommandDetails details = null;
            try
            {
                MxP2PTCPControlModel controlModel = new MxP2PTCPControlModel();
                fillHeaderDetails(controlModel, 1, MxP2PMessageType.Control, uniqueId, data.Length, 0, 0);
                controlModel.mMsgUniqueId = uniqueId;
                controlModel.mExistingMsgData = data;

                byte[] dataToBeSent = null;
                MxUDPCommandBuilder cmdBuilder = new MxUDPCommandBuilder();
                if (cmdBuilder.buildP2PCommnunicationMessage(controlModel, out dataToBeSent) == MxError.ERR_NONE)
                {
                    details = getCommadDetails(dataToBeSent, MxUDPConnMsgType.P2P_Control, msgSubtype, listener, uniqueId, retrasmissionTimeInSec, KLVTimeInSec, keepListening, false, string.Empty, 0, listUIdToBeRemoved);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }


            return details;
        }

        /// <summary>
        /// Builds a data command. The id given here is both the header's unique id and the
        /// command's unique id, and its low byte is the subtype. A null result means building
        /// failed.
        /// </summary>
        private MxP2PCommandDetails getUDPCommandDetailsForDataMsg(byte[] data, MxP2PCommunicationManager.IMxListener listener, int cameraNo, short iFrameIndex, short pFrameIndex, int retrasmissionTimeInSec, int KLVTimeInSec, Boolean keepListening)
        {
            MxP2PCommandDetails details = null;
            try
            {
                MxP2PTCPDataModel dataModel = new MxP2PTCPDataModel();
                fillHeaderDetails(dataModel, 1, MxP2PMessageType.Data, cameraNo, data.Length, iFrameIndex, pFrameIndex);
                
                dataModel.mExistingMsgData = data;

                byte[] dataToBeSent = null;
                MxUDPCommandBuilder cmdBuilder = new MxUDPCommandBuilder();
                if (cmdBuilder.buildP2PCommnunicationMessage(dataModel, out dataToBeSent) == MxError.ERR_NONE)
                {
                    details = getCommadDetails(dataToBeSent, MxUDPConnMsgType.P2P_Data, (Byte)cameraNo, listener, cameraNo, retrasmissionTimeInSec, KLVTimeInSec, keepListening, false, string.Empty, 0, null);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }


            return details;
        }

        

        /// <summary>
        /// Fills in the header fields that MxUDPCommandBuilder serialises: the fixed magic code,
        /// the version, the message type, the unique id and the payload length. The receiver
        /// matches replies to requests by mMsgUniqueId, so it must equal the command's unique id.
        /// </summary>
        private void fillHeaderDetails(MxP2PTCPBaseModel baseModel, byte headerVersion, MxP2PMessageType msgType, int uniqueId, int payloadLength, short iFrameIndex, short pFrameIndex)
        {
            try
            {
                baseModel.mMagicCode = 1437226410;
                baseModel.mHeaderVerison = headerVersion;
                baseModel.mMessageType = msgType;
                baseModel.mMsgUniqueId = uniqueId;
                baseModel.mPayloadLength = payloadLength;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

        }

        /// <summary>
        /// Releases the sender from the current command. It does so either when the KLV timer fired
        /// or when a response has been stored, and only if the command's kind matches this
        /// manager's endpoint. Cloud_Server commands map to the cloud endpoint and everything else
        /// to Device. In that case it stops the timer, clears the current command and lets the next
        /// queued message go through resumeSending(true).
        /// </summary>
        private void performPostReceiveOperation(bool isKLVElapsed)
        {
            try
            {
                if (mCurrentCommandDetails != null)
                {
                    if (isKLVElapsed || mCurrentCommandDetails.mRawResponseData != null || mCurrentCommandDetails.mResponseData != null)
                    {
                        MxCommunicationEP ep = mCurrentCommandDetails.mMsgType == MxUDPConnMsgType.Cloud_Server ? MxCommunicationEP.Cloud_Server : MxCommunicationEP.Device;
                        // Example: on a Device manager, a command whose type updateResponseData
                        // rewrote to P2P_Data maps to Device and is released. A Cloud_Server
                        // command on the same manager is not.
                        if (mEndPoint == ep)
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1} - UniqueId : Removed {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, mCurrentCommandDetails.mUniqueId);
                            stopKLVTimer();
                            mCurrentCommandDetails = null;
                            resumeSending(true);
                        }
                    }
                }
                else
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1} - WRONG RESPONSE", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

        }

        private void onDataReceived(byte[] data)
        {
            try
            {
                parseReceivedData(data);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Dispatches one parsed device message. First choice is the command currently being sent:
        /// it is answered and the sender is released. Next comes the newest registered listener
        /// with the same id, except for session CLOSE messages. A CLOSE goes only to the listener
        /// registered under id 25000. That listener is not removed, so it also hears later CLOSE
        /// messages.
        /// </summary>
        private void performExecution_RecvMsgQueueDetail(MxP2PTCPBaseModel baseModel)
        {
            try
            {
                if (mCurrentCommandDetails != null && mCurrentCommandDetails.mUniqueId == baseModel.mMsgUniqueId)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1} CURRENT COMMAD DETAILS MATCHES - CALLING LISTENER ID {2} :  MsgSubType : {3}",
                        MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, mCurrentCommandDetails.mUniqueId, mCurrentCommandDetails.mMsgSubType);
                    updateResponseData(mCurrentCommandDetails, baseModel);

                    if (mCurrentCommandDetails.mListener != null)
                    {
                        mCurrentCommandDetails.mListener.onResponseReceived(mCurrentCommandDetails);
                    }
                    else
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "mCurrentCommandDetails.mListener Null");
                    }

                    // Listener cleanup comes before releasing the sender, so the next queued
                    // command does not find stale entries listed in this one's removal ids.
                    removeFromListener(mCurrentCommandDetails);
                    performPostReceiveOperation(false);
                }
                else if (mListenerList != null && mListenerList.Count > 0 && !(baseModel.mMessageType == MxP2PMessageType.P2PSession && (baseModel as MxP2PTCPSessionModel).mP2PSessionMsgType == MxP2PSessionMsgType.CLOSE))
                {
                    // FindLast picks the most recently registered entry when several share an id,
                    // which can happen with control messages.
                    MxP2PCommandDetails srchDetails = mListenerList.FindLast((cmd) => cmd.mUniqueId == baseModel.mMsgUniqueId);
                    if (srchDetails != null && srchDetails.mListener != null)
                    {
                        updateResponseData(srchDetails, baseModel);

                        if (srchDetails.mListener != null)
                        {
                            srchDetails.mListener.onResponseReceived(srchDetails);
                        }

                        removeFromListener(srchDetails);
                    }
                    else
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "DebugDecoder CN - RecvData-NotMatched: {0} - Length : {1}", baseModel.mMsgUniqueId, baseModel.mPayloadLength);
                    }
                }
                else
                {
                    if (baseModel.mMessageType == MxP2PMessageType.P2PSession)
                    {
                        MxP2PTCPSessionModel sessionModel = baseModel as MxP2PTCPSessionModel;
                        if (sessionModel.mP2PSessionMsgType == MxP2PSessionMsgType.CLOSE)
                        {
                            MxP2PCommandDetails details = mListenerList.Find((cmd) =>
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1} :  LISTENER CHECK : {2} : {3} ", MethodBase.GetCurrentMethod().DeclaringType,
                                                    MethodBase.GetCurrentMethod().Name, cmd.mUniqueId, baseModel.mMsgUniqueId);
                                return cmd.mUniqueId == 25000;
                            });
                            if (details != null && details.mListener != null)
                            {
                                updateResponseData(details, baseModel);

                                if (details.mListener != null)
                                {
                                    details.mListener.onResponseReceived(details);
                                }
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1} CLOSE RECEIVED", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
                                return;
                            }
                        }

                    }
                    else
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "baseModel.mMessageType != P2PSession : " + baseModel.mMsgUniqueId + " With Payload : " + baseModel.mPayloadLength);
                    }
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1} -- DOES NOT MATCHES WITH ANYONE - INGNORING .... ", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Copies a reply into the command details in the form its listener reads. Session replies
        /// store the whole parsed model in mResponseData. Control and data replies store only the
        /// payload bytes in mRawResponseData. A data reply also rewrites the command type to
        /// P2P_Data, which performPostReceiveOperation then maps to the Device endpoint.
        /// </summary>
        private void updateResponseData(MxP2PCommandDetails commandDetails, MxP2PTCPBaseModel baseModel)
        {
            try
            {
                switch (baseModel.mMessageType)
                {
                    case MxP2PMessageType.P2PSession:
                        {
                            commandDetails.mResponseData = baseModel;
                            break;
                        }
                    case MxP2PMessageType.Control:
                        {
                            MxP2PTCPControlModel ctrlModel = baseModel as MxP2PTCPControlModel;
                            commandDetails.mRawResponseData = ctrlModel.mExistingMsgData;
                            break;
                        }
                    case MxP2PMessageType.Data:
                        {
                            MxP2PTCPDataModel dataModel = baseModel as MxP2PTCPDataModel;
                            commandDetails.mMsgType = MxUDPConnMsgType.P2P_Data;
                            commandDetails.mRawResponseData = dataModel.mExistingMsgData;
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Removes every listener entry whose id appears in the command's mUniqueToBeRemoved list,
        /// including the command itself if its own id is listed. For example, a command with id 7
        /// and the list [7, 9] drops itself and the first entry with id 9. Without such a list the
        /// entry stays registered.
        /// </summary>
        private void removeFromListener(MxP2PCommandDetails details)
        {
            try
            {
                if (details != null && details.mUniqueToBeRemoved != null && details.mUniqueToBeRemoved.Count > 0)
                {
                    foreach (int uniqueId in details.mUniqueToBeRemoved)
                    {
                        if (uniqueId == details.mUniqueId)
                        {
                            mListenerList.Remove(details);
                        }
                        else
                        {
                            MxP2PCommandDetails srchDetails = mListenerList.Find(cmd => cmd.mUniqueId == uniqueId);
                            if (srchDetails != null)
                            {
                                mListenerList.Remove(srchDetails);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

        }

        /// <summary>
        /// onDataReceived is called only from the cloud branches of the readers, so only the cloud
        /// case does work. Device traffic reaches listeners through mReceivedMsgDetailsQueue
        /// instead.
        /// </summary>
        private void parseReceivedData(byte[] data)
        {
            try
            {
                switch (mEndPoint)
                {
                    case MxCommunicationEP.Cloud_Server:
                        {
                            parseCloudServerMessage(data);
                            break;
                        }
                    case MxCommunicationEP.Device:
                        {
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Hands a cloud reply to the current command. If no command is current, it goes to the
        /// first listener registered under id 15525 or 16525, which is notified once and then
        /// removed. Cloud replies carry no id, so they are matched by position rather than by
        /// content.
        /// </summary>
        private void parseCloudServerMessage(byte[] data)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1} Response Received - Cloud", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);

                if (mCurrentCommandDetails != null && mCurrentCommandDetails.mListener != null)
                {
                    // A local copy is kept because performPostReceiveOperation sets
                    // mCurrentCommandDetails to null. The sender is released before the listener
                    // runs, so a slow listener does not hold up the queue.
                    MxP2PCommandDetails details = mCurrentCommandDetails;
                    details.mRawResponseData = data;
                    performPostReceiveOperation(false);
                    details.mListener.onResponseReceived(details);
                }
                else if (mListenerList != null && mListenerList.Count > 0)
                {
                    MxP2PCommandDetails srchCmd = mListenerList.Find((cmd) => cmd.mUniqueId == 15525 || cmd.mUniqueId == 16525);
                    if (srchCmd != null && srchCmd.mListener != null)
                    {
                        srchCmd.mRawResponseData = data;
                        srchCmd.mListener.onResponseReceived(srchCmd);
                        mListenerList.Remove(srchCmd);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Replaces any running KLV timer with a one-shot timer, so only one is ever live. The
        /// interval is klvTimeInSec multiplied by SEND_NO_DATA_WAIT_TIME. A zero or negative value
        /// makes System.Timers.Timer reject the interval, and the resulting exception is only
        /// logged, which leaves the sender with nothing to release it.
        /// </summary>
        private void startKLVTimer(int klvTimeInSec)
        {
            try
            {
                stopKLVTimer();
                mKLVTimer = new System.Timers.Timer();
                mKLVTimer.Enabled = true;
                mKLVTimer.AutoReset = false;
                mKLVTimer.Interval = klvTimeInSec * SEND_NO_DATA_WAIT_TIME;
                mKLVTimer.Elapsed += onKLVTimerElapsed;
                mKLVTimer.Start();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Stops, unhooks and closes the timer but keeps the reference. Calling it again, or from
        /// startKLVTimer, is harmless.
        /// </summary>
        private void stopKLVTimer()
        {
            try
            {
                if (mKLVTimer != null)
                {
                    mKLVTimer.Stop();
                    mKLVTimer.Enabled = false;
                    mKLVTimer.Elapsed -= onKLVTimerElapsed;
                    mKLVTimer.Close();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when no reply arrived in time. It reports ERR_SOCK_TIME_OUT
        /// to the current command's listener, then releases the sender through
        /// performPostReceiveOperation(true), which releases it even without response data.
        /// </summary>
        private void onKLVTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);

                if (mCurrentCommandDetails != null && mCurrentCommandDetails.mListener != null)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "onKLVTimerElapsed For : " + mUniquentifier + " Cmd : " + mCurrentCommandDetails.mMsgSubType + " Unique Id : " + mCurrentCommandDetails.mUniqueId);
                    mCurrentCommandDetails.mListener.onCommunicationFailed(MxError.ERR_SOCK_TIME_OUT);
                }

                performPostReceiveOperation(true);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Disposes the socket first and then stops the KLV timer. If there is no socket, the
        /// exception is logged and the timer is left running.
        /// </summary>
        private void disposeSocket()
        {
            try
            {
                mTCPSocket.Dispose();
                stopKLVTimer();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Does nothing while the reader is already running. Otherwise it tears down any old thread
        /// and event and starts a fresh reader.
        /// </summary>
        private void startReadingData()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1} - Is running - {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, mContinueReading);
                if (mContinueReading)
                {
                    return;
                }

                unInitReading();
                initReading();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Clearing the flag alone would leave a paused reader blocked, so the event is also set. A
        /// woken reader still does one more readDataFromSocket before the loop condition is checked
        /// again.
        /// </summary>
        private void stopReading()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
                mContinueReading = false;
                mPauseReadingEvent.Set();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void initReading()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
                mContinueReading = true;
                mPauseReading = false;
                // The event starts signalled and the pause flag false, so the new thread begins
                // reading at once.
                mPauseReadingEvent = new ManualResetEvent(true);
                mReaderThread = new Thread(performReading);
                mReaderThread.Start();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void unInitReading()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);

                if (mReaderThread != null)
                {
                    // Interrupt makes a blocked wait in the old thread throw
                    // ThreadInterruptedException. performReading catches it and the thread ends.
                    mReaderThread.Interrupt();
                    mReaderThread = null;
                }

                if (mPauseReadingEvent != null)
                {
                    mPauseReadingEvent.Dispose();
                    mPauseReadingEvent = null;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Takes effect only at the top of the next loop pass in performReading. A read already in
        /// progress finishes first.
        /// </summary>
        private void pauseReading()
        {
            try
            {
                mPauseReading = true;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void resumeReading()
        {
            try
            {
                mPauseReading = false;
                mPauseReadingEvent.Set();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Loop run by the reader thread that initReading creates, at the highest thread priority.
        /// It keeps calling readDataFromSocket until mContinueReading is cleared, blocking whenever
        /// a pause was requested.
        /// </summary>
        private void performReading()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - {1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
                Thread.CurrentThread.Priority = ThreadPriority.Highest;

                while (mContinueReading)
                {
                    if (mPauseReading)
                    {
                        // Reset before WaitOne so that an earlier Set does not let the loop
                        // through. Only a Set from resumeReading or stopReading after this point
                        // wakes it.
                        mPauseReadingEvent.Reset();
                        mPauseReadingEvent.WaitOne();
                    }

                    readDataFromSocket();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Uses the same framing as readDataFromSocketOld: a 4-byte header for the cloud and a
        /// 14-byte header for devices, then a payload of the length the header gives. The
        /// difference is that getReceivedData returns the buffer itself rather than a status with
        /// an out buffer.
        /// </summary>
        private void readDataFromSocket()
        {
            try
            {
                byte[] headerBuffer = null;
                byte[] payloadBuffer = null;
                SByte resultStatus = MxError.ERR_NONE;

                if (mEndPoint == MxCommunicationEP.Cloud_Server)
                {
                    headerBuffer = mTCPSocket.getReceivedData(CLOUD_SERVER_HEADER_LENGTH);
                    if (resultStatus == MxError.ERR_NONE && BitConverter.ToInt16(headerBuffer, 0) == 1)
                    {
                        Int16 payloadDataLength = BitConverter.ToInt16(headerBuffer, 2);
                        if (payloadDataLength > 0)
                        {
                            payloadBuffer = mTCPSocket.getReceivedData(payloadDataLength);
                            if (resultStatus == MxError.ERR_NONE)
                            {
                                onDataReceived(payloadBuffer);
                            }
                        }
                    }
                }
                else
                {
                    headerBuffer = mTCPSocket.getReceivedData(14);
                    if (resultStatus == MxError.ERR_NONE)
                    {
                        MxP2PTCPBaseModel baseModel = null;
                        if (MxUDPCommandParser.parseHeaderData_TCP(headerBuffer, out baseModel) == MxError.ERR_NONE)
                        {
                            payloadBuffer = mTCPSocket.getReceivedData(baseModel.mPayloadLength);
                            if (resultStatus == MxError.ERR_NONE)
                            {
                                switch (baseModel.mMessageType)
                                {
                                    case MxP2PMessageType.P2PSession:

                                        MxP2PTCPSessionModel sessionModel = baseModel as MxP2PTCPSessionModel;
                                        if (MxUDPCommandParser.parseDeviceSessionPayload_TCP(payloadBuffer, ref baseModel) == MxError.ERR_NONE)
                                        {
                                            mReceivedMsgDetailsQueue.enqueObj(sessionModel, -1);
                                        }
                                        break;
                                    case MxP2PMessageType.Control:
                                        MxP2PTCPControlModel controlModel = baseModel as MxP2PTCPControlModel;
                                        controlModel.mExistingMsgData = payloadBuffer;
                                        mReceivedMsgDetailsQueue.enqueObj(controlModel, -1);
                                        break;
                                    case MxP2PMessageType.Data:
                                        MxP2PTCPDataModel dataModel = baseModel as MxP2PTCPDataModel;
                                        dataModel.mExistingMsgData = payloadBuffer;
                                        mReceivedMsgDetailsQueue.enqueObj(dataModel, -1);
                                        break;
                                }
                            }
                        }
                    }
                }

                if (resultStatus == MxError.ERR_RECV_TO_SOCK)
                {
                    pauseReceiving();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Reads one framed message from the socket. Cloud frames are handed straight to
        /// onDataReceived. Device frames are parsed into the model type their header names and
        /// queued for performExecution_RecvMsgQueueDetail. ERR_RECV_TO_SOCK from any read pauses
        /// the receive loop.
        /// </summary>
        private void readDataFromSocketOld()
        {
            try
            {
                byte[] headerBuffer = null;
                byte[] payloadBuffer = null;
                SByte resultStatus = MxError.ERR_FAILED;

                if (mEndPoint == MxCommunicationEP.Cloud_Server)
                {
                    resultStatus = mTCPSocket.receiveData(CLOUD_SERVER_HEADER_LENGTH, out headerBuffer);
                    // Example: header bytes 01 00 20 00 give version 1 and a length of 32, so 32
                    // more bytes are read. A different version, or a length of 0 or less, skips
                    // the payload read.
                    if (resultStatus == MxError.ERR_NONE && BitConverter.ToInt16(headerBuffer, 0) == 1)
                    {
                        Int16 payloadDataLength = BitConverter.ToInt16(headerBuffer, 2);
                        if (payloadDataLength > 0)
                        {
                            resultStatus = mTCPSocket.receiveData((int)payloadDataLength, out payloadBuffer);
                            if (resultStatus == MxError.ERR_NONE)
                            {
                                onDataReceived(payloadBuffer);
                            }
                        }
                    }
                }
                else
                {
                    // The 14-byte device header is decoded by
                    // MxUDPCommandParser.parseHeaderData_TCP. It yields a model whose
                    // mPayloadLength sets how many bytes the next read takes.
                    resultStatus = mTCPSocket.receiveData(14, out headerBuffer);
                    if (resultStatus == MxError.ERR_NONE)
                    {
                        MxP2PTCPBaseModel baseModel = null;
                        if (MxUDPCommandParser.parseHeaderData_TCP(headerBuffer, out baseModel) == MxError.ERR_NONE)
                        {
                            resultStatus = mTCPSocket.receiveData(baseModel.mPayloadLength, out payloadBuffer);
                            if (resultStatus == MxError.ERR_NONE)
                            {
                                // Each case casts the model to the subtype that matches
                                // mMessageType. Session payloads need their fields parsed. Control
                                // and data payloads are kept as raw bytes in mExistingMsgData for
                                // updateResponseData.
                                switch (baseModel.mMessageType)
                                {
                                    case MxP2PMessageType.P2PSession:

                                        MxP2PTCPSessionModel sessionModel = baseModel as MxP2PTCPSessionModel;
                                        if (MxUDPCommandParser.parseDeviceSessionPayload_TCP(payloadBuffer, ref baseModel) == MxError.ERR_NONE)
                                        {
                                            mReceivedMsgDetailsQueue.enqueObj(sessionModel, -1);
                                        }
                                        break;
                                    case MxP2PMessageType.Control:
                                        MxP2PTCPControlModel controlModel = baseModel as MxP2PTCPControlModel;
                                        controlModel.mExistingMsgData = payloadBuffer;
                                        mReceivedMsgDetailsQueue.enqueObj(controlModel, -1);
                                        break;
                                    case MxP2PMessageType.Data:
                                        MxP2PTCPDataModel dataModel = baseModel as MxP2PTCPDataModel;
                                        dataModel.mExistingMsgData = payloadBuffer;
                                        mReceivedMsgDetailsQueue.enqueObj(dataModel, -1);
                                        break;
                                }
                            }
                        }
                    }
                }

                // Only a receive failure pauses the loop. A frame with a bad header version or a
                // parse failure is simply dropped, and the next call reads from the current
                // position in the stream.
                if (resultStatus == MxError.ERR_RECV_TO_SOCK)
                {
                    pauseReceiving();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #endregion PRIVATE METHODS
    }
}
