/*
 * Wraps an MxIosAndroidSocket and forwards connect, disconnect, send, receive and dispose calls to
 * it. Each forwarding method catches any exception, logs it with the declaring type and method
 * name, and returns false or simply returns instead of throwing. The properties read through to
 * the wrapped socket. If building the inner socket fails, mSocket stays null, and every later
 * forwarding call logs the resulting exception and returns false.
 */
using System;
using System.Reflection;
using System.Net.Sockets;
using System.Timers;

namespace MeldaLor
{
    public class MxSocket
    {
        /// <summary>
        /// Set once in the constructor; every property and method below reads its state from this
        /// object rather than from fields of its own.
        /// </summary>
        public MxIosAndroidSocket mSocket;

        /// <summary>
        /// Getters fall back to null, 0, false or an empty string when mSocket is null, but setters
        /// dereference it directly and throw in that case.
        /// </summary>
        public string mIpAddr { get { return mSocket != null ? mSocket.mIpAddr : null; } set { mSocket.mIpAddr = value; } }
        public int mPort { get { return mSocket != null ? mSocket.mPort : 0; } set { mSocket.mPort = value; } }
        public bool mShouldContinue { get { return mSocket != null ? mSocket.mShouldContinue : false; } set { mSocket.mShouldContinue = value; } }
        public IMxSocket mListener { get { return mSocket != null ? mSocket.mListener : null; } set { mSocket.mListener = value; } }
        /// <summary>
        /// The private setter discards its value, so the identifier can only come from the inner
        /// socket.
        /// </summary>
        public string mSockIdentifier { get { return mSocket != null ? mSocket.mSockIdentifier : string.Empty; } private set { } }
        /// <summary>
        /// Unlike the other properties, this getter has no null check either.
        /// </summary>
        public bool mShouldRetainSocket { get { return mSocket.mShouldRetainSocket; } set { mSocket.mShouldRetainSocket = value; } }
        //==========================================================

        public MxSocket(string cmdTag, IMxSocket delegt, string ipAddress, int port = 8000)
        {
            try
            {
                // Passing this gives the inner socket a reference back to its wrapper.
                mSocket = new MxIosAndroidSocket(this, cmdTag, delegt, ipAddress, port);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Only logs the type and caller name; it does not release the inner socket, so dispose
        /// must be called explicitly.
        /// </summary>
        ~MxSocket()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", GetType().Name, MxUtils.getCallerName());
        }

        public bool connectAsync(int connectionTimer = 15000) //default 15 secs
        {
            bool retValue = false;

            try
            {
                retValue = mSocket.connectAsync(connectionTimer);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{ MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }

            return retValue;
        }

        /// <summary>
        /// Behaves exactly like disconnectAsync, since both forward to mSocket.disconnectAsync.
        /// </summary>
        public bool disconnect()
        {
            bool retValue = false;

            try
            {
                retValue = mSocket.disconnectAsync();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{ MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }

            return retValue;
        }

        public bool disconnectAsync()
        {
            bool retValue = false;

            try
            {
                retValue = mSocket.disconnectAsync();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{ MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }

            return retValue;
        }

        public bool sendAsync(byte[] data)
        {
            bool retValue = false;
            try
            {
                retValue = mSocket.sendAsync(data);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{ MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }

            return retValue;
        }

        /// <summary>
        /// Defaults of -1 and 0 are forwarded unchanged, so the inner socket decides what they
        /// mean.
        /// </summary>
        public bool receiveAsync(SOCKET_RECEIVE_TYPE_e type, int readCount = -1, byte receiveSubType = 0)
        {
            bool retValue = false;
            try
            {
                retValue = mSocket.receiveAsync(type, readCount, receiveSubType);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{ MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }

            return retValue;
        }

        /// <summary>
        /// Returns nothing, so a failure here shows up only in the exception log.
        /// </summary>
        public void dispose()
        {
            try
            {
                mSocket.dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{ MethodInfo.GetCurrentMethod().DeclaringType} - {MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }
    }
}
