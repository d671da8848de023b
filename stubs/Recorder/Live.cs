// Stand-in recorder (NVR/DVR) for DorriTor: live streams, PTZ, live audio, mobile numbers and incoming two-way audio.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using MeldaLor;

namespace RecorderStandIn
{
    public sealed class PtzState
    {
        public int mPan, mTilt, mZoom;
        public bool mTourOn;
        public override string ToString() => $"pan {mPan} tilt {mTilt} zoom {mZoom} tour {(mTourOn ? "on" : "off")}";
    }

    public sealed partial class Recorder
    {
        private sealed class LiveStream
        {
            public string mSession;
            public int mChannel, mConn;
            public volatile int mStreamType;
            public volatile bool mStop;
        }

        private sealed class TalkSession
        {
            public string mSession;
            public MediaSink mSink;
        }

        private readonly List<LiveStream> mLive = new List<LiveStream>();
        private readonly List<TalkSession> mTalks = new List<TalkSession>();
        private readonly HashSet<string> mLiveAudio = new HashSet<string>();
        private readonly Dictionary<int, PtzState> mPtz = new Dictionary<int, PtzState>();
        private int mTalkFrames, mTalkBytes;

        public int TalkFrames => Volatile.Read(ref mTalkFrames);
        public int TalkBytes => Volatile.Read(ref mTalkBytes);
        public int LiveStreams { get { lock (mLock) return mLive.Count; } }

        public PtzState Ptz(int channel)
        {
            lock (mLock) return ptz(channel);
        }

        private PtzState ptz(int channel)
        {
            if (!mPtz.TryGetValue(channel, out PtzState state)) mPtz[channel] = state = new PtzState();
            return state;
        }

        /// <summary>
        /// This stub returns a fixed prefix followed by the channel as two digits, so channel 3
        /// ends in "03"; a recorder returns the number configured for that channel.
        /// </summary>
        public static string MobileNo(int channel) => "+9198765432" + channel.ToString("D2");

        private string liveCommand(string[] f, string sub)
        {
            string session = f[1];
            int ch = channelArg(f, 3);
            switch (sub)
            {
                case "SRT_LV_STRM":
                    if (ch < 0 || !int.TryParse(arg(f, 4), out int type) || type < 0 || type > 1) return reply("RPL_CMD", ERR_REQUEST_FAILED);
                    foreach (LiveStream old in mLive.Where(s => s.mSession == session && s.mChannel == ch)) old.mStop = true;
                    LiveStream live = new LiveStream { mSession = session, mChannel = ch, mStreamType = type, mConn = sConnection };
                    handOver(sink => streamLive(live, sink));
                    return reply("RPL_CMD", OK);
                case "STP_LV_STRM":
                    if (ch < 0) return reply("RPL_CMD", ERR_REQUEST_FAILED);
                    foreach (LiveStream s in mLive.Where(s => s.mSession == session && s.mChannel == ch)) s.mStop = true;
                    return reply("RPL_CMD", OK);
                case "CNG_LV_STRM":
                    if (ch < 0 || !int.TryParse(arg(f, 4), out int newType) || newType < 0 || newType > 1) return reply("RPL_CMD", ERR_REQUEST_FAILED);
                    foreach (LiveStream s in mLive.Where(s => s.mSession == session && s.mChannel == ch)) s.mStreamType = newType;
                    Log($"live ch{ch}: stream changed to {(newType == 0 ? "main" : "sub")}");
                    return reply("RPL_CMD", OK);
                case "INC_LV_AUD":
                case "EXC_LV_AUD":
                    if (ch < 0) return reply("RPL_CMD", ERR_REQUEST_FAILED);
                    if (sub == "INC_LV_AUD") mLiveAudio.Add(session + "/" + ch); else mLiveAudio.Remove(session + "/" + ch);
                    Log($"live ch{ch}: audio {(sub == "INC_LV_AUD" ? "included" : "excluded")}");
                    return reply("RPL_CMD", OK);
                case "GET_MOB_NO":
                    return ch < 0 ? reply("RPL_CMD", ERR_REQUEST_FAILED) : reply("RPL_CMD", OK, ch.ToString(), MobileNo(ch));
                // This stub only moves the PtzState counters one step per command: pan 1 gives -1
                // and pan 2 gives +1, tilt 1 gives +1 and tilt 2 gives -1. It only logs the speed
                // argument and never uses it, while a recorder turns the camera.
                case "SETPANTILT":
                    if (ch < 0 || !int.TryParse(arg(f, 4), out int pan) || !int.TryParse(arg(f, 5), out int tilt)) return reply("RPL_CMD", ERR_REQUEST_FAILED);
                    PtzState p = ptz(ch);
                    p.mPan += pan == 1 ? -1 : pan == 2 ? 1 : 0;
                    p.mTilt += tilt == 1 ? 1 : tilt == 2 ? -1 : 0;
                    p.mTourOn = false;
                    Log($"PTZ ch{ch}: {p} (speed {arg(f, 6)})");
                    return reply("RPL_CMD", OK);
                // This stub adds one to the zoom counter for 1 and takes one away for any other
                // value; no lens moves.
                case "SETZOOM":
                    if (ch < 0 || !int.TryParse(arg(f, 4), out int zoom)) return reply("RPL_CMD", ERR_REQUEST_FAILED);
                    PtzState z = ptz(ch);
                    z.mZoom += zoom == 1 ? 1 : -1;
                    z.mTourOn = false;
                    Log($"PTZ ch{ch}: {z}");
                    return reply("RPL_CMD", OK);
                case "RESUME_PTZ_TOUR":
                    if (ch < 0) return reply("RPL_CMD", ERR_REQUEST_FAILED);
                    ptz(ch).mTourOn = true;
                    Log($"PTZ ch{ch}: {ptz(ch)}");
                    return reply("RPL_CMD", OK);
                case "SND_AUDIO":
                    if (arg(f, 3) == "1" && channelArg(f, 4) < 0) return reply("RPL_CMD", ERR_REQUEST_FAILED);
                    TalkSession talk = new TalkSession { mSession = session };
                    handOver(sink => receiveTalk(talk, sink, arg(f, 3) == "1" ? "channel " + arg(f, 4) : "device"));
                    return reply("RPL_CMD", OK);
                case "STP_AUDIO":
                    foreach (TalkSession t in mTalks.Where(t => t.mSession == session)) t.mSink.Close();
                    return reply("RPL_CMD", OK);
            }
            return null;
        }

