/*
 * Byte toolbar codes 0x01 to 0x09, with the same names as RPBToolBarType plus an RPB_ prefix and
 * the same values. Zero is not a member.
 */
namespace MeldaLor
{
    public enum MxRPBToolBarType : byte
    {
        RPB_TOOLBAR_AUDIO = 0x01,
        RPB_TOOLBAR_REVERSE_PLAY = 0x02,
        RPB_TOOLBAR_STOP = 0x03,
        RPB_TOOLBAR_FORWARD_PLAY = 0x04,
        RPB_TOOLBAR_CLIP_DOWNLOAD = 0x05,
        RPB_TOOLBAR_FAST_REVERSE = 0x06,
        RPB_TOOLBAR_SPEED_TITLE = 0x07,
        RPB_TOOLBAR_FAST_FORWARD = 0x08,
        RPB_TOOLBAR_NONE = 0x09
    }
}
