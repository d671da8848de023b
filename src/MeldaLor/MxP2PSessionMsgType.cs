/*
 * Byte codes 0 to 9 in declared order. Each request code is followed by its response code, the
 * handshake adds an ACK, and CLOSE is 9.
 */
namespace MeldaLor
{
    public enum MxP2PSessionMsgType : byte
    {
        HEARTBEAT_REQ,
        HEARTBEAT_RESP,
        HANDSHAKE_REQ,
        HANDSHAKE_RESP,
        HANDSHAKE_ACK,
        HOLD_REQ,
        HOLD_RESP,
        RESUME_REQ,
        RESUME_RESP,
        CLOSE
    };
}
