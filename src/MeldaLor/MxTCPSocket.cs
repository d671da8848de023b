/*
 * Manages one TCP endpoint that can connect out directly, retry connects for hole punching or
 * relay, and listen for one inbound connection. mSocket is the active connection used by sendData
 * and receiveData. startListening and acceptCallback park an inbound connection in mAcceptedSocket
 * until updateListeningSocket makes it the active one. reconnectSocket records the port it binds,
 * later binds reuse that port, and address reuse is enabled so these binds can share it. Results
 * of background connects and accepts reach the listener through IMxListener callbacks on worker
 * threads, and the listener is held only weakly.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;

namespace MeldaLor
{
    public class MxTCPSocket : IDisposable
    {
        /// <summary>
        /// Callbacks arrive on thread-pool or socket completion threads, not on the thread that
        /// started the operation.
        /// </summary>
        public interface IMxListener
        {
            void onSocketListenResult(sbyte result, EndPoint remoteEP);
            void onConnectCallback(sbyte result, EndPoint remoteEP);
        }

        private const int CONNECT_TIME_OUT = 5000;

        /// <summary>
        /// Guards swaps of the three socket fields; sockets are closed outside the lock through the
        /// detached reference.
        /// </summary>
        private readonly object mLockObj = new object();
        private string mLocalIp;
        /// <summary>
        /// Set from the socket bound by reconnectSocket and reused by every later bind, including
        /// the listening socket.
        /// </summary>
        private int mLocalPort;
        private string mRemoteIp;
        private int mRemotePort;
        private string mIdentifier;
        /// <summary>
        /// A weak reference, so this object does not keep the listener alive; once the listener is
        /// collected or cleared, callbacks are skipped.
        /// </summary>
        private WeakReference mWeakListener;
        private Socket mSocket;
        private Socket mListenerSocket;
        private Socket mAcceptedSocket;

        private IMxListener mListener
        {
            get { return mWeakListener != null ? mWeakListener.Target as IMxListener : null; }
            set { mWeakListener = value != null ? new WeakReference(value) : null; }
        }

        public MxTCPSocket(string localIp, string remoteIp, int remotePort, string identifier, IMxListener listener)
        {
            mLocalIp = localIp;
            mRemoteIp = remoteIp;
            mRemotePort = remotePort;
            mIdentifier = identifier;
            mListener = listener;
        }

        public sbyte initTCPConnection(out int localPort)
        {
            localPort = 0;
            try
            {
                if (reconnectSocket() != MxError.ERR_NONE)
                {
                    return MxError.ERR_INIT_SOCK;
                }
                localPort = mLocalPort;

                // IPAddress.Parse accepts only literal addresses; a host name throws and ends up
                // as ERR_SOCK_CONNECT.
                IAsyncResult result = mSocket.BeginConnect(new IPEndPoint(IPAddress.Parse(mRemoteIp), mRemotePort), null, null);
                // On timeout the socket is closed, so another attempt needs a new call to
                // initTCPConnection or reconnectSocket.
                if (!result.AsyncWaitHandle.WaitOne(CONNECT_TIME_OUT))
                {
                    closeTCPConnection();
                    return MxError.ERR_SOCK_CONNECT;
                }
                // EndConnect throws if the connection was refused, and the catch turns that into
                // ERR_SOCK_CONNECT.
                mSocket.EndConnect(result);
                return MxError.ERR_NONE;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                return MxError.ERR_SOCK_CONNECT;
            }
        }

        /// <summary>
        /// Only stored for the next initTCPConnection; hole punching and relay take their addresses
        /// as arguments.
        /// </summary>
        public void setConnectionParams(string remoteIp, int remotePort)
        {
            mRemoteIp = remoteIp;
            mRemotePort = remotePort;
        }

        public sbyte reconnectSocket()
        {
            try
            {
                // Closes the previous socket first so its port is free for the new bind.
                closeTCPConnection();
                Socket socket = createBoundSocket();
                mLocalPort = ((IPEndPoint)socket.LocalEndPoint).Port;
                lock (mLockObj)
                {
                    mSocket = socket;
                }
                return MxError.ERR_NONE;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                return MxError.ERR_SOCK_BIND;
            }
        }

        public sbyte startListening()
        {
            try
            {
                closeListenerSocket();
                Socket listener = createBoundSocket();
                // Backlog of one; only a single inbound connection is accepted.
                listener.Listen(1);
                lock (mLockObj)
                {
                    mListenerSocket = listener;
                }
                // Only one accept is started, and nothing re-arms the listener after it completes.
                listener.BeginAccept(acceptCallback, listener);
                return MxError.ERR_NONE;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                return MxError.ERR_SOCKET_LISTENING;
            }
        }

        public void doHolePunching(string remoteIp, int remotePort, string attempts)
        {
            int count;
            // A missing, non-numeric or non-positive attempts value falls back to a single try.
            if (!int.TryParse(attempts, out count) || count < 1)
            {
                count = 1;
            }
            // Returns at once; the result arrives through onConnectCallback.
            Task.Run(() => connectToRemote(remoteIp, remotePort, count));
        }

        public void doRelayConnection(string relayIp, int relayPort)
        {
            Task.Run(() => connectToRemote(relayIp, relayPort, 1));
        }

        public void updateListeningSocket()
        {
            lock (mLockObj)
            {
                // With no accepted connection, this only closes the listener and leaves mSocket
                // unchanged.
                if (mAcceptedSocket != null)
                {
                    closeSocket(mSocket);
                    // The accepted socket is detached here before closeListenerSocket runs,
                    // because that method closes any socket still parked in mAcceptedSocket.
                    mSocket = mAcceptedSocket;
                    mAcceptedSocket = null;
                }
            }
            closeListenerSocket();
        }

        public void closeListenerSocket()
        {
            Socket listener;
            Socket accepted;
            lock (mLockObj)
            {
                listener = mListenerSocket;
                accepted = mAcceptedSocket;
                mListenerSocket = null;
                mAcceptedSocket = null;
            }
            closeSocket(accepted);
            closeSocket(listener);
        }

        public void closeTCPConnection()
        {
            Socket socket;
            lock (mLockObj)
            {
                socket = mSocket;
                mSocket = null;
            }
            closeSocket(socket);
        }

        public sbyte sendData(byte[] data)
        {
            try
            {
                // The field is read once into a local, so a concurrent close that nulls mSocket
                // cannot cause a null dereference mid-send; a socket closed underneath throws and
                // is caught.
                Socket socket = mSocket;
                if (socket == null || !socket.Connected || data == null)
                {
                    return MxError.ERR_SEND_TO_SOCK;
                }
                int offset = 0;
                while (offset < data.Length)
                {
                    // Send may take fewer bytes than asked, so the loop continues from offset
                    // until all of data has gone.
                    int sent = socket.Send(data, offset, data.Length - offset, SocketFlags.None);
                    if (sent <= 0)
                    {
                        return MxError.ERR_SEND_TO_SOCK;
                    }
                    offset += sent;
                }
                return MxError.ERR_NONE;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                return MxError.ERR_SEND_TO_SOCK;
            }
        }

        public sbyte receiveData(int length, out byte[] buffer)
        {
            buffer = null;
            try
            {
                Socket socket = mSocket;
                // A length of 0 returns an empty buffer with ERR_NONE.
                if (socket == null || !socket.Connected || length < 0)
                {
                    return MxError.ERR_RECV_TO_SOCK;
                }
                byte[] data = new byte[length];
                int offset = 0;
                while (offset < length)
                {
                    int read = socket.Receive(data, offset, length - offset, SocketFlags.None);
                    // A zero read means the peer closed the connection; bytes already read are
                    // discarded and buffer stays null.
                    if (read <= 0)
                    {
                        return MxError.ERR_RECV_TO_SOCK;
                    }
                    offset += read;
                }
                buffer = data;
                return MxError.ERR_NONE;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                return MxError.ERR_RECV_TO_SOCK;
            }
        }

        public byte[] getReceivedData(int length)
        {
            byte[] buffer;
            // Returns null for any failure, so callers cannot tell a closed peer from a missing
            // socket.
            return receiveData(length, out buffer) == MxError.ERR_NONE ? buffer : null;
        }

        public void Dispose()
        {
            try
            {
                // Cleared first, so a background connect that finishes during disposal does not
                // call back.
                mListener = null;
                closeListenerSocket();
                closeTCPConnection();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private Socket createBoundSocket()
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            try
            {
                // A platform-specific raw option is added on systems other than Windows; if the
                // platform rejects it, the socket is bound without it.
                if (!OperatingSystem.IsWindows())
                {
                    socket.SetRawSocketOption(1, OperatingSystem.IsLinux() ? 15 : 0x200, BitConverter.GetBytes(1));
                }
            }
            catch (SocketException)
            {
            }
            IPAddress localAddress;
            if (string.IsNullOrEmpty(mLocalIp) || !IPAddress.TryParse(mLocalIp, out localAddress))
            {
                // An empty or unparseable local IP binds on all interfaces.
                localAddress = IPAddress.Any;
            }
            socket.Bind(new IPEndPoint(localAddress, mLocalPort));
            return socket;
        }

        private void connectToRemote(string remoteIp, int remotePort, int attempts)
        {
            sbyte result = MxError.ERR_HOLE_PUNCH;
            EndPoint remoteEP = null;
            // Stops at the first success; a connect that times out leaves result unchanged and
            // moves on to the next attempt.
            for (int attempt = 0; attempt < attempts && result != MxError.ERR_NONE; attempt++)
            {
                try
                {
                    remoteEP = new IPEndPoint(IPAddress.Parse(remoteIp), remotePort);
                    Socket socket = mSocket;
                    // The first attempt reuses an existing socket; every retry binds a fresh one
                    // through reconnectSocket, which closes the old one, and a bind failure ends
                    // the loop.
                    if (socket == null || attempt > 0)
                    {
                        if (reconnectSocket() != MxError.ERR_NONE)
                        {
                            break;
                        }
                        socket = mSocket;
                    }
                    IAsyncResult connect = socket.BeginConnect(remoteEP, null, null);
                    if (connect.AsyncWaitHandle.WaitOne(CONNECT_TIME_OUT))
                    {
                        socket.EndConnect(connect);
                        result = MxError.ERR_NONE;
                    }
                }
                catch (Exception ex)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - connect to {1}:{2} failed, {3}", mIdentifier, remoteIp, remotePort, ex.Message);
                }
            }
            // Reports once per call while a listener is set, with ERR_HOLE_PUNCH when every
            // attempt failed; remoteEP is null if the address never parsed.
            mListener?.onConnectCallback(result, remoteEP);
        }

        private void acceptCallback(IAsyncResult result)
        {
            EndPoint remoteEP = null;
            sbyte status = MxError.ERR_SOCKET_LISTENING;
            try
            {
                Socket listener = result.AsyncState as Socket;
                // When the listener is closed, the pending accept completes with an exception
                // here, which is logged and ends without a callback.
                Socket accepted = listener.EndAccept(result);
                remoteEP = accepted.RemoteEndPoint;
                lock (mLockObj)
                {
                    closeSocket(mAcceptedSocket);
                    mAcceptedSocket = accepted;
                }
                status = MxError.ERR_NONE;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "{0} - accept stopped, {1}", mIdentifier, ex.Message);
                return;
            }
            mListener?.onSocketListenResult(status, remoteEP);
        }

        private static void closeSocket(Socket socket)
        {
            if (socket == null)
            {
                return;
            }
            try
            {
                // Shutdown runs only for connected sockets and its errors are ignored, so Close is
                // always reached.
                if (socket.Connected)
                {
                    socket.Shutdown(SocketShutdown.Both);
                }
            }
            catch (Exception)
            {
            }
            socket.Close();
        }
    }
}
