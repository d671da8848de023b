/*
 * Byte codes 0 to 3: Cloud_Server is 0, followed by the three P2P kinds.
 */
namespace MeldaLor
{
    public enum MxUDPConnMsgType : byte
    {
        Cloud_Server,
        P2P_Session,
        P2P_Control,
        P2P_Data
    };
}
