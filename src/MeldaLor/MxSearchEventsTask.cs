/*
 * Searches a device for events in a time window and can add local recording entries from the local
 * database. startSearchEventsTask may swap in a new device model and connection, keeps the request
 * for later, builds a SEARCH_STR_EVT command with the session and five request fields, and starts
 * the base task with a 15 second timeout. taskResult reads the lowest bit of the request's decimal
 * event type. When that bit is set, it merges the local recording events into the parsed device
 * events and overrides the error code when local events exist. The listener is called once, with
 * the combined list or with null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace MeldaLor
{
    public class MxSearchEventsTask : MxBaseTask
    {
        /// <summary>
        /// Kept so that taskResult can read the event type and query local recordings after the
        /// reply arrives.
        /// </summary>
        private MxSearchEventsRequestModel mSearchEvents;
        private WeakReference mWeakRefSearchListr;
        private IMxSearchEventsTaskListener mSearchEventsTaskListener { get { return mWeakRefSearchListr != null ? mWeakRefSearchListr.Target as IMxSearchEventsTaskListener : null; } set { mWeakRefSearchListr = new WeakReference(value); } }

        public MxSearchEventsTask(MxDeviceDBModel deviceDbModel, IMxSearchEventsTaskListener listener) : base(deviceDbModel.mLocalIP, deviceDbModel.mLocalPort)
        {
            try
            {
                mSearchEventsTaskListener = listener;
                mDeviceDBModel = deviceDbModel;
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        ~MxSearchEventsTask()
        {
            Dispose();
        }

        #region Public Methods
        public void startSearchEventsTask(MxDeviceDBModel deviceDBModel, MxSearchEventsRequestModel requestModel)
        {
            try
            {
                if (deviceDBModel != null)
                {
                    mDeviceDBModel = deviceDBModel;
                    // The new device's local IP and port replace the ones given to the
                    // constructor.
                    setConnectionParam(deviceDBModel.mLocalIP, deviceDBModel.mLocalPort);
                }
                // A null request keeps the previous mSearchEvents for taskResult.
                if (requestModel != null)
                {
                    mSearchEvents = requestModel;
                }
                // The fields come from the argument, not from mSearchEvents, so a null argument
                // makes getRequestFieldString log the failure and return an empty array.
                string command = MxCommandBuilder.getNotificationsCommand(MxCommandBuilder.MxNotificationsCommand.SEARCH_STR_EVT, mDeviceDBModel.mSession, getRequestFieldString(requestModel));
                startTaskWithCommand(command, 0, false, null, (int)MxBaseTask.TASK_TIME_OUT.MX_TASK_TIME_OUT_15_SEC);
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Field order is start time, end time (both ddMMyyyyHHmm), event type, record count, then
        /// decimal event type; mDate is not sent.
        /// </summary>
        private string[] getRequestFieldString(MxSearchEventsRequestModel mRequestModel)
        {
            try
            {
                string[] requestFields = new string[] {
                    MxDateTimeUtil.getStringFromDateWithFormate(mRequestModel.mStartTime, MxDateTimeUtil.Mx_DateTime_Formate_e.ddMMyyyyHHmm),
                    MxDateTimeUtil.getStringFromDateWithFormate(mRequestModel.mEndTime, MxDateTimeUtil.Mx_DateTime_Formate_e.ddMMyyyyHHmm),
                    mRequestModel.mEventType,
                    mRequestModel.mNoOfRecords,
                    mRequestModel.mEventTypeDecimal };
                return requestFields;
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
            // Reached only after an exception, so the command gets no request fields.
            return new string[0];
        }
        #endregion
        #region overridden
        protected override void taskResult(int error, MxBaseTask baseTask, byte[] recBytes)
        {
            try
            {
                base.taskResult(error, baseTask, recBytes);
                List<MxEventsDBModel> eventsList = null;
                // Converts the decimal text to binary. For example, "5" becomes "101" and its last
                // character "1" includes local recordings, while "4" becomes "100" and does not. A
                // null value converts to 0, which gives "0".
                string eventTypeDecimal = Convert.ToString(Convert.ToInt32(mSearchEvents.mEventTypeDecimal), 2);
                string localRecordType = eventTypeDecimal.Substring(eventTypeDecimal.Length - 1);
                if (localRecordType == "1")
                {
                    // When local recordings match, error is set to 0 before the ERR_NONE test,
                    // replacing the transport code.
                    if (MxSightDBHelper.sharedInstance.getLocalRecordingEventList(mSearchEvents, mDeviceDBModel).Count != 0)
                    {
                        error = 0;
                    }
                }
                if (error == MxError.ERR_NONE)
                {
                    eventsList = new List<MxEventsDBModel>();
                    // The parser's code replaces error and fills the list with the device's events
                    // first.
                    error = MxResponseParser.parseSearchEventResponse(recBytes, mDeviceDBModel, ref eventsList);

                    //Condition added for Local Recording 
                    if (localRecordType == "1")
                    {
                        List<MxEventsLRCDBModel> lrcEventList = MxSightDBHelper.sharedInstance.getLocalRecordingEventList(mSearchEvents, mDeviceDBModel);
                        // Matching local recordings again replace the parser's code with 0.
                        if (lrcEventList.Count != 0)
                        {
                            error = 0;
                        }
                        if (lrcEventList != null && lrcEventList.Count != 0)
                        {
                            foreach (MxEventsLRCDBModel lrcevent in lrcEventList)
                            {
                                // Each local recording becomes an event with type 1, event 99 and
                                // the name "Camera - Local Recording", marked as not new; its
                                // time, details, names, UUID and state are copied.
                                MxEventsDBModel dBModel = new MxEventsDBModel();
                                dBModel.mStartDateTime = lrcevent.mStartDateTime;
                                dBModel.mEventType = (MxEventType)(byte)(Convert.ToInt16("1"));
                                dBModel.mEvent = Convert.ToInt32("99");
                                dBModel.mDetails = lrcevent.mDetails;
                                dBModel.mDeviceName = lrcevent.mDeviceName;
                                dBModel.mNvrName = lrcevent.mNvrName;
                                dBModel.mAdvanceDetail = lrcevent.mAdvanceDetail;
                                dBModel.mEventName = "Camera - Local Recording";
                                dBModel.mDeviceUUID = lrcevent.mDeviceUUID;
                                dBModel.isNewEvent = "0";
                                dBModel.mState = lrcevent.mState;
                                eventsList.Add(dBModel);
                            }
                        }
                    }
                    if (mSearchEventsTaskListener != null)
                    {
                        // The list holds the device events followed by any local recordings.
                        mSearchEventsTaskListener.onEventsSearchResult(error, eventsList);
                    }
                    // This is a console trace only.
                    Console.WriteLine("Event List Count ::: {0} Response Error ::: {1}", eventsList.Count, error);
                }
                else
                {
                    if (mSearchEventsTaskListener != null)
                    {
                        // On failure the listener gets null, not an empty list.
                        mSearchEventsTaskListener.onEventsSearchResult(error, null);
                    }
                }
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        /// <summary>
        /// Drops the listener link before the base disposal, so a late reply reaches no listener.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                mWeakRefSearchListr = null;
                mSearchEventsTaskListener = null;
                base.Dispose();
            }
            catch (Exception ex) { MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message)); }
        }
        #endregion
    }
}
