/*
 * Extends the UDP header with a session message type, device and session id strings, and a
 * DateTime timestamp.
 */
using System;

namespace MeldaLor
{
    public class MxP2PUDPSessionModel : MxP2PUDPBaseModel
    {
        public MxP2PSessionMsgType mP2PSessionMsgType { get; set; }
        public String? mP2PDeviceId { get; set; }
        public String? mP2PSessionId { get; set; }
        public DateTime mTimeStemp { get; set; }

        public MxP2PUDPSessionModel() { }
    }
}
