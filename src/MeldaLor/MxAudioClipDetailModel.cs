/*
 * Holds the details of one audio clip as settable properties: the input path, start and end times,
 * sample frequency, codec byte and download time.
 */
namespace MeldaLor
{
    public class MxAudioClipDetailModel
    {
        public string mAudioClipInputPath { get; set; }
        public string mClipStartTime { get; set; }
        public uint mClipEndTime { get; set; }
        public int mClipEndTimeInSeconds { get; set; }
        public ushort mAudioSampleFreq { get; set; }
        public byte mAudioCodecType { get; set; }
        public string mAudioClipDownloadTime { get; set; }
    }
}
