/*
 * Zoom direction as an int: out is 0, in is 1.
 */
namespace MeldaLor
{
    public enum PTZ_ZOOM_TYPE_e {
        PTZ_ZOOM_OUT = 0,
        PTZ_ZOOM_IN   = 1
    }
}
