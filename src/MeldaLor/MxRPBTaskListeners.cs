/*
 * Callbacks for remote playback streams: session id completion, getting a play stream id,
 * stopping, resuming, pausing and clearing a stream, and playback media delivery.
 */
using System;
using STUN;
using Newtonsoft.Json.Linq;

namespace MeldaLor
{
    /// <summary>
    /// Reports the session id result for a channel as an error code and message.
    /// </summary>
    public interface IMxRPBChannelManagerListener
    {
        void onRPBSessionIdCompletion(MxChannelDBModel chnlModel, int errorCode, String errorMsg);
    }

    /// <summary>
    /// Each stream-control listener from here on passes its own task type, channel model, error
    /// code and message.
    /// </summary>
    public interface IMxRPBPlayStrmIDTaskListener
    {
        void onRPBGetStreamIDTaskResult(MxRPBGetPlayStrmIDTask task, MxChannelDBModel chnlModel, int errorCode, String errorMsg);
    }

    public interface IMxRPBStopStrmTaskListener
    {
        void onRPBStopStreamTaskResult(MxRPBStreamStopTask task, MxChannelDBModel chnlModel, int errorCode, String errorMsg);
    }

    public interface IMxRPBResumeStrmTaskListener
    {
        void onRPBResumeStreamTaskResult(MxRPBStreamResumeTask task, MxChannelDBModel chnlModel, int errorCode, String errorMsg);
    }

    public interface IMxRPBPauseStrmTaskListener
    {
        void onRPBStrmPauseTaskResult(MxRPBStreamPauseTask task, MxChannelDBModel chnlModel, int errorCode, String errorMsg);
    }

    public interface IMxRPBClearStrmTaskListener
    {
        void onRPBClearStreamTaskResult(MxRPBStreamIdClearTask task, MxChannelDBModel chnlModel, int errorCode, String errorMsg);
    }

    /// <summary>
    /// The method names match IMxStartLiveStreamTaskListner but take MxRPBStreamPlayTask, so a
    /// class implementing both interfaces gets overloads distinguished by the task type.
    /// </summary>
    public interface IMxRPBStreamPlayListener
    {
        void onStartLiveTaskMediaDownload(MxRPBStreamPlayTask startTask, MxChannelDBModel chnlDbModel, int errorCode, MxMediaFrame downloadedFrame);
        void onStartLiveTaskError(MxRPBStreamPlayTask startTask, MxChannelDBModel chnlDbModel, int errorCode, String errorMsg);
        void onStartLiveTaskStarted(MxRPBStreamPlayTask startTask, MxChannelDBModel chnlDbModel);
        void onStartLiveTaskRetry(MxRPBStreamPlayTask startTask, MxChannelDBModel chnlDbModel);
    }
}
