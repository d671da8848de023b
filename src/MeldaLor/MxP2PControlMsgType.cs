/*
 * Byte code space for control messages, with only LOGIN defined, at zero.
 */
namespace MeldaLor
{
    public enum MxP2PControlMsgType : byte
    {
        LOGIN = 0x00,
    };
}
