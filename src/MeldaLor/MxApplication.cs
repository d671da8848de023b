/*
 * Keeps one process-wide MxApplication, reached through mSharedInstance, that holds the device
 * list loaded from the local database, one selected-channel slot per tile, 16 live player objects,
 * the view and layout modes, and managers for settings, the device pool, two-way audio and push
 * disabling. The constructor only publishes the instance and makes sure an app settings row
 * exists, so init must run next to build the managers, load devices and create the players. Device
 * connections start on background threads, split into P2P and non-P2P groups. A 30-second timer
 * logs out connected devices when it fires and sets a flag that makes
 * resumeNonP2PConnectionIfNeeded reconnect them. Removing a device clears its tiles and favourites
 * and can tear down its manager in the pool, and most methods log and swallow exceptions instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using MatrixExtensions_New;
using DorriTor;
using Android.Content;
using Android.Content.PM;
using static System.Linq.Enumerable;
using System.Threading;
using System.Timers;
using System.Globalization;
using Android.OS;

namespace MeldaLor
{
    /// <summary>
    /// Implements IMxDevicePoolListener, but the three callbacks near the end of the class have
    /// empty bodies, so pool events do not change this object's state through them.
    /// </summary>
    public class MxApplication : IMxDevicePoolListener
    {
        #region Member Variables

        /// <summary>
        /// The m sharedInstance of MxApplication
        /// </summary>
        private static MxApplication _sharedInstance;
        /// <summary>
        /// The m setting manager
        /// </summary>
        public MxSettingInfoManager mSettingManager;
        /// <summary>
        /// The m pool manager
        /// </summary>
        public MxPoolManager mPoolManager;
        /// <summary>
        /// The m two way audio manager
        /// </summary>
        public MxTwoWayCommManager mTwoWayAudioMgr;
        /// <summary>
        /// The m ip address start range list
        /// </summary>
        public List<IPAddress> mIPAddressStartRangeList;
        /// <summary>
        /// The m ip address end range list
        /// </summary>
        public List<IPAddress> mIPAddressEndRangeList;
        /// <summary>
        /// The m disable push manager
        /// </summary>
        private MxDisablePushManager mDisablePushManager;

        /// <summary>
        /// m bg webservice timer
        /// </summary>
        private System.Timers.Timer mBgConnectionTimer;
        /// <summary>
        /// The m at bg webservice time
        /// </summary>
        private const int BG_CONNECTION_TIME = 30000;
        public bool mIsBackground;

        public bool mIsPTZHintUsed;
        public bool mHasCameraStarted;
        /// <summary>
        /// Set to true by bgConnectionTimer_Elapsed once devices have been logged out.
        /// resumeNonP2PConnectionIfNeeded reads and clears it to decide whether to reconnect, and
        /// init resets it to false.
        /// </summary>
        private bool mIsLogOutSent;

        public double freeSpaceAvailable;
        public static bool mIsRPBManager = false;

        public static bool mIsRunningOnTV = false;

        /// <summary>
        /// Gets or sets the current adapter.
        /// </summary>
        /// <value>
        /// The current adapter.
        /// </value>
        public MxBaseAdapter mCurrentAdapter { get; set; }
        #endregion

        public static bool wantToStartLiveView = false;
        public static string msgToShowInPreviousPage = string.Empty;
        public static bool isFromNotificationLoginFailed = false;
        /// <summary>
        /// Gets the current view mode.
        /// </summary>
        /// <value>
        /// The current view mode.
        /// </value>
        public MxConstants.ViewMode_e mCurrViewMode { get; private set; }

        /// <summary>
        /// Gets the current layout mode.
        /// </summary>
        /// <value>
        /// The current layout mode.
        /// </value>
        public MxConstants.LayoutMode_e mCurrLayoutMode { get; private set; }

        /// <summary>
        /// Gets or sets the selected channel list.
        /// </summary>
        /// <value>
        /// The selected channel list.
        /// </value>
        public List<MxChannelDBModel> mSelectedChannelList { get; set; }

        /// <summary>
        /// Gets or sets the device list.
        /// </summary>
        /// <value>
        /// The device list.
        /// </value>
        public List<MxDeviceDBModel> mDeviceList { get; set; }

        /// <summary>
        /// Gets or sets the list live player.
        /// </summary>
        /// <value>
        /// The list live player.
        /// </value>
        public List<MxLivePlayer> mListLivePlayer { get; set; }

        /// <summary>
        /// Gets or sets the sequence options.
        /// </summary>
        /// <value>
        /// The sequence options.
        /// </value>
        public List<int> mSequenceOptions { get; set; }
        public string mFavouriteViewId { get; set; }
        public string mFavouriteViewName { get; set; }

        /// <summary>
        /// m channel list
        /// </summary>
        private List<MxChannelDBModel> mChannelList { get; set; }

        /// <summary>
        /// Gets or sets the audio player.
        /// </summary>
        /// <value>
        /// The audio player.
        /// </value>
        public MxAudio mAudioPlayer { get; set; }

        /// <summary>
        /// m audio recorder
        /// </summary>
        public IMxAudioRecorder mAudioRecorder { get; set; }

        /// <summary>
        /// Gets or sets the current page.
        /// </summary>
        /// <value>
        /// The current page.
        /// </value>
        public int mCurrentPage { get; set; }

        /// <summary>
        /// Gets or sets the m sharedInstance of MxApplication.
        /// </summary>
        public static MxApplication mSharedInstance
        {
            // Returns the instance assigned by the most recent constructor call, and null until
            // one MxApplication has been constructed.
            get { return _sharedInstance; }
            // The setter is private and the constructor writes the backing field directly, so
            // outside code cannot replace the instance.
            private set { _sharedInstance = value; } 
        }

        /// <summary>
        /// The monitor object
        /// </summary>
        private object mLock = new object();

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MxApplication" /> class.
        /// </summary>
        public MxApplication()
        {
            try
            {
                // This sets capacity only. The list stays empty until init adds the players, and
                // init clears it first, so a repeated init does not append a second set.
                mListLivePlayer = new List<MxLivePlayer>(MxConstants.MAX_CHANNEL_SUPPORTED);
                // Called only for its effect; the returned shared instance is ignored.
                MxErrorCodeHelper.getSharedInstance();
                mCurrentPage = 0;

                // Threads that have not set their own culture format and parse numbers and dates
                // with en-US rules, so values such as decimal separators do not follow the phone's
                // locale.
                CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
                // Published before getAppSettingsInfoModel and before init, so code that reaches
                // mSharedInstance, such as isTwoWayCommSupported, finds this object. The managers
                // and lists stay null until init is called.
                _sharedInstance = this;
                // On a first launch this creates and saves the settings row with a fresh UUID; the
                // returned model is discarded here.
                getAppSettingsInfoModel();
            }
            catch (Exception ex)
            {
                // The exception is logged with the declaring type, method name and message and not
                // rethrown, so a failed step leaves a partly set-up object. The same pattern
                // repeats in most methods below.
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        #endregion

        #region Destructor
        /// <summary>
        /// The finalizer calls dispose on the finalizer thread when the object is collected. For
        /// the shared instance, that can only happen after mSharedInstance points to another
        /// object.
        /// </summary>
        ~MxApplication()
        {
            try
            {
                dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void init()
        {
            try
            {
                // Cleared so that a logout from an earlier session does not trigger a reconnect on
                // the next resume.
                mIsLogOutSent = false;
               
                // Each of these three managers receives this instance as its constructor argument.
                mSettingManager = new MxSettingInfoManager(this);
                mPoolManager = new MxPoolManager(this);
                mTwoWayAudioMgr = new MxTwoWayCommManager(this);
                mDisablePushManager = new MxDisablePushManager();
                mSelectedChannelList = new List<MxChannelDBModel>();
                mChannelList = new List<MxChannelDBModel>();
                // Fixed list of six options, from 10 to 60 in steps of 10.
                mSequenceOptions = new List<int> { 10, 20, 30, 40, 50, 60 };
                // Fills one null slot per supported channel, so the list is indexed by tile
                // position and null marks an empty tile. Other methods set slots to null instead
                // of removing them, which keeps this length.
                mSelectedChannelList.AddRange(Enumerable.Repeat((MxChannelDBModel)null, MxConstants.MAX_CHANNEL_SUPPORTED));
                // Loads all devices from the database. Because isFromAppLaunch is true, it also
                // clears every channel's mIsSelected and writes each device back.
                updateDeviceList(null, true);
                // Empties any players left from a previous init before the loop below adds 16 new
                // ones.
                mListLivePlayer.Clear();

                mCurrViewMode = MxConstants.ViewMode_e.ViewMode_LIVE;

                // The starting layout comes from the saved default page mode and falls back to
                // 2x2.
                mCurrLayoutMode = getLayoutModeFromDb();
                // The stored events table is emptied on every init.
                MxSightDBHelper.sharedInstance.deleteTable<MxEventsDBModel>();

                // Creates 16 players: player ii gets watermark text ii + 1 and tag ii. For
                // example, the first shows "1" with tag 0 and the last shows "16" with tag 15, and
                // each starts in the watermark status.
                for (int ii = 0; ii < 16; ii++)
                {
                    mListLivePlayer.Add(MxLivePlayer.Create());
                    mListLivePlayer[ii].setWaterMark((ii + 1).ToString());
                    mListLivePlayer[ii].mTag = ii;
                    mListLivePlayer[ii].setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_WATER_MARK);
                }

                // Empty strings mean no favourite view is active; updateSelectedListForDevice
                // resets them the same way when every tile becomes empty.
                mFavouriteViewId = string.Empty ;
                mFavouriteViewName = string.Empty;
                
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void initIPAddressRangeList()
        {
            try
            {
                // Only the start list is checked, so both lists are built once on the first call
                // and later calls change nothing.
                if(mIPAddressStartRangeList == null)
                {
                    //Create IP Range List for PRIVATE IP
                    mIPAddressStartRangeList = new List<IPAddress>();
                    //Lower range of private IP address like 10.0.0.0 to 10.255.255.255
                    string lowerIPRange = "10.0.0.0,172.16.0.0,192.168.0.0";
                    //Higher range of private IP address like 10.255.255.255
                    mIPAddressStartRangeList = lowerIPRange.Split(',').Select(ip => IPAddress.Parse(ip)).ToList();
                    string higherIPRange = "10.255.255.255,172.31.255.255,192.168.255.255";
                    // The end list is parsed from the same comma-separated form, so its order must
                    // match the start list for the index pairing to hold.
                    mIPAddressEndRangeList = higherIPRange.Split(',').Select(ip => IPAddress.Parse(ip)).ToList();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        /// <summary>
        /// Determines whether configuration details are available.
        /// </summary>
        /// <returns>
        ///   Always <c>false</c>.
        /// </returns>
        public bool isConfigurationDetailsAvailable()
        {
            bool isConfigurationAvailable = false;

            return isConfigurationAvailable;
        }

        /// <summary>
        /// Determines whether [is user session available].
        /// </summary>
        /// <returns>Always false.</returns>
        public bool isUserSessionAvailable()
        {
            bool isUserSessionAvailable = false;

            return isUserSessionAvailable;
        }

        /// <summary>
        /// Hases the page assigned any channel.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [has page assigned any channel]; otherwise, <c>false</c>.
        /// </returns>
        public bool hasPageAssignedAnyChannel()
        {
            bool hasPageAssignedAnyChannel = false;
            try
            {
                // FindAll returns an empty list rather than null, so the count alone decides. The
                // result is true once any tile slot holds a channel and false when all slots are
                // null; before init the list is null, the exception is caught and false is
                // returned.
                List<MxChannelDBModel> channelList = mSelectedChannelList.FindAll(chnlDBModel => (chnlDBModel != null));
                if (channelList != null && channelList.Count > 0)
                {
                    hasPageAssignedAnyChannel = true;   
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return hasPageAssignedAnyChannel;
        }

        /// <summary>
        /// Sets the current view mode.
        /// </summary>
        /// <param name="selectedViewMode">The selected view mode.</param>
        public void setCurrentViewMode(MxConstants.ViewMode_e selectedViewMode)
        {
            try
            {
                mCurrViewMode = selectedViewMode;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Shows the storage full MSG.
        /// </summary>
        public void showStorageFullMsg()
        {
        }

        /// <summary>
        /// Stops the two way if channel or device is not assigned.
        /// </summary>
        public void stopTwoWayIfChannelOrDeviceIsNotAssigned()
        {
            try
            {
                // Counts only tiles holding a channel of exactly type MxChannelDBModel (the
                // GetType check excludes subclasses) whose two-way mode is anything other than
                // TWO_WAY_NONE_MODE.
                List<MxChannelDBModel> channelList = mSelectedChannelList.FindAll(channelDBModel => (channelDBModel != null && channelDBModel.GetType() == typeof(MxChannelDBModel) && channelDBModel.mTwoWayMode != MxTwoWayCommMode_e.TWO_WAY_NONE_MODE));
        

                // Two-way communication is stopped only when no such tile remains; if even one
                // tile still uses a two-way mode, the session keeps running.
                if (channelList == null || channelList.Count() == 0)
                {
                    /* stop Two way talk when no device or channel found */
                    if (mTwoWayAudioMgr != null)
                    {
                        mTwoWayAudioMgr.stopTwoWayComm();
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Determines whether [is two way comm supported] [the specified channel database model].
        /// </summary>
        /// <param name="channelDBModel">The channel database model.</param>
        /// <returns>returns true if 2way is support else return false</returns>
        public static bool isTwoWayCommSupported(MxChannelDBModel channelDBModel)
        {
           
            // Static, so it depends on mSharedInstance. It returns false for a null channel, a
            // device not found in the list, an ineligible device or any failure.
            bool isTwoWayCommSupported = false;
            try
            {
                // The device link is resolved lazily by matching mDeviceUUID in the shared device
                // list and is cached on the channel, so later calls skip the search. If Find
                // matches nothing, the link stays null and the result stays false.
                if (channelDBModel != null && channelDBModel.mDeviceRefObj == null)
                {
                    channelDBModel.mDeviceRefObj = MxApplication.mSharedInstance.getDeviceList().Find(obj => obj.mDeviceUUID.Equals(channelDBModel.mDeviceUUID));
                }

                if (channelDBModel != null && channelDBModel.mDeviceRefObj != null)
                {
                    MxDeviceDBModel deviceDBModel = channelDBModel.mDeviceRefObj;

                    // The eligible device types are NVR and IP camera, plus DVR only when
                    // mbIsDVRTiModel is set.
                    if (deviceDBModel.mModelDeviceTypeNo == (int)MxProductType.Nvr ||
                        deviceDBModel.mModelDeviceTypeNo == (int)MxProductType.IpCam ||
                       (deviceDBModel.mModelDeviceTypeNo == (int)MxProductType.Dvr && deviceDBModel.mbIsDVRTiModel))
                    {
                        // Both version floors must hold. For example, comm 4.4 with software 6.1
                        // passes, while comm 4.5 with software 6.0 fails.
                        if (deviceDBModel.mCommVersionFlt >= 4.4f && deviceDBModel.mSWversionFlt >= 6.1f)
                        {
                            isTwoWayCommSupported = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return isTwoWayCommSupported;
        }

        /// <summary>
        /// Starts the disable push process.
        /// </summary>
        public void startDisablePushProcess()
        {
            try
            {
                // The manager exists only after init; before that this call does nothing.
                if (mDisablePushManager != null)
                {
                    mDisablePushManager.startDisablePush();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Gets the monitoring enabled device list.
        /// </summary>
        /// <returns>return list of MxDeviceDBModel</returns>
        public List<MxDeviceDBModel> getMonitoringEnabledDeviceList()
        {
            List<MxDeviceDBModel> deviceList = null;
            try
            {
                // Created up front, so callers get an empty list rather than null when there are
                // no devices. An exception part way through returns the devices added so far.
                deviceList = new List<MxDeviceDBModel>();
                if (mDeviceList != null && mDeviceList.Count > 0)
                {
                    for (int index = 0; index < mDeviceList.Count; index++)
                    {
                        // Each entry is a new object from MxDeviceDBModel's copy constructor, so
                        // assigning its mChannelList below leaves the device in mDeviceList
                        // unchanged.
                        MxDeviceDBModel deviceDBModel = new MxDeviceDBModel(mDeviceList[index]);
                        // Devices with a null or empty channel list are left out entirely. A
                        // device whose channels all lack monitoring rights is still returned, with
                        // an empty channel list.
                        if (mDeviceList[index].mChannelList != null && mDeviceList[index].mChannelList.Count > 0)
                        {
                            List<MxChannelDBModel> monitoringChannelList = null;
                            // Keeps only non-null channels of exactly type MxChannelDBModel that
                            // have mHasMonitoringRights set.
                            monitoringChannelList = mDeviceList[index].mChannelList.FindAll(channelDBModel => (channelDBModel != null && channelDBModel.GetType() == typeof(MxChannelDBModel) && channelDBModel.mHasMonitoringRights));
                            deviceDBModel.mChannelList = monitoringChannelList;
                            deviceList.Add(deviceDBModel);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return deviceList;
        }

        /// <summary>
        /// Returns the live list itself, so callers' changes show up in mDeviceList.
        /// updateDeviceList can replace the list object, so a reference held across that call may
        /// no longer be the current list.
        /// </summary>
        public List<MxDeviceDBModel> getDeviceList()
        {
            return mDeviceList;
        }

        /// <summary>
        /// To update the device list. If device is null , loads all device stored in DB else add and/or update device in the mDeviceList
        /// </summary>
        /// <param name="deviceDB"></param>
        public void updateDeviceList(MxDeviceDBModel deviceDB = null, bool isFromAppLaunch = false)
        {
            try
            {
                // Serializes callers of this method, so two updates cannot interleave their remove
                // and insert steps on mDeviceList.
                lock (mLock)
                {
                    if (deviceDB != null)
                    {
                        // With a device given, only that entry is refreshed from the database. For
                        // example, in [A, B, C] an update for B removes index 1, reloads B by
                        // mDeviceUUID and inserts it back at index 1, keeping its order; a device
                        // not yet in the list is appended.
                        int deviceIndex = mDeviceList.FindIndex(db => db.mDeviceUUID.Equals(deviceDB.mDeviceUUID));
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "deviceIndex : " + deviceIndex.ToString() + " Device : " + mDeviceList.Count.ToString());
                        if (deviceIndex >= 0)
                            mDeviceList.RemoveAt(deviceIndex);
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "deviceIndex removed : " + deviceIndex.ToString() + " Device : " + mDeviceList.Count.ToString());
                        Dictionary<String, Object> searchCriteria = new Dictionary<string, object>();
                        searchCriteria.Add("mDeviceUUID", deviceDB.mDeviceUUID);
                        // The criteria map the column name mDeviceUUID to the UUID value, and only
                        // the first row found is used.
                        List<MxDeviceDBModel> newDeviceList = MxSightDBHelper.sharedInstance.searchData<MxDeviceDBModel>(searchCriteria);
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "newDeviceList : " + newDeviceList.Count.ToString());
                        // If the database no longer holds that UUID, the entry stays removed from
                        // the list.
                        if (!newDeviceList.isListNullOrEmpty())
                        {
                            if (deviceIndex >= 0)
                                mDeviceList.Insert(deviceIndex, newDeviceList[0]);
                            else
                                mDeviceList.Add(newDeviceList[0]);
                        }
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "mDeviceList cnts : " + mDeviceList.Count.ToString());
                    }
                    else
                    {
                        // Without a device, the whole list object is replaced by a fresh load from
                        // the database.
                        mDeviceList = MxSightDBHelper.sharedInstance.getDeviceConfigList();
                        //Update IsSelected flag to false in channel model for all the devices. So no need to check in view model.
                        if (mDeviceList != null && mDeviceList.Count > 0 && isFromAppLaunch)
                        {
                            foreach (var item in mDeviceList)
                            {
                                if (item.mChannelList != null && item.mChannelList.Count > 0)
                                {
                                    foreach (var channel in item.mChannelList)
                                    {
                                        channel.mIsSelected = false;
                                    }
                                }

                                // Each device is written back, so the cleared selection flags are
                                // stored and not only held in memory.
                                MxSightDBHelper.sharedInstance.updateData(item);
                            }


                        }
                    }

              

                    // All is used only for its side effect. The lambdas return true, so every
                    // channel of every device is visited and gets mDeviceRefObj pointing at its
                    // owner, relinking channels to the device objects either branch just loaded.
                    mDeviceList.All(device => device.mChannelList.All(chnl =>
                    {
                        chnl.mDeviceRefObj = device;
                        return true;
                    }));
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Deselect channel selected in device list.
        /// </summary>
        public void deselectDeviceListForFavourite()
        {
            try
            {
                // Same All pattern as in updateDeviceList: the lambdas return true so that every
                // channel's mIsSelected is cleared.
                mDeviceList.All(device => device.mChannelList.All(chnl =>
                {
                    chnl.mIsSelected = false;
                    return true;
                }));
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// To update the p2 device status on the list
        /// </summary>
        /// <param name="deviceDB"></param>
        public void updateP2PDeviceStatus(MxDeviceDBModel deviceDB)
        {
            try
            {
                if (mDeviceList != null && mDeviceList.Any())
                {
                    // Only the first device with a matching UUID is updated, and then the method
                    // returns. Only mP2PDeviceStatus is copied; other fields of deviceDB are
                    // ignored.
                    foreach (var device in mDeviceList)
                    {
                        if (device.mDeviceUUID.Equals(deviceDB.mDeviceUUID))
                        {
                            device.mP2PDeviceStatus = deviceDB.mP2PDeviceStatus;
                            return;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Updates the selected list for the given deviceDb.
        /// </summary>
        /// <param name="deviceDb"></param>
        public void updateSelectedListForDevice(MxDeviceDBModel deviceDb, bool shouldRemoveDevice = true, bool shouldCloseP2PTask = false)
        {
            try
            {
                // A null device makes the whole method do nothing.
                if (deviceDb != null)
                {

                    //To update the Selected channel list.
                    if (!mSelectedChannelList.isListNullOrEmpty())
                    {
                        // Matching slots are set to null rather than removed, so the list keeps
                        // one slot per tile and the remaining channels stay in their positions.
                        for (int index = 0; index < mSelectedChannelList.Count; index++)
                        {
                            MxChannelDBModel tempChannel = mSelectedChannelList[index];
                            if (tempChannel != null && tempChannel.mDeviceUUID.Equals(deviceDb.mDeviceUUID))
                            {
                                mSelectedChannelList[index] = null;
                            }
                        }
                    }
                    // When no tile holds a channel, the favourite id and name are cleared and the
                    // view switches back to live.
                    if (mSelectedChannelList.Find(chnl => (chnl != null)) == null)
                    {
                        mFavouriteViewId = string.Empty;
                        mFavouriteViewName = string.Empty;
                        setCurrentViewMode(MxConstants.ViewMode_e.ViewMode_LIVE);
                    }

                    //To update the Selected list in Favorites.
                    List<MxFavouriteDBModel> favoritesDBList = MxSightDBHelper.sharedInstance.getFavouritesList();
                    if (favoritesDBList != null && favoritesDBList.Count > 0)
                    {
                        List<MxFavouriteDBModel> newFavoritesDBList = new List<MxFavouriteDBModel>();

                        // Each favourite is rebuilt as a new model with the same id, name,
                        // creation date and key but only the channels of other devices. The stored
                        // one is then deleted and the rebuilt one inserted, so even a favourite
                        // without this device's channels is rewritten.
                        foreach (MxFavouriteDBModel fav in favoritesDBList)
                        {
                            MxFavouriteDBModel newFavoritesDBModel = new MxFavouriteDBModel();
                            newFavoritesDBModel.mFavouriteId = fav.mFavouriteId;
                            newFavoritesDBModel.mFavouriteName = fav.mFavouriteName;
                            newFavoritesDBModel.mChannelList = new List<MxChannelDBModel>();
                            newFavoritesDBModel.mCreatedDate = fav.mCreatedDate;
                            newFavoritesDBModel.mStrKey = fav.mStrKey;
                            //need to delete all favoritesDBMOdel. so that used "ForEach". Delete only after getting all FavoritesDBModel
                            for (int index = 0; index < fav.mChannelList.Count; index++)
                            {
                                MxChannelDBModel tempChannel = fav.mChannelList[index];
                                if (!tempChannel.mDeviceUUID.Equals(deviceDb.mDeviceUUID))
                                {
                                    newFavoritesDBModel.mChannelList.Add(tempChannel);
                                }
                            }

                            MxSightDBHelper.sharedInstance.deleteFavouritesConfiguration(fav);
                            MxSightDBHelper.sharedInstance.insertFavouritesConfiguration(newFavoritesDBModel);
                        }
                    }

                    // Pool teardown is optional, so callers can clear the device from tiles and
                    // favourites while keeping its manager in the pool.
                    if (shouldRemoveDevice)
                    {
                        //Now remove the device from the pool
                        Dictionary<String, MxDeviceManager> deviceDictionary = mPoolManager.mDevicePool.mDeviceMgrs;
                        if (deviceDictionary != null && deviceDictionary.ContainsKey(deviceDb.mDeviceUUID))
                        {
                            MxDeviceManager deviceMngr = deviceDictionary[deviceDb.mDeviceUUID];

                            if (deviceMngr != null)
                            {
                                // The steps run in sequence: the channel pool is first told the
                                // device login failed with RESULT_ERR_SENDODEVICEFAIL, passing
                                // shouldCloseP2PTask through. Next its channels are removed, and
                                // only then is the manager disposed and dropped from both the
                                // dictionary and the device pool.
                                mPoolManager.mChannelPool.deviceLoginFailed(deviceMngr, (int)MxResultCodeDefs.RESULT_ERR_SENDODEVICEFAIL, shouldCloseP2PTask);
                                mPoolManager.mChannelPool.removeChannelsForChannelManager(deviceMngr);
                                deviceMngr.Dispose();
                                deviceDictionary.Remove(deviceDb.mDeviceUUID);
                                mPoolManager.mDevicePool.removeDeviceFromDeviceMngr(deviceMngr);
                                deviceMngr = null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// To start the sight device connection
        /// </summary>
        public void initNonP2PDeviceConnection()
        {
            try
            {
                //Initiate and update camera status
                List<MxDeviceDBModel> deviceList = MxSightDBHelper.sharedInstance.getDeviceConfigList();
                // Works from a fresh database read, not from mDeviceList, so devices stored since
                // the last load are included.
                if (deviceList != null && deviceList.Any())
                {
                    deviceList = deviceList.FindAll(dbModel => (dbModel.mConnectionMode != MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P));

                    if (deviceList != null && deviceList.Any())
                    {
                        //Init all the non-p2p device - update the status to disconnected.
                        foreach (MxDeviceDBModel dbModel in deviceList)
                        {
                            // Each non-P2P device's row is set to DISCONNECTED_DEVICE in the
                            // database, so every one starts from a disconnected status before
                            // connecting.
                            dbModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.DISCONNECTED_DEVICE;
                            MxSightDBHelper.sharedInstance.updateData(dbModel);
                        }
                        //Get the list again and updated the list to refresh the status
                        updateDeviceList(null, false);
                        // The list is reloaded before the thread starts because
                        // startBgConnectionTask reads mDeviceList, not the local list. The
                        // connections then run off the calling thread.
                        Thread bgTask = new Thread(startBgConnectionTask);
                        bgTask.Start();

                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        ///  To start the sight device connection
        /// </summary>
        public void initP2PDeviceConnection()
        {
            try
            {
                //Initiate and update camera status
                List<MxDeviceDBModel> deviceList = MxSightDBHelper.sharedInstance.getDeviceConfigList();
                if (deviceList != null && deviceList.Any())
                {
                    // Same steps as the non-P2P version, but for devices whose connection mode is
                    // P2P.
                    deviceList = deviceList.FindAll(dbModel => (dbModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P));

                    if (deviceList != null && deviceList.Any())
                    {
                        //Init all the p2p device - update the status to disconnected.
                        foreach (MxDeviceDBModel dbModel in deviceList)
                        {
                            dbModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.DISCONNECTED_DEVICE;
                            MxSightDBHelper.sharedInstance.updateData(dbModel);
                        }
                        //Get the list again and updated the list to refresh the status
                        updateDeviceList(null, false);
                        // The reload above must come first, because the resume thread filters
                        // mDeviceList for P2P devices.
                        sendResumeRequestToP2PDevice();

                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// to start the background connection task
        /// </summary>
        private void startBgConnectionTask()
        {
            try
            {
                // Runs on its own thread and reads mDeviceList at that moment. Each non-P2P device
                // is handed to the pool manager in turn.
                if (mDeviceList != null && mDeviceList.Any())
                {
                    List<MxDeviceDBModel> deviceList = mDeviceList.FindAll(dbModel => (dbModel.mConnectionMode != MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P));

                    if (deviceList != null && deviceList.Any())
                    {
                        foreach (MxDeviceDBModel deviceDb in deviceList)
                        {
                            mPoolManager.startNonP2PDeviceConnection(deviceDb);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Send hold request to P2P devices
        /// </summary>
        public void sendHoldRequestToP2PDevices()
        {
            try
            {
                // Walks every manager in the device pool. Connected P2P devices get a hold
                // request, while disconnected P2P devices have their connection stopped and are
                // removed from the pool.
                Dictionary<String, MxDeviceManager> deviceDic = mPoolManager.mDevicePool.mDeviceMgrs;
                if (deviceDic != null && deviceDic.Any())
                {
                    List<MxDeviceManager> unWantedDevice = new List<MxDeviceManager>();
                    foreach (KeyValuePair<string, MxDeviceManager> keyValuePair in deviceDic)
                    {
                        MxDeviceManager deviceManager = keyValuePair.Value;
                        #region Get the device manager
                        // A manager without a database model gets one from mDeviceList, matched by
                        // UUID.
                        if (deviceManager.mDeviceDBModel == null)
                        {
                            MxDeviceDBModel deviceDB = mDeviceList.Find(obj => obj.mDeviceUUID.Equals(deviceManager.mDeviceUUID));
                            deviceManager.updateDeviceModel(deviceDB);
                        }
                        #endregion

                        // Managers for non-P2P devices are left untouched by this method.
                        if (deviceManager.mDeviceDBModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P)
                        {
                            //P2P device. Check conntection mode
                            if (deviceManager.mDeviceDBModel.mP2PDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
                            {
                                //send hold request
                                deviceManager.sendHoldRequestToDevice();
                            }
                            else
                            {
                                // Stop the P2P connection and remove device connection
                                stopP2PDeviceConnection(deviceManager.mDeviceUUID);
                                // stopP2PDeviceConnection is called with shouldRemove false, so
                                // the manager is collected here and removed from the pool only
                                // after the loop. This leaves the dictionary unchanged while it is
                                // being enumerated.
                                unWantedDevice.Add(deviceManager);
                            }
                        }
                    }

                    //Remove device from pool
                    foreach (MxDeviceManager device in unWantedDevice)
                    {
                        // The manager's model and the matching entry in mDeviceList are both set
                        // to disconnected before the manager leaves the pool.
                        device.mDeviceDBModel.mP2PDeviceStatus = MxDeviceManager.DEVICE_STATUS.DISCONNECTED_DEVICE;
                        updateP2PDeviceStatus(device.mDeviceDBModel);
                        mPoolManager.mDevicePool.removeDeviceFromDeviceMngr(device);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Resume the NonP2PConnection if needed
        /// </summary>
        public void resumeNonP2PConnectionIfNeeded()
        {
            try
            {
                
                // Any pending logout timer is cancelled first, so if the app returns within the
                // 30-second window, nothing was logged out and no reconnect happens.
                startBgConnectionTimer(false);
                // True only if the timer fired while the app was away; in that case the non-P2P
                // devices are reconnected on a new thread.
                if (mIsLogOutSent)
                {
                    Thread bgTask = new Thread(startBgConnectionTask);
                    bgTask.Start();
                }
                mIsLogOutSent = false;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

        }

        /// <summary>
        /// to send resume request to p2p devices
        /// </summary>
        public void sendResumeRequestToP2PDevice()
        {
            try
            {
                // Returns at once; startBgTask starts the P2P connections on a separate thread.
                Thread bgTask = new Thread(startBgTask);
                bgTask.Start();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// to start the background task
        /// </summary>
        private void startBgTask()
        {
            try
            {
                if (mDeviceList != null && mDeviceList.Any())
                {
                    List<MxDeviceDBModel> deviceList = mDeviceList.FindAll(dbModel => (dbModel.mConnectionMode == MxDeviceDBModel.MxDeviceConnectionMode_e.DEVICE_CONNECTION_MODE_P2P));
                    if (deviceList != null && deviceList.Any())
                    {
                        foreach (MxDeviceDBModel deviceDb in deviceList)
                        {
                            // P2P devices use startDeviceConnection, whereas non-P2P devices go
                            // through startNonP2PDeviceConnection.
                            mPoolManager.startDeviceConnection(deviceDb);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Updates the selected channel list.
        /// </summary>
        public void updateSelectedChannelList()
        {
            try
            {
                // In live mode, each channel's mIsSelected shows whether a tile holds a channel
                // with the same device UUID and channel ID. For example, a device with channels 1
                // and 2, where only channel 2 is in a tile, ends with 1 false and 2 true. My-view
                // mode clears all flags, and other modes leave them unchanged.
                if (mCurrViewMode == MxConstants.ViewMode_e.ViewMode_LIVE)
                {
                    foreach (MxDeviceDBModel device in mDeviceList)
                    {
                        foreach (MxChannelDBModel channel in device.mChannelList)
                        {
                            if(mSelectedChannelList.Find(chnlSel => (chnlSel != null && chnlSel.mDeviceUUID.Equals(channel.mDeviceUUID) && chnlSel.mChannelID.Equals(channel.mChannelID))) != null)
                            {
                                channel.mIsSelected = true;
                            }
                            else
                            {
                                channel.mIsSelected = false;
                            }
                        }
                    }

                }
                else if (mCurrViewMode == MxConstants.ViewMode_e.ViewMode_MYVIEW)
                {
                    deselectDeviceListForFavourite();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// To stop the P2P device connection
        /// </summary>
        /// <param name="deviceUUID"></param>
        public void stopP2PDeviceConnection(string deviceUUID, bool shouldRemove = false)
        {
            try
            {
                MxDeviceManager deviceMngr;
                // TryGetValue makes an unknown UUID do nothing.
                if (mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(deviceUUID, out deviceMngr))
                {
                    // The close call is skipped when the P2P login manager is null; the manager is
                    // disposed either way.
                    deviceMngr.mP2PLoginManager?.closeP2PDeviceConnection();
                    deviceMngr.Dispose();

                    // By default the manager stays in the pool, which lets
                    // sendHoldRequestToP2PDevices remove it after its own loop.
                    if (shouldRemove)
                        mPoolManager.mDevicePool.removeDeviceFromDeviceMngr(deviceMngr);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Starts the bg connection timer.
        /// </summary>
        /// <param name="start">if set to <c>true</c> [start].</param>
        public void startBgConnectionTimer(bool start)
        {
            try
            {
                // Starting first stops and discards any existing timer, so at most one logout
                // timer exists at a time.
                if (start)
                {
                    startBgConnectionTimer(false);
                    // 30000 ms gives a 30-second delay before bgConnectionTimer_Elapsed logs
                    // devices out.
                    mBgConnectionTimer = new System.Timers.Timer(BG_CONNECTION_TIME);
                    mBgConnectionTimer.Enabled = true;
                    mBgConnectionTimer.Elapsed += bgConnectionTimer_Elapsed;
                    mBgConnectionTimer.Start();

                }
                else
                {
                    // Stopping can be repeated: with no timer it does nothing; otherwise the
                    // handler is unhooked and the timer is disposed and set to null.
                    if (mBgConnectionTimer != null)
                    {
                        mBgConnectionTimer.Stop();
                        mBgConnectionTimer.Enabled = false;
                        mBgConnectionTimer.Elapsed -= bgConnectionTimer_Elapsed;
                        mBgConnectionTimer.Close();
                        mBgConnectionTimer.Dispose();
                        mBgConnectionTimer = null;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when the timer elapses. It stops the timer first, so it
        /// runs once per start even though a System.Timers.Timer repeats by default.
        /// </summary>
        private void bgConnectionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                startBgConnectionTimer(false);
                Dictionary<String, MxDeviceManager> deviceDic = mPoolManager.mDevicePool.mDeviceMgrs;
                if (deviceDic != null && deviceDic.Count > 0)
                {
                    // Iterates over a copy of the managers, so changes to the pool dictionary
                    // during logout do not affect the loop.
                    foreach (MxDeviceManager device in deviceDic.Values.ToList())
                    {
                        // Connected managers are logged out; the others only have their polling
                        // stopped.
                        if (device.mDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
                        {
                            device.deviceLogout();
                            
                        }
                        else
                        {
                            //Logout has sent already. So stop the polling
                            device.stopPollingTask();
                        }
                    }
                }
                // Set even when the pool is empty, so the next resume runs startBgConnectionTask.
                mIsLogOutSent = true;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Sets the layout mode.
        /// </summary>
        /// <param name="mode">The mode.</param>
        public void setLayoutMode(MxConstants.LayoutMode_e mode)
        {
            try
            {
                mCurrLayoutMode = mode;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Gets the layout mode from database.
        /// </summary>
        /// <returns>Returns default viewmode</returns>
        public MxConstants.LayoutMode_e getLayoutModeFromDb()
        {
            MxSettingInfoDBModal mxSettingInfoDBModal = null;
            // 2x2 is returned when no settings row exists, when mDefaultMode matches none of the
            // four cases, or when reading fails.
            MxConstants.LayoutMode_e layoutMode = MxConstants.LayoutMode_e.LayoutMode_2X2;
            try
            {
                mxSettingInfoDBModal = MxSightDBHelper.sharedInstance.getSettingInfoDBModel();
                if (mxSettingInfoDBModal != null)
                {
                    switch (mxSettingInfoDBModal.mDefaultMode)
                    {
                        case MxPageMode.ONEXONE:
                            layoutMode = MxConstants.LayoutMode_e.LayoutMode_1X1;
                            break;
                        case MxPageMode.TWOXTWO:
                            layoutMode = MxConstants.LayoutMode_e.LayoutMode_2X2;
                            break;
                        case MxPageMode.THREEXTHREE:
                            layoutMode = MxConstants.LayoutMode_e.LayoutMode_3X3;
                            break;
                        case MxPageMode.FOURXFOUR:
                            layoutMode = MxConstants.LayoutMode_e.LayoutMode_4X4;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return layoutMode;
        }

        /// <summary>
        /// Gets the layout mode from the selected channel list.
        /// </summary>
        /// <returns>Returns the layout mode fitting the selected channel count.</returns>
        public MxConstants.LayoutMode_e getLayoutModeFromSelectedChannelList()
        {
            MxConstants.LayoutMode_e layoutMode = MxConstants.LayoutMode_e.LayoutMode_2X2;
            int noOfSelectedCount = 0;
            try
            {
                // Counts only non-null slots, so empty tiles do not raise the grid size; a null
                // list before init is caught and gives 2x2.
                List<MxChannelDBModel> selectChannelModelList = mSelectedChannelList.Where(ch => ch != null).ToList();
                if (selectChannelModelList != null && selectChannelModelList.Count > 0)
                {
                    noOfSelectedCount = selectChannelModelList.Count;
                    // Chooses the grid from the count, with 2x2 as the minimum: 0 to 4 channels
                    // give 2x2, 5 to 9 give 3x3 and 10 or more give 4x4. For example, 6 selected
                    // channels give 3x3.
                    if (noOfSelectedCount <= 4)
                    {
                        layoutMode = MxConstants.LayoutMode_e.LayoutMode_2X2;
                    }
                    else if (noOfSelectedCount > 4 && noOfSelectedCount <= 9)
                    {
                        layoutMode = MxConstants.LayoutMode_e.LayoutMode_3X3;
                    }
                    else if (noOfSelectedCount > 9)
                    {
                        layoutMode = MxConstants.LayoutMode_e.LayoutMode_4X4;
                    }
                }
                else
                {
                    layoutMode = MxConstants.LayoutMode_e.LayoutMode_2X2;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return layoutMode;
        }

        /// <summary>
        /// Gets the application settings information model.
        /// </summary>
        /// <returns>
        /// Returns MxDBAppSettingsModel
        /// </returns>
        public MxDBAppSettingsModel getAppSettingsInfoModel()
        {
            MxDBAppSettingsModel appSettingsInfoDBModel = null;
            try
            {
                // Reads the stored settings. When none exist, a new row is made with a 32-digit
                // UUID from generateUUID, local port 10554 and logging disabled, and saved so that
                // later calls read the same UUID.
                appSettingsInfoDBModel = MxSightDBHelper.sharedInstance.getAppSettingInfoDBModel();
                if (appSettingsInfoDBModel == null)
                {
                    appSettingsInfoDBModel = new MxDBAppSettingsModel();
                    appSettingsInfoDBModel.mDeviceUUID = generateUUID();
                    appSettingsInfoDBModel.mLatestLocalPort = 10554;
                    appSettingsInfoDBModel.enableLog = false;
                    MxSightDBHelper.sharedInstance.saveAppSettingsInformation(appSettingsInfoDBModel);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return appSettingsInfoDBModel;
        }

        /// <summary>
        /// Saves the application settings information.
        /// </summary>
        /// <param name="port">The port.</param>
        public void saveAppSettingsInfo(int port)
        {
            try
            {
                // Goes through getAppSettingsInfoModel, so a missing row is created first. Only
                // mLatestLocalPort changes; the other fields are written back as read.
                MxDBAppSettingsModel appSettingsInfoDBModel = getAppSettingsInfoModel();
                appSettingsInfoDBModel.mLatestLocalPort = port;
                MxSightDBHelper.sharedInstance.saveAppSettingsInformation(appSettingsInfoDBModel);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Gets the application version.
        /// </summary>
        /// <returns></returns>
        public string getAppVersion()
        {
            string versionName = string.Empty;
            try
            {
                Context context = DorriTor.SightApplication.ecmsApp;
                // Reads the versionName of this app's own package through Android's
                // PackageManager; an empty string is returned if the lookup fails.
                versionName = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", base.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return versionName;
        }

        /// <summary>
        /// Generates the UUID.
        /// </summary>
        /// <returns></returns>
        public string generateUUID()
        {
            string uuid = string.Empty;
            try
            {
                // Format "N" gives 32 hex digits with no hyphens.
                uuid = Guid.NewGuid().ToString("N");
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", base.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return uuid;
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void dispose()
        {
            try
            {
                // Only the settings manager reference is released; the other managers, the lists
                // and the timer are not touched.
                mSettingManager = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        #endregion

        #region IMxDevicePoolListener implementation
        /// <summary>
        /// Called when [device login result].
        /// </summary>
        /// <param name="isLoginSuccess">if set to <c>true</c> [is login success].</param>
        /// <param name="deviceMgr">The device MGR.</param>
        /// <param name="errorCode">The error code.</param>
        /// <param name="errorMsg">The error MSG.</param>
        public void onDeviceLoginResult(bool isLoginSuccess, MxDeviceManager deviceMgr, int errorCode, string errorMsg)
        {
        }

        /// <summary>
        /// Called when [device pollfail].
        /// </summary>
        /// <param name="deviceMgr">The device MGR.</param>
        /// <param name="errorCode">The error code.</param>
        public void onDevicePollfail(MxDeviceManager deviceMgr, int errorCode)
        {
        }

        /// <summary>
        /// Called when [device logout].
        /// </summary>
        /// <param name="deviceMgr">The device MGR.</param>
        /// <param name="errorCode">The error code.</param>
        public void onDeviceLogout(MxDeviceManager deviceMgr, int errorCode)
        {
        }
        #endregion

        /// <summary>
        /// Gets the remaining internal memory storage.
        /// </summary>
        /// <returns></returns>
        public static double getRemainingInternalMemoryStorage()
        {
            // Queries the file system that holds the app's local data folder. Unlike most methods
            // here, failures are not caught and reach the caller.
            StatFs st = new StatFs(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData));
            long bytesAvailable = st.BlockSizeLong;
            long blocksAvailable = st.AvailableBlocksLong;

            // Free bytes are block size times available blocks, multiplied as long before dividing
            // by 1024 twice to get MiB. For example, 4096-byte blocks with 262144 available give
            // 1073741824 bytes, which is 1024.0.
            double megAvailable = (bytesAvailable * blocksAvailable / 1024.0 / 1024.0);
            // Rounded to one decimal place; for example, 1536.47 becomes 1536.5.
            double megAvailableInString = System.Math.Round(megAvailable, 1);
            return megAvailableInString;
        }
    }
}
