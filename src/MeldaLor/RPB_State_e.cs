/*
 * Playback state numbered 0 to 2, numerically identical to MxRPB_State_e.
 */
namespace MeldaLor
{
    public enum RPB_State_e
    {
        RPB_State_STOP = 0,
        RPB_State_PLAY = 1,
        RPB_State_PAUSE = 2
    }
}
