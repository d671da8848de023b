namespace MeldaLor
{
    // <audio> field of PLY_RCD_STRM (MxRPBRequestModel.audio)
    public enum RPB_AUDIO_VAL : int
    {
        /// <summary>
        /// The numbers are what the audio field holds, so renaming is fine but the values must
        /// stay.
        /// </summary>
        AUDIO_OFF = 0,
        AUDIO_ON = 1
    }
}
