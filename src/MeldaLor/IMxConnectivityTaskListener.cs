/*
 * A single callback reports whether connecting succeeded, with an error code.
 */
using STUN;

namespace MeldaLor
{
    public interface IMxConnectivityTaskListener
    {
        void onConnectionResult(bool success, int error);
    }
}
