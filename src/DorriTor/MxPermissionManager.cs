/*
 * Checks and requests Android runtime permissions for an Activity, and can show a GRANT/DENY
 * explanation dialog before asking. Below Android M, the checks report granted and no request is
 * made. The dialog path runs showPermissionInfoDialog, then proceedToGetPermissions on GRANT; that
 * either calls ActivityCompat.RequestPermissions or, when no permission qualifies, opens the app's
 * system settings screen. The open dialog and its listener are shared state:
 * closePermissionInfoDialog notifies the listener's onDialogDismiss, clears it and releases the
 * dialog, and it runs before a new dialog is shown, on either button, on dismiss and on Dispose.
 * Request results are not handled here; they reach the Activity under the given request code.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Java.Lang;
using Java.Util;
using MeldaLor;

namespace DorriTor
{
    //! This class is for Managing Permission in Android M or Above. Call Destroy when done.
    public class MxPermissionManager : Java.Lang.Object, Android.Content.IDialogInterfaceOnDismissListener
    {
        #region MEMBERS
        //! Local Members
        Context mContext;
        /// <summary>
        /// Set from the same constructor argument as mContext. RequestPermissions and the rationale
        /// checks need it, so requests only work when the manager is built with an Activity.
        /// </summary>
        Activity mActivity;
        /// <summary>
        /// Holds the one explanation dialog currently open, or null. closePermissionInfoDialog
        /// cancels it, disposes it and clears this field.
        /// </summary>
        Android.App.Dialog mPermissionInfoDialog;

        //! Listener
        //! Use WeakReference to hold the object. This way, you don't need to make IMxPermissionInfoDialog as Java Object. Very useful, when IMxPermissionInfoDialog is huge object.
        System.WeakReference mWeakRefObj;
        /// <summary>
        /// Stored through a WeakReference, so the getter returns null once the listener has been
        /// collected, and each caller checks for null before use. Setting null drops the reference
        /// entirely.
        /// </summary>
        private IMxPermissionInfoDialog mPermissionInfoDialogListener
        {
            get { return mWeakRefObj != null ? mWeakRefObj.Target as IMxPermissionInfoDialog : null; }
            set
            {
                if (value != null)
                {
                    mWeakRefObj = new System.WeakReference(value);
                }
                else
                {
                    mWeakRefObj = null;
                }
            }
        }

        /// <summary>
        /// Request codes for the requestCode parameters. Android hands the code back with the
        /// permission result, so the Activity can tell requests apart.
        /// </summary>
        public const int WRITE_EXTERNAL_STORAGE_PERMISSION_ID = 123; //! For Write External Storage
        public const int CALL_PHONE_PERMISSION_ID = 456; //! For Call Phone
        public const int AUDIO_PERMISSION_ID = 787; //! For Recording Audio
        public const int CAMERA_PERMISSION_ID = 500; //! For Camera
        public const int REQUEST_CODE_NOTIFICATION_PERMISSION = 510; //! For Notification
        public const int REQUEST_CODE_ALL_APP_PERMISSIONS = 111; //! For All Permission

        //! Message
        const string ALERT_PERMISSION_REQUIRED_POSITIVE_BUTTON = "GRANT";
        const string ALERT_PERMISSION_REQUIRED_NAGATIVE_BUTTON = "DENY";

        #endregion

        #region CONSTRUCTION

        /// <summary>
        /// The cast to Activity throws for a non-Activity context. The exception is logged, leaving
        /// mContext set and mActivity null.
        /// </summary>
        public MxPermissionManager(Context context) : base()
        {
            try
            {
                mContext = (Context)context;
                mActivity = (Activity)context;
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    GetType().Name,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #endregion

        #region DESTRUCTION

        //! Override Dispose Method
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Base disposal runs first. The references are cleared next, and any open dialog
                // is closed, which still notifies the listener's onDialogDismiss before the
                // listener is dropped.
                base.Dispose(disposing);

                mContext = null;
                mActivity = null;
                closePermissionInfoDialog();
                mPermissionInfoDialogListener = null;
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    GetType().Name,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #endregion

        #region METHODS

        //! Common Methods
        public static bool isRuntimePermissionRequired()
        {
            // Runtime permissions start with API 23 (M). On older versions, the callers below
            // treat a false result as already granted.
            return Build.VERSION.SdkInt >= BuildVersionCodes.M;
        }

        //! Check Permission Granted
        public static bool hasPermission(Context context, string permission)
        {
            bool retVal = false;
            try
            {
                if (isRuntimePermissionRequired())
                {
                    // An exception leaves retVal false, so a failed check reads as not granted.
                    retVal = ContextCompat.CheckSelfPermission(context, permission) == Permission.Granted;
                }
                else
                {
                    retVal = true;
                }
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return retVal;
        }

        //! Check Permission Granted
        public static bool hasPermissions(Context context, List<string> permissions)
        {
            bool retVal = false;
            try
            {
                if (isRuntimePermissionRequired())
                {
                    retVal = true;
                    // Stops at the first permission not granted. An empty list leaves retVal true,
                    // and any exception sets it back to false.
                    for (int i = 0; i < permissions.Count; i++)
                    {
                        if (ContextCompat.CheckSelfPermission(context, permissions[i]) != Permission.Granted)
                        {
                            retVal = false;
                            break;
                        }
                    }
                }
                else
                {
                    retVal = true;
                }
            }
            catch (System.Exception ex)
            {
                retVal = false;
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return retVal;
        }

        public static bool isPermissionDeniedWithNeverAsk(Activity activity, string permission)
        {
            // Takes its own activity instead of mActivity, so, like the other static checks, it
            // works without a manager instance.
            return !ActivityCompat.ShouldShowRequestPermissionRationale(activity, permission);
        }

        //! Check Permission Granted and Request for Permission
        public bool checkAndRequestPermission(string permission, int requestCode)
        {
            try
            {
                // Wraps the single permission in a list so that both entry points share one
                // check-and-request path. Any failure returns false.
                List<string> permissionList = new List<string>();
                permissionList.Add(permission);
                return checkAndRequestPermissions(permissionList, requestCode);
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    GetType().Name,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return false;
        }

        //! Check Permission Granted and Request for Permission
        public bool checkAndRequestPermissions(List<string> permissions, int requestCode)
        {
            // Returns true only when nothing needs requesting. When a request is launched it
            // returns false, and the outcome arrives later through the Activity's permission
            // result callback with requestCode.
            bool retVal = false;
            try
            {
                if (isRuntimePermissionRequired())
                {
                    //! List of Permission that is not granted, so still need to get user permission
                    List<string> permissionList = new List<string>();
                    // Only permissions still missing are requested. For example, for [CAMERA,
                    // RECORD_AUDIO] with CAMERA already granted, the request array holds just
                    // RECORD_AUDIO.
                    for (int i = 0; i < permissions.Count; i++)
                    {
                        if (ContextCompat.CheckSelfPermission(mContext, permissions[i]) != Permission.Granted)
                        {
                            permissionList.Add(permissions[i]);
                        }
                    }

                    if (permissionList.Count == 0)
                    {
                        retVal = true;
                    }
                    else
                    {
                        string[] permissionArr = permissionList.ToArray();
                        //! Need to get user permission
                        ActivityCompat.RequestPermissions(mActivity, permissionArr, requestCode);
                    }
                }
                else
                {
                    retVal = true;
                }
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    GetType().Name,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return retVal;
        }

        //! Show Permission Info Dialog. Once, the OK button is pressed, it will prcoess further
        public void showPermissionInfoDialog(string message, string permission, int requestCode, IMxPermissionInfoDialog listener = null)
        {
            try
            {
                // Single-permission form of the overload below, with the same dialog and listener
                // handling.
                List<string> permissionList = new List<string>();
                permissionList.Add(permission);
                showPermissionInfoDialog(message, permissionList, requestCode, listener);
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    GetType().Name,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        //! Show Permission Info Dialog. Once, the OK button is pressed, it will prcoess further
        public void showPermissionInfoDialog(string message, List<string> permissions, int requestCode, IMxPermissionInfoDialog listener = null)
        {
            try
            {
                // Closing first keeps only one dialog open and notifies the previous listener's
                // onDialogDismiss before the new listener replaces it.
                closePermissionInfoDialog();
                mPermissionInfoDialogListener = listener;
                AlertDialog.Builder alertDialogBuilder = new AlertDialog.Builder(mContext);

                alertDialogBuilder.SetMessage(message);

                // Cancelable, so back or an outside touch dismisses the dialog without running
                // either button callback.
                alertDialogBuilder.SetCancelable(true);
                alertDialogBuilder.SetPositiveButton(ALERT_PERMISSION_REQUIRED_POSITIVE_BUTTON, delegate
                {
                    // GRANT goes on to proceedToGetPermissions, which closes this dialog first, so
                    // the listener gets onDialogDismiss but no userDeniedPermission.
                    proceedToGetPermissions(permissions, requestCode);
                });

                alertDialogBuilder.SetNegativeButton(ALERT_PERMISSION_REQUIRED_NAGATIVE_BUTTON, delegate
                {
                    //! Inform this result to User
                    if (mPermissionInfoDialogListener != null)
                    {
                        // Called before closePermissionInfoDialog because that call clears the
                        // listener; in the reverse order userDeniedPermission would never be
                        // reached.
                        mPermissionInfoDialogListener.userDeniedPermission(requestCode);
                    }
                    closePermissionInfoDialog();
                });

                // Kept in the field so a later close can cancel and dispose it.
                mPermissionInfoDialog = alertDialogBuilder.Create();
                mPermissionInfoDialog.Show();
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    GetType().Name,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        //! Proceed to Get Permissions
        void proceedToGetPermissions(List<string> permissions, int requestCode)
        {
            try
            {
                closePermissionInfoDialog();
                List<string> permissionList = new List<string>();
                for (int i = 0; i < permissions.Count; i++)
                {
                    // Only permissions for which the system reports a rationale are requested
                    // again; the rest are left out. For [CAMERA, RECORD_AUDIO] with a rationale
                    // only for CAMERA, just CAMERA is requested; if neither has one, the settings
                    // screen opens.
                    if (ActivityCompat.ShouldShowRequestPermissionRationale(mActivity, permissions[i]))
                    {
                        permissionList.Add(permissions[i]);
                    }
                }

                if (permissionList.Count > 0)
                {
                    //! Need to get user permission
                    string[] permissionArr = permissionList.ToArray();
                    ActivityCompat.RequestPermissions(mActivity, permissionArr, requestCode);
                }
                else
                {
                    //! Permission Request is Denied!. So, Request for Permission Intent
                    openAppInfoSetting(mContext);
                }
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    GetType().Name,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        //! Close Permission Info Dialog
        void closePermissionInfoDialog()
        {
            try
            {
                //! Inform Listener
                if (mPermissionInfoDialogListener != null)
                {
                    mPermissionInfoDialogListener.onDialogDismiss();
                }

                // Cleared right after notifying, so a later close does not notify the same
                // listener again.
                mPermissionInfoDialogListener = null;

                //! Release Dialog Instance
                if (mPermissionInfoDialog != null)
                {
                    // Cancel closes the dialog on screen, and Dispose then releases the managed
                    // wrapper around the Java dialog.
                    mPermissionInfoDialog.Cancel();
                    (mPermissionInfoDialog).Dispose();
                    mPermissionInfoDialog = null;
                }
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    GetType().Name,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #endregion

        #region PUBLIC METHODS

        public void openAppInfoSetting(Context context)
        {
            try
            {
                //! Request for Permission Intent
                var appInfoSetting = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings, Android.Net.Uri.FromParts("package", context.PackageName, null));
                // The package URI built from the context's PackageName points the settings screen
                // at this app. NewTask lets StartActivity run from a context that is not an
                // Activity.
                appInfoSetting.AddFlags(ActivityFlags.NewTask);
                context.StartActivity(appInfoSetting);
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #endregion


        #region ANDROID LIFE CYCLE

        // Dialog
        public void OnDismiss(IDialogInterface dialog)
        {
            try
            {
                // Sends a dismissal reported to this listener through the same close path, which
                // notifies the listener and releases the dialog.
                closePermissionInfoDialog();
            }
            catch (System.Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    GetType().Name,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        #endregion

    }
}
