// Stand-in recorder (NVR/DVR) for DorriTor: H.264 and G.711 media made with Debian's ffmpeg, each frame behind the app's 40-byte MxFrameHeader.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using MeldaLor;

namespace RecorderStandIn
{
    public sealed class MediaUnit
    {
        public byte[] mData;
        public bool mIsKey;
    }

    public sealed class MediaSet
    {
        public List<MediaUnit> mMain, mSub;
        public byte[] mAudio;
    }

    // Where a stream command's media goes after its OK reply (the command's socket, or Data messages on the P2P tunnel) and where two-way audio comes from.
    public abstract class MediaSink
    {
        public abstract void Write(byte[] frame);
        public abstract byte[] Read();
        public abstract void Close();
    }

    sealed class SocketSink : MediaSink
    {
        private readonly NetworkStream mStream;
        private readonly List<byte> mPending;

        public SocketSink(NetworkStream stream, List<byte> pending)
        {
            mStream = stream;
            mPending = pending;
        }

        public override void Write(byte[] frame) => mStream.Write(frame, 0, frame.Length);
        public override void Close() => mStream.Close();

        public override byte[] Read()
        {
            byte[] head = new byte[MxConstants.FSH_LEN];
            if (!readExactly(head)) return null;
            MxFrameHeader header = new MxFrameHeader();
            if (!header.DecodeFrameHeader(head) || header.mediaFrmLen < MxConstants.FSH_LEN || header.mediaFrmLen > 1 << 20) return head;
            byte[] frame = new byte[header.mediaFrmLen];
            head.CopyTo(frame, 0);
            byte[] payload = new byte[frame.Length - head.Length];
            if (!readExactly(payload)) return null;
            payload.CopyTo(frame, head.Length);
            return frame;
        }

        private bool readExactly(byte[] buffer)
        {
            int have = Math.Min(mPending.Count, buffer.Length);
            mPending.CopyTo(0, buffer, 0, have);
            mPending.RemoveRange(0, have);
            while (have < buffer.Length)
            {
                int n = mStream.Read(buffer, have, buffer.Length - have);
                if (n <= 0) return false;
                have += n;
            }
            return true;
        }
    }

    public sealed partial class Recorder
    {
        public const int FPS = 10, FRAME_MS = 1000 / FPS, AUDIO_RATE = 8000, AUDIO_CHUNK = AUDIO_RATE / FPS;
        public const byte CODEC_H264 = 2, CODEC_G711_ULAW = 1, STREAM_VIDEO = 0, STREAM_AUDIO = 1, RES_MAIN = 1, RES_SUB = 0;
        public const int MAIN_WIDTH = 640, MAIN_HEIGHT = 360, SUB_WIDTH = 320, SUB_HEIGHT = 180;

        private static readonly object sMediaLock = new object();
        private static MediaSet sMedia;
        [ThreadStatic] private static int sConnection;
        [ThreadStatic] private static Action<MediaSink> sHandover;

        public static MediaSet Media
        {
            get { lock (sMediaLock) return sMedia ??= makeMedia(); }
        }

        /// <summary>
        /// Media comes from ffmpeg test sources rather than from any camera, unlike a real
        /// recorder: a 4-second testsrc clip at the main and sub sizes and a 440 Hz sine tone in
        /// mu-law, cached under the temp folder and reused by every channel.
        /// </summary>
        private static MediaSet makeMedia()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dorritor-recorder-media");
            Directory.CreateDirectory(dir);
            const string X264 = "-pix_fmt yuv420p -c:v libx264 -g 10 -bf 0 -x264-params aud=1:repeat-headers=1 -bsf:v h264_mp4toannexb -f h264";
            return new MediaSet
            {
                mMain = accessUnits(ffmpeg(dir, "main.h264", $"-f lavfi -i testsrc=size={MAIN_WIDTH}x{MAIN_HEIGHT}:rate={FPS} -t 4 {X264}")),
                mSub = accessUnits(ffmpeg(dir, "sub.h264", $"-f lavfi -i testsrc=size={SUB_WIDTH}x{SUB_HEIGHT}:rate={FPS} -t 4 {X264}")),
                mAudio = ffmpeg(dir, "audio.ulaw", $"-f lavfi -i sine=frequency=440:sample_rate={AUDIO_RATE} -t 4 -ar {AUDIO_RATE} -ac 1 -f mulaw"),
            };
        }

