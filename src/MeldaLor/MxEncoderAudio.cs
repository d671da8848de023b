/*
 * Wraps a native audio encoder handle from MxNativeCodec: InitAudEncoder obtains the handle,
 * encodeChunk and LoadAudioData pass it to native calls, and uinitAudioEncoder releases it. Values
 * coming back from the native side arrive through one-element arrays that it fills, while the
 * call's return value is the status code. encodeChunk, LoadAudioData and uinitAudioEncoder make
 * their native calls under mLock, so the handle is not released while another of these calls is
 * using it. Exceptions are logged and reported as ERR_FAILED.
 */
using System;
using System.Reflection;

namespace MeldaLor
{
    public class MxEncoderAudio
    {
        /// <summary>
        /// Becomes 1 only after a successful init; uinitAudioEncoder checks it so the native
        /// release runs once per successful init.
        /// </summary>
        byte bAudDecInit = 0;
        /// <summary>
        /// Native encoder handle; 0 when none is held.
        /// </summary>
        Int64 mAudioDecoderAddress = 0;
        /// <summary>
        /// Records the codec id of the last init attempt, even when that attempt failed.
        /// </summary>
        public int m_nCodecID = 0;
        private object mLock = new object();

        public MxEncoderAudio()
        {

        }


        /// <summary>
        /// Returns the native status unchanged. The handle and the init flag are stored only when
        /// the status is ERR_NONE.
        /// </summary>
        public int InitAudEncoder(int nFFmpegCodecId)
        {
            int nError = MxError.ERR_FAILED;

            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Init Audio 1");
                // One-element array used as an out slot that the native call writes the new handle
                // into.
                Int64[] handle = new Int64[1];
                nError = MxNativeCodec.InitAudEncoder(handle, (UInt32)nFFmpegCodecId);
                m_nCodecID = nFFmpegCodecId;
                if (nError == MxError.ERR_NONE)
                {
                    bAudDecInit = 1;
                    mAudioDecoderAddress = handle[0];
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                                       MethodBase.GetCurrentMethod().DeclaringType,
                                       MethodBase.GetCurrentMethod().Name,
                                       ex.Message);
            }
            return nError;
        }

        public void uinitAudioEncoder()
        {
            // Taking the same lock as encodeChunk and LoadAudioData means the handle is cleared
            // only after any call already using it has finished.
            lock (mLock)
            {
                if (bAudDecInit == 1)
                {
                    MxNativeCodec.UninitAudEncoder(mAudioDecoderAddress);
                    mAudioDecoderAddress = 0;
                    bAudDecInit = (byte)0;
                }
            }
        }

        ~MxEncoderAudio()
        {

        }

        /// <summary>
        /// Encodes all of inBuf in one native call, passing its length as a count of short samples.
        /// Both out lengths are zeroed first, so after an exception the caller sees 0 for each
        /// together with ERR_FAILED.
        /// </summary>
        public int encodeChunk(short[] inBuf,
            out UInt32 encBufferLength,
            out UInt32 collectionBufferLength)
        {
            int nError = MxError.ERR_FAILED;
            encBufferLength = 0;
            collectionBufferLength = 0;
            try
            {
                UInt32[] encOut = new UInt32[1];
                UInt32[] collBufferLent = new UInt32[1];
                lock (mLock)
                {
                    UInt32 inBufLength = (UInt32)inBuf.Length;
                    nError = MxNativeCodec.EncodeOneChunk(mAudioDecoderAddress,
                        inBuf,
                        inBufLength,
                        encOut,
                        collBufferLent);
                    // Read inside the lock from the slots the native call filled.
                    encBufferLength = encOut[0];
                    collectionBufferLength = collBufferLent[0];
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                                       MethodBase.GetCurrentMethod().DeclaringType,
                                       MethodBase.GetCurrentMethod().Name,
                                       ex.Message);
            }
            return nError;
        }
        /// <summary>
        /// Passes shDecBuf to the native handle and returns its status; the length, total length
        /// and offset the native side reports stay in locals.
        /// </summary>
        public int LoadAudioData(Byte[] shDecBuf)
        {
            int nError = MxError.ERR_FAILED;
            int inlength = 0;
            int inTotalLength = 0;
            int inOffset = 0;
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0}{1}{2}", inlength, inTotalLength, inOffset);
                UInt32[] inbuflen = new UInt32[1];
                UInt32[] intotalbuflen = new UInt32[1];
                UInt32[] inbufOffset = new UInt32[1];
                lock (mLock)
                {
                    nError = MxNativeCodec.LoadEncodedAudioData(mAudioDecoderAddress, shDecBuf,
                            inbuflen, intotalbuflen, inbufOffset);
                    inlength = (int)inbuflen[0];
                    inTotalLength = (int)intotalbuflen[0];
                    inOffset = (int)inbufOffset[0];
                }
                    
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}",
                                       MethodBase.GetCurrentMethod().DeclaringType,
                                       MethodBase.GetCurrentMethod().Name,
                                       ex.Message);
            }
            return nError;
        }
    }

}
