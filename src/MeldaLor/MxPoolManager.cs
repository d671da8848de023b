/*
 * Two cooperating pieces for a video client. MxPoolManager owns a device pool and a channel pool
 * built on top of it. It turns start/stop requests for channel players into device additions or
 * channel removals, and as the device pool's listener it routes login and poll outcomes back into
 * the channel pool and the application's current adapter. MxDecoder wraps a native decoder handle
 * for frame decoding and for YUV/RGB buffer access, guarded by two locks. It also assembles and
 * runs an FFmpegKit command that merges a recorded video file with timed audio clips into an mp4
 * or avi.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MeldaLor
{
    /// <summary>
    /// Passes itself to MxDevicePool as the listener, so device login, poll-failure and logout
    /// events for every pooled device arrive at the three IMxDevicePoolListener methods below.
    /// </summary>
    public class MxPoolManager : IMxDevicePoolListener
    {
        public MxDevicePool mDevicePool;
        public MxChannelPool mChannelPool;

        /// <summary>
        /// A WeakReference, so this manager does not by itself keep the application object
        /// reachable.
        /// </summary>
        private WeakReference _application;
        public MxApplication mApplication
        {
            // Yields null when the application was never set or has been collected, so every
            // caller must null-check the result, as the login and poll-failure handlers do.
            get
            {
                if(_application != null)
                    return _application.Target as MxApplication;
                return null;
            }
            set
            {
                // Assigning null still creates a WeakReference whose Target is null, so the getter
                // then returns null.
                _application = new WeakReference(value);
            }
        }
        
        /// <summary>
        /// Order matters: the device pool must exist before the channel pool, which is built over
        /// it. An exception is logged and swallowed, leaving any pool not yet built as null.
        /// </summary>
        public MxPoolManager(MxApplication application) {
            try
            {
                mApplication = application;
                mDevicePool = new MxDevicePool(this);
                mChannelPool = new MxChannelPool(mDevicePool);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Runs on the finalizer thread and releases both pools through dispose if no caller has
        /// already done so.
        /// </summary>
        ~MxPoolManager()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", GetType().Name, MxUtils.getCallerName("Finalize"));
            dispose();
        }

        /// <summary>
        /// Nulling each field after its dispose makes a second call a no-op. The device pool is
        /// released before the channel pool, and an exception from the first dispose skips the rest
        /// and is only logged.
        /// </summary>
        public void dispose()
        {
            try
            {
                if(mDevicePool != null)
                    mDevicePool.dispose();
                mDevicePool = null;
                if (mChannelPool != null)
                    mChannelPool.dispose();
                mChannelPool = null;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// The channel pool derives which devices the requested channels need, and the device pool
        /// then adds them with no login listener. Login outcomes still reach this class, because it
        /// is the device pool's listener, and onDeviceLoginResult starts the channels once a device
        /// logs in.
        /// </summary>
        public void startChannels(List<MxChannelVideoPlayerModel> channelModelPlayerList)
        {
            try
            {
                List<MxDeviceDBModel> deviceList = mChannelPool.getDeviceFromassignChannelList(channelModelPlayerList);
                mDevicePool.addDeviceListToPool(deviceList, null);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void stopChannels(List<MxChannelVideoPlayerModel> channelModelPlayerList)
        {
            try
            {
                // Each player model is reduced to its mChannelDBModel before removal. Devices are
                // not taken out of the device pool here.
                mChannelPool.removeChannelList(channelModelPlayerList.Select(l => l.mChannelDBModel).ToList());
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Does nothing once dispose has nulled the device pool; the optional listener is handed to
        /// the pool together with the list.
        /// </summary>
        public void addDeviceToDevicePool(List<MxDeviceDBModel> deviceModel, IMxDeviceLoginListener loginListener)
        {
            try
            {
                if (mDevicePool != null)
                {
                    mDevicePool.addDeviceListToPool(deviceModel, loginListener);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Non-P2P counterpart of startDeviceConnection; both silently do nothing after dispose.
        /// </summary>
        public void startNonP2PDeviceConnection(MxDeviceDBModel deviceDBModel, IMxDeviceLoginListener listener = null)
        {
            try
            {
                if (mDevicePool != null)
                {
                   
                    mDevicePool.addNonP2PDeviceToPool(deviceDBModel, listener);
                   
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        /// <summary>
        /// Adds a single device through the pool's P2P path, with an optional login listener.
        /// </summary>
        public void startDeviceConnection(MxDeviceDBModel deviceDBModel, IMxDeviceLoginListener listener = null)
        {
            try
            {
                if (mDevicePool != null)
                {
                    mDevicePool.addP2PDeviceToPool(deviceDBModel, listener);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Success is decided only by errorCode being ERR_NONE and errorMsg being null or empty;
        /// isLoginSuccess is only logged. On success the channel pool starts this device's
        /// channels. Otherwise, a negative error code also tells the current adapter that polling
        /// failed, and the channel pool is told the login failed in either case.
        /// </summary>
        public void onDeviceLoginResult(bool isLoginSuccess, MxDeviceManager deviceMgr, int errorCode, string errorMsg)
        {
            try
            {
                // Fills a missing device model from the shared application's device list by UUID.
                // List.Find returns null when no entry matches, so the model can remain null after
                // this step.
                if(deviceMgr.mDeviceDBModel == null)
                    deviceMgr.updateDeviceModel(MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(deviceMgr.mDeviceUUID)));
                if (errorCode == MxError.ERR_NONE && String.IsNullOrEmpty(errorMsg))
                {
                    mChannelPool.startChannelForDevice(deviceMgr);
                }
                else
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Login {0} - {1} - {2}", isLoginSuccess, GetType().Name, MxUtils.getCallerName("onDeviceLoginResult"));
                    if (mApplication != null)
                    {
                        if (errorCode < 0)
                        {
                            if (mApplication.mCurrentAdapter != null)
                            {
                                mApplication.mCurrentAdapter.pollFailedForDevice(deviceMgr.mDeviceDBModel);
                            }
                        }
                    }
                    mChannelPool.deviceLoginFailed(deviceMgr, errorCode, false);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Unlike the login handler, this reports the failure to the channel pool first and then
        /// always notifies the adapter, whatever the sign of errorCode.
        /// </summary>
        public void onDevicePollfail(MxDeviceManager deviceMgr, int errorCode)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Login {0} - {1} - {2}", false, GetType().Name, MxUtils.getCallerName("onDevicePollfail"));
                // Same UUID-based backfill as in onDeviceLoginResult, so both the channel pool and
                // the adapter receive a populated model whenever one exists.
                if (deviceMgr.mDeviceDBModel == null)
                    deviceMgr.updateDeviceModel(MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(deviceMgr.mDeviceUUID)));
                
                mChannelPool.deviceLoginFailed(deviceMgr, errorCode, false);
                if (mApplication != null)
                {
                    if (mApplication.mCurrentAdapter != null)
                    {
                        mApplication.mCurrentAdapter.pollFailedForDevice(deviceMgr.mDeviceDBModel);
                    }

                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Logout events are received and ignored.
        /// </summary>
        public void onDeviceLogout(MxDeviceManager deviceMgr, int errorCode)
        {
        }
    }

    /// <summary>
    /// Holds one native decoder handle per instance. mDecoderAddress is the handle, with 0 meaning
    /// none, and bVidDecInit gates decoding. Per-instance mDisplayDecodeLock keeps decode,
    /// conversion, buffer reads and uninit from overlapping on that handle.
    /// </summary>
    public class MxDecoder
    {
        /// <summary>
        /// Static, so native decoder initialisation is serialised across every MxDecoder instance,
        /// not just this one.
        /// </summary>
        private static Object mLock = new Object();
        /// <summary>
        /// These numeric values serve as the video codec id passed to createMp4File and as the
        /// values returned by getFFCodecIdFromFshID.
        /// </summary>
        public enum eMainDecoderType
        {
            VID_DECODER_MOTION_JPEG = 1,
            VID_DECODER_H264 = 2,
            VID_DECODER_MPEG = 3,
            AUD_DECODER_G711 = 4,
            AUD_DECODER_G726 = 5,
            AUD_DECODER_AAC = 6,
            VID_DECODER_MOBOTIX = 7,
            VID_DECODER_H265 = 8
        };

        /// <summary>
        /// 1 once the native video decoder initialised successfully, 0 otherwise; DecodeOneFrame
        /// and getYUVBuffer check it.
        /// </summary>
        private byte bVidDecInit;
        private int lenAud;
        /// <summary>
        /// InitAudDecoder sets this to 0, so the audio paths that test it take their
        /// not-initialised branch.
        /// </summary>
        private byte bAudDecInit;

        public byte nCurrFshCodecId; //eMainCodecType
        /// <summary>
        /// Opaque handle written by MxNativeCodec.InitVidDecoder and passed back on every native
        /// call; 0 means no decoder.
        /// </summary>
        private long mDecoderAddress = 0;
        private object mDisplayDecodeLock = new object();


        /// <summary>
        /// Written after each successful decode. It is volatile, so threads that read it without
        /// taking mDisplayDecodeLock see the latest value.
        /// </summary>
        public volatile bool mIsWidthDiffYstride = false;

        public MxDecoder()
        {
            try
            {
                // Until told otherwise, the decoder assumes H.264.
                nCurrFshCodecId = (byte)eMainDecoderType.VID_DECODER_H264;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Releases the native video decoder only if it was initialised, through ResetVideoCodec,
        /// which takes neither lock and leaves the handle and flag as they are.
        /// </summary>
        ~MxDecoder()
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Start :: MxDecoder Destructor");

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Destroy Video Codec");
                if (bVidDecInit == 1)
                {
                    ResetVideoCodec();
                }

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Destroy Audio Codec");
                ResetAudioCodec();

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Codec Destroyed");
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// The flag is cleared first, so a failed or throwing init leaves the decoder marked
        /// uninitialised. The native call writes the handle into a one-element array. It returns
        /// the native result code, or ERR_FAILED if an exception occurred.
        /// </summary>
        public int InitVidDecoder(int nFFmpegCodecId)
        {
            int iResult = MxError.ERR_FAILED;
            bVidDecInit = 0;
            try
            {
                long[] address = new long[1];
                lock (mLock)
                {
                    iResult = MxNativeCodec.InitVidDecoder(address, (uint)nFFmpegCodecId);
                }
                // The handle is stored even when the native result is not ERR_NONE, so
                // mDecoderAddress can be nonzero while bVidDecInit stays 0.
                mDecoderAddress = address[0];
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Address - " + mDecoderAddress);
                if (iResult == MxError.ERR_NONE)
                {
                    bVidDecInit = 1;
                }
                else
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Result - " + iResult);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return iResult;
        }

        /// <summary>
        /// Ignores the codec id and performs no native setup; it always reports ERR_NONE and leaves
        /// the audio decoder flagged as uninitialised.
        /// </summary>
        public int InitAudDecoder(int nFFmpegCodecId)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Init Audio 1");
            bAudDecInit = 0; // do not init aud codec

            return MxError.ERR_NONE;
        }
        /// <summary>
        /// Freeing under mDisplayDecodeLock waits for any in-progress decode or buffer read to
        /// finish before the native decoder goes away. It always returns ERR_NONE, including when
        /// nothing was initialised.
        /// </summary>
        public int UninitVidDecoder()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "UnInit Video 1");
            if (bVidDecInit == 1)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "UnInit Video 1.1");
                lock (mDisplayDecodeLock)
                {
                    if (mDecoderAddress != 0)
                    {
                        MxNativeCodec.UninitVidDecoder(mDecoderAddress);
                    }
                    mDecoderAddress = 0;
                    bVidDecInit = 0;
                }
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "UnInit Video 1.2");
                // Repeats the reset done inside the lock; after the lock the values are already 0.
                mDecoderAddress = 0;
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "UnInit Video 1.3");
                bVidDecInit = 0;
            }
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "UnInit Video 2");
            return MxError.ERR_NONE;
        }

        /// <summary>
        /// Calls ResetAudioCodec only when the audio flag is 1.
        /// </summary>
        public int UninitAudDecoder()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "UnInit Audio 1");
            if (bAudDecInit == 1)
            {
                ResetAudioCodec();
            }
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "UnInit Audio 2");
            return MxError.ERR_NONE;
        }

        /// <summary>
        /// Returns ERR_DECODE_FAIL without touching native code when uninitialised, and ERR_FAILED
        /// when the handle is 0 or an exception occurs. nWidth and nHeight stay 0 unless the native
        /// call returns ERR_DECODE_SUCCESS.
        /// </summary>
        public int DecodeOneFrame(ref byte[] frmBuf, long frmBufLen, out uint nWidth, out uint nHeight )
        {
            int iResult = MxError.ERR_FAILED;
            nWidth = 0;
            nHeight = 0;
            try
            {
                if (bVidDecInit == 0)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Video Decoder Not Initialized");
                    return MxError.ERR_DECODE_FAIL;
                }
                lock (mDisplayDecodeLock)
                {
                    uint[] width = new uint[1];
                    uint[] height = new uint[1];
                    byte isWidthDiffYstride = 0;
                    // Re-entering a lock already held by the same thread succeeds immediately in
                    // C#, so this inner lock adds no further exclusion.
                    lock (mDisplayDecodeLock)
                    {
                        if (mDecoderAddress != 0)
                        {
                            iResult = MxNativeCodec.DecodeOneFrame(mDecoderAddress, frmBuf, frmBufLen, width, height, out isWidthDiffYstride);
                        }
                    }
                    if (iResult == MxError.ERR_DECODE_SUCCESS)
                    {
                        // The native decoder reports through a byte whether the decoded width
                        // differs from the Y stride; any nonzero value counts as true.
                        mIsWidthDiffYstride = isWidthDiffYstride != 0;
                        nWidth = width[0];
                        nHeight = height[0];
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return iResult;
        }

        /// <summary>
        /// Returns -20 when there is no decoder handle; otherwise it returns whatever the native
        /// conversion returns. The handle is tested before the lock is taken.
        /// </summary>
        public int yuvToRgb(ref byte[] picBuf, ushort width, ushort height)
        {
            int iResult = -20;
            try
            {
                if (mDecoderAddress != 0)
                {
                    lock (mDisplayDecodeLock)
                    {
                        iResult = MxNativeCodec.yuvToRGB(mDecoderAddress, picBuf, (ushort)width, (ushort)height);
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return iResult;
        }

        /// <summary>
        /// Asks native code for the three plane lengths and the line-size count, sizes managed
        /// arrays to match, and then has native code fill them. picBuf is always a three-element
        /// array of Y, U and V in that order. For example, an uninitialised decoder leaves all
        /// lengths at 0, so the result is ERR_FAILED with picBuf {null, null, null} and lineSize
        /// null.
        /// </summary>
        public int getYUVBuffer(out byte[][] picBuf, out int[] lineSize, ushort width, ushort height)
        {
            picBuf = null;
            long yDataLength = 0;
            long uDataLength = 0;
            long vDataLength = 0;
            long lineSizeLength = 0;
            byte[] yData = null;
            byte[] uData = null;
            byte[] vData = null;
            lineSize = null;
            int iResult = MxError.ERR_FAILED;
            lock (mDisplayDecodeLock)
            {
                if (bVidDecInit == 1)
                {
                    iResult = MxNativeCodec.getYUVBufferLength(mDecoderAddress, out yDataLength, out uDataLength, out vDataLength, out lineSizeLength);
                    yData = new byte[yDataLength];
                    uData = new byte[uDataLength];
                    vData = new byte[vDataLength];
                    lineSize = new int[lineSizeLength];
                    iResult = MxNativeCodec.getYUVBuffer(mDecoderAddress, yData, uData, vData, lineSize);
                }
            }
            // When all three lengths are nonzero this replaces the native getYUVBuffer result with
            // ERR_NONE, so a fill error is not reported in that case.
            if (yDataLength != 0 && uDataLength != 0 && vDataLength != 0)
                iResult = MxError.ERR_NONE;
            picBuf = new byte[3][] { yData, uData, vData };
            return iResult;
        }

        /// <summary>
        /// Acquires the shared static lock without doing any work inside it, and returns null in
        /// every case.
        /// </summary>
        public byte[] getRGBABuffer(int width, int height)
        {
            byte[] arrBuff = null;
            try
            {
                lock (mLock)
                {
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return arrBuff;
        }

       

        /// <summary>
        /// Returns ERR_DECODE_FAIL while the audio decoder flag is 0, which InitAudDecoder
        /// guarantees.
        /// </summary>
        public int DecodeOneChunk(string frmBuf, int frmBufLen, short[] decBuf, int consumedBytes, int samplerate, byte channels, byte aacSbr )
        {
            if (bAudDecInit == 0)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio Decoder Not Initialized");
                return MxError.ERR_DECODE_FAIL;
            }
            int iResult = 0;

            //error
            if (lenAud <= 0)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "AAC Decode Fail : Sz : %d, Out : %d, decLen : %d", frmBufLen, iResult, lenAud);
                return MxError.ERR_DECODE_FAIL;
            }
            else if (iResult > 0)
            {
                aacSbr = 0;
                consumedBytes = lenAud;

                return MxError.ERR_DECODE_SUCCESS;
            }

            return MxError.ERR_DECODE_FAIL;
        }




        /// <summary>
        /// Builds one FFmpegKit command string. Input 0 is the video file at the given frame rate,
        /// with an explicit mjpeg demuxer for Motion JPEG. Each accepted audio clip becomes the
        /// next input, delayed by its start time and labelled audN; all accepted clips are then
        /// amixed into [a]. The video stream is copied without re-encoding, and the return value is
        /// the ffmpeg session's code or ERR_VIDEO_CONVERT_FAILED on exception.
        /// </summary>
        public int createMp4File(string inputVideoFile, List<MxAudioClipDetailModel> inputAudioFiles, string outputFile, int fps, int videoCodecType)
        {
            int outErrorCode = MxError.ERR_VIDEO_CONVERT_FAILED;

            try
            {
                string ffmpegCommand = "";
                string filterAudioMainCommand = string.Empty;
                string filterAudioInpuFilePathsCommand = string.Empty;

                ffmpegCommand = "-r " + fps.ToString();

                if (videoCodecType == (int)eMainDecoderType.VID_DECODER_MOTION_JPEG)
                {
                    ffmpegCommand = ffmpegCommand + " -f mjpeg";
                }


                ffmpegCommand = ffmpegCommand + " -i " + quoteArgument(inputVideoFile);

                int numberOfInputSamplingFiles = 0;

                // A null inputAudioFiles throws here; the catch logs it and the method returns
                // ERR_VIDEO_CONVERT_FAILED.
                if (inputAudioFiles.Any())
                {
                    filterAudioMainCommand = " -filter_complex '";
                    int audioFileId = 0;


                    for (int i = 0; i < inputAudioFiles.Count; i++)
                    {
                        MxAudioClipDetailModel singleAudioFile = inputAudioFiles[i];
                        // Clips with no positive sample rate are skipped before an input index is
                        // assigned, so they do not shift the numbering of later inputs.
                        if (singleAudioFile.mAudioSampleFreq <= 0)
                        {
                            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Audio Sample freq not received so ignoring that audio file in video creation");
                            continue;
                        }

                        // Input 0 is the video, so the next audio input's ffmpeg index is one more
                        // than the number already added. Example: two mu-law clips at 8000 Hz
                        // starting at 0 and 1500 become inputs 1 and 2, giving
                        // "[1]adelay=0|0[aud1];[2]adelay=1500|1500[aud2];" followed by
                        // "[aud1][aud2]amix=2[a]".
                        audioFileId = numberOfInputSamplingFiles + 1;
                        switch (singleAudioFile.mAudioCodecType)
                        {
                            // These three G.711 variants are accepted without adding an input, so
                            // they contribute no audio and do not advance
                            // numberOfInputSamplingFiles.
                            case (int)Mx2WayAudioModel.ePlaybackCodecType.AUD_DECODER_G711_MU_FH:
                            case (int)Mx2WayAudioModel.ePlaybackCodecType.AUD_DECODER_G711_MU_16_CH:
                            case (int)Mx2WayAudioModel.ePlaybackCodecType.AUD_DECODER_G711_A_16_CH:
                                break;
                            case (int)Mx2WayAudioModel.ePlaybackCodecType.AUD_DECODER_G711_MU:
                                numberOfInputSamplingFiles++;
                                ffmpegCommand = ffmpegCommand + " -f mulaw -ar " + singleAudioFile.mAudioSampleFreq.ToString() + " -i " + quoteArgument(singleAudioFile.mAudioClipInputPath);
                                // The same start time is given twice in adelay, once for each of
                                // the first two channels, and the delayed stream is labelled aud
                                // plus the input index for amix to pick up.
                                filterAudioMainCommand = filterAudioMainCommand + "[" + audioFileId.ToString() + "]adelay=" + singleAudioFile.mClipStartTime + "|" + singleAudioFile.mClipStartTime + "[aud" + audioFileId.ToString() + "];";
                                filterAudioInpuFilePathsCommand = filterAudioInpuFilePathsCommand + "[aud" + audioFileId.ToString() + "]";
                                break;
                            case (int)Mx2WayAudioModel.ePlaybackCodecType.AUD_DECODER_G711_A:
                                numberOfInputSamplingFiles++;
                                ffmpegCommand = ffmpegCommand + " -f alaw -ar " + singleAudioFile.mAudioSampleFreq.ToString() + " -i " + quoteArgument(singleAudioFile.mAudioClipInputPath);
                                filterAudioMainCommand = filterAudioMainCommand + "[" + audioFileId.ToString() + "]adelay=" + singleAudioFile.mClipStartTime + "|" + singleAudioFile.mClipStartTime + "[aud" + audioFileId.ToString() + "];";
                                filterAudioInpuFilePathsCommand = filterAudioInpuFilePathsCommand + "[aud" + audioFileId.ToString() + "]";
                                break;
                            // All five G.726 variants are fed to ffmpeg's g726 demuxer at the
                            // clip's sample rate.
                            case (int)Mx2WayAudioModel.ePlaybackCodecType.AUD_DECODER_G726:
                            case (int)Mx2WayAudioModel.ePlaybackCodecType.AUD_DECODER_G726_16_CH:
                            case (int)Mx2WayAudioModel.ePlaybackCodecType.AUD_DECODER_G726_PACK_20:
                            case (int)Mx2WayAudioModel.ePlaybackCodecType.AUD_DECODER_G726_PACK_40:
                            case (int)Mx2WayAudioModel.ePlaybackCodecType.AUD_DECODER_G726_16_CH_PACK_40:
                                numberOfInputSamplingFiles++;
                                ffmpegCommand = ffmpegCommand + " -f g726 -ar " + singleAudioFile.mAudioSampleFreq.ToString() + " -i " + quoteArgument(singleAudioFile.mAudioClipInputPath);
                                filterAudioMainCommand = filterAudioMainCommand + "[" + audioFileId.ToString() + "]adelay=" + singleAudioFile.mClipStartTime + "|" + singleAudioFile.mClipStartTime + "[aud" + audioFileId.ToString() + "];";
                                filterAudioInpuFilePathsCommand = filterAudioInpuFilePathsCommand + "[aud" + audioFileId.ToString() + "]";
                                break;
                            default:
                                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Unknown audio codec");
                                break;
                        }
                    }
                }

                // Keeps only the first video stream of input 0, copied as is.
                ffmpegCommand = ffmpegCommand + " -c:v copy -map 0:v:0";

                // With no accepted clips, the filter fragments are dropped and the output carries
                // video only. Otherwise the mixed [a] stream is AAC-encoded and mapped.
                if (numberOfInputSamplingFiles > 0)
                {
                    ffmpegCommand = ffmpegCommand + filterAudioMainCommand + filterAudioInpuFilePathsCommand + "amix=" + numberOfInputSamplingFiles.ToString() + "[a]' -c:a aac -map '[a]'";
                }

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Prepared command : " + ((eMainDecoderType)videoCodecType).ToString());

                // The output container follows the video codec: H.264 goes to mp4 tagged avc1,
                // H.265 to mp4 tagged hvc1, and Motion JPEG to avi. Any other codec returns -1
                // before ffmpeg runs.
                switch ((eMainDecoderType)videoCodecType)
                {
                    case eMainDecoderType.VID_DECODER_H264:
                        ffmpegCommand = ffmpegCommand + " -f mp4 -tag:v avc1 -y -r " + fps.ToString() + " " + quoteArgument(outputFile);
                        break;
                    case eMainDecoderType.VID_DECODER_H265:
                        ffmpegCommand = ffmpegCommand + " -f mp4 -y -tag:v hvc1 -r " + fps.ToString() + " " + quoteArgument(outputFile);
                        break;
                    case eMainDecoderType.VID_DECODER_MOTION_JPEG:
                        ffmpegCommand = ffmpegCommand + " -f avi -y -r " + fps.ToString() + " " + quoteArgument(outputFile);
                        break;
                    default:
                        return -1;
                }

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Prepared command : " + ffmpegCommand);

                // Execute ffmpeg command
                Com.Arthenica.Ffmpegkit.FFmpegSession session = Com.Arthenica.Ffmpegkit.FFmpegKit.Execute(ffmpegCommand);
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Prepared command session: " + session );
                // The session's return code is passed back as it is, so callers receive ffmpeg's
                // code rather than an MxError value.
                outErrorCode = session.ReturnCode.Value;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return outErrorCode;
        }

        /// <summary>
        /// Removes every embedded double quote and wraps the result in double quotes, so a"b.mp4
        /// becomes "ab.mp4". Null passes through unchanged.
        /// </summary>
        private static string quoteArgument(string value)
        {
            if (value == null)
                return value;
            return "\"" + value.Replace("\"", string.Empty) + "\"";
        }

        /// <summary>
        /// Ids 1, 2 and 3 map to the enum members with the same numeric value, and id 5 maps to
        /// H265 (8). Any other id, including 4, yields -1.
        /// </summary>
        public int getFFCodecIdFromFshID(int nFshCodecId)
        {

            switch (nFshCodecId)
            {
                case 1:
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Video Codec : MOTION JPEG");
                    return (int)eMainDecoderType.VID_DECODER_MOTION_JPEG;

                case 2:
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Video Codec : H264");
                    return (int)eMainDecoderType.VID_DECODER_H264;

                case 3:
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Video Codec : MPEG4 Video");
                    return (int)eMainDecoderType.VID_DECODER_MPEG;

                case 5:
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Video Codec : H265 Video");
                    return (int)eMainDecoderType.VID_DECODER_H265;

            }
            return -1;
        }

        /// <summary>
        /// Flushes the native decoder's buffered frames under the decode lock. The handle is not
        /// checked for 0 first.
        /// </summary>
        public void flushDecoder()
        {
            try
            {
                lock (mDisplayDecodeLock)
                {
                    MxNativeCodec.flushDecoderBuffer(mDecoderAddress);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Releases the native decoder without taking mDisplayDecodeLock and without clearing
        /// mDecoderAddress or bVidDecInit.
        /// </summary>
        public void ResetVideoCodec()
        {
            try
            {
                MxNativeCodec.UninitVidDecoder(mDecoderAddress);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void freeDecoder()
        {
        }

        /// <summary>
        /// Pointer-based variant that returns native plane pointers and their lengths, together
        /// with Y and UV strides and frame dimensions, all read under the decode lock. It reports
        /// ERR_NONE only when all three plane lengths are nonzero, and ERR_FAILED otherwise or on
        /// exception.
        /// </summary>
        public int getYUVBuffer(
        ref IntPtr yData,
        ref uint yDataLength,
        ref IntPtr uData,
        ref uint uDataLength,
        ref IntPtr vData,
        ref uint vDataLength,
        ref uint yStrideLength,
        ref uint uvStrideLength,
        ref uint width,
        ref uint height)
        {
            int iResult = MxError.ERR_FAILED;
            try
            {
                lock (mDisplayDecodeLock)
                {
                    yData = MxNativeCodec.getYBuffer(mDecoderAddress, out yDataLength);
                    uData = MxNativeCodec.getUBuffer(mDecoderAddress, out uDataLength);
                    vData = MxNativeCodec.getVBuffer(mDecoderAddress, out vDataLength);
                    MxNativeCodec.getLineSizeAndWidth(mDecoderAddress, out yStrideLength, out uvStrideLength, out width, out height);
                    if (yDataLength != 0 && uDataLength != 0 && vDataLength != 0)
                        iResult = MxError.ERR_NONE;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return iResult;
        }





        /// <summary>
        /// Has no body; both the finalizer and UninitAudDecoder call it.
        /// </summary>
        public void ResetAudioCodec()
        {
        }
    }
}
