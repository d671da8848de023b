/*
 * Byte codec codes skip 0x04, so h265 is 0x05 and casting 4 gives an unnamed value.
 */
namespace MeldaLor
{
    public enum MxVideoCodecType : byte
    {
        none = 0x00,
        mjpeg = 0x01,
        h264 = 0x02,
        mpeg4 = 0x03,
        h265 = 0x05,
    }
}
