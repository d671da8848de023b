/*
 * A single callback reports a user-rights task's result as an error code and message.
 */
using STUN;

namespace MeldaLor
{
    public interface IMxGetUserRightsTaskListener
    {
        void onGetUserRightsTaskResult(MxGetUserRightsTask task, int errorCode, string errorMsg);
    }
}
