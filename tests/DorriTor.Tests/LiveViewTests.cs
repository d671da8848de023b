using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using MeldaLor;
using RecorderStandIn;
using Xunit;

namespace DorriTor.Tests
{
    /// <summary>
    /// Tests sharing this collection name are not run in parallel by xUnit, which matters because
    /// they share application state.
    /// </summary>
    [Collection("MxApplication")]
    public class LiveViewTests : IDisposable
    {
        /// <summary>
        /// A stub player that counts decoded frames and keeps the last frame size, so tests can see
        /// that video really arrived.
        /// </summary>
        internal sealed class Player : IMxVideoPlayer
        {
            /// <summary>
            /// This field is volatile so that each read on the test thread sees the latest value
            /// written.
            /// </summary>
            public volatile MxVideoPlayerStatus_e mStatus;
            public MxBaseChannelManager mManager;
            public int mFrames, mWidth, mHeight;
            public string mMobileNo;
            readonly List<int> mFrameTimes = new List<int>();
            public MxVideoPlayerStatus_e getPlayerStatus() => mStatus;
            public void setPlayerStatus(MxVideoPlayerStatus_e status) => mStatus = status;
            public void bindChannelManager(MxBaseChannelManager manager) => mManager = manager;
            public void unBindChannelManager() => mManager = null;
            public MxBaseChannelManager getChannelManager() => mManager;
            public void updateAudioRecordBtn() { }
            public void setChnlMobNo(string phoneNo, int errorCode) => mMobileNo = phoneNo;
            public void unInitGL() { }
            public bool isVideoPlayerSelected() => true;
            public void displayFrame(byte[][] pixelsForWin, int[] lineSize, int width, int height, int frmTime, int status, MxDecoder decoder = null)
            {
                // A frame counts only when its status is ERR_NONE, a decoder is given and that
                // decoder can supply a YUV buffer at the frame's size. Any other frame is dropped
                // without being recorded.
                if (status != MxError.ERR_NONE || decoder == null || decoder.getYUVBuffer(out _, out _, (ushort)width, (ushort)height) != MxError.ERR_NONE) return;
                // This is the same lock that seen and frames take, so the count, size and time
                // list change together.
                lock (this)
                {
                    mFrames++;
                    mWidth = width;
                    mHeight = height;
                    mFrameTimes.Add(frmTime);
                }
            }
            /// <summary>
            /// The list is returned as a copy so the caller can read it while frames keep arriving.
            /// </summary>
            public List<int> frames() { lock (this) return mFrameTimes.ToList(); }
        }

        readonly Recorder mRecorder;
        readonly ConcurrentQueue<string> mRecorderLog = new ConcurrentQueue<string>();
        readonly MxApplication mApp;
        readonly MxDeviceDBModel mDevice;
        readonly List<MxChannelDBModel> mChannels = new List<MxChannelDBModel>();

        public LiveViewTests()
        {
            TestApp.freshProcess();
            // Port 0 picks a free port, and every recorder log line goes into the queue that the
            // tests search.
            mRecorder = new Recorder { Port = 0, Channels = 4, Log = mRecorderLog.Enqueue };
            mRecorder.Start();
            // The login request is handled in-process, and the third field of the reply (split on
            // \x1E) becomes the device's session.
            string login = mRecorder.Handle(string.Join(Recorder.FSP, "\x01REQ_LOG", "28575", "admin", "admin", "token", "\x04"));
            mApp = new MxApplication();
            mApp.mPoolManager = new MxPoolManager(mApp);
            mApp.mAudioPlayer = new MxAudio();
            mDevice = new MxDeviceDBModel
            {
                mDeviceUUID = Guid.NewGuid().ToString(), mDeviceName = "recorder", mLocalIP = "127.0.0.1", mLocalPort = mRecorder.Port,
                mUsrNm = "admin", mPswd = "admin", mDeviceType = "N", mModelDeviceTypeNo = 1, mSession = login.Split('\x1E')[2],
            };
            for (int i = 1; i <= 2; i++)
                mChannels.Add(new MxChannelDBModel { mChannelID = i.ToString(), mChannelName = "Camera " + i, mDeviceUUID = mDevice.mDeviceUUID, mDeviceRefObj = mDevice });
            mDevice.mChannelList = mChannels;
            mApp.mDeviceList = new List<MxDeviceDBModel> { mDevice };
            // The selected list is a copy, so later changes to it do not alter mChannels.
            mApp.mSelectedChannelList = new List<MxChannelDBModel>(mChannels);
        }