        private static byte[] ffmpeg(string dir, string name, string args)
        {
            string file = Path.Combine(dir, name);
            if (File.Exists(file) && new FileInfo(file).Length > 0) return File.ReadAllBytes(file);
            string tmp = file + "." + Guid.NewGuid().ToString("N");
            Process started;
            try { started = Process.Start(new ProcessStartInfo("ffmpeg", $"-v error -y {args} \"{tmp}\"") { RedirectStandardError = true }); }
            catch (System.ComponentModel.Win32Exception ex) { throw new InvalidOperationException("ffmpeg not found: " + ex.Message); }
            using (Process p = started)
            {
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException("ffmpeg failed for " + name + ": " + err);
            }
            File.Move(tmp, file, true);
            return File.ReadAllBytes(file);
        }

        private static List<MediaUnit> accessUnits(byte[] s)
        {
            List<MediaUnit> units = new List<MediaUnit>();
            int start = 0;
            bool key = false;
            for (int i = 0; i + 3 < s.Length; i++)
            {
                if (s[i] != 0 || s[i + 1] != 0 || s[i + 2] != 1) continue;
                int type = s[i + 3] & 0x1f;
                int nal = i > 0 && s[i - 1] == 0 ? i - 1 : i;
                if (type == 9 && nal > start)
                {
                    units.Add(new MediaUnit { mData = s[start..nal], mIsKey = key });
                    start = nal;
                    key = false;
                }
                key |= type == 5;
            }
            units.Add(new MediaUnit { mData = s[start..], mIsKey = key });
            return units;
        }

        public static uint secondsSince1970(DateTime time) => (uint)(time - new DateTime(1970, 1, 1)).TotalSeconds;

        public static byte[] frame(byte codec, byte streamType, bool key, DateTime time, byte[] payload, int channel, byte resolution = 0, byte playBackStatus = 0)
        {
            int len = payload?.Length ?? 0;
            MxFrameHeader header = new MxFrameHeader
            {
                mediaFrmLen = (uint)(MxConstants.FSH_LEN + len),
                timeStampSec = secondsSince1970(time),
                timeStampMsec = (ushort)time.Millisecond,
                audSampleFrq = streamType == STREAM_AUDIO ? (ushort)AUDIO_RATE : (ushort)0,
                codecType = codec,
                streamType = streamType,
                frmType = (byte)(key ? 0 : 1),
                fps = FPS,
                playBackStatus = playBackStatus,
                vidResolution = resolution,
                chNo = (byte)channel,
            };
            header.EncodeFrameHeader(out byte[] head);
            byte[] bytes = new byte[head.Length + len];
            head.CopyTo(bytes, 0);
            payload?.CopyTo(bytes, head.Length);
            return bytes;
        }

        private static byte[] audioChunk(int index)
        {
            byte[] audio = Media.mAudio, chunk = new byte[AUDIO_CHUNK];
            int chunks = audio.Length / AUDIO_CHUNK;
            Array.Copy(audio, (index % chunks) * AUDIO_CHUNK, chunk, 0, AUDIO_CHUNK);
            return chunk;
        }

        private static void handOver(Action<MediaSink> handover)
        {
            if (sConnection != 0) sHandover = handover;
        }

        private static bool takeHandover(out Action<MediaSink> handover)
        {
            handover = sHandover;
            sHandover = null;
            return handover != null;
        }

        internal string handleMedia(int connection, string request, out Action<MediaSink> handover)
        {
            sConnection = connection;
            try { return Handle(request); }
            finally { takeHandover(out handover); }
        }

        private static void pace(ref DateTime next, double intervalMs)
        {
            next = next.AddMilliseconds(intervalMs);
            TimeSpan wait = next - DateTime.UtcNow;
            if (wait > TimeSpan.Zero) System.Threading.Thread.Sleep(wait);
            else if (wait < TimeSpan.FromSeconds(-1)) next = DateTime.UtcNow;
        }

        private string mediaCommand(string[] f, string sub)
        {
            return liveCommand(f, sub) ?? playbackCommand(f, sub);
        }

        private int channelArg(string[] f, int i)
        {
            return int.TryParse(arg(f, i), out int ch) && ch >= 1 && ch <= Channels ? ch : -1;
        }
    }
}
