/*
 * Plays 16-bit PCM audio through an Android AudioTrack and tracks which channel manager currently
 * owns audio output. The constructor starts a dedicated looper thread, and once that looper is
 * ready, a Handler bound to it routes write messages to HandleMessage. processAudio instead writes
 * sample arrays on the caller's thread, creating the track lazily and rebuilding it whenever the
 * stream format or chunk size changes. uninitAudioPlayer's teardown and processAudio's writes
 * share mLock, so a track is not released in the middle of such a write. setAudioChannel hands the
 * play state from the previous channel to the new one.
 */
using System;
using System.Reflection;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.BottomSheet;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.TextField;
using Java.Nio;
using Newtonsoft.Json;
using MeldaLor;
using static MeldaLor.MxConstants;

namespace DorriTor
{
    public class MxAudio : HandlerThread, Handler.ICallback, MeldaLor.IMxAudioPlayer
    {
        /// <summary>
        /// Format of the current track as last recorded by processAudio. Zero means nothing is
        /// recorded, so the next processAudio call with any real format rebuilds the track.
        /// </summary>
        private int mSampleRate;
        private int mChannels;
        private int mAACsbr;
        /// <summary>
        /// Chunk length in 16-bit samples, half the byte count passed to processAudio. A change in
        /// chunk size alone also forces a rebuild.
        /// </summary>
        private int mAudioBuffLen;
        /// <summary>
        /// Set when initAudioPlayer finishes without an exception and cleared by uninitAudioPlayer.
        /// processAudio uses it to create the first track.
        /// </summary>
        private Boolean mIsInit;

        /// <summary>
        /// Message code that HandleMessage treats as a write request and that uninitAudioPlayer
        /// purges from the queue.
        /// </summary>
        private static int mAudioWriteMsg = 1;
        /// <summary>
        /// Created on the looper thread in OnLooperPrepared, so it is still null for a short time
        /// after the constructor returns.
        /// </summary>
        private Handler mHandler;
        private Looper mHandlerLooper;

        private AudioTrack mAudioTrack;
        /// <summary>
        /// Serialises track teardown in uninitAudioPlayer against sample writes in processAudio.
        /// </summary>
        private Object mLock;
        public MxBaseChannelManager mChannel { get; private set; }

