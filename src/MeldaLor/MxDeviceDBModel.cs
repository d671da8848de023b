/*
 * Persisted data models for a recording device and its channels, both built on a base that carries
 * a key and a creation date. The device model holds addresses and ports for each way of reaching
 * the device (direct IP, DNS variants, P2P, cloud and relay servers), login details, model
 * capabilities and a list of channel models. Each channel points back to its device only through a
 * weak reference, so the device owns its channels but not the other way round. The copy
 * constructors produce independent device and channel objects, while copied channels still point
 * at the device their source pointed at. Members marked JsonIgnore are left out when
 * Newtonsoft.Json serializes these models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using MatrixExtensions_New;

namespace MeldaLor
{
    /// <summary>
    /// Default construction fills every connection field with a usable value; the copy constructor
    /// gives a separate channel list; dispose releases the channel list.
    /// </summary>
    public class MxDeviceDBModel : MxBaseDBClass
    {
        #region Contants

        /// <summary>
        /// Explicit values keep each name tied to the same integer even if members are reordered.
        /// </summary>
        public enum MxDeviceCategoryType_e : int
        {
            DEVICE_CATEGORY_HIGH_END = 0,
            DEVICE_CATEGORY_PREMIUM = 1,
            DEVICE_CATEGORY_STANDARD = 2,
            DEVICE_CATEGORY_BASIC = 3
        }

        /// <summary>
        /// Type of mConnectionMode; a fresh device starts in the IP mode.
        /// </summary>
        public enum MxDeviceConnectionMode_e : int
        {
            DEVICE_CONNECTION_MODE_IP = 0,
            DEVICE_CONNECTION_MODE_DDNS = 1,
            DEVICE_CONNECTION_MODE_MAC_DNS = 2,
            DEVICE_CONNECTION_MODE_HOST_DNS = 3,
            DEVICE_CONNECTION_MODE_P2P = 4
        }

        public enum MxDeviceType_e : int
        {
            DEVICE_TYPE_DVR = 0,
            DEVICE_TYPE_NVR = 1,
            DEVICE_TYPE_HVR = 2,
        }

        /// <summary>
        /// PUSH_DISABLE has no explicit value, so it takes 2, one more than DEVICE_CONFIGURATION.
        /// </summary>
        public enum MxRequestFromPage : int
        {
            OTHER = 0,
            DEVICE_CONFIGURATION = 1,
            PUSH_DISABLE
        }

        #endregion

        #region Fields
        /// <summary>
        /// A public field rather than a property, yet the copy constructor copies it like the
        /// properties; it starts true.
        /// </summary>
        public bool mIsActive = true;
        #endregion

        #region Properties i.e. Member variables

        /// <summary>
        /// Set to a fresh GUID by the default constructor and copied unchanged by the copy
        /// constructor, so a copy has the same identity as its source.
        /// </summary>
        public String mDeviceUUID { get; set;  }
        public String mDeviceName { get; set; }
        public String mUrl { get; set; }
        public int mPort { get; set; }
        public String mResolvedIpAddr { get; set; }
        public int mResolvedPort { get; set; }
        public String mPrivateIP { get; set; }
        public int mPrivatePort { get; set; }
        public String mDeviceIdentifier { get; set; }
        public String mLocalIP { get; set; }
        public int mLocalPort { get; set; }
        public String mUsrNm { get; set; }
        public String mPswd { get; set; }
        public String mSession { get; set; }
        public String mModel { get; set; }
        public String mSWversion { get; set; }
        public String mCommVersion { get; set; }
        public float mCommVersionFlt { get; set; }
        public float mSWversionFlt { get; set; }
        public int mKlvTime { get; set; }
        public int mRspTime { get; set; }
        public String mModelDeviceType { get; set; }
        public int mModelDeviceTypeNo { get; set; }
        public String mModelDeviceCat { get; set; }
        public int mModelDeviceCatType { get; set; }
        public int mModelCatNo { get; set; }
        public int mModelChCnt { get; set; }
        public String mDeviceType { get; set; }
        public bool mbSubStreamSupported { get; set; }
        public bool mbIsPBKTypeMotionSupported { get; set; }
        public bool mbIsPBKTypeCosecSupported { get; set; }
        public bool mbIsDVRTiModel { get; set; }
        public bool mbIsPlaybackSearchListInAscending { get; set; }
        public bool mIsSelected { get; set; }
        public String mProductVeriant { get; set; }
        public MxDeviceConnectionMode_e mConnectionMode { get; set; }
        /// <summary>
        /// Empty after default construction and null after dispose; the copy constructor reads it
        /// without a null check, so copying a disposed device throws, and the exception is logged
        /// with the remaining fields left unset.
        /// </summary>
        public List<MxChannelDBModel> mChannelList { get; set; }
        public String mP2PPublicIP { get; set; }
        public int mP2PPublicPort { get; set; }
        public String mCloudServerIP { get; set; }
        public int mCloudServerPort { get; set; }
        public String mDeviceToken { get; set; }
        public String mClientLocalIP { get; set; }
        public int mClientLocalPort { get; set; }
        public String mClientPublicIP { get; set; }
        public int mClientPublicPort { get; set; }

        public String mRelayServerIp { get; set; }
        public int mRelayServerPort { get; set; }

        public bool mDeviceFallbackEnable { get; set; }

        public MxDeviceManager.DEVICE_STATUS mP2PDeviceStatus { get; set; }
        public DateTime mLastUpdatedTime { get; set; }

        public MxP2PConnectionMode mP2PConnectionMode { get; set; }
        public MxPreferredNetworkMode mPreferredNetworkMode { get; set; }
        public bool mDeviceHasAutoSwitchNetworkDetails { get; set; }
        public MxPreferredNetworkMode mLastConnectedNetwork { get; set; }
        public String mDeviceMAC { get; set; }
        public bool mIsPushNotificationEnable { get; set; }
        public bool mIsFallbackToRelayEnable { get; set; }
        /// <summary>
        /// Not serialized, and the copy constructor resets it to OTHER instead of copying it, so it
        /// only holds a value for the object it was set on.
        /// </summary>
        [JsonIgnore]
        public MxRequestFromPage mRequestFrom { get; set; }
        public String mClientModel { get; set; }
        public String mClientConnMode { get; set; }
        public bool mCurrentModeRelay { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initialise this object
        /// </summary>
        public MxDeviceDBModel()
        {
            // An exception here is logged and swallowed, so the caller can get an object with only
            // some defaults set.
            try
            {
                // When Newtonsoft.Json builds the object through this constructor, properties
                // present in the JSON overwrite these defaults and absent ones keep them.
                this.mDeviceUUID = Guid.NewGuid().ToString();
                // Port 8000 is the default used here for the device, local, P2P, client and relay
                // ports; the cloud port comes from MxConstants instead.
                this.mUsrNm = "admin";
                this.mPort = 8000;
                this.mConnectionMode = MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_IP;
                this.mDeviceName = String.Empty;
                this.mPswd = String.Empty;
                this.mDeviceIdentifier = String.Empty;
                this.mLocalIP = String.Empty;
                this.mLocalPort = 8000;
                this.mDeviceToken = String.Empty;
                this.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.DISCONNECTED_DEVICE;
                // DateTime.MinValue is the starting value until something records an update time.
                this.mLastUpdatedTime = DateTime.MinValue;
                this.mCloudServerIP = string.Empty;
                this.mCloudServerPort = MxConstants.CLOUD_SERVER_PORT;
                this.mP2PPublicIP = string.Empty;
                this.mP2PPublicPort = 8000;
                this.mClientLocalIP = string.Empty;
                this.mClientLocalPort = 8000;
                this.mClientPublicIP = string.Empty;
                this.mClientPublicPort = 8000;
                this.mP2PConnectionMode = MxP2PConnectionMode.TCP;
                this.mPrivateIP = string.Empty;
                this.mPreferredNetworkMode = MxPreferredNetworkMode.AUTO;
                this.mChannelList = new List<MxChannelDBModel>();
                // The preferred mode starts as AUTO, while the last connected network starts as
                // PUBLIC.
                this.mLastConnectedNetwork = MxPreferredNetworkMode.PUBLIC;
                this.mRequestFrom = MxRequestFromPage.OTHER;
                this.mRelayServerIp = String.Empty;
                this.mRelayServerPort = 8000;
                this.mDeviceFallbackEnable = false;
                // Relay fallback starts enabled, while mDeviceFallbackEnable starts disabled.
                this.mIsFallbackToRelayEnable = true;
                this.mClientConnMode = String.Empty;
                this.mClientModel = String.Empty;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Copy Constructor - Initialising this object with the specified model
        /// </summary>
        /// <param name="oldModel"></param>
        public MxDeviceDBModel(MxDeviceDBModel oldModel)
        {
            // A null oldModel throws at the first read; the exception is logged, and the object is
            // left with nulls, zeros and mIsActive true.
            try
            {
                // Base fields are copied too, so the copy keeps the stored key and creation date
                // of its source.
                this.mStrKey = oldModel.mStrKey;
                this.mCreatedDate = oldModel.mCreatedDate;
                this.mDeviceUUID = oldModel.mDeviceUUID;
                this.mDeviceName = oldModel.mDeviceName;
                this.mUrl = oldModel.mUrl;
                this.mPort = oldModel.mPort;
                this.mIsActive = oldModel.mIsActive;
                this.mDeviceIdentifier = oldModel.mDeviceIdentifier;
                this.mLocalIP = oldModel.mLocalIP;
                this.mUsrNm = oldModel.mUsrNm;
                this.mLocalPort = oldModel.mLocalPort;
                this.mPswd = oldModel.mPswd;
                this.mSession = oldModel.mSession;
                this.mModel = oldModel.mModel;
                this.mSWversion = oldModel.mSWversion;
                this.mCommVersion = oldModel.mCommVersion;
                this.mCommVersionFlt = oldModel.mCommVersionFlt;
                this.mSWversionFlt = oldModel.mSWversionFlt;
                this.mKlvTime = oldModel.mKlvTime;
                this.mRspTime = oldModel.mRspTime;
                this.mModelDeviceType = oldModel.mModelDeviceType;
                this.mModelDeviceTypeNo = oldModel.mModelDeviceTypeNo;
                this.mModelDeviceCat = oldModel.mModelDeviceCat;
                this.mModelDeviceCatType = oldModel.mModelDeviceCatType;
                this.mModelCatNo = oldModel.mModelCatNo;
                this.mModelChCnt = oldModel.mModelChCnt;
                this.mbSubStreamSupported = oldModel.mbSubStreamSupported;
                this.mbIsPBKTypeMotionSupported = oldModel.mbIsPBKTypeMotionSupported;
                this.mbIsPBKTypeCosecSupported = oldModel.mbIsPBKTypeCosecSupported;
                this.mbIsDVRTiModel = oldModel.mbIsDVRTiModel;
                this.mbIsPlaybackSearchListInAscending = oldModel.mbIsPlaybackSearchListInAscending;
                this.mIsSelected = oldModel.mIsSelected;
                this.mConnectionMode = oldModel.mConnectionMode;
                this.mP2PPublicIP = oldModel.mP2PPublicIP;
                this.mP2PPublicPort = oldModel.mP2PPublicPort;
                this.mCloudServerIP = oldModel.mCloudServerIP;
                this.mCloudServerPort = oldModel.mCloudServerPort;
                this.mDeviceToken = oldModel.mDeviceToken;
                this.mClientLocalIP = oldModel.mClientLocalIP;
                this.mClientLocalPort = oldModel.mClientLocalPort;
                this.mClientPublicIP = oldModel.mClientPublicIP;
                this.mClientPublicPort = oldModel.mClientPublicPort;
                this.mP2PDeviceStatus = oldModel.mP2PDeviceStatus;
                this.mLastUpdatedTime = oldModel.mLastUpdatedTime;
                this.mDeviceHasAutoSwitchNetworkDetails = oldModel.mDeviceHasAutoSwitchNetworkDetails;
                this.mCurrentModeRelay = oldModel.mCurrentModeRelay;
                // Each channel is rebuilt through the channel copy constructor, so changing a
                // channel in the copy leaves the source's channel objects untouched. Those copied
                // channels keep their device reference to whatever the source channels pointed at
                // (normally the source device), not to this new object.
                this.mChannelList = new List<MxChannelDBModel>();
                this.mChannelList.AddRange(oldModel.mChannelList.Select((c) => { return new MxChannelDBModel(c); }));
                this.mP2PConnectionMode = oldModel.mP2PConnectionMode;
                this.mPreferredNetworkMode = oldModel.mPreferredNetworkMode;
                this.mPrivateIP = oldModel.mPrivateIP;
                this.mPrivatePort = oldModel.mPrivatePort;
                this.mLastConnectedNetwork = oldModel.mLastConnectedNetwork;
                this.mResolvedIpAddr = oldModel.mResolvedIpAddr;
                this.mResolvedPort = oldModel.mResolvedPort;
                this.mDeviceMAC = oldModel.mDeviceMAC;
                this.mIsPushNotificationEnable = oldModel.mIsPushNotificationEnable;
                // mRequestFrom is deliberately not carried over; the copy always starts as OTHER.
                this.mRequestFrom = MxRequestFromPage.OTHER;
                this.mIsFallbackToRelayEnable = oldModel.mIsFallbackToRelayEnable;
                this.mDeviceFallbackEnable = oldModel.mDeviceFallbackEnable;
                this.mRelayServerIp = oldModel.mRelayServerIp;
                this.mRelayServerPort = oldModel.mRelayServerPort;
                this.mClientModel = oldModel.mClientModel;
                this.mClientConnMode = oldModel.mClientConnMode;
                this.mDeviceType = oldModel.mDeviceType;
                this.mProductVeriant = oldModel.mProductVeriant;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #endregion

        /// <summary>
        /// Only the channel list is released; the channel objects are not disposed, and other
        /// fields stay as they are.
        /// </summary>
        public void dispose()
        {
            try
            {
                // The null check makes a second call do nothing.
                if (this.mChannelList.IsNotNull())
                {
                    // Clear empties the list object itself, so any other holder of the same list
                    // reference also sees it empty.
                    this.mChannelList.Clear();
                    this.mChannelList = null;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }

    /// <summary>
    /// One channel of a device, with its name, stream choice, page, camera type and viewing rights,
    /// linked back to its device through a weak reference.
    /// </summary>
    public class MxChannelDBModel : MxBaseDBClass
    {
        #region Fields
        [JsonIgnore]
        private WeakReference mWeakRef;
        #endregion

        #region Properties

        public String mDeviceUUID { get; set; }
        public String mChannelID { get; set; }
        public String mChannelName { get; set; }
        public bool mIsSelected { get; set; }
        public bool mIsEnableRecording { get; set; }
        /// <summary>
        /// Type of the stream this channel currently uses; new channels start on the sub stream.
        /// </summary>
        public ChannelStream mCurrentStream { get; set; }
        public int mPageNo { get; set; }
        public MxConstants.MXCamera_Type mCameraType { get; set; }
        public bool mIsAudioOn { get; set; }
        /// <summary>
        /// Neither serialized nor copied by the copy constructor, so a copy starts with the enum's
        /// default value.
        /// </summary>
        [JsonIgnore]
        public MxTwoWayCommMode_e mTwoWayMode { get; set; }
        /// <summary>
        /// Held weakly so that a channel does not keep its device alive. The getter returns null
        /// when nothing was ever assigned or when the device has been collected. The setter always
        /// wraps the value in a new WeakReference, even for null, so assigning null also makes the
        /// getter return null.
        /// </summary>
        [JsonIgnore]
        public MxDeviceDBModel mDeviceRefObj
        {
            get
            {
                if (this.mWeakRef.IsNotNull())
                {
                    return this.mWeakRef.Target as MxDeviceDBModel;
                }
                return null;
            }
            set
            {
                this.mWeakRef = new WeakReference(value);
            }
        }
        public bool mHasMonitoringRights { get; set; }
        public bool mHasPlaybackRights { get; set; }
        #endregion

        /// <summary>
        /// Monitoring and playback rights both start granted, and the stream starts on SUB_STREAM.
        /// </summary>
        public MxChannelDBModel()
        {
            this.mCurrentStream = ChannelStream.SUB_STREAM;
            this.mHasMonitoringRights = true;
            this.mHasPlaybackRights = true;
        }

        /// <summary>
        /// A null oldmodel throws at the first read, which is logged, leaving the constructor
        /// defaults unset as well.
        /// </summary>
        public MxChannelDBModel(MxChannelDBModel oldmodel)
        {
            try
            {
                this.mStrKey = oldmodel.mStrKey;
                this.mCreatedDate = oldmodel.mCreatedDate;
                this.mDeviceUUID = oldmodel.mDeviceUUID;
                this.mChannelID = oldmodel.mChannelID;
                this.mIsEnableRecording = oldmodel.mIsEnableRecording;
                this.mPageNo = oldmodel.mPageNo;
                this.mCameraType = oldmodel.mCameraType;
                this.mChannelName = oldmodel.mChannelName;
                this.mIsSelected = oldmodel.mIsSelected;
                this.mCurrentStream = oldmodel.mCurrentStream;
                this.mIsAudioOn = oldmodel.mIsAudioOn;
                this.mWeakRef = oldmodel.mWeakRef;
                // Reassigning through the property replaces the weak reference just copied with a
                // new one for the same device, so if that device has been collected the copy also
                // gets null.
                this.mDeviceRefObj = oldmodel.mDeviceRefObj;
                this.mHasMonitoringRights = oldmodel.mHasMonitoringRights;
                this.mHasPlaybackRights = oldmodel.mHasPlaybackRights;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Clears the identifiers and the device link; the channel stays in any device list that
        /// holds it.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.mDeviceUUID = null;
                this.mChannelID = null;
                this.mChannelName = null;
                this.mWeakRef = null;
                // Runs after mWeakRef is nulled, and the setter stores a new WeakReference to
                // null, so mDeviceRefObj reads null afterwards.
                this.mDeviceRefObj = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

    }

    /// <summary>
    /// Key and creation date shared by the device and channel models; both copy constructors carry
    /// them over.
    /// </summary>
    public class MxBaseDBClass
    {
        #region Properties

        public String mStrKey { get; set; }
        public DateTime mCreatedDate { get; set; }

        #endregion
    }
}
