/*
 * Extends the UDP header with frame fields: total frame length, key-frame and sub-frame indexes,
 * camera number, current chunk and a byte buffer.
 */
namespace MeldaLor
{
    public class MxP2PUDPDataModel : MxP2PUDPBaseModel
    {
        public int mTotalFrameLength { get; set; }
        public short mKeyFrameIndex { get; set; }
        public short mSubFrameIndex { get; set; }
        public byte mCameraNo { get; set; }
        public short mCurrentChunk { get; set; }
        public byte[] mExistingMsgData { get; set; }

        public MxP2PUDPDataModel() { }
    }
}
