/*
 * Holds the filter for an event search: a date, start and end times, an event type code, a maximum
 * record count and an event type value written as decimal text. All but the date travel to the
 * device as text fields.
 */
using System;
namespace MeldaLor
{
    public class MxSearchEventsRequestModel
    {
        public DateTime mDate { get; set; }
        public DateTime mStartTime { get; set; }
        public DateTime mEndTime { get; set; }
        public string mEventType = "0";
        /// <summary>
        /// The default limit is 2000 records, kept as the text "2000" because it is sent as a
        /// string field.
        /// </summary>
        public string mNoOfRecords = 2000.ToString();
        /// <summary>
        /// The search task parses this as an integer and reads its lowest binary bit to decide
        /// whether local recordings are included.
        /// </summary>
        public string mEventTypeDecimal { get; set; }
        public MxSearchEventsRequestModel() { }
        /// <summary>
        /// The date prints as dd-MM-yyyy and both times as HH:mm, so seconds are left out.
        /// </summary>
        public override string ToString()
        {
            return "MxSearchEventsRequestModel {\n " +
                "mDate: " + mDate.ToString("dd-MM-yyyy") + "\n " +
                "mStartTime: " + mStartTime.ToString("HH:mm") + "\n " +
                "mEndTime: " + mEndTime.ToString("HH:mm") + "\n " +
                "mEventType: " + mEventType + "\n " +
                "mNoOfRecords: " + mNoOfRecords + "\n " +
                "mEventTypeDecimal: " + mEventTypeDecimal + "\n}";
        }
    }
}
