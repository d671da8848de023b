/*
 * Lists the playback audio codec ids as byte values. The first seven members take their values
 * from MxAudioCodecType, while the last three use fixed numbers.
 */
namespace MeldaLor
{
    public class Mx2WayAudioModel
    {
        // Audio codec of a recorded clip: G.711/G.726 values match the FSH codec ids (MxAudioCodecType)
        public enum ePlaybackCodecType : byte
        {
            AUD_DECODER_G711_MU = (byte)MxAudioCodecType.g711Ulaw,
            AUD_DECODER_G726 = (byte)MxAudioCodecType.g726_8,
            AUD_DECODER_G726_16_CH = (byte)MxAudioCodecType.g726_16,
            AUD_DECODER_G726_PACK_20 = (byte)MxAudioCodecType.g726_24,
            AUD_DECODER_G726_PACK_40 = (byte)MxAudioCodecType.g726_32,
            AUD_DECODER_G726_16_CH_PACK_40 = (byte)MxAudioCodecType.g726_40,
            AUD_DECODER_G711_A = (byte)MxAudioCodecType.g711Alaw,
            /// <summary>
            /// These three fixed values must not collide with any MxAudioCodecType value used
            /// above. A C# enum accepts duplicates silently, and a duplicate would make the two
            /// names equal.
            /// </summary>
            AUD_DECODER_G711_MU_FH = 11,
            AUD_DECODER_G711_MU_16_CH = 12,
            AUD_DECODER_G711_A_16_CH = 13
        }
    }
}