        /// <summary>
        /// Used by the Xamarin runtime when wrapping an existing Java peer. It initialises no
        /// fields, so mLock stays null, and it does not call Start.
        /// </summary>
        protected MxAudio(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Start launches the looper thread. OnLooperPrepared then runs on that thread and creates
        /// mHandler, so no handler exists until it has run.
        /// </summary>
        public MxAudio() : base("MxAudio")
        {
            try
            {
                mLock = new Object();

                mSampleRate = 0;
                mChannels = 0;
                mAACsbr = 0;
                mAudioBuffLen = 0;
                mAudioTrack = null;
                mIsInit = false;
                Start();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Builds and starts a streaming 16-bit PCM track. The buffer is the platform minimum for
        /// the format rather than buffSz. The format fields are not recorded here; processAudio
        /// records them itself.
        /// </summary>
        public void initAudioPlayer(int buffSz, int sampleRate, int channels, int aacSBR)
        {
            try
            {
                // A channel count of 1 gives mono, 2 gives stereo, and any other value falls back
                // to mono.
                ChannelOut channelOut = ChannelOut.Mono;
                if (channels == 1)
                {
                    channelOut = ChannelOut.Mono;
                }
                else if (channels == 2)
                {
                    channelOut = ChannelOut.Stereo;
                }
                // For a sample rate or channel mask the platform rejects, this returns a negative
                // error value. The track constructor then throws, and the catch leaves mIsInit
                // false.
                int min = AudioTrack.GetMinBufferSize(sampleRate, channelOut, Android.Media.Encoding.Pcm16bit);
                // API 21 and later take the AudioAttributes and AudioFormat builders; older
                // versions use the stream-type constructor with the same format.
                if ((int)Build.VERSION.SdkInt >= 21)
                {
                    mAudioTrack = new AudioTrack(new AudioAttributes.Builder().SetLegacyStreamType(Stream.Music).Build(), new AudioFormat.Builder().SetEncoding(Android.Media.Encoding.Pcm16bit).SetSampleRate(sampleRate).SetChannelMask(channelOut).Build(), min, AudioTrackMode.Stream, 1);
                }
                else
                {
                    mAudioTrack = new AudioTrack(Stream.Music, sampleRate, channelOut, Android.Media.Encoding.Pcm16bit, min, AudioTrackMode.Stream);
                }
                if (mAudioTrack != null)
                {
                    // The volume is set to maximum and the track is started at once, so data
                    // written in stream mode begins playing without a separate startAudio call.
                    MxCommon.setVolumeToAudioTrack(mAudioTrack, AudioTrack.MaxVolume);

                    mAudioTrack.Play();
                }
                mIsInit = true;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Releases the track and clears the recorded format under mLock, so processAudio cannot
        /// write to a track that is being released. The zeroed fields make the next processAudio
        /// call recreate the track.
        /// </summary>
        public void uninitAudioPlayer()
        {
            try
            {
                lock (mLock)
                {
                    mIsInit = false;
                    mSampleRate = 0;
                    mChannels = 0;
                    mAACsbr = 0;
                    mAudioBuffLen = 0;
                    if (mAudioTrack != null)
                    {
                        // Stop and then Flush discard written but unplayed samples before the
                        // native track is released. The field is cleared so that later calls see
                        // no track.
                        mAudioTrack.Stop();
                        mAudioTrack.Flush();
                        mAudioTrack.Release();
                        mAudioTrack = null;
                    }
                    // Drops write messages still queued on the looper thread so that none run
                    // after teardown. If mHandler is null, the exception is caught and logged
                    // inside flushMessages.
                    flushMessages(mAudioWriteMsg);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Runs on the looper thread before it starts looping. Binding the Handler to this looper
        /// with this object as the callback makes HandleMessage run on this thread.
        /// </summary>
        protected override void OnLooperPrepared()
        {
            try
            {
                base.OnLooperPrepared();
                mHandlerLooper = this.Looper;
                mHandler = null;
                mHandler = new Handler(mHandlerLooper, this);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Obj carries a byte array of 16-bit PCM and Arg1 the number of bytes to write. This write
        /// does not take mLock. Returning false lets the Handler's own message handling run as
        /// well.
        /// </summary>
        public bool HandleMessage(Message msg)
        {
            try
            {
                if (msg.What == MxAudio.mAudioWriteMsg)
                {
                    var bufObj = (byte[])msg.Obj;
                    int bufLen = msg.Arg1;
                    if (mAudioTrack != null)
                    {
                        int writtenBytes = mAudioTrack.Write(bufObj, 0, bufLen);
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "playchaunk Audio Track Write - " + writtenBytes);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return false;
        }

        /// <summary>
        /// Tears down only when a track exists, so a stop before the first audio chunk does
        /// nothing.
        /// </summary>
        public void stop()
        {
            try
            {
                if (mAudioTrack != null)
                {
                    uninitAudioPlayer();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Resumes a track that pauseAudio paused; with no track, it does nothing.
        /// </summary>
        public void startAudio()
        {
            try
            {
                if (mAudioTrack != null)
                {
                    mAudioTrack.Play();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Pauses without releasing the track, so startAudio can resume it.
        /// </summary>
        public void pauseAudio()
        {
            try
            {
                if (mAudioTrack != null)
                {
                    mAudioTrack.Flush();
                    mAudioTrack.Pause();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Volume changes apply only while the track is playing. A paused or stopped track keeps
        /// its volume, and a rebuilt track always starts at maximum volume because initAudioPlayer
        /// sets it.
        /// </summary>
        public void muteAudio()
        {
            try
            {
                if (mAudioTrack != null && mAudioTrack.PlayState == PlayState.Playing)
                {
                    MxCommon.setVolumeToAudioTrack(mAudioTrack, AudioTrack.MinVolume);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void unMuteAudio()
        {
            try
            {
                if (mAudioTrack != null && mAudioTrack.PlayState == PlayState.Playing)
                {
                    MxCommon.setVolumeToAudioTrack(mAudioTrack, AudioTrack.MaxVolume);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Writes one chunk of samples on the caller's thread, creating or rebuilding the track
        /// first when needed.
        /// </summary>
        public void processAudio(short[] byteBuffer, int byteBufferLen, int sampleRate, int channels, int aacSBR)
        {
            try
            {
                // The length arrives in bytes, while AudioTrack.Write with a short array counts
                // samples, so it is halved: 4096 bytes become 2048 samples.
                byteBufferLen = byteBufferLen / 2;
                    
                // On the very first call, both this branch and the next run. The fields are still
                // zero, so the track created here is torn down and rebuilt once the format has
                // been recorded.
                if (!mIsInit)
                {
                    initAudioPlayer(byteBufferLen, sampleRate, channels, aacSBR);
                }
                // Any difference rebuilds the track, even a chunk-size change alone: chunks of
                // 4096 and then 4000 bytes give 2048 versus 2000 samples and cause a rebuild.
                if (sampleRate != mSampleRate || channels != mChannels || aacSBR != mAACsbr || byteBufferLen != mAudioBuffLen)
                {
                    uninitAudioPlayer();
                    mSampleRate = sampleRate;
                    mChannels = channels;
                    mAACsbr = aacSBR;
                    mAudioBuffLen = byteBufferLen;
                    initAudioPlayer(byteBufferLen, sampleRate, channels, aacSBR);
                }
                // Holding mLock keeps uninitAudioPlayer from releasing the track during the write.
                // In stream mode, this write blocks until the samples are queued, so the lock is
                // held for that time. The logged value counts samples, not bytes.
                lock (mLock)
                {
                    if (mAudioTrack != null)
                    {
                        int writtenBytes = mAudioTrack.Write(byteBuffer, 0, byteBufferLen);
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "playchaunk Audio Track Write - " + writtenBytes);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Moves audio ownership. The old channel is paused if it was PLAY or ON, the new one is
        /// set to PLAY if it was PAUSE or ON, and other states are left alone. Passing the current
        /// channel again while it is in PLAY pauses it and then sets it back to PLAY. Passing null
        /// pauses the current channel and clears it.
        /// </summary>
        public void setAudioChannel(MxBaseChannelManager chnl)
        {
            try
            {
                if (mChannel != null)
                {
                    MxConstants.Audio_state_e audio_State = mChannel.getAudioState();
                    if (audio_State == MxConstants.Audio_state_e.PLAY || audio_State == MxConstants.Audio_state_e.ON)
                    {
                        mChannel.setAudioState(MxConstants.Audio_state_e.PAUSE);
                    }
                }

                if (chnl != null)
                {
                    MxConstants.Audio_state_e audio_State = chnl.getAudioState();
                    if (audio_State == MxConstants.Audio_state_e.PAUSE || audio_State == MxConstants.Audio_state_e.ON)
                    {
                        chnl.setAudioState(MxConstants.Audio_state_e.PLAY);
                    }
                }
                mChannel = chnl;
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Returns the same value as the mChannel property.
        /// </summary>
        public MxBaseChannelManager getChannelManager()
        {
            MxBaseChannelManager mBaseChannelManager = null;
            try
            {
                mBaseChannelManager = mChannel;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return mBaseChannelManager;
        }

        /// <summary>
        /// Returns a pooled message from mHandler. If mHandler is still null, lock throws
        /// ArgumentNullException, which the catch turns into a null return.
        /// </summary>
        private Message obtainMessge()
        {
            try
            {
                lock (mHandler)
                {
                    if (mHandler != null)
                    {
                        return mHandler.ObtainMessage();
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                return null;
            }
        }
        /// <summary>
        /// Queues a message on the looper thread and reports whether the Handler accepted it. For
        /// HandleMessage to write it, What must be 1, Obj a byte array and Arg1 its length in
        /// bytes. The lock is taken outside the try, so a null mHandler throws to the caller.
        /// </summary>
        private Boolean SendMessage(Message msg)
        {
            lock (mHandler)
            {
                Boolean isSendSuccess = false;
                try
                {
                    if (mHandler != null)
                    {
                        mHandler.SendMessage(msg);
                        isSendSuccess = true;
                    }
                }
                catch (Exception ex)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                }
                return isSendSuccess;
            }
        }
        /// <summary>
        /// Removes every queued message with the given code. A message that HandleMessage is
        /// already processing still completes.
        /// </summary>
        private void flushMessages(int msgWhat)
        {
            try
            {
                mHandler.RemoveMessages(msgWhat);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
