/*
 * Carries the text fields of one push notification (title, body, device MAC, click action and
 * event date) and prints them for logging.
 */
namespace MeldaLor
{
    public class MxPushNotificationDataModel
    {
        public string mNotificationTitle { get; set; }
        public string mNotificationBody { get; set; }
        public string mDeviceMAC { get; set; }
        public string mClickAction { get; set; }
        public string mEventDate { get; set; }
        public MxPushNotificationDataModel() { }
        /// <summary>
        /// Each field goes on its own line under the label MxPushNotificationDetailModel; string
        /// concatenation prints a null field as empty text.
        /// </summary>
        public override string ToString()
        {
            return "MxPushNotificationDetailModel {\n " +
                "mNotificationTitle: " + mNotificationTitle + "\n " +
                "mNotificationBody: " + mNotificationBody + "\n " +
                "mDeviceMAC: " + mDeviceMAC + "\n " +
                "mClickAction: " + mClickAction + "\n " +
                "mEventDate: " + mEventDate + "\n" +
                "}";
        }
    }
}
