/*
 * Wraps one TCP client socket in asynchronous connect, send and receive calls built on the
 * Begin/End pattern, and reports results to a listener held only through a weak reference. A
 * receive runs in one of two modes. EOM mode gathers bytes until the end marker appears, then
 * splits the text into messages that start with SOM. LEN mode gathers bytes until a requested
 * count has arrived. Each partial read arms another BeginReceive for the rest, so one receiveAsync
 * call can chain several callbacks before the listener hears anything. connectAsync must run first
 * because it creates the socket the other calls use, and the callbacks and sendAsync share the
 * buffers and socket under mlockObj. Unless mShouldRetainSocket is set, a finished parse or an
 * error closes the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Timers;
using System.Reflection;
using System.Threading;

namespace MeldaLor
{
    public class MxIosAndroidSocket
    {
        /// <summary>
        /// Passed to IPAddress.Parse in connectAsync, so it must be a numeric address literal; a
        /// host name makes Parse throw and the connect fails through connectionErrorDetect.
        /// </summary>
        public string mIpAddr;
        public int mPort;

        /// <summary>
        /// Set true by connectAsync and false by dispose, disconnectAsync and disconnectCallback;
        /// most listener calls check it, so results arriving after a disconnect are dropped rather
        /// than reported.
        /// </summary>
        public volatile bool mShouldContinue;
        /// <summary>
        /// When false, the socket is closed after each completed parse and after every error path,
        /// so a caller that wants several exchanges on one connection must set this to true first.
        /// </summary>
        public bool mShouldRetainSocket;

        /// <summary>
        /// Guards the buffers and socket inside the callbacks and sendAsync; dispose sets it to
        /// null, which is why receiveCallback tests it before locking.
        /// </summary>
        private object mlockObj;
        /// <summary>
        /// Bytes handed to sendAsync but not yet confirmed by EndSend; sendCallBack removes the
        /// confirmed prefix and sends whatever remains.
        /// </summary>
        private List<byte> mSendBytes;
        /// <summary>
        /// Bytes received across chained reads; the parsers consume complete messages from the
        /// front and leave any surplus for the next parse.
        /// </summary>
        private List<byte> mRecvBytes;
        /// <summary>
        /// The listener is held weakly, so if nothing else keeps it alive it can be collected,
        /// after which mListener returns null and results are silently skipped.
        /// </summary>
        private WeakReference mWeakRef;
        private System.Timers.Timer mConnetTimer;
        private System.Timers.Timer mReceiveTimer;
        /// <summary>
        /// Chosen by receiveAsync and receiveAsyncForRemaing; receiveCallback uses it to pick a
        /// parser and readTimeout uses it to pick which listener method reports the timeout.
        /// </summary>
        private SOCKET_RECEIVE_TYPE_e mSocketReceiveType;
        private WeakReference _parentSocket;
        /// <summary>
        /// Opaque byte carried from receiveAsync to onReceiveLENResult and readTimeout unchanged;
        /// this class never interprets it.
        /// </summary>
        private byte mLangthSubType;
        /// <summary>
        /// Buffer size for EOM reads and for receiveAsync when readCount is left at -1.
        /// </summary>
        private const int SOCKET_READ_COUNT = 1024;
        /// <summary>
        /// One source per outstanding read: CancelAfter fires readTimeout after 15000 ms unless
        /// receiveCallback disposes the source first, which also stops its timer.
        /// </summary>
        private CancellationTokenSource mReadOutTokenSource;
        /// <summary>
        /// Interval in milliseconds for the connection timer, copied from the argument to
        /// connectAsync.
        /// </summary>
        private int mSocketConnetionTimerTime;
         
        /// <summary>
        /// Resolves the weak reference on each access, so two reads in a row can return the
        /// listener and then null if it was collected in between.
        /// </summary>
        public IMxSocket mListener 
        {
            get
            {
                if (mWeakRef != null)
                {
                    return mWeakRef.Target as IMxSocket;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // A null assignment is ignored and does not clear the listener; dispose clears
                // mWeakRef directly for that reason.
                if (value != null)
                {
                    mWeakRef = new WeakReference(value);
                }
            }
        }
        
        public MxSocket mParentSocket
        {
            get
            {
                if (_parentSocket != null)
                {
                    return _parentSocket.Target as MxSocket;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Unlike mListener, a null value is wrapped as well, so the getter then returns
                // null.
                _parentSocket = new WeakReference(value);
            }
        }
        
        /// <summary>
        /// Gets the client socket.
        /// </summary>
        /// <value>The client socket.</value>
        public Socket mClientSocket
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the socket identifier.
        /// </summary>
        /// <value>The socket identifier.</value>
        public string mSockIdentifier
        {
            get;
            private set;
        }

        /// <summary>
        /// Total byte count requested for a LEN receive, or -1 when none is pending; only
        /// receiveAsync and dispose change it, so it keeps the original total while
        /// receiveAsyncForRemaing chains further reads.
        /// </summary>
        private int mReqReadLength = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="MxIosAndroidSocket"/> class.
        /// </summary>
        /// <param name="cmdTag">Cmd tag.</param>
        /// <param name="delegt">EvtSocket.</param>
        /// <param name="ipAddress">Ip address.</param>
        /// <param name="port">Port.</param>
        public MxIosAndroidSocket(MxSocket socket, string cmdTag, IMxSocket delegt, string ipAddress, int port = 8000)            
        {            
            // Only stores settings and creates the buffers; no socket exists until connectAsync
            // runs, and the port defaults to 8000 when omitted.
            try
            {
                mlockObj = new object();
                mParentSocket = socket;
                mSockIdentifier = cmdTag;
                mListener = delegt;
                mIpAddr = ipAddress;
                mPort = port;
                mSendBytes = new List<byte>();
                mRecvBytes = new List<byte>();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
        
        /// <summary>
        /// Release
        /// </summary>
        ~MxIosAndroidSocket()
        {
            // Only logs; it does not close the socket, so dispose or disconnectAsync has to be
            // called to release it.
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", this.GetType().Name, MethodInfo.GetCurrentMethod().Name);
        }
       
        /// <summary>
        /// Dispose this instance.
        /// </summary>
        public void dispose()
        {
            try
            {
                // Cleared first so that any callback still in flight stops reporting to the
                // listener while the state below is torn down.
                mShouldContinue = false;
                if (mSendBytes != null)
                {
                    mSendBytes.Clear();
                    mSendBytes = null;
                }

                if (mRecvBytes != null)
                {
                    mRecvBytes.Clear();
                    mRecvBytes = null;
                }

				// Resets the LEN request so a later parse does not wait for a length left over
				// from before.
				mReqReadLength = -1;

                // After this, receiveCallback returns early on its null check, and sendAsync or
                // the other callbacks fall into their catch blocks when they try to lock.
                mlockObj = null;
                disposeSocket();
                // Cleared on the field because the mListener setter ignores null.
                mWeakRef = null;
                mListener = null;
            }        
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }          
        }

        /// <summary>
        /// Stops the receive timer, then disconnects, closes and disposes the socket and sets
        /// mClientSocket to null; later calls that read mClientSocket end in their catch handlers
        /// and the matching error report.
        /// </summary>
        private void disposeSocket()
        {
            try
            {
                // Stopped first so the timer cannot report a receive timeout for a socket that is
                // being closed.
                receiveTimer(false);
                if (mClientSocket != null)
                {
                    mClientSocket.Disconnect(false);
                    mClientSocket.Close();
                    mClientSocket.Dispose();
                }

                mClientSocket = null;
            }            
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        #region Callbacks

        /// <summary>
        /// Connects the callback
        /// </summary>
        /// <param name="asyncConnect">Async connect.</param>
        private void connectCallback(IAsyncResult asyncConnect)
        {            
            try
            {
                lock (mlockObj)
                {
                    // Stopping the timer before anything else keeps connetTimer_Elapsed from
                    // reporting a failure for an attempt that has already completed.
                    connectionTimer(false);
                    if (asyncConnect != null && asyncConnect.AsyncState != null)
                    {
                        // AsyncState is the socket that connectAsync passed to BeginConnect.
                        mClientSocket = asyncConnect.AsyncState as Socket;
                        // EndConnect throws a SocketException when the connection failed; the
                        // catch below turns that into an ERR_SOCK_CONNECT report through
                        // connectionErrorDetect.
                        mClientSocket.EndConnect(asyncConnect);

                        if (mListener != null && mShouldContinue)
                        {
                            // Success is reported only while mShouldContinue holds, so a connect
                            // that completes after disconnectAsync stays silent.
                            mListener.onConnectResult(mParentSocket, MxError.ERR_NONE);
                        }
                    }
                    else
                    {
                        connectionErrorDetect();
                    }
                }
            }
            catch (SocketException soEx)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, soEx.Message));
                connectionErrorDetect();
            }
            catch (ObjectDisposedException objEx)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, objEx.Message));
                connectionErrorDetect();
            }
            catch (Exception ex)
            {
                connectionErrorDetect();
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
      
		/// <summary>
		/// Disconnects the callbacak.
		/// </summary>
		/// <param name="asyncConnect">Async connect.</param>
		private void disconnectCallback(IAsyncResult asyncConnect)
		{
			// Expects AsyncState to be the socket given to BeginDisconnect; it ends the
			// disconnect, then disconnects and closes that socket under the lock.
			try
			{
				lock (mlockObj)
				{
					// Because this flag is cleared first, disconnectErrorDetect does not notify
					// the listener for failures raised here; it only disposes the socket when it
					// is not retained.
					mShouldContinue = false;
                    mClientSocket = asyncConnect.AsyncState as Socket;
                    mClientSocket.EndDisconnect(asyncConnect);
                    mClientSocket.Disconnect(false);
					mClientSocket.Close();
				}
            }
            catch (SocketException soEx)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, soEx.Message));
                disconnectErrorDetect();
            }
            catch (ObjectDisposedException objEx)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, objEx.Message));
                disconnectErrorDetect();
            }
            catch (Exception ex)
            {
                disconnectErrorDetect();
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
		}

        /// <summary>
        /// Sends the callback.
        /// </summary>
        /// <param name="asyncConnect">Async connect.</param>
        private void sendCallBack(IAsyncResult asyncConnect)
        {
            try
            {
                lock (mlockObj)
                {
                    if (asyncConnect != null && asyncConnect.AsyncState != null)
                    {
                        mClientSocket = asyncConnect.AsyncState as Socket;
                        SocketError err;
                        // EndSend returns how many bytes the socket accepted and reports errors
                        // through err instead of throwing.
                        int bytesSent = mClientSocket.EndSend(asyncConnect, out err);
                        // On an error, the queue is left untouched and the listener gets
                        // ERR_SEND_TO_SOCK.
                        if (isSocketEror(err))
                        {
                            if (mListener != null && mShouldContinue)
                            {
                                mListener.onSendResult(mParentSocket, null, MxError.ERR_SEND_TO_SOCK);
                            }
                            return;
                        }

                        // A zero-byte send is treated as a failure, reported, and passed to
                        // sendErrorDetect, which may close the socket.
                        if (bytesSent == 0)
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "ByteReceived 0");
                            if (mListener != null && mShouldContinue)
                            {
                                mListener.onSendResult(mParentSocket, null, MxError.ERR_SEND_TO_SOCK);
                            }
                            sendErrorDetect();
                        }
                        else
                        {
                            // The sent bytes are always the front of the queue because sendAsync
                            // only starts a send when the queue was empty. For example, with 10
                            // bytes queued and 6 sent, the listener gets those 6, they are
                            // removed, and the remaining 4 are sent again.
                            byte[] arr = mSendBytes.GetRange(0, bytesSent).ToArray();
                            if (mListener != null && mShouldContinue)
                            {
                                mListener.onSendResult(mParentSocket, arr, MxError.ERR_NONE);
                            }
                            mSendBytes.RemoveRange(0, bytesSent);
                            if (mSendBytes.Count > 0 && mShouldContinue)
                            {
                                byte[] sendArr = mSendBytes.ToArray();
                                // Each completed send calls back here, so the chain repeats until
                                // the queue is empty or mShouldContinue is cleared.
                                mClientSocket.BeginSend(sendArr, 0, sendArr.Length, 0, out err, new AsyncCallback(sendCallBack), mClientSocket);
                                if (isSocketEror(err))
                                {
                                    if (mListener != null && mShouldContinue)
                                    {
                                        mListener.onSendResult(mParentSocket, sendArr, MxError.ERR_SEND_TO_SOCK);
                                    }
                                    // When BeginSend fails at once, those bytes are reported with
                                    // the error and dropped from the queue, so they are never
                                    // retried.
                                    mSendBytes.RemoveRange(0, sendArr.Length);
                                }
                            }
                        }
                    }
                    else
                    {
                        sendErrorDetect();
                    }
                }
            }
            catch (SocketException soEx)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, soEx.Message));
                sendErrorDetect();
            }
            catch (ObjectDisposedException objEx)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, objEx.Message));
                sendErrorDetect();
            }
            catch (Exception ex)
            {
                sendErrorDetect();
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }           
        }       

        /// <summary>
        /// Receives the callback.
        /// </summary>
        /// <param name="asyncReceive">Async receive.</param>
        private void receiveCallback(IAsyncResult asyncReceive)
        {           
            try
            {
                // Disposing the source stops its pending CancelAfter, so readTimeout does not fire
                // for a read that did complete.
                mReadOutTokenSource.Dispose();
                mReadOutTokenSource = null;
                // dispose sets the lock to null; returning here avoids locking on null once the
                // instance has been torn down.
                if (mlockObj == null)
                {
                    return;
                }
                lock (mlockObj)
                {
                    // A completed read stops any receive timer that was running.
                    receiveTimer(false);
                    StateObject stateObject = null;
                    stateObject = asyncReceive.AsyncState as StateObject;
                    // AsyncState is the StateObject built by receiveAsync or
                    // receiveAsyncForRemaing, which carries the read buffer and the socket.
                    if (stateObject == null || stateObject.sSocket == null)
                    {
                        receiveErrorDetect();
                        return;
                    }
                    mClientSocket = stateObject.sSocket;
                    SocketError err = SocketError.Success;
                    int bytesRead = 0;

                    // On a socket that is no longer connected, EndReceive is skipped, so bytesRead
                    // stays 0 and the check below reports a receive error.
                    if (stateObject.sSocket.Connected)
                    {
                        bytesRead = stateObject.sSocket.EndReceive(asyncReceive, out err);
                    }
                    

                    // Zero bytes means the peer closed the connection or nothing was read; either
                    // way the chain ends with a receive error.
                    if (isSocketEror(err) || bytesRead == 0)
                    {
                        receiveErrorDetect();
                        return;
                    }

                    if (mRecvBytes != null)
                    {
                        // Only the first bytesRead bytes of the buffer are valid, since a read can
                        // fill it partly.
                        mRecvBytes.AddRange(stateObject.sBuffer.Take(bytesRead));
                    }
                    else
                    {
                        // mRecvBytes is null only after dispose.
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Force to close socket ");
                        receiveErrorDetect();
                    }

                    // Each parser either delivers a complete message or arms another read for the
                    // remainder, which returns here.
                    switch (mSocketReceiveType)
                    {
                        case SOCKET_RECEIVE_TYPE_e.SOCKET_RECEIVE_EOM:
                            {
                                parseWithEOM();
                            }
                            break;

                        case SOCKET_RECEIVE_TYPE_e.SOCKET_RECEIVE_LEN:
                            {
                                parseWithLAN();
                            }
                            break;

                        default:
                            {
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Default case not implemented");
                            }
                            break;
                    }
                }
            }
            catch (SocketException soEx)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, soEx.Message));
                receiveErrorDetect();
            }
            catch (ObjectDisposedException objEx)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, objEx.Message));
                receiveErrorDetect();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
                receiveErrorDetect();
            }            
        }
        #endregion

        #region Parser
        /// <summary>
        /// Parses the with eom.
        /// </summary>
        private void parseWithEOM()
        {            
            List<byte[]> lstResp = null;

            try
            {
                // The whole buffer is decoded again on each call, so a marker split across two
                // reads is still found once both parts have arrived.
                string dataReceived = Encoding.UTF8.GetString(mRecvBytes.ToArray());
                int eomIndex = dataReceived.IndexOf(MxConstants.EOM);

                if (eomIndex == -1)
                {
                    // No end marker yet: everything stays buffered and up to 1024 more bytes are
                    // requested.
                    if (!receiveAsyncForRemaing(SOCKET_RECEIVE_TYPE_e.SOCKET_RECEIVE_EOM, SOCKET_READ_COUNT, mLangthSubType))
                    {
                        System.Console.WriteLine("Fail receiveAsyncForRemaing");
                    }
                    return;
                }

                // Keeps the text up to and including the character at eomIndex; anything after it
                // is left in mRecvBytes.
                dataReceived = dataReceived.Substring(0, eomIndex + 1);

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "\n \t>>>>>>>>>> EOM Receive String : " + dataReceived);
                // Removes a UTF-8 byte count rather than the string length, because one character
                // can take several bytes. For example, "é" is 1 char but 2 bytes, and removing by
                // length would leave bytes behind.
                mRecvBytes.RemoveRange(0, Encoding.UTF8.GetByteCount(dataReceived));
                if (!string.IsNullOrEmpty(dataReceived))
                {
                    // Splitting on SOM removes the markers, and text before the first SOM yields
                    // an empty piece that is skipped. Two SOM-led messages before the end marker
                    // become two separate results, each with SOM put back in front and the end
                    // marker still on the last one.
                    string[] dataReceivedArr = dataReceived.Split(MxConstants.SOM);
                    if (dataReceivedArr != null)
                    {
                        foreach (string item in dataReceivedArr)
                        {
                            if (!string.IsNullOrWhiteSpace(item))
                            {
                                string responseStr = string.Concat(MxConstants.SOM.ToString(), item);
                                if (mListener != null && mShouldContinue)
                                {
                                    byte[] buffer = Encoding.UTF8.GetBytes(responseStr);
                                    // The list is created only when there is something to deliver,
                                    // so it stays null for input that is only whitespace.
                                    if (lstResp == null)
                                        lstResp = new List<byte[]>();
									lstResp.Add(buffer);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (mListener != null && mShouldContinue)
                        {
                            mListener.onReceiveEOMResult(mParentSocket, null, MxError.ERR_SOCK_CONNECT);
                        }
                    }

                    // All messages are collected before any is delivered, so the listener sees
                    // them in order after the whole split is done.
                    if (lstResp != null && lstResp.Count > 0)
                    {
                        if (lstResp.Count > 1)
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "parseWithEOM More than one response.");
                        }

                        foreach (byte[] item in lstResp)
                        {
                            if (mListener != null && mShouldContinue)
                            {
                                mListener.onReceiveEOMResult(mParentSocket, item, MxError.ERR_NONE);
                            }
                        }                        
                    }
                }
                else
                {
                    if (mListener != null && mShouldContinue)
                    {
                        mListener.onReceiveEOMResult(mParentSocket, null, MxError.ERR_SOCK_CONNECT);
                    }
                }
                // After delivery the socket is closed unless retained; bytes after the end marker
                // stay in mRecvBytes for a later receive.
                if (!mShouldRetainSocket)
                {
                    disposeSocket();
                }
            }
            catch (SocketException soEx)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, soEx.Message));
                receiveErrorDetect();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
                receiveErrorDetect();
            }
        }

        /// <summary>
        /// Parses the with LAN.
        /// </summary>
        private void parseWithLAN()
        {         
            byte[] buffer = null;           
            try
            {
                // A positive length means a LEN request is pending; receiveAsync never stores a
                // non-positive count for LEN mode.
                if (mReqReadLength > 0)
                {
                    if (mRecvBytes.Count >= mReqReadLength)
                    {
                        // Takes exactly the requested count. For example, a request of 100 with
                        // 130 buffered delivers the first 100 and leaves 30 for the next receive.
                        byte[] bytes = mRecvBytes.GetRange(0, mReqReadLength).ToArray();
                        buffer = new byte[mReqReadLength];
                        Array.Copy(bytes, buffer, mReqReadLength);
                        mRecvBytes.RemoveRange(0, mReqReadLength);
                        if (mListener != null && mShouldContinue)
                        {
                            mListener.onReceiveLENResult(mParentSocket, buffer, MxError.ERR_NONE, mLangthSubType);                            
                        }
                    }
                    else
                    {
                        if (mRecvBytes.Count != 0)
                        {
							// Requests only the missing bytes. For example, a request of 100 with
							// 40 buffered asks for 60 more; the callback appends them and this
							// method compares the total with 100 again.
							int remainingLen = mReqReadLength - mRecvBytes.Count;
							if (!receiveAsyncForRemaing(SOCKET_RECEIVE_TYPE_e.SOCKET_RECEIVE_LEN, remainingLen, mLangthSubType))
                            {
								System.Console.WriteLine("Fail receiveAsyncForRemaing");
							}
                                                       
                            // Returns so the socket stays open while the follow-up read is
                            // outstanding.
                            return;
                        }
                        else
                        {
                            // With nothing buffered, no further read is armed and nothing is
                            // delivered.
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Receive count is Zero");
                        }
                    }
                }
                else
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "mReqReadLength is Zero");
                }

                // Reached after delivering a message or when nothing can be read; the socket is
                // then closed unless retained.
                if (!mShouldRetainSocket)
                {
                    disposeSocket();
                }
            }
            catch (SocketException soEx)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, soEx.Message));
                receiveErrorDetect();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
                receiveErrorDetect();
            }
        }       
        #endregion

        #region Timer

        /// <summary>
        /// Starts or stops the connection timer.
        /// </summary>
        /// <param name="start">If set to <c>true</c> start.</param>
        private void connectionTimer(bool start)
        {
            try
            {
                // Starting first stops any earlier timer, so at most one connection timer exists
                // at a time.
                if (start)
                {
                    connectionTimer(false);
                    // System.Timers.Timer throws for an interval of zero or less; that exception
                    // is logged below and the connection then proceeds with no timeout.
                    mConnetTimer = new System.Timers.Timer(mSocketConnetionTimerTime);
                    mConnetTimer.Enabled = true;
                    mConnetTimer.Elapsed += new ElapsedEventHandler(connetTimer_Elapsed);
                    mConnetTimer.Start();
                }
                else
                {
                    if (mConnetTimer != null)
                    {
                        mConnetTimer.Stop();
                        mConnetTimer.Enabled = false;
                        // Removing a new delegate instance works because delegates compare equal
                        // by target and method.
                        mConnetTimer.Elapsed -= new ElapsedEventHandler(connetTimer_Elapsed);
                        mConnetTimer.Close();
                        mConnetTimer.Dispose();
                        mConnetTimer = null;
                    }
                }
            }            
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Receives the timer.
        /// </summary>
        /// <param name="start">If set to <c>true</c> start.</param>
        private void receiveTimer(bool start)
        {
            try
            {
                if (start)
                {
                    receiveTimer(false);
                    // Fixed at 15000 ms, unlike the connection timer whose interval comes from
                    // connectAsync.
                    mReceiveTimer = new System.Timers.Timer(15000);
                    mReceiveTimer.Enabled = true;
                    mReceiveTimer.Elapsed += new ElapsedEventHandler(receiveTimer_Elapsed);
                    mReceiveTimer.Start();
                }
                else
                {
                    if (mReceiveTimer != null)
                    {
                        // The stop path is the one used by disposeSocket and receiveCallback.
                        mReceiveTimer.Stop();
                        mReceiveTimer.Enabled = false;
                        mReceiveTimer.Elapsed -= new ElapsedEventHandler(receiveTimer_Elapsed);
                        mReceiveTimer.Close();
                        mReceiveTimer.Dispose();
                        mReceiveTimer = null;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Contions the timer_ elapsed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Evt.</param>
        private void connetTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread without taking mlockObj.
            try
            {
                // The timer is stopped first so it reports only once, although System.Timers.Timer
                // repeats by default.
                connectionTimer(false);
                // Reports failure but does not close the socket or cancel BeginConnect, so a
                // connect that finishes later can still reach connectCallback and report success
                // afterwards.
                if (mListener != null && mClientSocket != null && mShouldContinue)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Connection fail");
                    mListener.onConnectResult(mParentSocket, MxError.ERR_SOCK_CONNECT);
                }
            }           
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }         
        }

        /// <summary>
        /// Receives the timer_ elapsed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Evt.</param>
        private void receiveTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                receiveTimer(false);
                if (mListener != null && mClientSocket != null && mShouldContinue)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Receive  fail");
                    // A receive timeout is always reported through the EOM callback, whatever the
                    // current receive mode.
                    mListener.onReceiveEOMResult(mParentSocket, null, MxError.ERR_RECV_SOCK_EOM);
                }
            }          
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }         
        }
        #endregion

        #region ErrorDetector

		/// <summary>
		/// Connections the error detect.
		/// </summary>
		private void connectionErrorDetect()
		{
			// Unlike the other error reporters, this one does not check mShouldContinue, so
			// connection failures reach the listener even after a disconnect has begun.
			try
			{
				if (mListener != null)
				{
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Socket connection error");
				    mListener.onConnectResult(mParentSocket, MxError.ERR_SOCK_CONNECT);
                }
				if (!mShouldRetainSocket)
				{
					disposeSocket();
				}
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
			}
		}

		/// <summary>
		/// Disconnections the error detect.
		/// </summary>
		private void disconnectErrorDetect()
		{
			try
			{
				// Reports the disconnect to the listener with ERR_NONE, then closes the socket
				// unless retained.
				if (mListener != null && mShouldContinue)
				{
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Socket disconnection error");
					mListener.onDisconnect(mParentSocket, MxError.ERR_NONE);
                }

				if (!mShouldRetainSocket)
				{
					disposeSocket();
				}
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
			}
		}

		/// <summary>
		/// Sends the error detect.
		/// </summary>
		private void sendErrorDetect()
		{
			try
			{
				// Every send failure that comes through here reaches the listener as
				// ERR_SEND_TO_SOCK with no data.
				if (mListener != null && mShouldContinue)
				{
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Socket Send error");
					mListener.onSendResult(mParentSocket, null, MxError.ERR_SEND_TO_SOCK);
                }

				if (!mShouldRetainSocket)
				{
					disposeSocket();
				}
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
			}
		}

		/// <summary>
		/// Receives the error detect.
		/// </summary>
		private void receiveErrorDetect()
		{
			// Receive failures are always reported through onReceiveEOMResult with
			// ERR_RECV_SOCK_EOM, even when a LEN receive was pending.
			try
			{
				if (mListener != null && mShouldContinue)
				{
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Socket Receive error");
					mListener.onReceiveEOMResult(mParentSocket, null, MxError.ERR_RECV_SOCK_EOM);
                }

				if (!mShouldRetainSocket)
				{
					disposeSocket();
				}
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
			}
		}

		/// <summary>
		/// Determines whether this instance is socket eror the specified error.
		/// </summary>
		/// <returns><c>true</c> if this instance is socket eror the specified error; otherwise, <c>false</c>.</returns>
		/// <param name="error">Error.</param>
		private bool isSocketEror(SocketError error)
		{
			// Any value other than Success counts as an error.
			if (error == SocketError.Success)
			{
				return false;
			}
			return true;
		}
		#endregion
	
        #region Public Methods

		/// <summary>
		/// Connects the async.
		/// </summary>
		/// <returns><c>true</c>, if async was connected, <c>false</c> otherwise.</returns>
		public bool connectAsync(int connectionTimerTime)
		{
			bool retVal = false;
			try
			{
                // A non-literal address makes Parse throw; the general catch then reports
                // ERR_SOCK_CONNECT and the method returns false.
                IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Parse(mIpAddr), mPort);

                // Create a TCP/IP socket.
                mClientSocket = new Socket(SocketType.Stream, ProtocolType.Tcp);
                mClientSocket.Blocking = false;

                // Timeouts
                mClientSocket.SendTimeout = 15000;
                mClientSocket.ReceiveTimeout = 15000;
                // Set before BeginConnect so that connectCallback, which checks it, reports the
                // result.
                mShouldContinue = true;

                mSocketConnetionTimerTime = connectionTimerTime;
                // The timer starts before BeginConnect, so a callback that completes at once can
                // still stop it.
                connectionTimer(true);

                // Returns true while the connect is still pending or already connected, and false
                // only when BeginConnect completed at once without a connection.
                if (!mClientSocket.BeginConnect(remoteEndPoint, new AsyncCallback(connectCallback), mClientSocket).IsCompleted || mClientSocket.Connected)
                {
                    retVal = true;
                }
            }
            catch (SocketException soEx)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, soEx.Message));
                connectionErrorDetect();
            }
            catch (ObjectDisposedException objEx)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, objEx.Message));
                connectionErrorDetect();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
                connectionErrorDetect();
            }           
            return retVal;
        }

		/// <summary>
		/// Disconnects the async.
		/// </summary>
		/// <returns><c>true</c>, if async was disconnected, <c>false</c> otherwise.</returns>
		public bool disconnectAsync()
		{
			// Closes the socket at once rather than asynchronously, and always returns true.
			try
			{
				// Cleared first so callbacks for the closing socket stay silent.
				mShouldContinue = false;
                disposeSocket();     
            }		
			catch (SocketException soEx)	
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, soEx.Message));
				disconnectErrorDetect();
			}
			catch (ObjectDisposedException objEx)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, objEx.Message));
				disconnectErrorDetect();
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
				disconnectErrorDetect();
			}
			return true;
		}

        /// <summary>
        /// Sends the async.
        /// </summary>
        /// <returns><c>true</c>, if async was sended, <c>false</c> otherwise.</returns>
        /// <param name="data">Data.</param>
        public bool sendAsync(byte[] data)
		{
			bool retVal = false;

			try
			{
				// Shares the lock with sendCallBack, so queueing and confirming sent bytes never
				// overlap.
				lock (mlockObj)
				{
					// Null or empty data, or a socket that is not connected, returns false with no
					// listener call; a null socket throws and is reported through sendErrorDetect.
					if (mClientSocket.Connected && data != null && data.Length != 0)
					{
						// When a send is already in flight, the data is only queued, and
						// sendCallBack sends it after the current bytes. For example, with 10
						// bytes in flight and 5 added, the queue holds 15; once the 10 are
						// confirmed, the remaining 5 go out.
						bool sendPending = mSendBytes.Count > 0;
						mSendBytes.AddRange (data.ToList ());
						SocketError err = SocketError.Success;

						if (!sendPending)
							mClientSocket.BeginSend(data, 0, data.Length, 0, out err, new AsyncCallback(sendCallBack), mClientSocket);
						// When the data was only queued, err stays Success, so the call still
						// returns true.
						if (!isSocketEror(err))
						{
							retVal = true;
						}
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "sendAsync completed");                            
                    }
				}
            }		
			catch (SocketException soEx)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, soEx.Message));
				sendErrorDetect();
			}		
			catch (ObjectDisposedException objEx)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, objEx.Message));
				sendErrorDetect();
			}	
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
				sendErrorDetect();
			}
			return retVal;
		}

		/// <summary>
		/// Receives the async.
		/// </summary>
		/// <returns><c>true</c>, if async was received, <c>false</c> otherwise.</returns>
		/// <param name="readCount">Read count.</param>
		public bool receiveAsync(SOCKET_RECEIVE_TYPE_e type, int readCount = -1, byte receiveSubType = 0)
		{
            bool retVal = false;

			try
			{
				// A LEN receive needs a positive byte count; otherwise it returns false and no
				// read starts.
				if (type== SOCKET_RECEIVE_TYPE_e.SOCKET_RECEIVE_LEN && readCount <= 0)
				{
					return false;
				}

				if (mClientSocket.Connected)
				{
					// Stores the original requested total before readCount may be replaced below,
					// so parseWithLAN can compare all buffered bytes against it.
					mReqReadLength = readCount;
					mLangthSubType = receiveSubType;
					mSocketReceiveType = type;
					// With the default of -1, the read buffer is 1024 bytes; in LEN mode the
					// buffer matches the requested length, although a single read may return fewer
					// bytes.
					if (readCount == -1)
					{
						readCount = SOCKET_READ_COUNT;
					}
					StateObject stateObj = new StateObject(readCount, mClientSocket);

					// Arms a 15-second timeout for this read; if receiveCallback has not disposed
					// the source by then, readTimeout reports error -2.
					mReadOutTokenSource = new CancellationTokenSource();
					mReadOutTokenSource.Token.Register(readTimeout);
					mReadOutTokenSource.CancelAfter(15000);
                    
					SocketError err;

					// mRecvBytes is not cleared here, so bytes left over from an earlier message
					// are parsed together with the new data.
					mClientSocket.BeginReceive(stateObj.sBuffer, 0, stateObj.sBuffer.Length, 0, out err, new AsyncCallback(receiveCallback), stateObj);
					if (!isSocketEror(err))
					{
						retVal = true;
					}
					else
					{
						MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", this.GetType().Name, MxUtils.getCallerName("receiveAsync"));
					}
				}
				else
				{
					MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, ">>>>>>>>>>>Client Disconnect");
				}
			}
			catch (SocketException soEx)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, soEx.Message));
				receiveErrorDetect();
			}
			catch (ObjectDisposedException objEx)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, objEx.Message));
				receiveErrorDetect();
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
				receiveErrorDetect();
			}

			return retVal;
		}

		/// <summary>
		/// Receives the async for remaing.
		/// </summary>
		/// <returns><c>true</c>, if async for remaing was received, <c>false</c> otherwise.</returns>
		/// <param name="type">Type.</param>
		/// <param name="readCount">Read count.</param>
		/// <param name="receiveSubType">Receive sub type.</param>
		private bool receiveAsyncForRemaing(SOCKET_RECEIVE_TYPE_e type, int readCount = -1, byte receiveSubType = 0)
		{
			// Called from inside receiveCallback while mlockObj is held; unlike receiveAsync it
			// leaves mReqReadLength alone, so the original LEN total still governs the parse.
			bool retVal = false;

			try
			{
				if (type == SOCKET_RECEIVE_TYPE_e.SOCKET_RECEIVE_LEN && readCount <= 0)
				{
					return false;
				}

				if (mClientSocket.Connected)
				{
					mLangthSubType = receiveSubType;
					mSocketReceiveType = type;
					// readCount here is either the missing LEN byte count or 1024 for EOM, which
					// sets the size of the next read.
					StateObject stateObj = new StateObject(readCount, mClientSocket);

					// The previous source was disposed at the start of receiveCallback, so
					// replacing it here does not leave an earlier timeout armed.
					mReadOutTokenSource = new CancellationTokenSource();
					mReadOutTokenSource.Token.Register(readTimeout);
					mReadOutTokenSource.CancelAfter(15000);

					SocketError err;
					mClientSocket.BeginReceive(stateObj.sBuffer, 0, stateObj.sBuffer.Length, 0, out err, new AsyncCallback(receiveCallback), stateObj);

					if (!isSocketEror(err))
					{
						retVal = true;
					}
					else
					{
						MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", this.GetType().Name, MxUtils.getCallerName("receiveAsyncForRemaing"));
					}
				}
				else
				{
					MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "<<<<<<<<<<<<<<Client Disconnect");
				}
			}
			catch (SocketException soEx)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, soEx.Message));
				receiveErrorDetect();
			}
			catch (ObjectDisposedException objEx)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, objEx.Message));
				receiveErrorDetect();
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
				receiveErrorDetect();
			}

			return retVal;
		}

        /// <summary>
        /// Readtimeout this instance.
        /// </summary>
        private void readTimeout()
        {
            // Runs on the thread that raises the cancellation, without taking mlockObj; it reports
            // the timeout but does not cancel the pending BeginReceive, so data arriving later is
            // still processed.
            try
            {                
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "READ TIME OUT --------------------------------------------");
                if (mListener != null)
                {
                    // The literal -2 is passed as the error code rather than an MxError value.
                    int error = -2;
                    // The listener method depends on the last receive mode; if no mode was set,
                    // nothing is reported.
                    switch (mSocketReceiveType)
                    {
                        case SOCKET_RECEIVE_TYPE_e.SOCKET_RECEIVE_EOM:
                            {
                                mListener.onReceiveEOMResult(mParentSocket, null, error);
                            }
                            break;

                        case SOCKET_RECEIVE_TYPE_e.SOCKET_RECEIVE_LEN:
                            {
                                mListener.onReceiveLENResult(mParentSocket, null, error, mLangthSubType);
                            }
                            break;
                            
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
        #endregion
    }
}
