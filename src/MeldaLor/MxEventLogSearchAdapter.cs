/*
 * Drives an event log search screen: it holds the search request (date, start and end time,
 * event-type mask), a snapshot of the application's devices and a list of event-type filter
 * entries, and reports results to a weakly held listener. The constructor seeds a one-hour window
 * ending at the current minute, then fills the device snapshot before the event-type list, which
 * reads the selected device from that snapshot. getEventsList checks that the selected device is
 * connected, packs the selected event types into a decimal bit mask and starts a reusable search
 * task. The task answers through onEventsSearchResult, which stores processed events in a static
 * list and notifies the listener on the main UI thread. Apart from the title list and property
 * accessors, the code catches and logs exceptions rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MeldaLor
{
    public class MxEventLogSearchAdapter : MxBaseAdapter, IMxSearchEventsTaskListener
    {
        /// <summary>
        /// Builds a new list of five column titles on each call, so a caller can change it without
        /// affecting later calls.
        /// </summary>
        public List<string> getNotificationSearchListTitle()
        {
            return new List<string>()
            {
                "Device",
                "Date",
                "Start Time",
                "End Time",
                "Event Type",

            };
        }
        public MxSearchEventsRequestModel mSearchEventsRequestModel
        {
            get; set;
        }

        /// <summary>
        /// Copy of the application's device list taken in prepareDeviceNameAndEventList;
        /// mSelectedDeviceIndex indexes both this copy and mApplication.mDeviceList, and they agree
        /// only while the application list is unchanged since the copy.
        /// </summary>
        public List<MxDeviceDBModel> mDeviceList;
        public int mSelectedDeviceIndex;
        public readonly String mTitle = "Event Log Search";
        /// <summary>
        /// Static, so every adapter instance shares the latest processed result; each successful
        /// search replaces it and dispose leaves it as it is.
        /// </summary>
        public static List<MxEventsDBModel> searchedEventsList = new List<MxEventsDBModel>();
        /// <summary>
        /// Devices sharing a name collapse into one entry, because the indexer overwrites instead
        /// of throwing on a duplicate key.
        /// </summary>
        public Dictionary<string, bool> mDeviceNameList = new Dictionary<string, bool>();
        public List<MxFilterDialogModel> mEventTypeList = new List<MxFilterDialogModel>();

        private MxSearchEventsTask mSearchEventsTask;

        /// <summary>
        /// Held weakly so the adapter does not keep its listener alive; the getter returns null
        /// once the target is collected.
        /// </summary>
        private WeakReference _listener;

        public IMxEventLogSearchAdapterListener mListener
        {
            get
            {
                return _listener?.Target as IMxEventLogSearchAdapterListener;
            }
            set
            {
                _listener = new WeakReference(value);
            }
        }
        public MxEventLogSearchAdapter(IMxEventLogSearchAdapterListener mListener, MxApplication app) : base(app)
        {
            try
            {
                this.mListener = mListener;
                this.mSearchEventsRequestModel = new MxSearchEventsRequestModel();
                DateTime datetime = DateTime.Now;
                this.mSearchEventsRequestModel.mDate = datetime;
                // In the midnight hour the window starts at 00:00 so it stays on the same day: at
                // 00:20 it is 00:00–00:20, while at 14:37:22 it is 13:37–14:37, seconds dropped.
                if (datetime.Hour == 0)
                {
                    this.mSearchEventsRequestModel.mStartTime = new DateTime(datetime.Year, datetime.Month, datetime.Day, datetime.Hour, 0, 0);
                }
                else
                {
                    this.mSearchEventsRequestModel.mStartTime = new DateTime(datetime.Year, datetime.Month, datetime.Day, datetime.Hour, datetime.Minute, 0).AddHours(-1);
                }
                this.mSearchEventsRequestModel.mEndTime = new DateTime(datetime.Year, datetime.Month, datetime.Day, datetime.Hour, datetime.Minute, 0);
                // Must run before prepareEventTypeList, which reads the selected device from
                // mDeviceList.
                prepareDeviceNameAndEventList();
                prepareEventTypeList();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        ~MxEventLogSearchAdapter()
        {
            dispose();
        }
        public void prepareDeviceNameAndEventList()
        {
            try
            {
                // If the application list is null, the List constructor throws and the exception
                // is logged, leaving the name map untouched.
                mDeviceList = new List<MxDeviceDBModel>(mApplication.mDeviceList);
                mDeviceNameList.Clear();
                if (mDeviceList != null && mDeviceList.Count > 0)
                {
                    foreach (MxDeviceDBModel d in mDeviceList)
                    {
                        mDeviceNameList[d.mDeviceName] = false;
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void getEventsList()
        {
            try
            {
                // Reads the application's live list, not the snapshot, so the index must still
                // point at the intended device there.
                MxDeviceDBModel d = mApplication.mDeviceList.ElementAt(mSelectedDeviceIndex);
                MxDeviceManager d1 = null;
                // A search starts only when the device has a manager in the pool and that manager
                // reports it connected.
                if (MxApplication.mSharedInstance.mPoolManager.mDevicePool.mDeviceMgrs.TryGetValue(d.mDeviceUUID, out d1) && d1.mDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE)
                {
                    prepareSelectedEventTypeCode();
                    // The task is created once and bound to the first device; later searches reuse
                    // it and pass the current device and request.
                    if (mSearchEventsTask == null)
                    {
                        mSearchEventsTask = new MxSearchEventsTask(d, this);
                    }
                    mSearchEventsTask.startSearchEventsTask(d, mSearchEventsRequestModel);
                }
                else
                {
                    // Called directly on the current thread, unlike the result callbacks, which go
                    // through runOnMainUIThread.
                    if (mListener != null)
                        mListener.searchEventResult(false, "Unable to reach the Device");
                }

            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void prepareEventTypeList()
        {
            try
            {
                mEventTypeList.Clear();
                // The selections below rely on the order of entries returned here.
                mEventTypeList.AddRange(MxUtils.getEventTypeList());
                // Throws when the snapshot is empty or the index is out of range; the catch then
                // leaves the list without default selections.
                if (MxUtils.isProductVeriantForNVRXSP2Support(mDeviceList[mSelectedDeviceIndex].mProductVeriant))
                {
                    for (int i = mEventTypeList.Count - 1; i >= 0; i--)
                    {
                        if (mEventTypeList[i].mTitle == "SENSOR" || mEventTypeList[i].mTitle == "ALARM")
                        {
                            mEventTypeList[i].isDisabled = true;
                            mEventTypeList[i].isSelected = false;
                        }
                    }
                }
                else
                {
                    // Defaults are chosen by position, so with fewer than nine entries an index
                    // throws after the earlier selections are already applied.
                    mEventTypeList[2].isSelected = true;
                }
                mEventTypeList[1].isSelected = true;
                mEventTypeList[4].isSelected = true;
                mEventTypeList[5].isSelected = true;
                mEventTypeList[8].isSelected = true;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void setSelectedDateInTimeFileds()
        {
            try
            {
                // Moves start and end onto mDate's day while keeping their time of day, so a
                // 13:37–14:37 window stays 13:37–14:37 on the newly chosen date.
                this.mSearchEventsRequestModel.mStartTime = new DateTime(mSearchEventsRequestModel.mDate.Year, mSearchEventsRequestModel.mDate.Month, mSearchEventsRequestModel.mDate.Day, mSearchEventsRequestModel.mStartTime.Hour, mSearchEventsRequestModel.mStartTime.Minute, mSearchEventsRequestModel.mStartTime.Second);
                this.mSearchEventsRequestModel.mEndTime = new DateTime(mSearchEventsRequestModel.mDate.Year, mSearchEventsRequestModel.mDate.Month, mSearchEventsRequestModel.mDate.Day, mSearchEventsRequestModel.mEndTime.Hour, mSearchEventsRequestModel.mEndTime.Minute, mSearchEventsRequestModel.mEndTime.Second);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        private void prepareSelectedEventTypeCode()
        {
            try
            {
                // Lazy query, re-evaluated by every Contains call below; selected codes outside
                // 1–9 never reach the mask.
                IEnumerable<int> eventCode = mEventTypeList.FindAll(e => e.isSelected).Select(evt => evt.mEventType);
                if (eventCode != null && eventCode.Any())
                {
                    char[] eventCodeSelected = new char[9];
                    for (int i = 0; i < 9; i++)
                    {
                        if (eventCode.Contains(i + 1))
                        {
                            eventCodeSelected[i] = '1';
                        }
                        else
                        {
                            eventCodeSelected[i] = '0';
                        }
                    }
                    // Reversal puts code 1 in the lowest bit: codes 1, 2 and 5 give "110010000",
                    // reversed "000010011", which is 19, sent as "19".
                    eventCodeSelected = eventCodeSelected.Reverse().ToArray();
                    mSearchEventsRequestModel.mEventTypeDecimal = Convert.ToInt32(new string(eventCodeSelected), 2).ToString();
                }
                else
                {
                    // Binary 111111111 is 511, so selecting nothing yields the same mask as
                    // selecting all nine codes.
                    mSearchEventsRequestModel.mEventTypeDecimal = "511";
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        public void onEventsSearchResult(int errorCode, List<MxEventsDBModel> eventsList)
        {
            try
            {
                if (errorCode == MxConstants.ERROR_NONE ||
                    errorCode == MxConstants.ERROR_MORE_EVENT_AVAILABLE)
                {
                    // d is null when no matching device has a connected P2P status; it is passed
                    // on as is.
                    MxDeviceDBModel d = mApplication.mDeviceList.Find(dvc => dvc.mDeviceUUID.Equals(mDeviceList[mSelectedDeviceIndex].mDeviceUUID) && dvc.mP2PDeviceStatus == MxDeviceManager.DEVICE_STATUS.CONNECTED_DEVICE);
                    // Stored even when no listener is present, so the static list reflects the
                    // last search either way.
                    searchedEventsList = MxUtils.getProcessedEventList(eventsList, d);
                    if (mListener != null)
                    {
                        if (searchedEventsList.Count > 0)
                        {
                            // The listener is checked again inside the callback because its weak
                            // target may be collected or disposed before the UI thread runs it.
                            MxUtils.runOnMainUIThread(() =>
                            {
                                // A non-empty result with more events pending still counts as
                                // success but carries the matching message; otherwise the message
                                // is empty.
                                if (mListener != null)
                                    mListener.searchEventResult(true, errorCode == MxConstants.ERROR_MORE_EVENT_AVAILABLE ? MxErrorCodeHelper.getSharedInstance().getErrorMsg(MxConstants.ERROR_MORE_EVENT_AVAILABLE.ToString()) : String.Empty);
                            }, false);
                        }
                        else
                        {
                            MxUtils.runOnMainUIThread(() =>
                            {
                                if (mListener != null)
                                    mListener.searchEventResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg("20"));
                            }, false);
                        }
                    }
                }
                else
                {
                    MxUtils.runOnMainUIThread(() =>
                    {
                        // Any other error code is looked up directly as the message key.
                        if (mListener != null)
                            mListener.searchEventResult(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString()));
                    }, false);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public override void dispose()
        {
            try
            {
                // The task is released first so it is no longer held by this adapter; base.dispose
                // runs last, after this class's fields are cleared.
                mSearchEventsTask?.Dispose();
                mSearchEventsTask = null;
                mDeviceList?.Clear();
                mDeviceList = null;
                mDeviceNameList?.Clear();
                mDeviceNameList = null;
                mSearchEventsRequestModel = null;
                _listener = null;
                // The setter wraps null in a new WeakReference, so the getter keeps returning null
                // instead of failing after dispose.
                mListener = null;
                base.dispose();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
    }
}
