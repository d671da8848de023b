/*
 * Checks the native codec wrappers end to end. The video test has the ffmpeg command-line tool
 * build an H.264 Annex B stream and cuts it into access units. It feeds them one by one to
 * MxDecoder, then reads the last picture back as RGBA and as YUV planes. The audio test runs a
 * sine tone through MxEncoderAudio and then MxDecoderAudio for two codec ids and compares the
 * samples. Each codec object is initialised before use and released at the end of its test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using MeldaLor;
using Xunit;

namespace DorriTor.Tests
{
    public class NativeCodecTests
    {
        /// <summary>
        /// Encodes one second of a 320x240 test pattern at 10 fps with access unit delimiters
        /// (aud=1). It then splits the file before each 00 00 00 01 start code whose NAL type, the
        /// low five bits of the next byte, is 9, the H.264 delimiter type. The temp folder is
        /// removed in the finally block, even when ffmpeg fails.
        /// </summary>
        static List<byte[]> makeH264AccessUnits()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mxcodec-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string file = Path.Combine(dir, "out.h264");
                var psi = new ProcessStartInfo("ffmpeg", "-v error -f lavfi -i testsrc=size=320x240:rate=10 -t 1 -pix_fmt yuv420p -c:v libx264 -x264-params aud=1 -bsf:v h264_mp4toannexb -f h264 \"" + file + "\"");
                using (var p = Process.Start(psi)) { p.WaitForExit(); Assert.Equal(0, p.ExitCode); }
                byte[] s = File.ReadAllBytes(file);
                var units = new List<byte[]>();
                int start = 0;
                // Scanning starts at 4 so a delimiter at offset 0 does not yield an empty first
                // unit. With delimiters at 0, 1200 and 2500, the units are [0,1200), [1200,2500)
                // and [2500,end). Only four-byte start codes are matched.
                for (int i = 4; i + 4 < s.Length; i++)
                {
                    if (s[i] == 0 && s[i + 1] == 0 && s[i + 2] == 0 && s[i + 3] == 1 && (s[i + 4] & 0x1f) == 9)
                    {
                        units.Add(s[start..i]);
                        start = i;
                    }
                }
                units.Add(s[start..]);
                return units;
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void H264FramesDecodeTo320x240ThroughMxDecoder()
        {
            var decoder = new MxDecoder();
            int videoSource = decoder.getFFCodecIdFromFshID(2);
            Assert.Equal(MxError.ERR_NONE, decoder.InitVidDecoder(videoSource));
            int decoded = 0;
            uint width = 0, height = 0;
            foreach (byte[] unit in makeH264AccessUnits())
            {
                byte[] payload = unit;
                // Only ERR_DECODE_SUCCESS counts; other results are skipped without failing, and
                // width and height are kept from the last success.
                if (decoder.DecodeOneFrame(ref payload, payload.Length, out uint w, out uint h) == MxError.ERR_DECODE_SUCCESS)
                {
                    decoded++;
                    width = w;
                    height = h;
                }
            }
            // Ten frames are encoded, so requiring five leaves room for frames that do not come
            // out of the decoder.
            Assert.True(decoded >= 5, "decoded " + decoded);
            Assert.Equal((320u, 240u), (width, height));

            // Four bytes per pixel: 320 × 240 × 4 = 307200.
            byte[] rgba = new byte[320 * 240 * 4];
            Assert.Equal(MxError.ERR_NONE, decoder.yuvToRgb(ref rgba, 320, 240));
            Assert.Contains(rgba, b => b != 0);
            Assert.Equal(MxError.ERR_NONE, decoder.getYUVBuffer(out byte[][] yuv, out int[] lineSize, 320, 240));
            // Plane sizes are checked against the reported line sizes, which can exceed the width.
            // The second plane has 120 rows because 4:2:0 halves the chroma height.
            Assert.Equal(lineSize[0] * 240, yuv[0].Length);
            Assert.Equal(lineSize[1] * 120, yuv[1].Length);
            decoder.UninitVidDecoder();
        }

        [Theory]
        [InlineData(1)]
        [InlineData(10)]
        public void G711EncodeThenDecodeGivesThePcmBack(int codecId)
        {
            // 320 samples of a 440 Hz sine at 8000 samples per second, with a peak of 8000.
            short[] pcm = new short[320];
            for (int i = 0; i < pcm.Length; i++)
                pcm[i] = (short)(8000 * Math.Sin(i * 2 * Math.PI * 440 / 8000));

            var encoder = new MxEncoderAudio();
            Assert.Equal(MxError.ERR_NONE, encoder.InitAudEncoder(codecId));
            Assert.Equal(MxError.ERR_NONE, encoder.encodeChunk(pcm, out uint encodedLen, out _));
            // One encoded byte per sample: 320 samples give 320 bytes.
            Assert.Equal((uint)pcm.Length, encodedLen);
            byte[] g711 = new byte[encodedLen];
            Assert.Equal(MxError.ERR_NONE, encoder.LoadAudioData(g711));
            encoder.uinitAudioEncoder();

            var decoder = new MxDecoderAudio();
            Assert.Equal(MxError.ERR_NONE, decoder.InitAudDecoder(codecId));
            Assert.Equal(MxError.ERR_NONE, decoder.DecodeChunk(g711, g711.Length, out uint pcmBytes, out uint collected));
            // Decoding gives 16-bit samples back, so the 320 bytes become 640 PCM bytes.
            Assert.Equal((uint)pcm.Length * 2, pcmBytes);
            short[] back = new short[collected];
            Assert.Equal(MxError.ERR_NONE, decoder.LoadAudioData(back, out int sampleRate, out int channels, out _));
            decoder.uinitAudioDecoder();

            Assert.Equal((8000, 1), (sampleRate, channels));
            for (int i = 0; i < pcm.Length; i++)
                Assert.InRange(back[i] - pcm[i], -Math.Abs(pcm[i]) / 16 - 16, Math.Abs(pcm[i]) / 16 + 16);
        }
    }
}
