/*
 * Extends the UDP header with a total message length, a current chunk number and a byte buffer.
 */
namespace MeldaLor
{
    public class MxP2PUDPControlModel : MxP2PUDPBaseModel
    {
        public int mTotalMsgLength { get; set; }
        public short mCurrentChunk { get; set; }
        public byte[] mExistingMsgData { get; set; }

        public MxP2PUDPControlModel() { }
    }
}
