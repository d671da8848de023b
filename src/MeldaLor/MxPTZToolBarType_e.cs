/*
 * PTZ toolbar selection numbered 0 to 3, with NONE at zero.
 */
namespace MeldaLor
{
    public enum MxPTZToolBarType_e
    {
        PTZ_TOOLBAR_NONE,
        PTZ_TOOLBAR_ZOOM_IN,
        PTZ_TOOLBAR_ZOOM_OUT,
        PTZ_TOOLBAR_PTZ_TOUR,
    }
}
