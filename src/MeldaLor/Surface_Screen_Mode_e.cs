/*
 * Screen mode: full screen is 0 and SURFACE_SCREEN_MODE_4_IS_TO_3 is 1.
 */
namespace MeldaLor
{
    public enum Surface_Screen_Mode_e
    {
        SURFACE_SCREEN_MODE_FULL_SCREEN = 0,
        SURFACE_SCREEN_MODE_4_IS_TO_3,
    }
}
