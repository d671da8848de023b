/*
 * Shared enums for audio codecs and audio commands, cloud request types, device configuration page
 * modes, dialog cells, streams, views, the home page and filter selection.
 */
using System;

namespace MeldaLor
{
    /// <summary>
    /// Byte-backed codec ids. Values 1 to 10 match MxAudioDecoderType_e numerically, so a codec
    /// value other than none casts directly to the decoder entry of the same number.
    /// </summary>
    public enum MxAudioCodecType : byte
    {
        none = 0,
        g711Ulaw = 1,
        g726_8 = 2,
        g726_16 = 3,
        g726_24 = 4,
        g726_32 = 5,
        g726_40 = 6,
        aac=7,
        pcmL=8,
        pcmB=9,
        g711Alaw = 10
    }

    public enum MxAudioCommandType
    {
        DEVICE_AUDIO = 0x00,
        CHANNEL_AUDIO = 0x01
    };

    /// <summary>
    /// Byte-backed request types numbered 0 to 5.
    /// </summary>
    public enum MxCloudConnectionRequestType : byte
    {
        P2P_Connection = 0x00,
        P2P_Authentication = 0x01,
        P2P_Details_Ack = 0x02,
        P2P_Relay_Authentication = 0x03,
        P2P_Relay_Ack = 0x04,
        P2P_Relay_Details = 0x05
    }

    public enum MxDeviceConfigurationPageMode
    {
        MODE_ADD = 0,
        MODE_EDIT = 1,
        MODE_EDIT_MODIFY = 2,
        MODE_NAV = 3
    };

    public enum DialogCellType_e
    {
        DialogCellType_Enable,
        DialogCellType_Disable,
        DialogCellType_Selected
    };

    public enum ChannelStream
    {
        MAIN_STREAM = 0,
        SUB_STREAM = 1
    };

    public enum Default_View
    {
        FIT_TO_WINDOW = 0,
        ASPECT_RATIO = 1
    };

    public enum HomePageAction
    {
        LIVE_VIEW_DEFAULT = 0,
        DEVICE_LIST = 1
    };

    public enum MX_FILTER_VIEW_TYPE
    {
        MX_FILTER_VIEW_MULTI_SELECT = 0,
        MX_FILTER_VIEW_SINGLE_SELECT = 1
    };

    		//enum for audio decoder type
		public enum MxAudioDecoderType_e{
			AUDIO_DECODER_G711_ULAW = 1,
			AUDIO_DECODER_G726_8 = 2,
			AUDIO_DECODER_G726_16 = 3,
			AUDIO_DECODER_G726_24 = 4,
			AUDIO_DECODER_G726_32 = 5,
			AUDIO_DECODER_G726_40 = 6,
			AUDIO_DECODER_AAC = 7,
			AUDIO_DECODER_RAW_PCM_LE = 8,
			AUDIO_DECODER_RAW_PCM_BE = 9,
            AUDIO_DECODER_G711_ALAW = 10
		}

		//Enum for Audio Encoder type
		public enum MxAudioEncoderType_e{
			AUD_ENCODER_G711 = 4,
			AUD_ENCODER_G726 = 5,
			AUD_ENCODER_AAC = 6
		}

}
