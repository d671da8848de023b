/************************************************************************
* MxSystemNotification.cs
* Class to handle operations related to displaying/dismissing
* push notifications.
***********************************************************************/

using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using AndroidX.Core.App;
using System;
using System.Reflection;
using static DorriTor.MxSystemNotification;

namespace DorriTor
{
    /************************************************************************
   * class MxSystemNotification
   * To display and dismiss system notifications
   ***********************************************************************/
    public class MxSystemNotification
    {
        /// <summary>
        /// Set once in the constructor and shared by every show and hide method; if the
        /// constructor's try block fails before this assignment, it stays null and each later call
        /// ends up in its own catch block, which logs the error.
        /// </summary>
        private NotificationManager mNotificationManager;
        private Context mContext;
        /// <summary>
        /// Default id for showNotification; posting again with the same id replaces the
        /// notification already shown instead of adding a second one.
        /// </summary>
        public const int NOTIFICATION_ID_PUSH_NOTIFICATION = 1;

        /// <summary>
        /// The same channel id is used both to register the channel and to build every
        /// notification, so all notifications from this class land in one channel.
        /// </summary>
        public const string NOTI_NEW_CHANNEL_ID_PUSH_NOTIFICATION = "NCID_SIGHT_01";
        public const string NOTI_CHANNEL_NAME_PUSH_NOTIFICATION = "Push Notifications";
        public const string NOTI_CHANNEL_DESCRIPTION_PUSH_NOTIFICATION = "Displays Push Notifications";

        #region PUSH NOTIFICATIONS CONSTANTS
        /// <summary>
        /// Starts at 0, which getNextReqCode treats as unset; after that it cycles through the
        /// request codes 5000 to 6000 inclusive, 1001 values in all.
        /// </summary>
        private int mReqCodeCounter;
        private const int StartReqCodeLimit = 5000;
        private const int EndReqCodeLimit = 6000;

        /// <summary>
        /// Keys under which showPushNotification stores the model's fields in the intent extras;
        /// any code reading those extras must use the same strings.
        /// </summary>
        public const string BundleKeyTitle = "pushnot_title";
        public const string BundleKeyBody = "pushnot_body";
        public const string BundleKeyCategory = "pushnot_category";

        #endregion PUSH NOTIFICATIONS CONSTANTS

