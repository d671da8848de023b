/*
 * Byte codes 0x00 to 0x09 naming event categories, each stored in a single byte.
 */
namespace MeldaLor
{
    public enum MxEventType : byte
    {
        ALL = 0x00,
        CAMERA = 0x01,
        SENSOR = 0x02,
        ALARM = 0x03,
        SYSTEM = 0x04,
        STORAGE = 0x05,
        NETWORK = 0x06,
        OTHER = 0x07,
        USER = 0x08,
        COSEC = 0x09,
    }
}
