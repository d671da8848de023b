/*
 * Push enable and push status results each arrive as a single error code.
 */
using STUN;
using Newtonsoft.Json.Linq;

namespace MeldaLor
{
    public interface IMxEnablePushTaskListener
    {
        void onEnablePushResult(int errorCode);
    }

    public interface IMxGetPushStatusTaskListener
    {
        void onGetPushStatusResult(int errorCode);
    }
}