        /***********************************************************************
       * Name: constructor
       * Inputs: none
       * Description:
       * Initialize memeber variables
       *********************************************************************/
        public MxSystemNotification(Context ctx)
        {
            // A failure here is logged and swallowed, so the object is still created even if the
            // manager or the channel could not be set up.
            try
            {
                mContext = ctx;
                mNotificationManager = (NotificationManager)ctx.GetSystemService(Context.NotificationService);
                // Registers the channel up front, so it already exists by the time the first
                // notification is posted.
                createNotificationChannel();
            }
            catch(System.Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION,
                       string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /************************************************************************
       * Name: showNotification
       * Inputs:
       **          title - notification title
       *           message - notification text.
       **          notificationId: unique id for notification
       * Description:
       *   Preapres and show notification
       *****************************************************************************/
        public void showNotification(string title, string message, int notificationId = NOTIFICATION_ID_PUSH_NOTIFICATION)
        {
            try
            {
                // prepareNotification returns null when building fails, and that null is passed on
                // to Notify as is.
                Notification notification = prepareNotification(title, message, Resource.Mipmap.icon_notification);
                mNotificationManager.Notify(notificationId, notification);
            }
            catch (System.Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION,
                       string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /************************************************************************
       * Name: hideAllNotifications
       * Inputs: none
       * Description:
       *   Hide all active notifications
       *****************************************************************************/
        public void hideAllNotifications()
        {
            try
            {
                // Removes every notification this app has posted, including push notifications
                // whose tick-count ids callers never learn.
                mNotificationManager.CancelAll();
            }
            catch (System.Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION,
                       string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /************************************************************************
       * Name: hideNotification
       * Inputs:
       **          notificationId - unique notification id
       * Description:
       *    Hide notification by ID
       *****************************************************************************/
        public void hideNotification(int notificationId)
        {
            try
            {
                // Only ids the caller knows can be cancelled this way, such as the default
                // constant; ids made by showPushNotification are not returned.
                mNotificationManager.Cancel(notificationId);
            }
            catch (System.Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION,
                       string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /************************************************************************
       * Name: prepareNotification
       * Inputs:
       *          title - title to be shown.
       *          msg - message to be shown.
       *          icon - notification icon
       * Returns:
       *      Returns constructed notification.
       * Description:
       *     This function construct a notification.
       *****************************************************************************/
        public Notification prepareNotification(string title, string msg, int icon)
        {
            Notification notification = null;
            // The empty catch means any failure while building yields a null result with nothing
            // logged.
            try
            {
                createNotificationChannel();

                // No pending intent is passed here; the next call attaches the tap action instead.
                // If the builder comes back null, that call logs the error, and Build then throws
                // into the empty catch.
                NotificationCompat.Builder builder = prepareNotificationBuilder(title, msg, icon, null);
                AddIntentToOpenAppOnTapOfNotification(ref builder);
                notification = builder.Build();
            }
            catch (System.Exception)
            {
            }

            return notification;
        }

        /************************************************************************
       * Name: showPushNotification
       * Inputs:
       *          notificationModel - notification model.
       * Description:
       *      Shows push notification
       *************************************************************************/
        public void showPushNotification(Context context, MeldaLor.MxPushNotificationDataModel notificationModel)
        {
            try
            {
                // TickCount is milliseconds since boot and can be negative; it gives each push its
                // own id, but two pushes in the same millisecond share an id and the second
                // replaces the first.
                int notificationID = System.Environment.TickCount;

                // The click action is stored under the category key, and the MAC and date are
                // stored under the shared FCM key constants.
                Bundle extras = new Bundle();
                extras.PutString(BundleKeyTitle, notificationModel.mNotificationTitle);
                extras.PutString(BundleKeyBody, notificationModel.mNotificationBody);
                extras.PutString(BundleKeyCategory, notificationModel.mClickAction);
                extras.PutString(MeldaLor.MxConstants.FCM_KEY_DEVICE_MAC, notificationModel.mDeviceMAC);
                extras.PutString(MeldaLor.MxConstants.FCM_KEY_DATE_TIME, notificationModel.mEventDate);

                //Right now there is just one screen to show for all notifications.
                Type tyActivity = typeof(MxEventLogListActivity);

                // An explicit intent for the event-log activity; the extras travel with it when
                // the notification is tapped.
                Intent resultIntent = new Intent(context, tyActivity);
                resultIntent.PutExtras(extras);

                // UpdateCurrent replaces the extras of an existing matching PendingIntent. The
                // Immutable flag is added from API 23, and Android 12 and later require a
                // mutability flag.
                var flags = PendingIntentFlags.UpdateCurrent;
                if ((int)Build.VERSION.SdkInt >= 23)
                {
                    flags |= PendingIntentFlags.Immutable;
                }

                // Intents that differ only in extras count as equal, so the request code is what
                // keeps pushes apart. For example, push A gets 5000 and push B gets 5001, and each
                // keeps its own extras. After 1001 pushes the code wraps back to 5000 and updates
                // A's intent.
                PendingIntent pendingIntent = PendingIntent.GetActivity(mContext, getNextReqCode(), resultIntent, flags);

                Notification notification = prepareNotificationBuilder(notificationModel.mNotificationTitle,
                    notificationModel.mNotificationBody, Resource.Mipmap.icon_notification, pendingIntent).Build();

                // Assigning rather than OR-ing leaves AutoCancel as the only flag on the built
                // notification, so tapping it also dismisses it.
                notification.Flags = NotificationFlags.AutoCancel;
                mNotificationManager.Notify(notificationID, notification);

            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION,
                    string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }


        /// <summary>
        /// Gives a notification built by prepareNotification a tap action that opens the event-log
        /// activity with no extras. The builder object is changed in place.
        /// </summary>
        void AddIntentToOpenAppOnTapOfNotification(ref NotificationCompat.Builder builder)
        {
            try
            {
                /**************************************************************************
                 By default when we click any notification, it silently closes itself
                 and nothing will get displayed until we implement app redirection on notification tap
                 Below code implement app redirection on notification tap.
                 ***************************************************************************/
                Intent resultIntent = new Intent(mContext, typeof(MxEventLogListActivity));
                // Main action plus launcher category make the tap look like a start from the app
                // launcher.
                resultIntent.SetAction(Intent.ActionMain);
                resultIntent.AddCategory(Intent.CategoryLauncher);

                var flags = PendingIntentFlags.UpdateCurrent;
                if ((int)Build.VERSION.SdkInt >= 23)
                {
                    flags |= PendingIntentFlags.Immutable;
                }

                // Request code 0 is fixed, so every notification made by prepareNotification
                // shares this one PendingIntent; it carries no extras, so UpdateCurrent has
                // nothing to overwrite.
                PendingIntent pIntent = PendingIntent.GetActivity(mContext, 0, resultIntent, flags);

                builder.SetContentIntent(pIntent);
            }
            catch (Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION,
                        string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /******************************************************************
        * Name: getNextReqCode
        * Inputs:
        *   none
        * Returns:
        *    Returns next notification req code
        * Description:
        *      Returns next notification req code as per the previous value
        *      and the upper bound.
        *
        * Note:
        *   https://developer.android.com/reference/androidx/core/app/NotificationManagerCompat#notify(java.lang.String,%20int,%20android.app.Notification)
        *   When sending a new Notification to a NotificationManager, the combination of the tag and id must be unique.
        *********************************************************************/
        private int getNextReqCode()
        {
            try
            {
                // Trace: the first call sees 0 and returns 5000, then 5001 and so on up to 6000;
                // the call after 6000 resets to 5000.
                if (mReqCodeCounter == 0 || mReqCodeCounter >= EndReqCodeLimit)
                {
                    mReqCodeCounter = StartReqCodeLimit;
                }
                else
                {
                    mReqCodeCounter += 1;
                }

                return mReqCodeCounter;
            }
            catch (System.Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION,
                       string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            // Reached only when the try block throws; it falls back to the start of the range.
            return StartReqCodeLimit;
        }

        /// <summary>
        /// Returns null if any step throws, so callers get either a fully configured builder or
        /// nothing.
        /// </summary>
        private NotificationCompat.Builder prepareNotificationBuilder(string title, string message, int icon, PendingIntent pendingIntent)
        {
            NotificationCompat.Builder builder = null;

            try
            {
                // Re-registers the channel on every build and always gets back the constant id,
                // even if registration failed.
                string channelID = createNotificationChannel();
                builder = new NotificationCompat.Builder(mContext, channelID);
                // In the vibration pattern, even positions are pauses and odd positions are
                // buzzes, in milliseconds, so 100, 200, 100, 200, 100 gives two 200 ms buzzes.
                // From API 26 on, the channel's settings govern sound, vibration and importance,
                // so the vibration, sound and priority set here apply only below API 26.
                builder.SetContentTitle(title)
                    .SetContentText(message).SetSmallIcon(icon)
                    .SetVibrate(new long[] { 100, 200, 100, 200, 100 })
                    .SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification))
                    .SetPriority(NotificationCompat.PriorityMax)
                    .SetVisibility(NotificationCompat.VisibilityPublic)
                    .SetStyle(new NotificationCompat.BigTextStyle().BigText(message));

                // A null intent leaves the tap action unset here; prepareNotification relies on
                // this and adds its own afterwards.
                if (pendingIntent != null)
                {
                    builder.SetContentIntent(pendingIntent);
                }
            }
            catch (System.Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION,
                       string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return builder;
        }

        /******************************************************************
      * Name: createNotificationChannel
      * Inputs:
      *     none
      * Returns:
      *     Returns notificatoion channel Id
      * Description:
      *    In Api Level 26(Android O), we need to register channel for notifications
      *    Here we do channel registrtion
      *********************************************************************/
        private string createNotificationChannel()
        {
            string channelID = MxSystemNotification.NOTI_NEW_CHANNEL_ID_PUSH_NOTIFICATION;
            try
            {
                // Notification channels exist only from API 26; on older versions nothing is
                // registered and the channel id is ignored.
                if ((int)Build.VERSION.SdkInt >= 26)
                {
                    // Registering an existing id again only refreshes the name and description;
                    // Android keeps the importance the channel was first created with.
                    NotificationChannel channel = new NotificationChannel(channelID, NOTI_CHANNEL_NAME_PUSH_NOTIFICATION, NotificationImportance.Max);
                    channel.Description = NOTI_CHANNEL_DESCRIPTION_PUSH_NOTIFICATION;
                    channel.SetShowBadge(true);

                    NotificationManager notificationManager = (NotificationManager)mContext.GetSystemService(Context.NotificationService);
                    notificationManager.CreateNotificationChannel(channel);
                }
            }
            catch (System.Exception ex)
            {
                MeldaLor.MxLogger.printLine(MeldaLor.MxLogger.LOG_TAG.EXCEPTION,
                       string.Format("{0} - {1}, {2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            // The constant id is returned whether or not registration ran or succeeded.
            return channelID;
        }

        #region PUBLIC DATA-TYPES
        public enum ChannelType
        {
            PushNotification = 0,
        }
        #endregion PUBLIC DATA-TYPES
    }
}
