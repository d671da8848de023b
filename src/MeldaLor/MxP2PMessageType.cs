/*
 * Implicitly numbered byte codes 0 to 3, with Default last at 3.
 */
namespace MeldaLor
{
    public enum MxP2PMessageType : byte
    {
        P2PSession,
        Control,
        Data,
        Default
    };
}
