/*
 * Live-stream start callbacks for one task and channel. Each downloaded media frame, errors, the
 * started and retry notices, and the stop result arrive on separate methods, and every method
 * passes the originating task so one listener can serve several tasks.
 */
using STUN;
using System;
using Newtonsoft.Json.Linq;
using Android.Media;

namespace MeldaLor
{
    public interface IMxStartLiveStreamTaskListner
    {
        void onStartLiveTaskMediaDownload(MxStartLiveStreamTask startTask, MxChannelDBModel chnlDbModel, int errorCode, MxMediaFrame downloadedFrame);
        void onStartLiveTaskError(MxStartLiveStreamTask startTask, MxChannelDBModel chnlDbModel, int errorCode, String errorMsg);
        void onStartLiveTaskStarted(MxStartLiveStreamTask startTask, MxChannelDBModel chnlDbModel);
        void onStartLiveTaskRetry(MxStartLiveStreamTask startTask, MxChannelDBModel chnlDbModel);
        void onStopLiveStreamResult(MxStartLiveStreamTask startTask, MxChannelDBModel chnlDbModel, int errorCode, string errorMsg);
    }
}
