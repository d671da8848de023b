/*
 * Represents one selectable entry in a filter list, keyed either by a device UUID or by an event
 * type and event id. Each entry has a title plus selected and disabled flags.
 */
using System;
using System.Reflection;

namespace MeldaLor
{
    public class MxFilterDialogModel
    {
        public String mDeviceUUID { set; get; }
        public int mEventType { set; get; }
        public int mEvent { set; get; }
        public String mTitle { set; get; }
        public bool isSelected { set; get; }
        public bool isDisabled { set; get; }

        /// <summary>
        /// Leaves every property at its default: null strings, zero numbers and false flags.
        /// </summary>
        public MxFilterDialogModel() { }

        /// <summary>
        /// Device entry: mEventType and mEvent stay 0, and the entry starts unselected and enabled.
        /// </summary>
        public MxFilterDialogModel(String deviceUUID, String title)
        {
            try
            {
                mDeviceUUID = deviceUUID;
                mTitle = title;
                isSelected = false;
                isDisabled= false;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Event entry: mDeviceUUID stays null, and the entry starts unselected and enabled.
        /// </summary>
        public MxFilterDialogModel(int eventType, int eventId, String title)
        {
            try
            {
                mEventType = eventType;
                mEvent = eventId;
                mTitle = title;
                isSelected = false;
                isDisabled= false;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
    }
}
