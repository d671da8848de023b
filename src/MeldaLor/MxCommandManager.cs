namespace MeldaLor
{
    public static class MxCommandManager
    {
        // FSH streamType (0 = video, 1 = audio)
        public enum StreamType_e : byte
        {
            /// <summary>
            /// Kept equal to MxConstants.StreamType.AUDIO, which is also 1.
            /// </summary>
            AUDIO = 1
        }
    }
}
