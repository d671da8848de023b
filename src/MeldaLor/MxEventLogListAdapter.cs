/*
 * Backs the event log screen: it finds which device a push notification refers to, searches that
 * device's events, builds the event filter list and filters the results, and then either opens
 * live view or searches recorded playback for the event the user picks. A screen calls
 * getDeviceFromMAC, then getEventsList, or waits for pollLoginSuccessForDevice/pollFailedForDevice
 * while devices sharing a MAC connect. The search tasks answer through onEventsSearchResult and
 * the onRPBSearch callbacks. These fill the event lists and the playback field, and report to the
 * listener on the main UI thread. position arguments index filteredEventsList, so calls that take
 * one must follow a search and a filterEventList pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MeldaLor
{
    // Main Adapter for Event Log
    /* Responsibilities: Search Events; Fetch Device,Channel,Event Info and Transfer to Event Log UI;Search RPB Info
     */

    public class MxEventLogListAdapter :  MxBaseAdapter, IMxSearchEventsTaskListener, IMxRPBSearchTaskListner
    {
        /// <summary>
        /// Fixed title string for the screen; it is readonly, so it cannot be reassigned after
        /// construction.
        /// </summary>
        public readonly string mTitle = "Event Log";
        /// <summary>
        /// Device the events belong to. Most methods look it up again by UUID in
        /// mApplication.mDeviceList before use, so they work with the application's current model
        /// rather than an old copy.
        /// </summary>
        public MxDeviceDBModel mDevice;
        /// <summary>
        /// Events from the last successful search, after MxUtils.getProcessedEventList has run on
        /// them. dispose sets this to null.
        /// </summary>
        public List<MxEventsDBModel> searchedEventsList = new List<MxEventsDBModel>();
        /// <summary>
        /// Subset of searchedEventsList that the UI shows. startLiveView and searchPlayback index
        /// this list with position, not searchedEventsList.
        /// </summary>
        public List<MxEventsDBModel> filteredEventsList = new List<MxEventsDBModel>();

        /// <summary>
        /// Created once by getEventsList and reused for later searches until dispose.
        /// </summary>
        private MxSearchEventsTask? mSearchEventsTask;
        /// <summary>
        /// Playback search in flight. searchPlayback replaces it on each call, and every RPB
        /// callback disposes it and sets it to null through resetSearchTask.
        /// </summary>
        private MxRPBSearchTask mRpbSearchTask;
        /// <summary>
        /// Earliest playback record found by onRPBSearchSuccess, or null when none qualified.
        /// </summary>
        public MxPlayBackInfoModel playback;
        /// <summary>
        /// Start of the selected event with seconds (ddMMyyyyHHmmss), saved by searchPlayback and
        /// passed back to the listener on playback success.
        /// </summary>
        public string mStartTime = string.Empty;
        /// <summary>
        /// Filter entries, one per distinct event type and event pair, plus an "ALL" entry at index
        /// 0. It is never cleared, so entries and their isSelected flags carry over from one search
        /// to the next.
        /// </summary>
        public List<MxFilterDialogModel> mEventFilterList = new List<MxFilterDialogModel>();
        /// <summary>
        /// Search request. A calling component may set it first; otherwise getEventsList builds it
        /// from mNotificationDataModel.
        /// </summary>
        public MxSearchEventsRequestModel mSearchEventsRequestModel;
        public MxPushNotificationDataModel mNotificationDataModel;

        /// <summary>
        /// Holds the listener through a WeakReference, so this adapter does not keep the screen
        /// alive.
        /// </summary>
        private WeakReference _listener;
        /// <summary>
        /// Returns null once the listener has been collected or was never set. This is why every
        /// callback checks it before use.
        /// </summary>
        public IMxEventLogListAdapterListener? mListener
        {
            get => _listener?.Target as IMxEventLogListAdapterListener;
            set => _listener = new WeakReference(value);
        }        

        /// <summary>
        /// Every device in the application list whose MAC matches the notification, filled by
        /// getDeviceFromMAC.
        /// </summary>
        private List<MxDeviceDBModel> mDevicesOfMAC; // to handle multiple device with same MAC case 
        /// <summary>
        /// Number of same-MAC devices still awaited in poll callbacks; -1 means nothing is awaited
        /// and the poll callbacks do nothing. For example, three matching devices with none
        /// connected leave it at 3, and each pollFailedForDevice for one of them lowers it by one.
        /// </summary>
        private int mDeviceCount = -1;

        public MxEventLogListAdapter(IMxEventLogListAdapterListener? mListener, MxApplication app) :base(app)
        {
            try
            {
                // Goes through the property setter, so the listener is stored as a weak reference.
                this.mListener = mListener;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The finalizer runs the same cleanup as an explicit dispose. Each step in dispose checks
        /// for null first, so running it after an earlier dispose does not dispose the tasks a
        /// second time.
        /// </summary>
        ~MxEventLogListAdapter() {
            dispose();
        }
               

        /// <summary>
        /// Makes this adapter the application's current adapter. The poll callbacks below set that
        /// back to null once they have a result.
        /// </summary>
        public void updateCurrentAdapter()
        {
            mApplication.mCurrentAdapter = this;
        }


        //Get the latest Event List
        public void getEventsList()
        {
            try
            {
                // Refreshes mDevice from the application list by UUID. If no entry matches,
                // mDevice becomes null and the next line throws, which the catch only logs, so no
                // listener call is made.
                mDevice = mApplication.mDeviceList.Find(device => device.mDeviceUUID == mDevice?.mDeviceUUID);
                MxDeviceManager? manager = null;

                // Searches only when the device pool has a manager for this UUID in the connected
                // state. Otherwise it reports error "24" at once, on the calling thread.
                if (MxApplication.mSharedInstance.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(mDevice.mDeviceUUID, out manager)
                    && manager.mDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
                {
                    if(mSearchEventsTask == null)
                    {
                        mSearchEventsTask = new MxSearchEventsTask(mDevice, this);
                    }

                    // Create Search Event Request - if not created already by the Calling Component
                    if (mSearchEventsRequestModel == null)
                    {
                        mSearchEventsRequestModel = new MxSearchEventsRequestModel();

                        // Builds a one-hour window ending one minute after the notified event. For
                        // an event at 10:30:00, mEndTime is 10:31:00, and mStartTime and mDate are
                        // 09:31:00. This needs mNotificationDataModel with a date in "dd-MM-yyyy
                        // HH:mm:ss" form.
                        mSearchEventsRequestModel.mEndTime = MxDateTimeUtil.getDateFromString(mNotificationDataModel.mEventDate,"dd-MM-yyyy HH:mm:ss").AddMinutes(1);
                        mSearchEventsRequestModel.mDate = mSearchEventsRequestModel.mStartTime = mSearchEventsRequestModel.mEndTime.AddHours(-1);
                        mSearchEventsRequestModel.mEventTypeDecimal = "155";
                    }
                    
                    // The result arrives later through onEventsSearchResult.
                    mSearchEventsTask.startSearchEventsTask(mDevice,mSearchEventsRequestModel);                        
                }
                else
                {
                    if (mListener != null)
                    {
                        mListener.searchEventResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg("24"));
                    }                   
                }
            }
            catch(Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void startLiveView(int position)
        {
            try
            {
                // The selected event's mDetails holds a 1-based channel number. A value of "3",
                // for example, selects mChannelList[2]. A value that is not numeric or is out of
                // range throws, and the catch only logs it.
                mDevice = mApplication.mDeviceList.Find(device => device.mDeviceUUID == mDevice.mDeviceUUID);
                MxChannelDBModel cam = mDevice.mChannelList[Convert.ToInt32(filteredEventsList[position].mDetails) - 1];
                if (cam != null)
                {
                    // Without monitoring rights, the UI gets error "11" and no application state
                    // is changed.
                    if (!cam.mHasMonitoringRights)
                    {
                        if (mListener != null)
                        {
                            MxUtils.runOnMainUIThread(() =>
                            {
                                mListener.startLiveViewResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg("11"));
                            });
                        }

                        return;
                    }

                    if (mApplication.mDeviceList != null && mApplication.mDeviceList.Count > 0)
                    {
                        // The event's camera is shown alone in a single-tile layout.
                        mApplication.setLayoutMode(MxConstants.LayoutMode_e.LayoutMode_1X1);

                        // The current two-way audio session, or null when none is active.
                        var nCurrentCommModel = mApplication != null && mApplication.mTwoWayAudioMgr != null ? mApplication.mTwoWayAudioMgr.getCurrentModel() : null;
                        // Intialize all  Models
                        if (nCurrentCommModel != null && mApplication.mDeviceList != null && mApplication.mDeviceList.Count > 0)
                        {
                            foreach (MxDeviceDBModel device in mApplication.mDeviceList)
                            {
                                if (device.mChannelList != null && device.mChannelList.Count > 0)
                                {
                                    // FindAll is used only for its side effect. The predicate
                                    // clears every channel's two-way mode and returns true, so
                                    // every channel of every device is reset before the selected
                                    // camera gets its mode back below.
                                    device.mChannelList.FindAll((channelDBLocalModel) =>
                                    {
                                        if (channelDBLocalModel != null)
                                        {
                                            channelDBLocalModel.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_NONE_MODE;
                                        }

                                        return true;
                                    });
                                }
                            }
                        }

                        cam.mIsAudioOn = false;
                        if (nCurrentCommModel != null)
                        {
                            // The camera gets back the two-way mode of the active session only if
                            // it belongs to that session. It must be the same device in device
                            // mode, or the same device and channel in channel mode.
                            if (nCurrentCommModel.mCommMode == MxTwoWayCommMode_e.TWO_WAY_DEVICE_MODE)
                            {
                                if (cam.mDeviceUUID.Equals(nCurrentCommModel.mDeviceModel.mDeviceUUID))
                                {
                                    cam.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_DEVICE_MODE;
                                }
                            }
                            else if (nCurrentCommModel.mCommMode == MxTwoWayCommMode_e.TWO_WAY_CHANNEL_MODE)
                            {
                                if (cam.mDeviceUUID.Equals(nCurrentCommModel.mDeviceModel.mDeviceUUID) && cam.mChannelID.Equals(nCurrentCommModel.mChannelModel.mChannelID))
                                {
                                    cam.mTwoWayMode = MxTwoWayCommMode_e.TWO_WAY_CHANNEL_MODE;
                                }
                            }
                        }


                        // Finds a page for the camera in mSelectedChannelList. If it is already
                        // there, that page is reused. Otherwise it goes into the slot after the
                        // last used one.
                        if (mApplication.mSelectedChannelList.FindAll(channel => channel != null).Count > 0)
                        {
                            int nIndex = mApplication.mSelectedChannelList.FindIndex(channel => channel != null && channel.mDeviceUUID == cam.mDeviceUUID &&
                                           channel.mChannelID == cam.mChannelID);
                            if (nIndex >= 0)
                            {
                                mApplication.mCurrentPage = nIndex;
                            }
                            else
                            {
                                // Worked case: if the last used slot is 3, the camera goes into
                                // slot 4. If the last used slot is MAX_CHANNEL_SUPPORTED - 1,
                                // nResult equals the maximum and is lowered by one, so the camera
                                // replaces whatever is in the final slot.
                                int nResult = mApplication.mSelectedChannelList.FindLastIndex(chnl => chnl != null) + 1;
                                if (nResult == MxConstants.MAX_CHANNEL_SUPPORTED)
                                {
                                    nResult--;
                                }

                                mApplication.mSelectedChannelList[nResult] = cam;
                                mApplication.mCurrentPage = nResult;
                            }
                        }
                        else
                        {
                            // If no slot holds a camera, the camera becomes the first page.
                            mApplication.mSelectedChannelList[0] = cam;
                            mApplication.mCurrentPage = 0;
                        }

                        if (mApplication.mCurrViewMode == MxConstants.ViewMode_e.ViewMode_LIVE)
                        {
                            // A live-mode start from the event log no longer shows a favourite
                            // view, so the favourite id and name are cleared.
                            mApplication.mFavouriteViewId = string.Empty;
                            mApplication.mFavouriteViewName = string.Empty;
                        }

                        mApplication.mHasCameraStarted = true;
                        // Every existing live player is set to the watermark status before the
                        // live view screen opens.
                        foreach (var player in mApplication.mListLivePlayer)
                        {
                            ((IMxVideoPlayer)player).setPlayerStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_WATER_MARK);
                        }

                        if (mListener != null)
                        {
                            // Static flag set before the success callback is posted. It is set
                            // only when a listener is present.
                            MxApplication.wantToStartLiveView = true;

                            MxUtils.runOnMainUIThread(() =>
                            {

                                mListener.startLiveViewResult(true, string.Empty);
                            });
                        }
                    }
                    else
                    {
                        if (mListener != null)
                        {
                            MxUtils.runOnMainUIThread(() =>
                            {
                                // An empty or null application device list reports error "24",
                                // even though the camera was found.
                                mListener.startLiveViewResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg("24"));
                            });
                        }
                    }
                }
                else
                {
                    if (mListener != null)
                    {
                        MxUtils.runOnMainUIThread(() =>
                        {
                            // A null channel entry in the slot reports the same error "11" as
                            // missing rights.
                            mListener.startLiveViewResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg("11"));
                        });
                    }
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        // To Handle multiple devcie with same MAC case
        public bool getDeviceFromMAC()
        {
            try
            {
                // Returns true when at least one device matches the notification MAC, and false
                // when none match, the list is empty, or an exception is logged. The comparison
                // ignores case.
                if (mApplication.mDeviceList != null && mApplication.mDeviceList.Any())
                {
                    // Seeking Device caused the Event
                    mDevicesOfMAC = mApplication.mDeviceList.FindAll(
                        device => device.mDeviceMAC.Equals(mNotificationDataModel.mDeviceMAC, StringComparison.OrdinalIgnoreCase)
                    );

                    mDeviceCount = mDevicesOfMAC.Count;
                    // With exactly one match, mDeviceCount stays 1, so the poll callbacks still
                    // react to that device's login or failure.
                    if (mDeviceCount == 1) // single device with the given MAC
                    {
                        mDevice = mDevicesOfMAC[0];
                        return true;
                    }
                    else if (mDeviceCount > 1) //more than one device with the given MAC
                    {
                        // With several matches, the first connected one is taken and mDeviceCount
                        // becomes -1, so the poll callbacks have nothing to wait for. If none is
                        // connected, mDevice and the count are left as they were. The poll
                        // callbacks then settle on whichever matching device logs in first, or
                        // report failure once all of them have failed.
                        foreach (var nDevice in mDevicesOfMAC)
                        {
                            MxDeviceManager? manager = null;
                            if (MxApplication.mSharedInstance.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(nDevice.mDeviceUUID, out manager)
                                && manager.mDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
                            {
                                mDeviceCount = -1;
                                mDevice = nDevice;
                                break;
                            }
                        }
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return false;
        }

        //Update the List based on Filter
        public void filterEventList()
        {
            try
            {
                filteredEventsList.Clear();
                if (searchedEventsList != null && searchedEventsList.Count > 0)
                {
                    // Only filter entries the user selected take part. If none is selected, the
                    // whole search result is shown.
                    var eventlist = mEventFilterList.FindAll(evt => evt != null && evt.isSelected);
                    if (eventlist != null && eventlist.Count > 0)
                    {
                        // An event is kept when some selected entry has the same event type,
                        // compared as a byte, and the same event value.
                        var nFilteredEventList = searchedEventsList.FindAll(fevt => eventlist.Find(e => e.mEventType == (byte)fevt.mEventType && e.mEvent == fevt.mEvent) != null);
                        filteredEventsList.Clear();
                        filteredEventsList.AddRange(nFilteredEventList);
                    }
                    else
                    {
                        filteredEventsList.AddRange(searchedEventsList);
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        //start RPB Search for the current user selected Event
        public void searchPlayback(int position)
        {
            try
            {
                // Like getEventsList, this searches only when the refreshed device has a connected
                // manager in the pool. Unlike it, the failure message is the literal "Unable to
                // reach the Device".
                mDevice = mApplication.mDeviceList.Find(device => device.mDeviceUUID == mDevice.mDeviceUUID);
                MxDeviceManager? manager = null;

                if (MxApplication.mSharedInstance.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(mDevice.mDeviceUUID, out manager)
                    && manager.mDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
                {
                    MxChannelDBModel cam = mDevice.mChannelList[Convert.ToInt32(filteredEventsList[position].mDetails) - 1];
                    if (cam != null)
                    {
                        // Without playback rights, the UI gets error "11" and no playback search
                        // starts.
                        if (!cam.mHasPlaybackRights)
                        {
                            if (mListener != null)
                            {
                                mListener.searchPlaybackResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg("11"), "");
                            }
                            return;
                        }

                        string? nType = null;
                        // The search window is one minute wide and works at minute precision. For
                        // an event at 10:30:45, the search runs from 10:30 to 10:31, while
                        // mStartTime keeps 10:30:45 for the player.
                        var nStartTime = MxDateTimeUtil.getStringFromDateWithFormate(filteredEventsList[position].mStartDateTime, MxDateTimeUtil.Mx_DateTime_Formate_e.ddMMyyyyHHmm);
                        mStartTime = MxDateTimeUtil.getStringFromDateWithFormate(filteredEventsList[position].mStartDateTime, MxDateTimeUtil.Mx_DateTime_Formate_e.ddMMyyyyHHmmss);
                        var nEndTime = (filteredEventsList[position].mStartDateTime);
                        nEndTime = nEndTime.AddMinutes(1);
                        var nEndTimeStr = MxDateTimeUtil.getStringFromDateWithFormate(nEndTime, MxDateTimeUtil.Mx_DateTime_Formate_e.ddMMyyyyHHmm);

                        // Picks the record type string from the device model: DVR, NVR and DVR-Ti
                        // models get one of two values depending on mbIsPBKTypeCosecSupported, and
                        // auto models get "00". Any other model leaves it null.
                        if (mDevice.mModelDeviceTypeNo == (int)MxUtils.MxModel_DeviceType_e.MX_DVR_MODEL 
                            || mDevice.mModelDeviceTypeNo == (int)MxUtils.MxModel_DeviceType_e.MX_NVR_MODEL 
                            || mDevice.mbIsDVRTiModel)
                        {
                            if (mDevice.mbIsPBKTypeCosecSupported)
                            {
                                nType = "15";
                            }
                            else
                            {
                                nType = "07";
                            }
                        }
                        else if (mDevice.mModelDeviceTypeNo == (int)MxUtils.MxModel_DeviceType_e.MX_AUTO_MODEL)
                        {
                            nType = "00";
                        }
                        MxRPBSearchTaskDataModel model = new MxRPBSearchTaskDataModel();
                        // The task asks for at most 100 records, sent as the string "100".
                        model.mNoOfRecords = ((byte)100).ToString();
                        // The camera number is zero-padded to two digits, so channel 3 is sent as
                        // "03".
                        model.mCamNo = Convert.ToInt32(filteredEventsList[position].mDetails).ToString("D2");
                        model.mType = nType;
                        model.mStartTime = nStartTime;
                        model.mEndTime = nEndTimeStr;

                        // A new task is created for each call. Its outcome arrives through
                        // onRPBSearchSuccess, onRPBSearchFail or onRPBSearchLoginFail.
                        mRpbSearchTask = new MxRPBSearchTask(mDevice, this, model, mApplication);
                        mRpbSearchTask.startRPBSearchTask();
                    }
                    else
                    {
                        if (mListener != null)
                        {
                            mListener.searchPlaybackResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg("11"), "");
                        }
                    }
                }
                else
                {
                    if (mListener != null)
                    {
                        mListener.searchPlaybackResult(false, "Unable to reach the Device", "");
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        // init filter list
        public void prepareEventTypeList()
        {
            try
            {
                // Adds one filter entry for each event type and event pair not yet present. Its
                // display name comes from MxConstants.EventTypeEventNameDict, which must have an
                // entry for the event type and a name for the event id.
                foreach(var evt in searchedEventsList)
                {
                    if(mEventFilterList.Find(e => e.mEventType == (byte)evt.mEventType && e.mEvent == evt.mEvent) == null)
                    {
                        mEventFilterList.Add(new MxFilterDialogModel((int)(byte)evt.mEventType,evt.mEvent, MxConstants.EventTypeEventNameDict[evt.mEventType].Find( ev => ev.mEventID == evt.mEvent).mEventName));
                    }
                }
                // The "ALL" entry uses type 0 and event 0, and is inserted at the front only if no
                // such entry exists yet.
                if ((mEventFilterList.Find(e => e.mEventType == (byte)0 && e.mEvent == 0)) == null)
                {
                    mEventFilterList.Insert(0, new MxFilterDialogModel(0, 0,"ALL"));
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

        }

        /// <summary>
        /// Disposes the playback search task and clears the field. Every playback callback calls
        /// this when it finishes.
        /// </summary>
        private void resetSearchTask()
        {
            try
            {
                if (mRpbSearchTask != null)
                {
                    mRpbSearchTask.Dispose();
                }
                    
                mRpbSearchTask = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Runs only while mDeviceCount is 0 or more, meaning a device from getDeviceFromMAC is
        /// still awaited.
        /// </summary>
        public override void pollLoginSuccessForDevice(MxDeviceDBModel device)
        {
            try
            {
                // to handle multiple device with same MAC
                if (mDeviceCount >= 0)
                {
                    // If a device was already chosen, only its own login starts the search.
                    // mDeviceCount is not reset in this branch.
                    if(mDevice != null)
                    {
                        if(device.mDeviceUUID.Equals(mDevice.mDeviceUUID))
                        {
                            mDevice = device;
                            getEventsList();
                            mApplication.mCurrentAdapter = null;
                        }
                    }
                    else
                    {
                        // If no device was chosen, the first matching device to log in becomes
                        // mDevice and stops the waiting. The search starts after the current
                        // adapter is cleared.
                        if (mDevicesOfMAC.Find(dvc => dvc.mDeviceUUID == device.mDeviceUUID) != null)
                        {
                            mDevice = device;
                            mDeviceCount = -1;
                            mApplication.mCurrentAdapter = null;
                            getEventsList();
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Failure handling follows the same mDeviceCount rules as the login callback above.
        /// </summary>
        public override void pollFailedForDevice(MxDeviceDBModel device)
        {
            try
            {
                if (mDeviceCount >= 0) // to handle multiple device with same MAC
                {
                    if (mDevice != null)
                    {
                        // If a device was chosen and its poll fails, error "-50" is reported at
                        // once, without waiting on other devices with the same MAC.
                        if (device.mDeviceUUID.Equals(mDevice.mDeviceUUID))
                        {
                            MxUtils.runOnMainUIThread(() =>
                            {
                                if (mListener != null)
                                    mListener.searchEventResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg("-50"));
                            });

                            mApplication.mCurrentAdapter = null;
                        }
                    }
                    else
                    {
                        if (mDevicesOfMAC.Find(dvc => dvc.mDeviceUUID == device.mDeviceUUID) != null)
                        {
                            // If no device was chosen, each matching failure uses up one
                            // candidate. The error is reported only when the last candidate fails;
                            // for example, with 2 candidates the second failure brings the count
                            // to 0.
                            mDeviceCount--;
                            if (mDeviceCount == 0)  // if no device found with the given MAC
                            {
                                mDeviceCount = -1;

                                MxUtils.runOnMainUIThread(() =>
                                {
                                    if (mListener != null)
                                        mListener.searchEventResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg("-50"));
                                });

                                mApplication.mCurrentAdapter = null;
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

        public void onEventsSearchResult(int errorCode, List<MxEventsDBModel> eventsList)
        {
            try
            {
                // ERROR_MORE_EVENT_AVAILABLE counts as success. It means a partial result, and its
                // message is passed to the UI with success=true.
                if (errorCode == MxConstants.ERROR_NONE || errorCode == MxConstants.ERROR_MORE_EVENT_AVAILABLE)
                {
                   // Refreshes mDevice only from a matching entry that is connected. Otherwise
                   // mDevice becomes null before the events are processed.
                   mDevice =  mApplication.mDeviceList.Find(dvc => dvc.mDeviceUUID.Equals(mDevice.mDeviceUUID) && dvc.mP2PDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE);

                    searchedEventsList = MxUtils.getProcessedEventList(eventsList,mDevice);

                    // Must come before filterEventList, so entries for newly seen event types
                    // exist before the selection is applied.
                    prepareEventTypeList();
                    filterEventList();
                   
                    if (mListener != null)
                    {
                        // Success is judged on the processed list. A search that works but returns
                        // nothing reports error "20".
                        if (searchedEventsList.Count > 0)
                        {
                            MxUtils.runOnMainUIThread(() =>
                            {
                                mListener.searchEventResult(true, errorCode == MxConstants.ERROR_MORE_EVENT_AVAILABLE ? MxErrorCodeHelper.getSharedInstance().getErrorMsg(
                                    MxConstants.ERROR_MORE_EVENT_AVAILABLE.ToString()) : string.Empty);
                            });
                        }
                        else
                        {
                            MxUtils.runOnMainUIThread(() =>
                            {
                                mListener.searchEventResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg("20"));
                            });
                        }
                    }
                }
                else
                {
                    MxUtils.runOnMainUIThread(() =>
                    {
                        if (mListener != null)
                            mListener.searchEventResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString()));
                    });
                }
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void onRPBSearchSuccess(MxRPBSearchTask task, MxDeviceDBModel deviceDbModel, List<MxPlayBackInfoModel> rpbInfoModel)
        {
            try
            {
                // Clears the result of any earlier search first, so a failed filter below cannot
                // leave an older record to be played.
                playback = null;
                if (rpbInfoModel != null)
                {
                    if (rpbInfoModel.Count > 0)
                    {
                        // Loops over a copy so that records can be removed from rpbInfoModel
                        // during the loop. Records that start before the requested start are
                        // dropped. With a search start of 10:30, a record from 10:29:50 is removed
                        // and one from 10:30:10 is kept.
                        foreach (var pb in rpbInfoModel.ToList())
                        {
                            if (MxDateTimeUtil.getDateFromStringFormat(pb.mStartTimeCmd, "ddMMyyyyHHmmss").Subtract(MxDateTimeUtil.getDateFromStringFormat(task.mSearchTaskDataModel.mStartTime, "ddMMyyyyHHmm")).TotalSeconds < 0)
                            {
                                rpbInfoModel.Remove(pb);
                            }
                        }

                        if (rpbInfoModel.Count > 0)
                        {
                            // Of the records left, the one with the earliest start time is played.
                            playback = rpbInfoModel.OrderBy(i => MxDateTimeUtil.getDateFromStringFormat(i.mStartTimeCmd, "ddMMyyyyHHmmss")).ToList()[0];
                        }
                    }
                    // When rpbInfoModel is null, the listener gets no call at all; only the task
                    // is reset.
                    if (mListener != null)
                    {
                        if (playback != null)
                        {
                            MxUtils.runOnMainUIThread(() =>
                            {
                                mListener.searchPlaybackResult(true, string.Empty, mStartTime);
                            });
                        }
                        else
                        {
                            MxUtils.runOnMainUIThread(() =>
                            {
                                mListener.searchPlaybackResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg("20"), "");
                            });
                        }
                    }
                }
                resetSearchTask();
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }


        public void onRPBSearchFail(MxRPBSearchTask task, int errorCode, MxDeviceDBModel deviceDbModel, string? errorMsg = null)
        {
            try
            {
                if (mListener != null)
                {
                    MxUtils.runOnMainUIThread(() =>
                    {
                        // The error code from the task is turned into a message; the errorMsg
                        // argument is not used.
                        mListener.searchPlaybackResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString()), "");
                    });
                }

                resetSearchTask();
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void onRPBSearchLoginFail(MxRPBSearchTask task, int errorCode, MxDeviceDBModel deviceDbModel, string? errorMsg = null)
        {
            try
            {
                if (mListener != null)
                {
                    MxUtils.runOnMainUIThread(() =>
                    {
                        // Handled the same way as a search failure: the error code is turned into
                        // a message and the task is released.
                        mListener.searchPlaybackResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString()), "");

                    });
                }
                resetSearchTask();
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Releases both search tasks, empties and drops both event lists, and drops the device,
        /// playback result, request and listener. Then it runs the base cleanup. Methods that use
        /// searchedEventsList or filteredEventsList after this point throw, and the exception is
        /// logged.
        /// </summary>
        public override void dispose()
        {
            try
            {
                if (mRpbSearchTask != null)
                {
                    mRpbSearchTask.Dispose();
                }
                   
                mRpbSearchTask = null;

                if (searchedEventsList != null)
                {
                    searchedEventsList.Clear();
                }
                searchedEventsList = null;
                if (filteredEventsList != null) {
                    filteredEventsList.Clear();
                }
                filteredEventsList = null;

                if (mSearchEventsTask != null)
                {
                    mSearchEventsTask.Dispose();
                }
                mSearchEventsTask = null;
                mDevice = null;
                playback = null;
                _listener = null;
                mListener = null;
                mSearchEventsRequestModel = null;
                base.dispose();
            }
            catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }


}
