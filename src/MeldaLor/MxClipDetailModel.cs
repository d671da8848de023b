/*
 * Describes one video clip: its source and output paths, codec byte, frame rate and name, plus the
 * audio clips that go with it.
 */
using System.Collections.Generic;
namespace MeldaLor
{
    public class MxClipDetailModel
    {
        public string mVideoFileInputPath { get; set; }
        public string mClipOutputPath { get; set; }
        public byte mVideoCodecType { get; set; }
        public int mVideoFps { get; set; }
        public string mClipName { get; set; }
        public List<MxAudioClipDetailModel> mAudioDetailList { get; set; }
        public MxClipDetailModel()
        {
            // The list is created here, so callers can add audio entries at once without a null
            // check.
            mAudioDetailList = new List<MxAudioClipDetailModel>();
        }
    }
}
