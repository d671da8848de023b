/*
 * Wraps a native audio decoder that is held as a 64-bit address. InitAudDecoder creates the
 * decoder through MxNativeCodec and stores its address, DecodeChunk feeds it compressed bytes,
 * LoadAudioData copies out decoded samples and the stream format, and uinitAudioDecoder releases
 * it. The native calls return values through one-element arrays. Exceptions are logged rather than
 * rethrown, so callers see only the returned error code.
 */
using System;
using System.Reflection;

namespace MeldaLor
{
    public class MxDecoderAudio
    {
        /// <summary>
        /// Decode, load and release lock on this object, so the handle is not released while
        /// another thread is using it; init does not take the lock.
        /// </summary>
        private Object mLock = new Object();

        public MxDecoderAudio( )
        {
            m_nCodecID = 0;
        }

        /// <summary>
        /// The codec id is recorded even if native init fails, but the address and init flag are
        /// set only on ERR_NONE.
        /// </summary>
        public int InitAudDecoder( int nFFmpegCodecId )
        {
            int retValue = MxError.ERR_FAILED;
            try
            {
                MxLogger.printLine( MxLogger.LOG_TAG.DEBUG , "Init Audio 1" );
                // The native call writes the new decoder address into this single slot.
                long[] newAudioDecoderAddress = new long[1];
                retValue = MxNativeCodec.InitAudDecoder( newAudioDecoderAddress , (uint)( nFFmpegCodecId ) );
                m_nCodecID = nFFmpegCodecId;

                if ( retValue == MxError.ERR_NONE )
                {
                    bAudDecInit = 1;
                    mAudioDecoderAddress = newAudioDecoderAddress[0];
                }
            }
            catch( Exception ex )
            {
                MxLogger.printLine( MxLogger.LOG_TAG.EXCEPTION , String.Format( "{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType , MethodBase.GetCurrentMethod().Name , ex.Message ) );
            }

            return retValue;
        }

        public void uinitAudioDecoder()
        {
            lock( mLock )
            {
                // The flag check makes a call before init, or a second call, do nothing.
                if( bAudDecInit == 1 )
                {
                    MxNativeCodec.UninitAudDecoder( mAudioDecoderAddress );
                    // Zeroed so later calls do not pass the released address.
                    mAudioDecoderAddress = 0;
                    bAudDecInit = 0;
                }
            }
        }

        ~MxDecoderAudio()
        {

        }

        public int DecodeChunk( byte[] inBuf,  long inLen , out uint decBufferLength , out uint collectionBufferLength )
        {
            int retValue = MxError.ERR_FAILED;
            decBufferLength = 0;
            collectionBufferLength = 0;
            try
            {
                uint[] _decBufferLength = new uint[1];
                uint[] _collectionBufferLength = new uint[1];

                // The native call and the copying of its results sit under one lock so a release
                // cannot happen between them.
                lock( mLock )
                {
                    retValue = MxNativeCodec.DecodeOneChunk( mAudioDecoderAddress , inBuf , inLen , _decBufferLength , _collectionBufferLength );
                    decBufferLength = _decBufferLength[0];
                    collectionBufferLength = _collectionBufferLength[0];
                }
            }
            catch( Exception ex )
            {
                MxLogger.printLine( MxLogger.LOG_TAG.EXCEPTION , String.Format( "{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType , MethodBase.GetCurrentMethod().Name , ex.Message ) );
            }

            return retValue;
        }

        public int LoadAudioData( short[] shDecBuf , out int sampleRate , out int channels , out int aacSBR )
        {
            int retValue = MxError.ERR_FAILED;
            sampleRate = 0;
            channels = 0;
            aacSBR = 0;

            try
            {
                // Runs before the native call, so it logs the starting zeros.
                MxLogger.printLine( MxLogger.LOG_TAG.DEBUG , "{0}{1}{2}" , new object[] { sampleRate , channels , aacSBR } );
                uint[] _sampleRate = new uint[1];
                uint[] _channels = new uint[1];
                uint[] _aacSBR = new uint[1];

                lock( mLock )
                {
                    retValue = MxNativeCodec.LoadAudioData( mAudioDecoderAddress , shDecBuf , _sampleRate , _channels , _aacSBR );
                    // The native call returns unsigned values, which are cast to int here.
                    sampleRate = (int)_sampleRate[0];
                    channels = (int)_channels[0];
                    aacSBR = (int)_aacSBR[0];
                }
            }
            catch( Exception ex )
            {
                MxLogger.printLine( MxLogger.LOG_TAG.EXCEPTION , String.Format( "{0} - {1}, {2}" , MethodBase.GetCurrentMethod().DeclaringType , MethodBase.GetCurrentMethod().Name , ex.Message ) );
            }

            return retValue;
        }


        /// <summary>
        /// Set to 1 only after a successful init and back to 0 on release.
        /// </summary>
        byte bAudDecInit = 0;
        long mAudioDecoderAddress = 0;
        public int  m_nCodecID;
    }
}
