/*
 * Reports the fetched phone number for a channel, with an error code and message.
 */
using STUN;

namespace MeldaLor
{
    public interface IMxGetMobileNoTaskListner
    {
        void mobileNoTaskResult(MxGetMobileNoTask task, MxChannelDBModel chnlDbModel, string phoneNo, int errorCode, string errorMsg);
    }
}
