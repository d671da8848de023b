/*
 * PTZ task results for pan-tilt, zoom and tour resume, each passing the originating task, the
 * channel model, an error code and a message.
 */
using System;
using STUN;

namespace MeldaLor
{
    /// <summary>
    /// Pan-tilt results carry the MxPTZSetPanTiltTask that produced them.
    /// </summary>
    public interface IMxPTZPanTiltTaskListener
    {
        void onPTZPanTiltTaskResult(MxPTZSetPanTiltTask task, MxChannelDBModel chnlModel, int errorCode, String errorMsg);
    }

    public interface IMxPTZSetZoomTaskListener
    {
        void onPTZSetZoomTaskResult(MxPTZSetZoomTask task, MxChannelDBModel chnlModel, int errorCode, String errorMsg);
    }

    public interface IMxPTZResumeTourTaskListener
    {
        void onPTZResumeTourTaskResult(MxPTZResumeTourTask task, MxChannelDBModel chnlModel, int errorCode, String errorMsg);
    }
}
