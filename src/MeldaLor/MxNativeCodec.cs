/*
 * Declares P/Invoke entry points into one native shared library for video decoding, audio decoding
 * and audio encoding. Each Init call takes its handle slot as a long array, while every later call
 * for that codec, including the matching Uninit call, takes a long handle by value. Frame sizes,
 * dimensions and audio parameters come back through single-element arrays or out parameters. Two
 * integer enums sit alongside: a private decoder-type list inside the class and an encoder-type
 * list beside it.
 */
using System;
using System.Runtime.InteropServices;

namespace MeldaLor
{
    internal static class MxNativeCodec
    {
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern uint getFFCodecIdFromFshID(uint decoder, uint nFshCodecId);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern short InitVidDecoder(long[] decoder, uint codecId);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern short InitAudDecoder(long[] decoder, uint codecId);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern short UninitVidDecoder(long decoder);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern short UninitAudDecoder(long decoder);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern short DecodeOneFrame(long decoder, byte[] frmBuf, long frmBufLen, uint[] nWidth, uint[] nHeight, out byte isWidthDifferYStride);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern short yuvToRGB(long decoder, byte[] picBuf, uint nWidth, uint nHeight);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern short getYUVBufferLength(long decoder, out long yDataLength, out long uDataLength, out long vDataLength, out long lineSizeLength);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern short getYUVBuffer(long decoder, byte[] yData, byte[] uData, byte[] vData, int[] lineSize);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern IntPtr getYBuffer(long decoder, out uint yLength);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern IntPtr getUBuffer(long decoder, out uint uLength);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern IntPtr getVBuffer(long decoder, out uint vLength);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern void flushDecoderBuffer(long decoder);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern short DecodeOneChunk(long decoder, byte[] frmBuf, long frmBufLen, uint[] outBufferLength, uint[] decCollBuffLength);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern short LoadAudioData(long decoder, short[] shDecBuf, uint[] sampleRate, uint[] channels, uint[] aacSBR);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern void getLineSizeAndWidth(long decoder, out uint yStrideLength, out uint uvStrideLength, out uint width, out uint height);
        /// <summary>
        /// Decoder kinds are numbered 1 to 7, and MAIN_DECODER_MAX is one past the last.
        /// </summary>
        private enum eMainDecoderType : int
        {
            VID_DECODER_MOTION_JPEG = 1,
            VID_DECODER_H264 = 2,
            VID_DECODER_MPEG = 3,
            AUD_DECODER_G711 = 4,
            AUD_DECODER_G726 = 5,
            AUD_DECODER_AAC = 6,
            VID_DECODER_MOBOTIX = 7,
            MAIN_DECODER_MAX = 8
        }
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern short InitAudEncoder(long[] decoder, uint codecId);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern short UninitAudEncoder(long decoder);
        /// <summary>
        /// Encoding mirror of DecodeOneChunk: it takes 16-bit samples, and LoadEncodedAudioData
        /// fills a byte buffer.
        /// </summary>
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern short EncodeOneChunk(long decoder, short[] frmBuf, long frmBufLen, uint[] outBufferLength, uint[] decCollBuffLength);
        [DllImport("libMxFFMpegAndroid.so")]
        public static extern short LoadEncodedAudioData(long decoder, byte[] shDecBuf, uint[] sampleRate, uint[] channels, uint[] aacSBR);
    }

    /// <summary>
    /// Audio values count up one at a time from 0x01 for G711_ULAW to 0x0B for FFMPEG_MP2.
    /// </summary>
    internal enum eMainEncoderType : int
    {
        AUDIO_ENCODER_G711_ULAW = 0x01,
        AUDIO_ENCODER_G726_8,
        AUDIO_ENCODER_G726_16,
        AUDIO_ENCODER_G726_24,
        AUDIO_ENCODER_G726_32,
        AUDIO_ENCODER_G726_40,
        AUDIO_ENCODER_AAC,
        AUDIO_ENCODER_RAW_PCM_LE,
        AUDIO_ENCODER_RAW_PCM_BE,
        AUDIO_ENCODER_G711_ALAW,
        AUDIO_ENCODER_FFMPEG_MP2,
        /// <summary>
        /// This shares the value 4 with AUDIO_ENCODER_G726_24. A switch cannot carry case labels
        /// for both, and converting 4 back to a name may give either one.
        /// </summary>
        VIDEO_ENCODER_MOBOTIX = 0x04
    }
}
