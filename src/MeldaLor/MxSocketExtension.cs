using System;
using System.Net.Sockets;

namespace MeldaLor
{
	public class StateObject
	{
		byte[] m_buffer = null;
		/// <summary>
		/// Must be non-negative. Otherwise resetBuffer logs the error and sBuffer stays null.
		/// </summary>
		public int sBuffSize = -1;

		internal byte[] sBuffer { get => m_buffer; set => m_buffer = value; }
		internal Socket sSocket { get; set; }

		internal StateObject(int size,Socket sock)
		{
			sBuffSize = size;
			resetBuffer();
			sSocket = sock;
		}

		public void resetBuffer()
        {
			try
			{
				// Cleared first, so a failed allocation leaves null rather than the old buffer.
				sBuffer = null;
				sBuffer = new byte[sBuffSize];
			}
			catch (Exception ex)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}


	}

	public static class MxSocketExtension
	{
		/*
			method to get the connected status of the socket
			Reason for this extension :
				1. Socket.connected property doesn't update the status if the socket gets disconnected.
				2. Poll this socket and get the status of connection. 
		 */
		public static bool IsSocketConnected(this Socket sock)
		{
			
			try
			{
				// Waits up to 1000 microseconds. A socket that reads as ready but has nothing
				// available means the peer closed. Any exception reports the socket as not
				// connected.
				return !(sock.Poll(1000, SelectMode.SelectRead) && sock.Available == 0) && sock.Connected;
			}
			catch (SocketException se)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, se.Message);
			}
			catch (Exception e)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
			}

			return false;
		}
	}
}
