/*
 * Byte codes 0x01 to 0x09 that match MxRPBToolBarType value for value, so the two convert
 * correctly by casting.
 */
namespace MeldaLor
{
    public enum RPBToolBarType : byte
    {
        TOOLBAR_AUDIO = 0x01,
        TOOLBAR_REVERSE_PLAY = 0x02,
        TOOLBAR_STOP = 0x03,
        TOOLBAR_FORWARD_PLAY = 0x04,
        TOOLBAR_CLIP_DOWNLOAD = 0x05,
        TOOLBAR_FAST_REVERSE = 0x06,
        TOOLBAR_SPEED_TITLE = 0x07,
        TOOLBAR_FAST_FORWARD = 0x08,
        TOOLBAR_NONE = 0x09
    }
}
