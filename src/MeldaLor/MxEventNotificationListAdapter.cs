/*
 * Backs a notification list. It loads live events from the database, builds device and event
 * filter choices from them, and keeps filteredEventsList as the events that match the selected
 * filters. Positions passed to startLiveView and searchPlayback index filteredEventsList, not the
 * full list. searchPlayback starts a one-minute recording search at the event time, and the search
 * callbacks report to the weakly held listener on the main UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MeldaLor
{
    public class MxEventNotificationListAdapter : MxBaseAdapter, IMxRPBSearchTaskListner
    {
        public readonly string mTitle = "Notifications";
        /// <summary>
        /// Holds every processed live event from the last load, with no filter applied.
        /// </summary>
        public List<MxEventsDBModel> receiveEventsList = new List<MxEventsDBModel>();
        public List<MxEventsDBModel> filteredEventsList = new List<MxEventsDBModel>();
        /// <summary>
        /// Index 0 is an "ALL" row with UUID "-1". Rows are only added, and cleared only by
        /// clearAllEvent, so selections survive reloads.
        /// </summary>
        public List<MxFilterDialogModel> mDeviceFilterList = new List<MxFilterDialogModel>();
        /// <summary>
        /// Index 0 is an "ALL" row with type 0 and event 0, followed by one row per distinct type
        /// and event pair seen.
        /// </summary>
        public List<MxFilterDialogModel> mEventFilterList = new List<MxFilterDialogModel>();
        /// <summary>
        /// The recording chosen by the last successful search, or null when none matched.
        /// </summary>
        public MxPlayBackInfoModel playback;

        /// <summary>
        /// The event start time with seconds, handed to the listener when a search succeeds.
        /// </summary>
        private string mStartTime = string.Empty;
        private MxRPBSearchTask mRpbSearchTask;

        private WeakReference _listener;
        private IMxEventNotificationListAdapterListener mNotificationListener
        {
            get { return _listener?.Target as IMxEventNotificationListAdapterListener; }
            set { _listener = new WeakReference(value); }
        }

        public MxEventNotificationListAdapter(IMxEventNotificationListAdapterListener listener, MxApplication app) : base(listener, app)
        {
            try
            {
                mNotificationListener = listener;
                getLiveEventsList();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void updateCurrentAdapter()
        {
            mApplication.mCurrentAdapter = this;
        }

        /// <summary>
        /// Rebuilds the event list from the database, extends the filter lists, then reapplies the
        /// current filter selections.
        /// </summary>
        public void getLiveEventsList()
        {
            try
            {
                receiveEventsList.Clear();
                receiveEventsList.AddRange(MxUtils.getProcessedEventList(MxSightDBHelper.sharedInstance.getLiveEventList()));
                prepareFilterLists();
                filterLiveEventList();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public override void notificationEventReceived()
        {
            try
            {
                // The reload and the listener call run together on the main UI thread.
                MxUtils.runOnMainUIThread(
                delegate ()
                {
                    getLiveEventsList();
                    if (mNotificationListener != null)
                    {
                        mNotificationListener.onNotificationEventReceived();
                    }
                });
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// An empty selection on either dimension means no restriction on it. For example, device A
        /// selected and no events selected yields every event of A. Events must match on both
        /// dimensions when both have selections.
        /// </summary>
        public void filterLiveEventList()
        {
            try
            {
                var devices = mDeviceFilterList.FindAll(dev => dev.isSelected);
                var events = mEventFilterList.FindAll(evt => evt.isSelected);
                filteredEventsList.Clear();
                filteredEventsList.AddRange(receiveEventsList.FindAll(evt =>
                    (devices.Count == 0 || devices.Exists(dev => dev.mDeviceUUID == evt.mDeviceUUID)) &&
                    (events.Count == 0 || events.Exists(e => e.mEventType == (byte)evt.mEventType && e.mEvent == evt.mEvent))));
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Deletes read live events from the database but empties all in-memory lists, including
        /// the filter lists and their "ALL" rows, until the next load.
        /// </summary>
        public void clearAllEvent()
        {
            try
            {
                MxSightDBHelper.sharedInstance.deleteReadLiveEvent();
                receiveEventsList.Clear();
                filteredEventsList.Clear();
                mDeviceFilterList.Clear();
                mEventFilterList.Clear();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Shows the event's camera in a 1x1 layout. An existing slot for the camera is reused;
        /// otherwise the next slot after the last filled one is used, capped at
        /// MAX_CHANNEL_SUPPORTED - 1. For example, slots 0 to 2 filled gives index 3, and a full
        /// list overwrites the last slot. A missing camera or one without monitoring rights reports
        /// error "11".
        /// </summary>
        public void startLiveView(int position)
        {
            try
            {
                MxChannelDBModel cam = getChannelForEvent(position);
                if (cam == null || !cam.mHasMonitoringRights)
                {
                    notifyLiveViewResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg("11"));
                    return;
                }

                mApplication.setLayoutMode(MxConstants.LayoutMode_e.LayoutMode_1X1);
                // The camera always starts with audio off.
                cam.mIsAudioOn = false;
                int index = mApplication.mSelectedChannelList.FindIndex(chnl => chnl != null && chnl.mDeviceUUID == cam.mDeviceUUID && chnl.mChannelID == cam.mChannelID);
                if (index < 0)
                {
                    index = Math.Min(mApplication.mSelectedChannelList.FindLastIndex(chnl => chnl != null) + 1, MxConstants.MAX_CHANNEL_SUPPORTED - 1);
                    mApplication.mSelectedChannelList[index] = cam;
                }
                mApplication.mCurrentPage = index;
                mApplication.mHasCameraStarted = true;
                // Only flags and the page are set here; the live view itself is started elsewhere.
                MxApplication.wantToStartLiveView = true;
                notifyLiveViewResult(true, string.Empty);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Needs the event's device to be connected and the camera to have playback rights. The
        /// search asks for up to 100 records in the minute of the event and the next, with the
        /// camera number as two digits, so "3" becomes "03".
        /// </summary>
        public void searchPlayback(int position)
        {
            try
            {
                MxEventsDBModel evt = filteredEventsList[position];
                MxDeviceDBModel device = mApplication.mDeviceList.Find(dev => dev.mDeviceUUID == evt.mDeviceUUID);
                MxDeviceManager manager = null;
                if (device == null || !MxApplication.mSharedInstance.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(device.mDeviceUUID, out manager)
                    || manager.mDeviceStatus != MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
                {
                    notifyPlaybackResult(false, "Unable to reach the Device", "");
                    return;
                }

                MxChannelDBModel cam = getChannelForEvent(position);
                if (cam == null || !cam.mHasPlaybackRights)
                {
                    notifyPlaybackResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg("11"), "");
                    return;
                }

                string type = null;
                // DVR, NVR and DVR Ti models use type "15" when COSEC playback is supported and
                // "07" otherwise. The auto model uses "00", and any other model leaves the type
                // null.
                if (device.mModelDeviceTypeNo == (int)MxUtils.MxModel_DeviceType_e.MX_DVR_MODEL
                    || device.mModelDeviceTypeNo == (int)MxUtils.MxModel_DeviceType_e.MX_NVR_MODEL
                    || device.mbIsDVRTiModel)
                {
                    type = device.mbIsPBKTypeCosecSupported ? "15" : "07";
                }
                else if (device.mModelDeviceTypeNo == (int)MxUtils.MxModel_DeviceType_e.MX_AUTO_MODEL)
                {
                    type = "00";
                }

                mStartTime = MxDateTimeUtil.getStringFromDateWithFormate(evt.mStartDateTime, MxDateTimeUtil.Mx_DateTime_Formate_e.ddMMyyyyHHmmss);
                MxRPBSearchTaskDataModel model = new MxRPBSearchTaskDataModel();
                model.mNoOfRecords = ((byte)100).ToString();
                model.mCamNo = Convert.ToInt32(evt.mDetails).ToString("D2");
                model.mType = type;
                model.mStartTime = MxDateTimeUtil.getStringFromDateWithFormate(evt.mStartDateTime, MxDateTimeUtil.Mx_DateTime_Formate_e.ddMMyyyyHHmm);
                model.mEndTime = MxDateTimeUtil.getStringFromDateWithFormate(evt.mStartDateTime.AddMinutes(1), MxDateTimeUtil.Mx_DateTime_Formate_e.ddMMyyyyHHmm);

                // Disposes any earlier search before starting a new one, so only one search is
                // live at a time.
                resetSearchTask();
                mRpbSearchTask = new MxRPBSearchTask(device, this, model, mApplication);
                mRpbSearchTask.startRPBSearchTask();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Drops recordings that start before the search's start minute and picks the earliest of
        /// the rest. For example, for an event at 10:15:30, recordings at 10:14:50 and 10:15:10
        /// give 10:15:10. A null or empty list leaves playback null and reports error "20".
        /// </summary>
        public void onRPBSearchSuccess(MxRPBSearchTask task, MxDeviceDBModel deviceDbModel, List<MxPlayBackInfoModel> rpbInfoModel)
        {
            try
            {
                DateTime searchStart = MxDateTimeUtil.getDateFromStringFormat(task.mSearchTaskDataModel.mStartTime, "ddMMyyyyHHmm");
                playback = rpbInfoModel?
                    .Where(pb => MxDateTimeUtil.getDateFromStringFormat(pb.mStartTimeCmd, "ddMMyyyyHHmmss") >= searchStart)
                    .OrderBy(pb => MxDateTimeUtil.getDateFromStringFormat(pb.mStartTimeCmd, "ddMMyyyyHHmmss"))
                    .FirstOrDefault();
                if (playback != null)
                {
                    notifyPlaybackResult(true, string.Empty, mStartTime);
                }
                else
                {
                    notifyPlaybackResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg("20"), "");
                }
                resetSearchTask();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void onRPBSearchFail(MxRPBSearchTask task, int errorCode, MxDeviceDBModel deviceDbModel, string errorMsg = null)
        {
            // The device's numeric error code is looked up as text in the shared error-message
            // table.
            notifyPlaybackResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString()), "");
            resetSearchTask();
        }

        public void onRPBSearchLoginFail(MxRPBSearchTask task, int errorCode, MxDeviceDBModel deviceDbModel, string errorMsg = null)
        {
            notifyPlaybackResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString()), "");
            resetSearchTask();
        }

        public override void dispose()
        {
            try
            {
                resetSearchTask();
                receiveEventsList.Clear();
                filteredEventsList.Clear();
                playback = null;
                // Clearing the weak reference stops any later result from reaching the old
                // listener.
                _listener = null;
                base.dispose();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Ensures the "ALL" rows are at index 0, then adds one row per new device and per new type
        /// and event pair. A type missing from EventTypeEventNameDict, or an unknown event id,
        /// throws. getLiveEventsList logs that and skips refiltering.
        /// </summary>
        private void prepareFilterLists()
        {
            if (!mDeviceFilterList.Exists(dev => dev.mDeviceUUID == "-1"))
            {
                mDeviceFilterList.Insert(0, new MxFilterDialogModel("-1", "ALL"));
            }
            if (!mEventFilterList.Exists(e => e.mEventType == 0 && e.mEvent == 0))
            {
                mEventFilterList.Insert(0, new MxFilterDialogModel(0, 0, "ALL"));
            }
            foreach (MxEventsDBModel evt in receiveEventsList)
            {
                if (!mDeviceFilterList.Exists(dev => dev.mDeviceUUID == evt.mDeviceUUID))
                {
                    mDeviceFilterList.Add(new MxFilterDialogModel(evt.mDeviceUUID, evt.mNvrName));
                }
                if (!mEventFilterList.Exists(e => e.mEventType == (byte)evt.mEventType && e.mEvent == evt.mEvent))
                {
                    mEventFilterList.Add(new MxFilterDialogModel((int)(byte)evt.mEventType, evt.mEvent, MxConstants.EventTypeEventNameDict[evt.mEventType].Find(ev => ev.mEventID == evt.mEvent).mEventName));
                }
            }
        }

        /// <summary>
        /// mDetails holds a 1-based channel number, so "2" gives mChannelList[1]. A non-numeric or
        /// out-of-range value, or an unknown device, yields null. A position outside
        /// filteredEventsList throws.
        /// </summary>
        private MxChannelDBModel getChannelForEvent(int position)
        {
            MxEventsDBModel evt = filteredEventsList[position];
            MxDeviceDBModel device = mApplication.mDeviceList.Find(dev => dev.mDeviceUUID == evt.mDeviceUUID);
            int channelNo;
            if (device == null || device.mChannelList == null || !int.TryParse(evt.mDetails, out channelNo) || channelNo < 1 || channelNo > device.mChannelList.Count)
            {
                return null;
            }
            return device.mChannelList[channelNo - 1];
        }

        private void resetSearchTask()
        {
            if (mRpbSearchTask != null)
            {
                mRpbSearchTask.Dispose();
            }
            mRpbSearchTask = null;
        }

        private void notifyPlaybackResult(bool success, string errorMsg, string playStartTime)
        {
            // Takes a strong reference before posting, so the listener cannot be collected between
            // the null check and the UI-thread call.
            IMxEventNotificationListAdapterListener listener = mNotificationListener;
            if (listener != null)
            {
                MxUtils.runOnMainUIThread(() => listener.searchPlaybackResult(success, errorMsg, playStartTime));
            }
        }

        private void notifyLiveViewResult(bool success, string errorMsg)
        {
            IMxEventNotificationListAdapterListener listener = mNotificationListener;
            if (listener != null)
            {
                MxUtils.runOnMainUIThread(() => listener.startLiveViewResult(success, errorMsg));
            }
        }
    }
}
