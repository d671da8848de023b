/*
 * Captures mono 16-bit PCM from the microphone on a dedicated Java thread and hands each filled
 * buffer to a listener held by weak reference. startAudioCapturing with arguments stores the
 * listener, encoder type and sample rate. It then calls the parameterless overload, which sets the
 * running flag and starts loopback on a new thread. loopback sizes the buffer, creates and starts
 * the AudioRecord, and reads until mIsRuning turns false. end_loopback is reached from
 * stopAudioCapturing, dispose, audioDispose and the finalizer; it clears the flag, waits for the
 * thread, then releases the recorder.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Media;
using Android.Util;
using Android.Net.Rtp;
using Android.Net;
using Android.Views;
using Java.Net;
using System.IO;
using Thread = Java.Lang.Thread;
using MeldaLor;

namespace DorriTor
{
    public class MxAudioRecorder : IMxAudioRecorder
    {
        private Thread? mLoopThread = null;
        private AudioRecord? mRecord = null;
        /// <summary>
        /// Volatile, so the capture thread sees a stop request written by another thread instead of
        /// a cached old value.
        /// </summary>
        private volatile bool mIsRuning = false;
        /// <summary>
        /// Reused on every read: the listener receives this same array each time, so anything it
        /// keeps must be copied before the next read overwrites it.
        /// </summary>
        private short[]? mAudioData = null;

        private MxAudioEncoderType_e mEncoderType;
        private WeakReference? _outputListener = null;
        public IMxAudioRecorderOutput? mRecordOutputListener
        {
            get { return _outputListener?.Target as IMxAudioRecorderOutput; }
            set { _outputListener = new WeakReference(value); }
        }

        /// <summary>
        /// The rate handed to AudioRecord and reported to the listener; it is replaced by the
        /// sampleRate argument before capture starts.
        /// </summary>
        int SAMPLE_RATE = 8000;
        /// <summary>
        /// The context argument is not stored.
        /// </summary>
        public MxAudioRecorder(Android.Content.Context activityContext)
        {

        }
        ~MxAudioRecorder()
        {
            dispose();
        }
        public void dispose()
        {
            try
            {
                end_loopback();
                mRecordOutputListener = null;
                _outputListener = null;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType, System.Reflection.MethodBase.GetCurrentMethod()?.Name, e.Message);
            }
        }

        /// <summary>
        /// Returns false only if an exception reaches this catch; failures inside the parameterless
        /// overload are logged there and still leave the result true.
        /// </summary>
        public bool startAudioCapturing(MxAudioEncoderType_e encoderType, int sampleRate, IMxAudioRecorderOutput recordOutputListener)
        {
            bool ret = false;
            try
            {
                mRecordOutputListener = recordOutputListener;
                mEncoderType = encoderType;
                SAMPLE_RATE = sampleRate;
                startAudioCapturing();
                ret = true;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
            return ret;
        }
        public void stopAudioCapturing()
        {
            end_loopback();
        }

        public void audioDispose()
        {
            dispose();
        }

        public void startAudioCapturing()
        {
            try
            {
                // The flag is set before the thread starts, so loopback does not leave its loop at
                // once.
                mIsRuning = true;
                mLoopThread = new Thread(() => { loopback(); });
                mLoopThread.Start();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType, System.Reflection.MethodBase.GetCurrentMethod()?.Name, e.Message);
            }
        }

        /// <summary>
        /// Order matters: the flag is cleared so the loop ends, the thread is joined so no read is
        /// in progress, and only then is the AudioRecord released.
        /// </summary>
        private void end_loopback()
        {
            try
            {
                mIsRuning = false;
                if (mLoopThread != null)
                {
                    // Join is skipped when stop is requested from the capture thread itself, such
                    // as by a listener that stops capture, because a thread joining itself never
                    // returns.
                    if (mLoopThread != Thread.CurrentThread())
                    {
                        mLoopThread.Join();
                    }
                    mLoopThread.Dispose();
                    mLoopThread = null;
                }
                if (mRecord != null)
                {
                    mRecord.Release();
                    mRecord.Dispose();
                    mRecord = null;
                }
                mAudioData = null;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType, System.Reflection.MethodBase.GetCurrentMethod()?.Name, e.Message);
            }
        }

        public void loopback()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "loopback start");
                // Buffer sizing uses the device's native voice-call output rate, while the
                // recorder itself is created at SAMPLE_RATE.
                int recordingSampleRate = AudioTrack.GetNativeOutputSampleRate(Android.Media.Stream.VoiceCall);

                int recKmin = AudioRecord.GetMinBufferSize(recordingSampleRate,
                        ChannelIn.Mono,
                        Encoding.Pcm16bit);
                // The buffer is the larger of 2048 bytes and the minimum for that rate. With a
                // minimum of 1280 bytes, buffersize is 2048 and mAudioData holds 1024 shorts; with
                // 4096 bytes it holds 2048 shorts.
                int audioTrackBufSize = 2048;
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "audioTrackBufSize {0} - buffersize {1} - recordingSampleRate {2} ", audioTrackBufSize, recKmin, recordingSampleRate);

                int buffersize;
                if (audioTrackBufSize >= recKmin)
                {
                    buffersize = audioTrackBufSize;
                }
                else
                {
                    buffersize = recKmin;
                }

                mAudioData = new short[buffersize / 2];

                // recKmin becomes the AudioRecord buffer size in bytes: it is raised to the array
                // length when smaller (640 becomes 1024 for a 1024-short array) and kept when
                // larger (1280 stays).
                if (recKmin <= mAudioData.Length)
                {
                    recKmin = mAudioData.Length;
                }

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Initializing Audio Record and Audio Playing objects");

                mRecord = new AudioRecord(
                    AudioSource.Mic,
                    SAMPLE_RATE,
                    ChannelIn.Mono,
                    Android.Media.Encoding.Pcm16bit,
                    recKmin);

                mRecord.StartRecording();
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio Recording started");

                // Each pass blocks in Read until the array is filled or the record stops, then
                // passes the whole array on, tagged with SAMPLE_RATE and the G711 encoder type.
                while (mIsRuning)
                {
                    try
                    {
                        // If either field is null, the thread returns instead of reading.
                        if (mAudioData != null && mRecord != null)
                        {
                            mRecord.Read(mAudioData, 0, mAudioData.Length);

                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "audioDataLength : " + mAudioData.Length.ToString());

                                if (mRecordOutputListener != null)
                                {
                                    mRecordOutputListener.receivedCapturedAudio(mAudioData, null, SAMPLE_RATE, MxAudioEncoderType_e.AUD_ENCODER_G711, false);
                                }
                        }
                        else
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1} #### Serious issue", GetType().Name, MxUtils.getCallerName("loopback"));
                            return;
                        }
                    }
                    catch (Exception e)
                    {
                        // Any read or callback failure ends the capture thread; mIsRuning stays
                        // true until end_loopback runs.
                        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType, System.Reflection.MethodBase.GetCurrentMethod()?.Name, e.Message);
                        return;
                    }
                }
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "loopback exit");
            }
            catch (Java.Lang.Throwable t)
            {
                // Java-side failures, such as an AudioRecord that cannot be created or started,
                // are logged here and end the thread.
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Error", "Initializing Audio Record and Play objects Failed " + t.LocalizedMessage);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType, System.Reflection.MethodBase.GetCurrentMethod()?.Name, e.Message);
            }
        }

    }
}
