/*
 * Pinch-and-pan state: disable 0, enable 1, reset 2.
 */
namespace MeldaLor
{
    public enum Surface_Pinch_Pan_State_e
    {
        SURFACE_PINCH_AND_PAN_DISABLE = 0,
        SURFACE_PINCH_AND_PAN_ENABLE,
        SURFACE_PINCH_AND_PAN_RESET,
    }
}
