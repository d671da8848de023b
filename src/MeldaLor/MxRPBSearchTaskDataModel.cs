/*
 * Holds the five search values for a playback search and hands them out as a string array for the
 * command builder. Dispose, which the finalizer also calls, clears them.
 */
using System;

namespace MeldaLor
{
    public class MxRPBSearchTaskDataModel : IDisposable
    {
        public string mCamNo { get; set; }
        public string mType { get; set; }
        public string mStartTime { get; set; }
        public string mEndTime { get; set; }
        public string mNoOfRecords { get; set; }

        ~MxRPBSearchTaskDataModel()
        {
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", GetType().Name, MxUtils.getCallerName());
            Dispose();
        }
        /// <summary>
        /// The order is fixed: camera, type, start time, end time, record count. Null values are
        /// passed on as they are, so after Dispose the array holds five nulls.
        /// </summary>
        public string[] getPropArray()
        {
            string[] propArr = null;
            try
            {
                propArr = new string[5];
                propArr[0] = mCamNo;
                propArr[1] = mType;
                propArr[2] = mStartTime;
                propArr[3] = mEndTime;
                propArr[4] = mNoOfRecords;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return propArr;
        }

        /// <summary>
        /// Only drops the string references, so repeated calls just set the same nulls again.
        /// </summary>
        public void Dispose()
        {
            try
            {
                mCamNo = null;
                mType = null;
                mStartTime = null;
                mEndTime = null;
                mNoOfRecords = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
