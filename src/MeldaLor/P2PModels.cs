/*
 * Plain property holders for peer-to-peer TCP messages: a shared header type, one subtype adding
 * session details, and two subtypes each carrying a raw byte array.
 */
using System;

namespace MeldaLor
{

    public class MxP2PTCPBaseModel
    {
        public int mMagicCode { get; set; }
        public byte mHeaderVerison { get; set; }
        public MxP2PMessageType mMessageType { get; set; }
        public int mMsgUniqueId { get; set; }
        /// <summary>
        /// Set by callers; nothing here ties it to the length of a subtype's byte array.
        /// </summary>
        public int mPayloadLength { get; set; }
    }

    public class MxP2PTCPSessionModel : MxP2PTCPBaseModel
    {
        public MxP2PSessionMsgType mP2PSessionMsgType { get; set; }
        public string mP2PDeviceId { get; set; }
        public string mP2PSessionId { get; set; }
        public DateTime mTimeStemp { get; set; }
    }

    public class MxP2PTCPControlModel : MxP2PTCPBaseModel
    {
        public byte[] mExistingMsgData { get; set; }
    }

    public class MxP2PTCPDataModel : MxP2PTCPBaseModel
    {
        public byte[] mExistingMsgData { get; set; }
    }
}
