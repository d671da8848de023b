/*
 * Holds the header fields shared by the control, data and session UDP models that inherit from it.
 */
namespace MeldaLor
{
    public class MxP2PUDPBaseModel
    {
        public int mMagicCode { get; set; }
        public byte mHeaderVerison { get; set; }
        public MxP2PMessageType mMessageType { get; set; }
        public int mMsgUniqueId { get; set; }
        public int mPayloadLength { get; set; }

        public MxP2PUDPBaseModel() { }
    }
}
