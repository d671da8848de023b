/*
 * P2P login progress callbacks: the device login response, a signal that relay fallback is needed,
 * stepwise status updates, and getEvent.
 */
namespace MeldaLor
{
    public interface IMxP2PLoginManagerListener
    {
        void onDeviceLoginResponse(int error, MxDeviceDBModel deviceDBModel);

        void onFallbackToRelayRequires(int error);

        /// <summary>
        /// With the defaults, a call passing only the status reports a successful step that is not
        /// a response and does not clear earlier statuses.
        /// </summary>
        void updateProcessStatus(LOGIN_PROCESS_STATUS loginStatus, bool isSuccess = true, bool isResponse = false, bool shouldClear = false);

        void getEvent();
    }
}
