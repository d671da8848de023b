/*
 * Describes one kind of event: an id, a display name, and optional lists that turn a numeric
 * status and a source string into readable text. getEventNameWithStatus appends a status label by
 * index, and getEventSource either prefixes one label or looks the source up by index.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MeldaLor
{
    public class MxEvent
    {
        #region - Public Variables -
        public int mEventID { get; set; }
        public string mEventName { get; set; }
        public List<string> mEventStatusList { get; set; }
        public List<string> mEventSourceList { get; set; }
        #endregion

        #region - Public Function -
        public MxEvent(int eventID, string eventName, List<string> sourceList = null, List<string> statusList = null)
        {
            mEventID = eventID;
            mEventName = eventName;
            mEventStatusList = statusList;
            mEventSourceList = sourceList;
        }

        /// <summary>
        /// status is used directly as a list index, so a null status list or an out-of-range status
        /// throws to the caller, since nothing here catches it.
        /// </summary>
        public string getEventNameWithStatus(int status)
        {
            return String.Format("{0} - {1}", mEventName, mEventStatusList[status]);
        }

        /// <summary>
        /// With a null or empty list, source is returned unchanged. One entry acts as a prefix, so
        /// ["Sensor"] with "3" gives "Sensor 3". With several entries the parsed source is an
        /// index, so "1" picks the second. A non-numeric or out-of-range source is logged and
        /// yields the empty string.
        /// </summary>
        public string getEventSource(string source)
        {
            string tempSource = String.Empty;
            try
            {
                if (mEventSourceList != null && mEventSourceList.Count > 0)
                {
                    if (mEventSourceList.Count == 1)
                    {
                        tempSource = String.Format("{0} {1}", mEventSourceList[0], source);
                    }
                    else
                    {
                        tempSource = mEventSourceList[Int32.Parse(source)];
                    }
                }
                else
                {
                    tempSource = source;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, MethodBase.GetCurrentMethod().DeclaringType + " - " + MethodBase.GetCurrentMethod().Name + ", " + ex.Message);
            }
            return tempSource;
        }
        #endregion
    }
}
