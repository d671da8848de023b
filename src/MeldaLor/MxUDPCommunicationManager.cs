/*
 * Registers with the base manager in UDP mode and passes identifier for both identifier arguments.
 * Even so, initSocket never opens a socket: it logs that TCP P2P mode should be used, sets
 * localPort to 0 and returns ERR_INIT_SOCK.
 */
using System;
using System.Reflection;

namespace MeldaLor
{
    public class MxUDPCommunicationManager : MxP2PCommunicationManager
    {
        public MxUDPCommunicationManager(string identifier, MxCommunicationEP endPoint)
            : base(identifier, endPoint, MxP2PConnectionMode.UDP, identifier)
        {
        }

        public override sbyte initSocket(string localIp, string remoteIp, int remotePort, out int localPort)
        {
            localPort = 0;
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1} : UDP transport is not available, use TCP P2P mode", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
            return MxError.ERR_INIT_SOCK;
        }
    }
}
