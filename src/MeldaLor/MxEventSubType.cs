/*
 * Byte-sized phase codes for an event: STOP 0, START 1, FAIL 2.
 */
namespace MeldaLor
{
    public enum MxEventSubType : byte
    {
        STOP = 0x00,
        START = 0x01,
        FAIL = 0x02
    }
}
