/*
 * Two-way mode numbered 0 to 2, so a new field defaults to TWO_WAY_NONE_MODE.
 */
namespace MeldaLor
{
    public enum MxTwoWayCommMode_e
    {
        TWO_WAY_NONE_MODE,
        TWO_WAY_DEVICE_MODE,
        TWO_WAY_CHANNEL_MODE
    }
}