        public void Dispose()
        {
            // Both channels are removed from the pool before the recorder stops.
            mApp.mPoolManager.mChannelPool.removeChannelList(mChannels);
            mRecorder.Stop();
        }

        /// <summary>
        /// Player i is paired with channel i, so at most two players fit. The manager is read back
        /// from the first player right after the call, and if none was bound yet the cast of null
        /// yields null.
        /// </summary>
        MxChannelManager assign(params Player[] players)
        {
            var models = new List<MxChannelVideoPlayerModel>();
            for (int i = 0; i < players.Length; i++) models.Add(new MxChannelVideoPlayerModel(mChannels[i], players[i]));
            mApp.mPoolManager.mChannelPool.getDeviceFromassignChannelList(models);
            return (MxChannelManager)players[0].mManager;
        }

        void loginResult()
        {
            // Reporting a successful login for the device is what the frame-waiting tests rely on
            // to start their streams.
            mApp.mPoolManager.onDeviceLoginResult(true, new MxDeviceManager(mApp.mPoolManager.mDevicePool, mDevice, null), MxError.ERR_NONE, null);
        }

        /// <summary>
        /// The condition is polled every 20 ms. The test fails only when the condition is still
        /// false at a check made after ms milliseconds (8 s by default).
        /// </summary>
        static void waitFor(Func<bool> condition, string what, int ms = 8000)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.ElapsedMilliseconds < ms, "timed out waiting for " + what);
                Thread.Sleep(20);
            }
        }

        static (int frames, int width, int height) seen(Player p)
        {
            // The same lock as displayFrame, so the three values come from one consistent moment.
            lock (p) return (p.mFrames, p.mWidth, p.mHeight);
        }

        [Fact]
        public void LiveViewOfTwoCamerasDecodesFramesThenStopsOne()
        {
            Player first = new Player(), second = new Player();
            MxChannelManager manager = assign(first, second);
            loginResult();
            waitFor(() => seen(first).frames >= 5 && seen(second).frames >= 5, "decoded frames on both tiles");
            Assert.Equal((320, 180), (seen(first).width, seen(first).height));
            Assert.Equal((320, 180), (seen(second).width, seen(second).height));
            Assert.Equal(2, mRecorder.LiveStreams);
            waitFor(() => first.mMobileNo == Recorder.MobileNo(1), "the camera's mobile number");

            // Removing only the first channel must end exactly one of the recorder's two live
            // streams.
            mApp.mPoolManager.mChannelPool.removeChannelList(new List<MxChannelDBModel> { mChannels[0] });
            waitFor(() => mRecorder.LiveStreams == 1, "the closed tile's stream to end");
            int stopped = seen(first).frames, running = seen(second).frames;
            // After 400 ms the closed tile must not have gained frames, while the other tile keeps
            // decoding.
            Thread.Sleep(400);
            Assert.Equal(stopped, seen(first).frames);
            Assert.True(seen(second).frames > running);
        }

        [Fact]
        public void StreamChangeToMainGivesTheMainResolution()
        {
            Player player = new Player();
            MxChannelManager manager = assign(player);
            loginResult();
            waitFor(() => seen(player).frames >= 3, "sub stream frames");
            Assert.Equal((320, 180), (seen(player).width, seen(player).height));

            // Switching to the main stream must change the decoded size from 320x180 to 640x360
            // and record MAIN_STREAM on the channel.
            manager.changeStreamType(ChannelStream.MAIN_STREAM);
            waitFor(() => seen(player).width == 640, "main stream frames");
            Assert.Equal(360, seen(player).height);
            Assert.Equal(ChannelStream.MAIN_STREAM, mChannels[0].mCurrentStream);
        }

        [Fact]
        public void LiveAudioPlaysPcmIntoTheAudioTrackUntilExcluded()
        {
            Player player = new Player();
            MxChannelManager manager = assign(player);
            loginResult();
            waitFor(() => seen(player).frames >= 1, "video frames");
            manager.includeAudio();
            // mAudioTrack is private, so reflection is used to reach it.
            var track = typeof(MxAudio).GetField("mAudioTrack", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // At 2 bytes a sample, 2 * AUDIO_RATE bytes is one second of sound, and half of that
            // is half a second.
            waitFor(() => track.GetValue(mApp.mAudioPlayer) is Android.Media.AudioTrack t && t.BytesWritten >= 2 * Recorder.AUDIO_RATE / 2, "half a second of PCM in the AudioTrack");
            Assert.Equal(MxConstants.Audio_state_e.PLAY, manager.getAudioState());

            manager.excludeAudio();
            // After excludeAudio the track field must be set back to null and the state must
            // report OFF.
            waitFor(() => track.GetValue(mApp.mAudioPlayer) == null, "the audio player to be released");
            Assert.Equal(MxConstants.Audio_state_e.OFF, manager.getAudioState());
        }

        [Fact]
        public void PtzPanTiltZoomAndTourReachTheRecorder()
        {
            Player player = new Player();
            MxChannelManager manager = assign(player);
            // No loginResult here, because the PTZ commands are checked without starting video.
            // Pan right with tilt up must show as pan 1 and tilt 1 in the recorder's state for
            // channel 1.
            manager.ptzPanTilt(MxPTZSetPanTiltTask.PTZ_PAN_TYPE_e.PTZ_PAN_RIGHT, MxPTZSetPanTiltTask.PTZ_TILT_TYPE_e.PTZ_TILT_UP, 2);
            waitFor(() => mRecorder.Ptz(1).mPan == 1 && mRecorder.Ptz(1).mTilt == 1, "pan/tilt");
            manager.setPTZZoom(PTZ_ZOOM_TYPE_e.PTZ_ZOOM_IN);
            waitFor(() => mRecorder.Ptz(1).mZoom == 1, "zoom");
            manager.resumePTZTour();
            waitFor(() => mRecorder.Ptz(1).mTourOn, "tour");
            Assert.NotEqual(MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR, player.mStatus);
        }

        [Fact]
        public void LocalRecordingWritesTheLiveStreamToAnMp4ThroughFFmpegKit()
        {
            Player player = new Player();
            MxChannelManager manager = assign(player);
            loginResult();
            waitFor(() => seen(player).frames >= 1, "video frames");
            manager.startVideoClipDownload(true);
            // The recording flag is set by hand after the start call, and the stop call must clear
            // it again.
            mChannels[0].mIsEnableRecording = true;
            Thread.Sleep(1500);
            manager.startVideoClipDownload(false);
            Assert.False(mChannels[0].mIsEnableRecording);

            string clips = System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "ClipsDownload");
            string mp4 = null;
            // The wait gets 15 s and accepts only a non-empty file with a 1_ prefix in
            // ClipsDownload; the lambda keeps the found path in mp4.
            waitFor(() => (mp4 = System.IO.Directory.GetFiles(clips, "1_*.mp4").FirstOrDefault()) != null && new System.IO.FileInfo(mp4).Length > 0, "the mp4 clip", 15000);
            // ffprobe prints codec, width, height and packet count of the first video stream as
            // one comma-separated line.
            var probe = Process.Start(new ProcessStartInfo("ffprobe", "-v error -select_streams v:0 -count_packets -show_entries stream=codec_name,width,height,nb_read_packets -of csv=p=0 \"" + mp4 + "\"") { RedirectStandardOutput = true });
            string[] info = probe.StandardOutput.ReadToEnd().Trim().Split(',');
            probe.WaitForExit();
            Assert.Equal(("h264", "320", "180"), (info[0], info[1], info[2]));
            Assert.True(int.Parse(info[3]) >= 5, string.Join(",", info));
        }

        [Fact]
        public void TwoWayAudioFramesArriveAtTheRecorderUntilStopped()
        {
            mApp.mAudioRecorder = new MxAudioRecorder(null);
            var talk = new MxTwoWayCommManager(mApp);
            Assert.True(talk.startTwoWayComm(new MxTwoWayCommModel { mCommMode = MxTwoWayCommMode_e.TWO_WAY_CHANNEL_MODE, mDeviceModel = mDevice, mChannelModel = mChannels[0] }));
            waitFor(() => mRecorder.TalkFrames >= 3, "two-way audio frames at the recorder");
            // TalkFrames and TalkBytes are read at different moments, so the byte total may differ
            // from 1280 bytes a frame by up to one frame.
            Assert.Equal(1280L * mRecorder.TalkFrames, mRecorder.TalkBytes, 1280.0);

            talk.stopTwoWayComm();
            // The recorder log is copied to an array on each poll, so the search does not race
            // with new entries.
            waitFor(() => mRecorderLog.ToArray() is var log && Array.Exists(log, l => l.Contains("two-way audio to channel 1 ended")), "the recorder to end the two-way audio");
        }

        [Fact]
        public void FrameHeaderRoundTrip()
        {
            var header = new MxFrameHeader
            {
                mediaFrmLen = 1320, timeStampSec = 1700000000, timeStampMsec = 999, audSampleFrq = 8000, codecType = 1, streamType = 1,
                frmType = 0, fps = 10, vidLoss = 0, playBackStatus = 7, vidResolution = 3, chNo = 16,
            };
            header.EncodeFrameHeader(out byte[] bytes);
            Assert.Equal(MxConstants.FSH_LEN, bytes.Length);
            var decoded = new MxFrameHeader();
            Assert.True(decoded.DecodeFrameHeader(bytes));
            // Assert.Equivalent compares the fields one by one, so every value set above must
            // survive encoding and decoding.
            Assert.Equivalent(header, decoded);
        }

        [Theory]
        [InlineData(0, 0x00)]
        [InlineData(4, 39)]
        [InlineData(-1, 0)]
        public void BadFrameHeaderIsRefused(int offset, byte value)
        {
            new MxFrameHeader { mediaFrmLen = 100 }.EncodeFrameHeader(out byte[] bytes);
            // The three cases are byte 0 set to 0, byte 4 set to 39, and the buffer cut to its
            // first 39 bytes; decoding must refuse each of them.
            if (offset < 0) bytes = bytes[..39];
            else bytes[offset] = value;
            Assert.False(new MxFrameHeader().DecodeFrameHeader(bytes));
        }

        /// <summary>
        /// The time is split into seconds and milliseconds, for example 1234 ms gives 1 s and 234
        /// ms, and the payload is size zero bytes.
        /// </summary>
        static MxMediaFrame frame(int ms, int size) =>
            new MxMediaFrame { frameHeader = { timeStampSec = (uint)(ms / 1000), timeStampMsec = (ushort)(ms % 1000) }, payload = new byte[size] };

        [Fact]
        public void MediaQueueRefusesFramesBeyondItsLimits()
        {
            const int limit = 2000, size = 10;
            var queue = new MxMediaQueue(MxMediaQueue.MEDIA_QUEUE_TYPE_e.MEDIA_QUEUE_TYPE_VIDEO);
            for (int i = 0; i < limit; i++) Assert.Equal(MxError.ERR_NONE, queue.enque(frame(i * 100, size), out _));
            // Frames go in 100 ms apart, so the 2000 accepted span 0 to 199900 ms. The 2001st is
            // refused, and the reported duration is that 199900 ms span.
            Assert.Equal(MxError.ERROR_ENQUE, queue.enque(frame(limit * 100, size), out long duration));
            Assert.Equal((limit - 1) * 100L, duration);

            // Dequeuing hands back the oldest frame (time 0) along with the 1999 * 10 bytes still
            // queued and a 100 ms sleep, the gap to the next frame. That freed room lets the
            // refused frame in.
            Assert.Equal(MxError.ERR_NONE, queue.deque(out MxMediaFrame first, out long bytes, out _, out long sleep));
            Assert.Equal(0L, first.getTimeInMs());
            Assert.Equal((limit - 1L) * size, bytes);
            Assert.Equal(100L, sleep);
            Assert.Equal(MxError.ERR_NONE, queue.enque(frame(limit * 100, size), out _));

            // With enqueue disabled and the queue reset, new frames are refused and nothing is
            // left to dequeue.
            queue.mEnableEnqueF = false;
            queue.resetQueue();
            Assert.Equal(MxError.ERROR_ENQUE, queue.enque(frame(0, size), out _));
            Assert.Equal(MxError.ERR_NO_FRAME, queue.deque(out _, out _, out _, out _));
        }
    }
}
