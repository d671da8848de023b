/*
 * Logout results arrive on separate success and failure callbacks; only success carries the device
 * model.
 */
using STUN;

namespace MeldaLor
{
    public interface IMxLogoutTaskListener
    {
        void onLogoutSuccess(MxLogoutTask task, MxDeviceDBModel deviceDbModel);
        void onLogoutFail(MxLogoutTask task, int errorCode, string errorMsg);
    }
}
