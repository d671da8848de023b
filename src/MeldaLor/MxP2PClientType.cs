/*
 * Byte codes for peer device kinds start at 1, so zero has no member.
 */
namespace MeldaLor
{
    public enum MxP2PClientType : byte
    {
        NVR =  1,
        IP_CAMERA = 2,
        MOBILE = 3,
        DESKTOP = 4
    };
}
