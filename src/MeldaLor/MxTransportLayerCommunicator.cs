/*
 * Keeps a single MxSocket for an owning task and relays that socket's results back to the task.
 * connect replaces any previous socket under a lock, then starts the asynchronous connect outside
 * the lock. send and receive pass through to whichever socket is current. The socket calls back
 * through the IMxSocket methods, and a callback reaches the owner only when it comes from the
 * current socket and the owner is still alive, so results from a replaced socket are dropped.
 */
using System;
using System.Reflection;

namespace MeldaLor
{
    public class MxTransportLayerCommunicator : IMxSocket
    {
        /// <summary>
        /// Held weakly so this object does not keep the owning task alive; once the task is
        /// collected, mOwner reads null and callbacks go nowhere.
        /// </summary>
        private WeakReference mWeakOwner;
        private MxSocket mSocket;
        private readonly object mLockObj = new object();

        public MxP2PCommunicationManager mP2PManager { get; set; }

        public MxBaseTask mOwner
        {
            get { return mWeakOwner != null ? mWeakOwner.Target as MxBaseTask : null; }
            set { mWeakOwner = value != null ? new WeakReference(value) : null; }
        }

        public bool isConnected()
        {
            // Read once into a local so that a concurrent close, which nulls mSocket, cannot
            // change it between the checks.
            MxSocket socket = mSocket;
            return socket != null && socket.mSocket != null && socket.mSocket.mClientSocket != null && socket.mSocket.mClientSocket.Connected;
        }

        public bool connect(string ipAddress, int port, string tag, int connectTimeOut)
        {
            MxSocket socket;
            lock (mLockObj)
            {
                // close takes mLockObj again; Monitor locks are reentrant, so this does not
                // deadlock.
                close();
                socket = new MxSocket(tag, this, ipAddress, port);
                socket.mShouldRetainSocket = true;
                mSocket = socket;
            }
            return socket.connectAsync(connectTimeOut);
        }

        public bool send(byte[] data)
        {
            // Same local copy as in isConnected; after close this returns false instead of
            // throwing.
            MxSocket socket = mSocket;
            return socket != null && socket.sendAsync(data);
        }

        public bool receive(SOCKET_RECEIVE_TYPE_e type, int readCount, byte receiveSubType)
        {
            MxSocket socket = mSocket;
            return socket != null && socket.receiveAsync(type, readCount, receiveSubType);
        }

        public void close()
        {
            try
            {
                MxSocket socket;
                // Only the swap happens under the lock; disconnect and dispose run after it, on a
                // socket no longer reachable through mSocket.
                lock (mLockObj)
                {
                    socket = mSocket;
                    mSocket = null;
                }
                if (socket != null)
                {
                    socket.disconnect();
                    socket.dispose();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private MxBaseTask ownerFor(MxSocket sockObj)
        {
            return (sockObj != null && sockObj == mSocket) ? mOwner : null;
        }

        public void onConnectResult(MxSocket sockObj, int errorCode)
        {
            ownerFor(sockObj)?.onTransportConnect(errorCode);
        }

        public void onDisconnect(MxSocket sockObj, int errorCode)
        {
            // A disconnect reaches the owner as an end-of-message receive with no bytes and
            // ERR_RECV_SOCK_EOM, whatever errorCode was.
            ownerFor(sockObj)?.onTransportReceiveEOM(null, MxError.ERR_RECV_SOCK_EOM);
        }

        public void onSendResult(MxSocket sockObj, byte[] sendBytes, int errorCode)
        {
            ownerFor(sockObj)?.onTransportSend(sendBytes, errorCode);
        }

        public void onReceiveEOMResult(MxSocket sockObj, byte[] recvBytes, int errorCode)
        {
            ownerFor(sockObj)?.onTransportReceiveEOM(recvBytes, errorCode);
        }

        public void onReceiveLENResult(MxSocket sockObj, byte[] recvBytes, int errorCode, byte receiveSubType)
        {
            ownerFor(sockObj)?.onTransportReceiveLEN(recvBytes, errorCode, receiveSubType);
        }
    }
}
