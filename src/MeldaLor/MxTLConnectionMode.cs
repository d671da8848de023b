namespace MeldaLor
{
    public enum MxTLConnectionMode : byte
    {
        NONE_P2P = 0x00,        //Direct NVR IP connection
        P2P = 0x01,        //Successful P2P connection
        /// <summary>
        /// Default is 0x02; an unset value reads as NONE_P2P, not Default.
        /// </summary>
        Default = 0x02
    };
}
