/*
 * Holds one stored event as settable properties: start time, MxEventType, event code, detail
 * strings, a state byte, and the event, device and mNvrName names. It derives from MxBaseDBClass.
 */
using System;

namespace MeldaLor
{
    public class MxEventsDBModel : MxBaseDBClass
    {
        public DateTime mStartDateTime { set; get; }
        public MxEventType mEventType { set; get; }
        public int mEvent { set; get; }
        public String mDetails { set; get; }
        public byte mState { set; get; }
        public String mAdvanceDetail { set; get; }
        public String mDeviceUUID { set; get; }
        public String mEventName { set; get; }
        public String mDeviceName { set; get; }
        public String mNvrName { set; get; }
        public String isNewEvent { set; get; }

        public MxEventsDBModel()
        {
        }
    }
}
