// Stand-in for Mono.Android's Android.Media and Android.Media.Effect namespaces (an audio track that counts, a microphone read from a file).
using System;
using System.Diagnostics;
using System.IO;
using Android.Content;

namespace Android.Media
{
    public enum Encoding { Invalid = 0, Default = 1, Pcm16bit = 2, Pcm8bit = 3 }
    public enum ChannelIn { Stereo = 12, Mono = 16 }
    public enum ChannelOut { Mono = 4, Stereo = 12 }
    public enum Stream { VoiceCall = 0, Music = 3 }
    public enum AudioTrackMode { Static = 0, Stream = 1 }
    public enum AudioSource { Default = 0, Mic = 1 }
    public enum PlayState { Stopped = 1, Paused = 2, Playing = 3 }
    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4 }

    internal static class AudioFrames
    {
        internal const int ErrorInvalidOperation = -3;
        internal static int bytesPerSample(Encoding encoding) => encoding == Encoding.Pcm8bit ? 1 : 2;
        /// <summary>
        /// Always 40 ms of audio, e.g. 44100 Hz mono 16-bit gives 44100 × 1 × 2 ÷ 25 = 3528 bytes.
        /// Android asks the device instead and returns an error for unsupported arguments.
        /// </summary>
        internal static int minBufferSize(int sampleRate, int channels, Encoding encoding) => sampleRate * channels * bytesPerSample(encoding) / 25;
    }

    public sealed class AudioAttributes : Java.Lang.Object
    {
        AudioAttributes(Stream streamType) { LegacyStreamType = streamType; }
        internal Stream LegacyStreamType { get; }

        public class Builder : Java.Lang.Object
        {
            Stream mStreamType = Stream.Music;
            public Builder SetLegacyStreamType(Stream streamType) { mStreamType = streamType; return this; }
            public AudioAttributes Build() => new AudioAttributes(mStreamType);
        }
    }

    public sealed class AudioFormat : Java.Lang.Object
    {
        public Encoding Encoding { get; private set; } = Encoding.Pcm16bit;
        public int SampleRate { get; private set; }
        public ChannelOut ChannelMask { get; private set; } = ChannelOut.Mono;

        public class Builder : Java.Lang.Object
        {
            readonly AudioFormat mFormat = new AudioFormat();
            public Builder SetEncoding(Encoding encoding) { mFormat.Encoding = encoding; return this; }
            public Builder SetSampleRate(int sampleRate) { mFormat.SampleRate = sampleRate; return this; }
            public Builder SetChannelMask(ChannelOut channelMask) { mFormat.ChannelMask = channelMask; return this; }
            public AudioFormat Build() => new AudioFormat { Encoding = mFormat.Encoding, SampleRate = mFormat.SampleRate, ChannelMask = mFormat.ChannelMask };
        }
    }

    public class AudioTrack : Java.Lang.Object
    {
        bool mReleased;

        public AudioTrack(Stream streamType, int sampleRateInHz, ChannelOut channelConfig, Encoding audioFormat, int bufferSizeInBytes, AudioTrackMode mode)
        {
            SampleRate = sampleRateInHz;
            ChannelCount = channelConfig == ChannelOut.Stereo ? 2 : 1;
        }

        public AudioTrack(AudioAttributes attributes, AudioFormat format, int bufferSizeInBytes, AudioTrackMode mode, int sessionId)
            : this(attributes.LegacyStreamType, format.SampleRate, format.ChannelMask, format.Encoding, bufferSizeInBytes, mode) { }

        public static float MaxVolume => 1f;
        public static float MinVolume => 0f;

        public static int GetMinBufferSize(int sampleRateInHz, ChannelOut channelConfig, Encoding audioFormat) =>
            AudioFrames.minBufferSize(sampleRateInHz, channelConfig == ChannelOut.Stereo ? 2 : 1, audioFormat);

        /// <summary>
        /// Fixed at 48000, while Android reports the device's native output rate.
        /// </summary>
        public static int GetNativeOutputSampleRate(Stream streamType) => 48000;

        public int SampleRate { get; }
        public int ChannelCount { get; }
        public PlayState PlayState { get; private set; } = PlayState.Stopped;
        public float Volume { get; private set; } = 1f;
        public long BytesWritten { get; private set; }

        public void Play() { checkState(); PlayState = PlayState.Playing; }
        public void Pause() { checkState(); PlayState = PlayState.Paused; }
        public void Stop() { checkState(); PlayState = PlayState.Stopped; }
        public void Flush() { }
        public void Release() { mReleased = true; PlayState = PlayState.Stopped; }

        public int SetVolume(float gain)
        {
            Volume = Math.Clamp(gain, MinVolume, MaxVolume);
            return 0;
        }

        /// <summary>
        /// Plays nothing and never blocks; it only counts bytes, while Android's stream-mode write
        /// blocks until the data fits. Bad arguments give -3 here, not Android's ERROR_BAD_VALUE
        /// (-2).
        /// </summary>
        public int Write(byte[] audioData, int offsetInBytes, int sizeInBytes)
        {
            if (mReleased || audioData == null || offsetInBytes < 0 || sizeInBytes < 0 || offsetInBytes + sizeInBytes > audioData.Length)
                return AudioFrames.ErrorInvalidOperation;
            BytesWritten += sizeInBytes;
            return sizeInBytes;
        }

        public int Write(short[] audioData, int offsetInShorts, int sizeInShorts)
        {
            if (mReleased || audioData == null || offsetInShorts < 0 || sizeInShorts < 0 || offsetInShorts + sizeInShorts > audioData.Length)
                return AudioFrames.ErrorInvalidOperation;
            BytesWritten += 2L * sizeInShorts;
            return sizeInShorts;
        }

        void checkState()
        {
            if (mReleased)
                throw new Java.Lang.Exception("IllegalStateException: play() called on uninitialized AudioTrack.");
        }
    }

    public class AudioRecord : Java.Lang.Object
    {
        public static string MicFile { get; set; }

        readonly int mSampleRate;
        readonly int mChannels;
        FileStream mInput;
        Stopwatch mClock;
        long mSamplesRead;

        public AudioRecord(AudioSource audioSource, int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat, int bufferSizeInBytes)
        {
            mSampleRate = sampleRateInHz;
            mChannels = channelConfig == ChannelIn.Stereo ? 2 : 1;
        }

        public static int GetMinBufferSize(int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat) =>
            AudioFrames.minBufferSize(sampleRateInHz, channelConfig == ChannelIn.Stereo ? 2 : 1, audioFormat);

        public void StartRecording()
        {
            Stop();
            if (!string.IsNullOrEmpty(MicFile) && File.Exists(MicFile))
            {
                mInput = new FileStream(MicFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                skipWavHeader();
            }
            mSamplesRead = 0;
            mClock = Stopwatch.StartNew();
        }

        public void Stop()
        {
            mInput?.Dispose();
            mInput = null;
            mClock = null;
        }

        public void Release() => Stop();

        /// <summary>
        /// Reads MicFile instead of a microphone, zero-filling past its end or when none is set,
        /// then sleeps to keep real time: at 16000 Hz mono, 3200 shorts read are due at 200 ms.
        /// </summary>
        public int Read(short[] audioData, int offsetInShorts, int sizeInShorts)
        {
            if (mClock == null)
                return AudioFrames.ErrorInvalidOperation;
            byte[] bytes = new byte[sizeInShorts * 2];
            int got = 0;
            while (mInput != null && got < bytes.Length)
            {
                int n = mInput.Read(bytes, got, bytes.Length - got);
                if (n <= 0) break;
                got += n;
            }
            Array.Clear(bytes, got, bytes.Length - got);
            Buffer.BlockCopy(bytes, 0, audioData, offsetInShorts * 2, bytes.Length);
            mSamplesRead += sizeInShorts;
            long dueMs = mSamplesRead * 1000 / ((long)mSampleRate * mChannels);
            long waitMs = dueMs - mClock.ElapsedMilliseconds;
            if (waitMs > 0)
                System.Threading.Thread.Sleep((int)waitMs);
            return sizeInShorts;
        }

        void skipWavHeader()
        {
            byte[] header = new byte[12];
            if (mInput.Read(header, 0, 12) != 12 || System.Text.Encoding.ASCII.GetString(header, 0, 4) != "RIFF")
            {
                mInput.Position = 0;
                return;
            }
            byte[] chunk = new byte[8];
            while (mInput.Read(chunk, 0, 8) == 8)
            {
                int size = BitConverter.ToInt32(chunk, 4);
                if (System.Text.Encoding.ASCII.GetString(chunk, 0, 4) == "data")
                    return;
                mInput.Seek(size + (size & 1), SeekOrigin.Current);
            }
        }
    }

    public class MediaScannerConnection : Java.Lang.Object
    {
        public interface IOnScanCompletedListener : Android.Runtime.IJavaObject
        {
            void OnScanCompleted(string path, Android.Net.Uri uri);
        }

        public static void ScanFile(Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
        {
            foreach (string path in paths)
                callback?.OnScanCompleted(path, Android.Net.Uri.Parse("file://" + path));
        }
    }

    public class RingtoneManager : Java.Lang.Object
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) =>
            Android.Net.Uri.Parse("content://settings/system/" + (type == RingtoneType.Notification ? "notification_sound" : type == RingtoneType.Alarm ? "alarm_alert" : "ringtone"));
    }
}

namespace Android.Media.Effect
{
    public class EffectContext : Java.Lang.Object
    {
        EffectContext() { }
        public static EffectContext CreateWithCurrentGlContext() => new EffectContext();
    }
}
