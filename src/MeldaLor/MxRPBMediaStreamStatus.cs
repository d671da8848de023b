namespace MeldaLor
{
    // FSH playBackStatus of a recorded stream; 7 ends the stream (see MxRPBChannelManager / MxClipDownloadManager)
    public enum MxRPBMediaStreamStatus : byte
    {
        /// <summary>
        /// The byte underlying type lets a received status byte cast directly.
        /// </summary>
        EOF = 7
    }
}
