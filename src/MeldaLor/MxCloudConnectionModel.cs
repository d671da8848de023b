/*
 * Holds the state of one cloud connection between a client and a device as plain settable
 * properties. These cover identifiers and session values, the cloud, client, device and relay
 * endpoints, credentials, fallback switches and status fields. The class itself reads and checks
 * none of these values. Its constructor sets only a few defaults, so any other property keeps its
 * type default until a caller assigns it.
 */
using System;

namespace MeldaLor
{
    public class MxCloudConnectionModel : MxBaseDBClass
    {
        public int mCloudVersion { get; set; }
        public int mCommandId { get; set; }
        public string? mDeviceUUID { get; set; }
        public string? mDeviceId { get; set; }
        public string? mSessionId { get; set; }
        public string? mEncryptedSessionId { get; set; }
        public string? mRandomId { get; set; }
        public string? mRequestResponseTime { get; set; }
        public MxCloudConnectionRequestType mRequestConnectionType { get; set; }
        public MxP2PClientType mClientType { get; set; }
        public string? mMobileVersion { get; set; }
        public string? mClientUniqueId { get; set; }
        public string? mCloudServerIP { get; set; }
        /// <summary>
        /// Each endpoint is an IP string paired with a separate int port, and nothing here checks
        /// either one.
        /// </summary>
        public int mCloudServerPort { get; set; }
        public string? mClientLocalIP { get; set; }
        public int mClientLocalPort { get; set; }
        public string? mClientPublicIP { get; set; }
        public int mClientPublicPort { get; set; }
        public string? mPassword { get; set; }
        public string? mDeviceToken { get; set; }
        public string? mDeviceLocalIP { get; set; }
        public int mDeviceLocalPort { get; set; }
        public string? mDevicePublicIP { get; set; }
        public int mDevicePublicPort { get; set; }
        public bool mDeviceFallbackEnable { get; set; }
        public string? mDeviceName { get; set; }
        public string? mDeviceUserName { get; set; }
        public string? mDevicePassword { get; set; }
        public string? mRelayServerIp { get; set; }
        public int mRelayServerPort { get; set; }
        public bool mIsFallbackToRelayEnable { get; set; }
        public string? mClientModel { get; set; }
        public string? mClientConnMode { get; set; }
        public int errorCode { get; set; }
        public MxDeviceManager.DEVICE_STATUS mP2PDeviceStatus { get; set; }
        public MxP2PConnectionMode mP2PConnectionMode { get; set; }
        public MxDeviceDBModel.MxRequestFromPage mRequestFrom { get; set; }

        /// <summary>
        /// Sets the cloud version to 1 and the session id and password to empty strings instead of
        /// null. It also sets errorCode to MxError.ERR_NONE, and every other property keeps its
        /// type default.
        /// </summary>
        public MxCloudConnectionModel()
        {
            mCloudVersion = 1;
            mSessionId = String.Empty;
            mPassword = String.Empty;
            errorCode = MxError.ERR_NONE;
        }
    }
}
