/*
 * Holds one channel's link to a video player and a channel record, and gives subclasses shared
 * media fields, an error path and a frame splitter. Both links are kept as weak references, so the
 * player and model can be collected while this manager still exists. assignChannelVideoPlayer is
 * the main entry point. It stops the current stream through the startTaskDispose hook when the
 * channel changes, binds the new player and moves mState through Changing to Assigned, or to
 * Not_Assigned. getMobotixVideoAudio splits a combined payload into a JPEG video frame and a
 * trailing audio frame by scanning for 0xFF marker pairs.
 */
using System;
using System.Linq;
using System.Reflection;

namespace MeldaLor
{
    public class MxBaseChannelManager
    {
        /// <summary>
        /// Weak so this manager never keeps the player alive; callers must treat a null getter
        /// result as "no player", even after a non-null value was set.
        /// </summary>
        private WeakReference _videoPlayer;
        public IMxVideoPlayer mVideoPlayer
        {
            get
            {
                return (_videoPlayer != null) ? _videoPlayer.Target as IMxVideoPlayer : null;
            }
            set
            {
                _videoPlayer = new WeakReference(value);
            }
        }

        private WeakReference _channelModel;
        public MxChannelDBModel mChannelModel
        {
            get
            {
                return (_channelModel != null) ? _channelModel.Target as MxChannelDBModel : null;
            }
            set
            {
                _channelModel = new WeakReference(value);
            }
        }

        public string mChnlMobileNo { get; protected set; }
        public int mErrorCode { get; set; }

        protected MxMediaFrame mdownloadMediaFrame;
        protected volatile MxMediaQueue mVideoQueue;
        protected volatile MxMediaQueue mAudioQueue;

        protected MxDecoder mVideoDecoder;
        protected MxDecoderAudio mAudioDecoder;
        /// <summary>
        /// Changing is set only while assignChannelVideoPlayer runs; Not_Assigned means no channel
        /// record was given.
        /// </summary>
        protected enum MxChannelState : byte
        {
            Not_Assigned,
            Changing,
            Assigned
        }
        protected MxChannelState mState;
        protected byte mChannelNumber;

        public MxBaseChannelManager()
        {

        }

