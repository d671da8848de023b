/*
 * Receives push messages and token refreshes from Firebase Cloud Messaging. For a message with a
 * data payload, it copies the title, body, device MAC, date-time and click action fields into a
 * MxPushNotificationDataModel and passes it to the application's system notification helper. A new
 * registration token is written into the app settings record through MxSightDBHelper, but only
 * when it differs from the stored one.
 */
using System;
using System.Reflection;
using Android.App;
using Firebase.Messaging;
using MeldaLor;

namespace DorriTor
{
    /// <summary>
    /// Not exported, so only intents matching the messaging-event filter from within the app's
    /// process reach this service.
    /// </summary>
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MxFirebaseMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage p0)
        {
            base.OnMessageReceived(p0);
            try
            {
                // Messages with an empty data payload are ignored here and produce no
                // notification.
                if (p0.Data != null && p0.Data.Count > 0)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.INFO, "Message: " + p0.Data?.ToString());
                    SightApplication.mSystemNotification.showPushNotification(this, new MxPushNotificationDataModel
                    {
                        mNotificationTitle = getDataValue(p0, MxConstants.FCM_KEY_FOR_TITLE),
                        mNotificationBody = getDataValue(p0, MxConstants.FCM_KEY_FOR_BODY),
                        mDeviceMAC = getDataValue(p0, MxConstants.FCM_KEY_DEVICE_MAC),
                        mEventDate = getDataValue(p0, MxConstants.FCM_KEY_DATE_TIME),
                        mClickAction = getDataValue(p0, MxConstants.FCM_KEY_CLICK_ACTION)
                    });
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        // Returns null for a missing key, because TryGetValue leaves the out value null, so absent
        // fields reach the notification model as null.
        private static string getDataValue(RemoteMessage message, string key)
        {
            string value;
            message.Data.TryGetValue(key, out value);
            return value;
        }

        // Called when the messaging SDK issues a new token; it is persisted before the log line.
        public override void OnNewToken(String p0)
        {
            base.OnNewToken(p0);
            try
            {
                saveTokentoDB(p0);
                MxLogger.printLine(MxLogger.LOG_TAG.INFO, String.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, "New token generated"));
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        // A null token is ignored. When no settings record exists, a new one holding only the
        // token is written; otherwise the record is written only if its token changed, which
        // avoids redundant database writes.
        private void saveTokentoDB(string token)
        {
            try
            {
                if (token != null)
                {
                    MxDBAppSettingsModel mDBAppSettings = MxSightDBHelper.sharedInstance.getAppSettingInfoDBModel();
                    if (mDBAppSettings == null)
                    {
                        mDBAppSettings = new MxDBAppSettingsModel();
                        mDBAppSettings.mNotificationToken = token;
                        MxSightDBHelper.sharedInstance.updateData(mDBAppSettings);
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Token inserted into db :::");
                    }
                    else if (!token.Equals(mDBAppSettings.mNotificationToken))
                    {
                        // update into db
                        mDBAppSettings.mNotificationToken = token;
                        MxSightDBHelper.sharedInstance.updateData(mDBAppSettings);
                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "Token updted into db :::");
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here are logged at debug level, not as exceptions.
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, String.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