        /// <summary>
        /// This stub cycles through the stored main or sub frames in order instead of a camera's
        /// video, and starts again at the first frame whenever the stream type changes. Audio, when
        /// it is included, comes from audioChunk.
        /// </summary>
        private void streamLive(LiveStream live, MediaSink sink)
        {
            lock (mLock) mLive.Add(live);
            int video = 0, audio = 0, index = 0, type = -1;
            try
            {
                MediaSet media = Media;
                Log($"#{live.mConn} live ch{live.mChannel} {(live.mStreamType == 0 ? "main" : "sub")} stream started");
                DateTime next = DateTime.UtcNow;
                while (mRunning && !live.mStop)
                {
                    if (live.mStreamType != type)
                    {
                        type = live.mStreamType;
                        index = 0;
                    }
                    List<MediaUnit> units = type == 0 ? media.mMain : media.mSub;
                    MediaUnit unit = units[index++ % units.Count];
                    DateTime now = DateTime.Now;
                    byte[] bytes = frame(CODEC_H264, STREAM_VIDEO, unit.mIsKey, now, unit.mData, live.mChannel, type == 0 ? RES_MAIN : RES_SUB);
                    sink.Write(bytes);
                    video++;
                    bool withAudio;
                    lock (mLock) withAudio = mLiveAudio.Contains(live.mSession + "/" + live.mChannel);
                    if (withAudio)
                    {
                        bytes = frame(CODEC_G711_ULAW, STREAM_AUDIO, true, now, audioChunk(audio++), live.mChannel);
                        sink.Write(bytes);
                    }
                    pace(ref next, FRAME_MS);
                }
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is ObjectDisposedException || ex is SocketException) { }
            catch (InvalidOperationException ex) { Log(ex.Message); }
            finally
            {
                lock (mLock) mLive.Remove(live);
                Log($"#{live.mConn} live ch{live.mChannel} ended{(live.mStop ? " (stopped)" : "")}: {video} video frames, {audio} audio frames");
            }
        }

        /// <summary>
        /// This stub only checks each incoming audio frame's header and length and counts the
        /// frames and bytes; the audio is never played.
        /// </summary>
        private void receiveTalk(TalkSession talk, MediaSink sink, string target)
        {
            talk.mSink = sink;
            lock (mLock) mTalks.Add(talk);
            int frames = 0, bytes = 0;
            Log($"two-way audio to {target} started");
            try
            {
                byte[] frame;
                while (mRunning && (frame = sink.Read()) != null)
                {
                    MxFrameHeader header = new MxFrameHeader();
                    if (frame.Length < MxConstants.FSH_LEN || !header.DecodeFrameHeader(frame[..MxConstants.FSH_LEN]) || header.mediaFrmLen != frame.Length)
                    {
                        Log("two-way audio: bad frame header, closing");
                        break;
                    }
                    frames++;
                    bytes += frame.Length - MxConstants.FSH_LEN;
                    Interlocked.Increment(ref mTalkFrames);
                    Interlocked.Add(ref mTalkBytes, frame.Length - MxConstants.FSH_LEN);
                }
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is ObjectDisposedException || ex is SocketException) { }
            finally
            {
                lock (mLock) mTalks.Remove(talk);
                Log($"two-way audio to {target} ended: {frames} audio frames ({bytes} bytes) received");
            }
        }
    }
}
