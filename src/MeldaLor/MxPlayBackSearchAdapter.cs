/*
 * Holds the state of a playback search form and turns it into a remote playback search request.
 * That state is the selected device, camera and record-type indices plus a date and time range.
 * The constructor copies the application's device list and sets the range to the whole current
 * day, and the list methods supply the choices for each picker. searchPlayBack checks the input,
 * maps the chosen type to a two-digit code that depends on the device model, and starts one
 * MxRPBSearchTask. The task reports back through the onRPBSearch methods, which pass an
 * MxPlaybackInfoListHelperModel or an error message to the weakly held listener on the main UI
 * thread, then clear the task so another search can start. Most methods log and swallow
 * exceptions, returning null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace MeldaLor
{
    public class MxPlayBackSearchAdapter : MxBaseAdapter, IMxRPBSearchTaskListner
    {

        #region Members and UIComponent
        /// <summary>
        /// Index into the list from getRecordPlaybackType, which depends on the selected device, so
        /// changing the device can shift which type this index means or put it out of range.
        /// </summary>
        public int mSelectedplaybackTypeIndex;
        public int mSelectedDeviceIndex = 0;
        /// <summary>
        /// Index 0 means the "All" entry that getListOfCameras puts at the front; an index n above
        /// 0 selects the (n-1)th channel that has playback rights.
        /// </summary>
        public int mSelectedCameraIndex = 0;
        public DateTime mPlaybackDate {  get; set; }
        public DateTime mStartTime {  get; set; }
        public System.DateTime mEndTime {  get; set; }
        /// <summary>
        /// Held through a WeakReference so the adapter does not keep the listener alive; the getter
        /// returns null once the target has been collected.
        /// </summary>
        private WeakReference _listener;
        public IMxPlayBackSelectionAdapterListener mListener {
            get
            {
                if (_listener != null)
                {
                    return _listener.Target as IMxPlayBackSelectionAdapterListener;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Assigning null wraps null in a new WeakReference instead of clearing the field;
                // the getter then returns null.
                _listener = new WeakReference(value);
            }
        }
        public string mPageTitle = "Playback Search";
        public readonly string mDeviceListTitle = "Device List";
        public readonly string mCameraListTitle = "Camera List";
        public readonly string mPlaybackTypeTitle = "Playback Types";
        public List<MxDeviceDBModel> mDeviceList;
        private MxRPBSearchTask mRpbSearchTask;
        #endregion

        #region Constructor
        /// <summary>
        /// The listener goes to the base class and is also stored weakly here. getDeviceList runs
        /// before the dates are set, so deviceListAvailable fires while mPlaybackDate still holds
        /// its default value.
        /// </summary>
        public MxPlayBackSearchAdapter(IMxPlayBackSelectionAdapterListener listener, MxApplication _app) : base(listener, _app) { 
            try
            {
                mListener = listener;
                getDeviceList();
                mPlaybackDate = DateTime.Now;
                // Start 00:00:00 and end 23:59:59 on today's date, so the default search covers
                // the whole day.
                mStartTime = new DateTime(mPlaybackDate.Year, mPlaybackDate.Month, mPlaybackDate.Day, 0, 0, 0);
                mEndTime = new DateTime(mPlaybackDate.Year, mPlaybackDate.Month, mPlaybackDate.Day, 23, 59, 59);
            }
            catch (Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
        }
        #endregion

        #region Selection Lists

        /// <summary>
        /// Fixed column headers for the result table, in display order.
        /// </summary>
        public List<string> getTableTitle()
        {
            return new List<string>() { "Date", "Device", "Camera", "Start Time", "End Time", "Type" };
        }

        /// <summary>
        /// Returns null when there are no devices. Type-0 devices that are not DVRTi get six types,
        /// including Cosec and Motion. Other devices get All, Manual, Alarm and Schedule, with
        /// Cosec inserted at index 3 when supported, giving All, Manual, Alarm, Cosec, Schedule.
        /// Order matters because mSelectedplaybackTypeIndex indexes this list.
        /// </summary>
        public List<string> getRecordPlaybackType()
        {
            List<string> types = null;
            try
            {
                if (mDeviceList == null || mDeviceList.Count == 0)
                {
                    return types;
                }
                // An out-of-range device index throws here; the catch logs it and null is
                // returned.
                MxDeviceDBModel mDevice = mDeviceList[mSelectedDeviceIndex];

               if (mDevice.mModelDeviceTypeNo == 0 && !(mDevice.mbIsDVRTiModel))
                {
                    types = new List<string>() { MxPlaybackRecordType_e.All.ToString(), MxPlaybackRecordType_e.Manual.ToString(), MxPlaybackRecordType_e.Alarm.ToString(), MxPlaybackRecordType_e.Cosec.ToString(), MxPlaybackRecordType_e.Schedule.ToString(),
                        MxPlaybackRecordType_e.Motion.ToString()
                       };
                }
               
                else
                {
                    types = new List<string>() { MxPlaybackRecordType_e.All.ToString(), MxPlaybackRecordType_e.Manual.ToString(), MxPlaybackRecordType_e.Alarm.ToString(),
                        MxPlaybackRecordType_e.Schedule.ToString()};
                    if (mDevice.mbIsPBKTypeCosecSupported)
                    {
                        types.Insert(3, MxPlaybackRecordType_e.Cosec.ToString());
                    }
                }
               
            }
            catch(Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
            return types;
        }

        /// <summary>
        /// Uses the dd_MMM_yyyy format of MxDateTimeUtil; returns null if formatting throws.
        /// </summary>
        public string getPlaybackDateForDisplay()
        {
            string date = null;
            try
            {
                date = MxDateTimeUtil.getStringFromDateWithFormate(mPlaybackDate, MxDateTimeUtil.Mx_DateTime_Formate_e.dd_MMM_yyyy);
            }
            catch (Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
            return date;
        }


        /// <summary>
        /// Only the hour and minute are formatted, through the HHmm format.
        /// </summary>
        public string getStartEndTime(bool wantStartTime)
        {
            string time = null;
            try
            {
                if (wantStartTime)
                {
                    time = MxDateTimeUtil.getStringFromDateWithFormate(mStartTime, MxDateTimeUtil.Mx_DateTime_Formate_e.HHmm);
                }
                else
                {
                    time = MxDateTimeUtil.getStringFromDateWithFormate(mEndTime, MxDateTimeUtil.Mx_DateTime_Formate_e.HHmm);
                }
            }
            catch(Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
            return time;
        }

        /// <summary>
        /// Applies the same filter as getListOfCameras and subtracts one to skip the "All" entry.
        /// With camera index 0 the lookup at -1 throws, is logged, and null is returned, so callers
        /// check the index first, as searchPlayBack does.
        /// </summary>
        public MxChannelDBModel getSelectedChannelDBModel()
        {
            try
            {
                // The exact GetType comparison excludes nulls and also any subclass of
                // MxChannelDBModel, as well as channels without playback rights.
                return mDeviceList[mSelectedDeviceIndex].mChannelList.FindAll(arg => (arg != null && arg.GetType() == typeof(MxChannelDBModel) && arg.mHasPlaybackRights))[mSelectedCameraIndex - 1];
            }
            catch (Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
            return null;
            
        }

        public List<string> getListOfDevices() {
            List<string> deviceList = null;
            try {
                // Yields null, not an empty list, when no devices are loaded.
                if(mDeviceList != null && mDeviceList.Count > 0) { 
                    deviceList = mDeviceList.Select(r => r.mDeviceName).ToList();
                }
            }
            catch (Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
            return deviceList; 
        
        }

        public List<string> getListOfCameras() {
            List<string> cameraList = null;
            try
            {
                if (mDeviceList != null && mDeviceList.Count > 0)
                {
                  List<MxChannelDBModel> moxaCam =   mDeviceList[mSelectedDeviceIndex].mChannelList;
                    moxaCam = new List<MxChannelDBModel>(moxaCam);
                    // FindAll returns a new filtered list, so the device's own channel list is not
                    // changed.
                    moxaCam = moxaCam.FindAll(arg => (arg != null && arg.GetType() == typeof(MxChannelDBModel) && arg.mHasPlaybackRights));
                    if(moxaCam != null && moxaCam.Count > 0) { 
                        cameraList = moxaCam.Select(c => c.mChannelName).ToList();
                        // "All" at position 0 shifts every channel name by one, which is why
                        // getSelectedChannelDBModel uses mSelectedCameraIndex - 1.
                        cameraList.Insert(0, "All");
                    }
                }
            }
            catch (Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
            return cameraList;

        }
        #endregion

        #region Search Playback Task
        /// <summary>
        /// Only one search runs at a time: while mRpbSearchTask is set, further calls return
        /// without any callback. Validation failures are reported at once on the caller's thread,
        /// not through runOnMainUIThread.
        /// </summary>
        public void searchPlayBack()
        {
            try { 
                if (mRpbSearchTask != null) {
                    return;
                }

                string validationResult = validateBeforeSearch();
                if(!string.IsNullOrEmpty(validationResult)) { 
                    if (mListener != null) {
                        mListener.searchPlaybackCallback(false, validationResult, null);
                    }
                    return; 
                }

                // The request uses the application's current device entry, matched by UUID, rather
                // than the copy held in mDeviceList.
                MxDeviceDBModel mDevice = mApplication.mDeviceList.Find(d => d.mDeviceUUID == mDeviceList[mSelectedDeviceIndex].mDeviceUUID);
               
                // Rebuilds the type list for the same selected device, so the index means the same
                // entry the user picked.
                string mType = getRecordPlaybackType()[mSelectedplaybackTypeIndex];

                List<MxChannelDBModel> camList = mDevice.mChannelList;
                int mCHAnnelId = 0;
                // Camera 0 ("All") leaves the channel id at 0.
                if (mSelectedCameraIndex != 0)
                {
                    mCHAnnelId = int.Parse(getSelectedChannelDBModel().mChannelID);
                }
                string mType1 = null;
                // These locals hide the mStartTime and mEndTime properties; from here on the names
                // mean the formatted command strings.
                string mStartTime = getStartEndTimeForCommand(true);
                string mEndTime = getStartEndTimeForCommand(false);



                // Model types 1 and 2 and DVRTi devices share one code table, in which Cosec
                // support changes the code for All. Type-0 devices use a second table. Any other
                // type number leaves mType1 null.
                if (mDevice.mModelDeviceTypeNo == 1 ||
                    mDevice.mModelDeviceTypeNo == 2 ||
                    mDevice.mbIsDVRTiModel)
                {
                    if (mDevice.mbIsPBKTypeCosecSupported)
                    {
                        if (mType.Equals(MxPlaybackRecordType_e.All.ToString()))
                        {
                            mType1 = "15";
                        }
                        else if (mType.Equals(MxPlaybackRecordType_e.Manual.ToString()))
                        {
                            mType1 = "01";
                        }
                        else if (mType.Equals(MxPlaybackRecordType_e.Alarm.ToString()))
                        {
                            mType1 = "02";
                        }
                        else if (mType.Equals(MxPlaybackRecordType_e.Cosec.ToString()))
                        {
                            mType1 = "08";
                        }
                        else
                        {
                            // Schedule, the only remaining type offered for these devices, falls
                            // through to this branch.
                            mType1 = "04";
                        }
                    }
                    else
                    {
                        if (mType.Equals(MxPlaybackRecordType_e.All.ToString()))
                        {
                            mType1 = "07";
                        }
                        else if (mType.Equals(MxPlaybackRecordType_e.Manual.ToString()))
                        {
                            mType1 = "01";
                        }
                        else if (mType.Equals(MxPlaybackRecordType_e.Alarm.ToString()))
                        {
                            mType1 = "02";
                        }
                        else
                        {
                            // Without Cosec support the remaining choice, Schedule, maps here.
                            mType1 = "04";
                        }
                    }
                    
                }
                else if (mDevice.mModelDeviceTypeNo == 0)
                {
                    if (mType.Equals(MxPlaybackRecordType_e.All.ToString()))
                    {
                        mType1 = "00";
                    }
                    else if (mType.Equals(MxPlaybackRecordType_e.Manual.ToString()))
                    {
                        mType1 = "01";
                    }
                    else if (mType.Equals(MxPlaybackRecordType_e.Alarm.ToString()))
                    {
                        mType1 = "02";
                    }
                    else if (mType.Equals(MxPlaybackRecordType_e.Schedule.ToString()))
                    {
                        mType1 = "03";
                    }
                    else if (mType.Equals(MxPlaybackRecordType_e.Motion.ToString()))
                    {
                        mType1 = "04";
                    }
                    else
                    {
                        // Cosec is the only listed type left to reach this branch on type-0
                        // devices.
                        mType1 = "05";
                    }
                }

                // Each request asks for up to 100 records. The camera number is zero-padded to two
                // digits, so channel 3 becomes "03" and "All" becomes "00".
                MxRPBSearchTaskDataModel dataModel = new MxRPBSearchTaskDataModel()
                {

                    mNoOfRecords = 100.ToString(),
                    mCamNo = mCHAnnelId.ToString("D2"),
                    mType = mType1,
                    mStartTime = mStartTime,
                    mEndTime = mEndTime
                };

                // The adapter passes itself as the task's listener, so the result comes back
                // through the onRPBSearch methods below, each of which clears mRpbSearchTask.
                mRpbSearchTask = new MxRPBSearchTask(mDevice, this, dataModel, mApplication);
                mRpbSearchTask.startRPBSearchTask();
            }
            catch (Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
        
        }
        #endregion

        #region Helper Method

        /// <summary>
        /// Marked async but contains no await, so it runs synchronously, including inside the
        /// constructor. It takes a snapshot of the application's list, so later changes there are
        /// not seen until it is called again.
        /// </summary>
        public async void getDeviceList()
        {
            try
            {
                mDeviceList = new List<MxDeviceDBModel>(mApplication.mDeviceList);
                if (mListener != null)
                {
                    mListener.deviceListAvailable();
                }
            }
            catch (Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
        }
        /// <summary>
        /// Disposing and nulling the task releases the one-search guard in searchPlayBack.
        /// </summary>
        public void cancelAllOperation() {
            try { 
            if (mRpbSearchTask != null) { 
            mRpbSearchTask.Dispose();
                  }
            mRpbSearchTask = null;
            }
            catch (Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
        }

        /// <summary>
        /// Returns the message of the first check that fails, or null when all pass. Equal start
        /// and end times fail too. The camera list exists only when at least one playback-capable
        /// channel does, because "All" is added only then.
        /// </summary>
        private string validateBeforeSearch() {
            string validationErrorMSG = null;
            try
            {
                // Each call builds a fresh list, so the null and count checks work on separate
                // copies.
                if (getListOfDevices() == null || getListOfDevices().Count == 0)
                {
                    validationErrorMSG = "Device configuration not found.";
                }else if (getListOfCameras() == null || getListOfCameras().Count == 0)
                {
                    validationErrorMSG = "No camera found for the selected device.";
                }
                else if (mStartTime.CompareTo(mEndTime) >= 0)
                {
                    validationErrorMSG = "Start time must be less than end time.";
                }
            }catch (Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
            return validationErrorMSG;
        
           }
        /// <summary>
        /// Builds ddMMyyyyHHmm from the day, month and year of mPlaybackDate and the hour and
        /// minute of the chosen time; seconds are dropped. Day 7, month 4 and 09:30 give "0704",
        /// then the unpadded year, then "0930". The default end 23:59:59 becomes "2359".
        /// </summary>
        private string getStartEndTimeForCommand(bool wantStartTime) {
            string time = null;
            try
            {
                int mMyDay = mPlaybackDate.Day;
                int mMyMonth = mPlaybackDate.Month;
                int mMyYear = mPlaybackDate.Year;

                int hr = 0;
                int min = 0;
                if (wantStartTime)
                {
                    hr = mStartTime.Hour;
                    min = mStartTime.Minute;
                }
                else
                {
                    hr = mEndTime.Hour;
                    min = mEndTime.Minute;
                }
                time = $"{mMyDay.ToString("D2")}{mMyMonth.ToString("D2")}{mMyYear.ToString()}{hr.ToString("D2")}{min.ToString("D2")}";
            }
            catch(Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
            return time;
        }

        /// <summary>
        /// Does the same as cancelAllOperation; each task callback calls it so a new search can
        /// start after success or failure.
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
            catch (Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
        }

        #endregion

        #region ClassOverride


        #region UiThread onResponseReceived
        /// <summary>
        /// The device and date in the result are read from the current selection when the callback
        /// runs, not when the search started.
        /// </summary>
        public void onRPBSearchSuccess(MxRPBSearchTask task,MxDeviceDBModel deviceDbModel, List<MxPlayBackInfoModel> rpbInfoModel)
        {
            try
            {
                if (mListener != null)
                {
                    List<MxPlayBackInfoModel> list = rpbInfoModel;
                    MxPlaybackInfoListHelperModel playbackinfoModel = new MxPlaybackInfoListHelperModel();
                    playbackinfoModel.mDeviceInfo = mDeviceList[mSelectedDeviceIndex];
                    playbackinfoModel.mPlaybackDate = mPlaybackDate;
                    playbackinfoModel.mPlaybackInfoList = list;
                    // Only the listener call is sent to the UI thread; resetSearchTask below runs
                    // at once on the calling thread, possibly before the listener sees the result.
                    MxUtils.runOnMainUIThread(() =>
                    {
                        mListener.searchPlaybackCallback(true, null, playbackinfoModel);
                    });
                }
                // Runs even when no listener is attached, so the guard is always released.
                resetSearchTask();
            }
            catch (Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
        }

        /// <summary>
        /// The errorMsg argument is not used; the message shown comes from MxErrorCodeHelper,
        /// looked up by errorCode as a string.
        /// </summary>
        public void onRPBSearchFail(MxRPBSearchTask task,int errorCode,MxDeviceDBModel deviceDbModel ,string errorMsg = null) {

            try
            {
                if (mListener != null)
                {
                    MxUtils.runOnMainUIThread(() =>
                    {
                        mListener.searchPlaybackCallback(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString()), null);

                    });
                }
                resetSearchTask();
            }
            catch (Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
        }

        /// <summary>
        /// A login failure is reported just like any other search failure, with the same error
        /// lookup and task reset.
        /// </summary>
        public void onRPBSearchLoginFail(MxRPBSearchTask task, int errorCode,MxDeviceDBModel deviceDbModel ,string errorMsg = null) {
            try
            {
                if (mListener != null)
                {
                    MxUtils.runOnMainUIThread(() =>
                    {
                        mListener.searchPlaybackCallback(false, MxErrorCodeHelper.getSharedInstance().getErrorMsg(errorCode.ToString()), null);

                    });
                }
                resetSearchTask();
            }
            catch (Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
        }
        #endregion


        /// <summary>
        /// Base cleanup runs first. Then any running search is disposed, the device snapshot
        /// cleared and the listener dropped.
        /// </summary>
        public override void  dispose()
        {
            try
            {
                base.dispose();
                cancelAllOperation();
                if (mDeviceList != null)
                {
                    mDeviceList.Clear();
                }
                mDeviceList = null;
                // Stores a WeakReference to null, so later listener checks in callbacks see null
                // and skip the call.
                mListener = null;
            }
            catch (Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
        }

        /// <summary>
        /// The finalizer calls dispose again, so dispose can run twice; this class's own steps
        /// check for null or simply overwrite fields.
        /// </summary>
        ~MxPlayBackSearchAdapter()
        {
            try
            {
                dispose();
            }
            catch (Exception e) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message)); }
        }

        #endregion
    }


    /// <summary>
    /// Carries a successful search result to the listener: the device, the searched date and the
    /// returned recording list.
    /// </summary>
    public class MxPlaybackInfoListHelperModel
    {
        public MxDeviceDBModel mDeviceInfo;
        public System.DateTime mPlaybackDate;
        public List<MxPlayBackInfoModel> mPlaybackInfoList;
        /// <summary>
        /// onRPBSearchSuccess uses this empty constructor and fills the fields afterwards.
        /// </summary>
        public MxPlaybackInfoListHelperModel()
        {
        }
        public MxPlaybackInfoListHelperModel(MxDeviceDBModel mDeviceInfo, DateTime mPlaybackDate, List<MxPlayBackInfoModel> mPlaybackInfoList)
        {
            this.mDeviceInfo = mDeviceInfo;
            this.mPlaybackDate = mPlaybackDate;
            this.mPlaybackInfoList = mPlaybackInfoList;
        }
    }
}
