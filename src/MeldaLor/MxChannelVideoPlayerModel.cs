/*
 * Pairs a channel's database record with the video player that shows it.
 */
using System;

namespace MeldaLor
{
    public class MxChannelVideoPlayerModel
    {
        public MxChannelDBModel mChannelDBModel;
        public IMxVideoPlayer mVideoPlayer;

        public MxChannelVideoPlayerModel(MxChannelDBModel channelDBModel, IMxVideoPlayer videoPlayer)
        {
            mChannelDBModel = channelDBModel;
            mVideoPlayer = videoPlayer;
        }
    }
}
