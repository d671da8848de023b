/*
 * A single callback reports a change-live-stream task's outcome for a channel, with an error code
 * and message.
 */
using STUN;
using System.Security.Cryptography;

namespace MeldaLor
{
    public interface IMxChangeLiveStreamTaskListener
    {
        void changeLiveStreamTaskResult(MxChangeLiveStreamTask task, MxChannelDBModel chnlDbModel, int errorCode, string errorMsg);
    }
}