        /// <summary>
        /// The finalizer runs the same cleanup as an explicit dispose call, so dispose must
        /// tolerate fields that are already null.
        /// </summary>
        ~MxBaseChannelManager()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, GetType().Name + " : " + MxUtils.getCallerName() + " - ");
            dispose();
        }

        /// <summary>
        /// Releases the download frame, both queues and the video decoder in that order, then drops
        /// the player and model links; each field is nulled after release, so a second call does
        /// nothing more. Any exception is logged and not rethrown.
        /// </summary>
        public virtual void dispose()
        {
            try
            {
                if (mdownloadMediaFrame != null)
                {
                    mdownloadMediaFrame.Dispose();
                }

                mdownloadMediaFrame = null;

                if (mAudioQueue != null) mAudioQueue.Dispose();
                mAudioQueue = null;

                if (mVideoQueue != null) mVideoQueue.Dispose();
                mVideoQueue = null;

                if (mVideoDecoder != null)
                    mVideoDecoder.freeDecoder();
                mVideoDecoder = null;

                _videoPlayer = null;
                this.mVideoPlayer = null;

                _channelModel = null;
                this.mChannelModel = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Stores the code for later reads and puts the player, if it is still alive, into the
        /// video-error or general-error surface state.
        /// </summary>
        public virtual void setError(int errorCode, bool isVideoError)
        {
            try
            {
                mErrorCode = errorCode;
                if (this.mVideoPlayer != null)
                {
                    this.mVideoPlayer.setPlayerStatus(isVideoError ? MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR : MxVideoPlayerStatus_e.SURFACE_STATUS_ERROR);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// A null channelModelPlayer throws on the first property access; the exception is logged,
        /// and mState is then left at Changing.
        /// </summary>
        public void assignChannelVideoPlayer(MxChannelVideoPlayerModel channelModelPlayer, bool wantToShowStatusConnecting = true)
        {
            try
            {
                mState = MxChannelState.Changing;
                // With no current record, any running task is stopped before the new assignment.
                if (this.mChannelModel == null)
                {
                    this.startTaskDispose();
                }
                if (this.mChannelModel != null && channelModelPlayer.mChannelDBModel != null)
                {
                    // A channel counts as different when either its channel ID or its device UUID
                    // differs. Only then is the old stream stopped and the old player set to the
                    // watermark state, before the player reference is swapped below.
                    if (!this.mChannelModel.mChannelID.Equals(channelModelPlayer.mChannelDBModel.mChannelID) || !this.mChannelModel.mDeviceUUID.Equals(channelModelPlayer.mChannelDBModel.mDeviceUUID))
                    {
                        this.startTaskDispose();
                        if (this.mVideoPlayer != null)
                        {
                            this.mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_WATER_MARK);
                        }
                    }
                }

                this.mVideoPlayer = channelModelPlayer.mVideoPlayer;

                this.mChannelModel = channelModelPlayer.mChannelDBModel;

                // Binding and the mobile-number push happen before the null-record check, so even
                // an empty assignment binds the player to this manager.
                mState = MxChannelState.Assigned;
                if (this.mVideoPlayer != null)
                {
                    this.mVideoPlayer.bindChannelManager(this);
                }

                if (this.mVideoPlayer != null)
                {
                    this.mVideoPlayer.setChnlMobNo(mChnlMobileNo, MxError.ERR_NONE);
                }

                // No channel for this slot: the stream is stopped, the state returns to
                // Not_Assigned and the player shows the watermark.
                if (channelModelPlayer.mChannelDBModel == null)
                {
                    mState = MxChannelState.Not_Assigned;
                    this.startTaskDispose();
                    if (this.mVideoPlayer != null)
                    {
                        this.mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_WATER_MARK);
                    }
                    return;
                }
                // When the caller passes false, a player already showing active or stopped video
                // keeps its status; any other status still switches to connecting.
                if (wantToShowStatusConnecting)
                {
                    if (this.mVideoPlayer != null)
                    {
                        this.mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING);
                    }
                }
                else if (this.mVideoPlayer != null && this.mVideoPlayer.getPlayerStatus() != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE && this.mVideoPlayer.getPlayerStatus() != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_STOP)
                {
                    this.mVideoPlayer.setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Empty in this class; subclasses override it to stop their own stream task, and it is
        /// called here with closeTask left false.
        /// </summary>
        protected virtual void startTaskDispose(bool closeTask = false)
        {

        }

        /// <summary>
        /// The base manager has no audio, so it reports OFF, and setAudioState below ignores its
        /// argument.
        /// </summary>
        public virtual MxConstants.Audio_state_e getAudioState()
        {
            return MxConstants.Audio_state_e.OFF;
        }

        public virtual void setAudioState(MxConstants.Audio_state_e audioState)
        {

        }

        /// <summary>
        /// Assigns the ref outputs only when the matching part is found, so callers should pass
        /// nulls in and check each output afterwards; the input frame is not changed.
        /// </summary>
        protected void getMobotixVideoAudio(ref MxMediaFrame mediaFrame, ref MxMediaFrame videoFrame, ref MxMediaFrame audioFrame)
        {
            try
            {
                // Only non-empty frames with the combined codec type are split; anything else
                // returns with both outputs untouched.
                if (mediaFrame == null || mediaFrame.payload == null || mediaFrame.payload.Length == 0 || mediaFrame.frameHeader.codecType != (byte)eMainEncoderType.VIDEO_ENCODER_MOBOTIX)
                {
                    return;
                }

                int startJPEG = -1, endJPEG = -1, startMxJPEG = -1;

                // Each search begins where the previous part ended (a missing index is clamped to
                // 0), so the end marker is looked for after the start marker and audio after the
                // JPEG end.
                startJPEG = indexOfMarker(mediaFrame.payload, 0xD8, 0);
                endJPEG = indexOfMarker(mediaFrame.payload, 0xD9, Math.Max(startJPEG, 0));
                if (endJPEG >= 0)
                {
                    // indexOfMarker returns the 0xFF position, so adding one moves endJPEG to the
                    // 0xD9 byte itself.
                    endJPEG++;
                }
                startMxJPEG = indexOfMarker(mediaFrame.payload, 0xED, Math.Max(endJPEG, 0));

                if (endJPEG > startJPEG)
                {
                    videoFrame = new MxMediaFrame(mediaFrame.frameHeader);
                    // Example: FF D8 at index 0 and FF D9 at index 10 give endJPEG 11, so v_len is
                    // 12 and bytes 0 through 11 are copied, including both markers.
                    int v_len = endJPEG - startJPEG + 1;
                    videoFrame.payload = new byte[v_len];
                    // The frame length stored in the header is the frame header size plus the
                    // payload length.
                    videoFrame.frameHeader.mediaFrmLen = (uint)(MxConstants.FSH_LEN + v_len);

                    Array.Copy(mediaFrame.payload, startJPEG, videoFrame.payload, 0, v_len);
                }
                // The audio frame takes everything from its FF ED marker to the payload end and is
                // relabelled with the audio stream type and MP2 codec.
                if (startMxJPEG > endJPEG)
                {
                    audioFrame = new MxMediaFrame(mediaFrame.frameHeader);
                    audioFrame.frameHeader.streamType = (byte)MxCommandManager.StreamType_e.AUDIO;
                    audioFrame.frameHeader.codecType = (byte)eMainEncoderType.AUDIO_ENCODER_FFMPEG_MP2;
                    int a_len = mediaFrame.payload.Length - startMxJPEG;
                    audioFrame.payload = new byte[a_len];
                    audioFrame.frameHeader.mediaFrmLen = (uint)(MxConstants.FSH_LEN + a_len);
                    Array.Copy(mediaFrame.payload, startMxJPEG, audioFrame.payload, 0, a_len);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Linear scan for the two-byte pair 0xFF followed by marker, starting at from. It stops
        /// one byte early so that data[i + 1] stays in range, and returns -1 when nothing is found.
        /// </summary>
        private static int indexOfMarker(byte[] data, byte marker, int from)
        {
            for (int i = from; i < data.Length - 1; i++)
            {
                if (data[i] == 0xFF && data[i + 1] == marker)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
