/*
 * Static helpers for Android display metrics, themed resources, vibration, audio volume and
 * network state, plus fixed alert texts for permission prompts. Each helper wraps its platform
 * call in a try/catch that logs through MxLogger and returns a fallback instead of throwing: 0,
 * null, Color.Blue or an empty string. Callers must therefore read those fallback values as
 * failure. Several helpers check Build.VERSION.SdkInt at runtime to choose between an older and a
 * newer platform overload.
 */
using System;
using System.Reflection;
using Android.Content;
using Android.Net;
using Android.Util;
using Android.OS;
using Android.Views;
using Android.Graphics;
using Android.Media;

using MeldaLor;
using Android.Graphics.Drawables;

namespace DorriTor
{
    /// <summary>
    /// Holds only static members; the public constructor keeps no state.
    /// </summary>
    public class MxCommon
    {
        public MxCommon()
        {
        }

        /// <summary>
        /// Scales dp by DensityDpi/160, 160 being the baseline density; at 480 dpi the factor is
        /// 3.0, so 10 dp becomes 30 px. The result is not rounded.
        /// </summary>
        public static float convertDpToPixel(float dp, Context context)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            float px = dp * ((int)metrics.DensityDpi / (float)160);
            return px;
        }

        /// <summary>
        /// The returned value is px divided by metrics.Density, which is the same scale factor as
        /// DensityDpi/160; for example 30 px at Density 3.0 gives 10 dp.
        /// </summary>
        public static float convertPixelsToDp(float px, Context context)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            float dp = (px / (((int)metrics.DensityDpi) / (float)160));
            return px / metrics.Density;
        }

        /// <summary>
        /// Returns a two-element array: index 0 is the display width and index 1 the display
        /// height, both in pixels as the context's resources report them.
        /// </summary>
        public static int[] getWidthHeightInPixal(Context context)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            return new int[] { metrics.WidthPixels, metrics.HeightPixels };
        }

        /// <summary>
        /// Resolves the theme's actionBarSize attribute and converts its complex dimension value to
        /// whole pixels for the current metrics; the result stays 0 when the theme does not define
        /// it or the lookup throws.
        /// </summary>
        public static int getActionBarHeight(Context context)
        {
            int actionBarHeight = 0;
            try
            {
                TypedValue tv = new TypedValue();
                if (context.Theme.ResolveAttribute(Android.Resource.Attribute.ActionBarSize, tv, true))
                {
                    actionBarHeight = TypedValue.ComplexToDimensionPixelSize(tv.Data, context.Resources.DisplayMetrics);
                }
            }
            catch (Exception e1)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
            return actionBarHeight;
        }

        public static int getStatusBarHeight(Context context)
        {
            int result = 0;
            try
            {
                // Looks up the platform's status_bar_height dimension by name in the android
                // package; GetIdentifier yields 0 when no such resource exists, which leaves the
                // result at 0.
                int resourceId = context.Resources.GetIdentifier("status_bar_height", "dimen", "android");
                if (resourceId > 0)
                {
                    result = context.Resources.GetDimensionPixelSize(resourceId);
                }
            }
            catch (Exception e1)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
            return result;
        }

        public static Drawable getUtilDrawable(Context cntxt, int id)
        {
            Drawable drawableObj = null;
            try
            {
                // API 22 and later use the overload that takes a theme, and null resolves without
                // one; older versions use the single-argument overload. The method returns null if
                // the id is not found or the call throws.
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.LollipopMr1)
                {
                    drawableObj = cntxt.Resources.GetDrawable(id, null);
                }
                else
                {
                    drawableObj = cntxt.Resources.GetDrawable(id);
                }
            }
            catch (Exception e1)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
            return drawableObj;
        }

        /// <summary>
        /// Applies the gain to the track; a null track throws inside the try and is only logged.
        /// </summary>
        public static void setVolumeToAudioTrack(AudioTrack audioTrack, float volume)
        {
            try
            {
                audioTrack.SetVolume(volume);
            }
            catch (Exception e1)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
        }

        public static Color getUtilColor(Context cntxt, int id)
        {
            // Blue is what callers get back when the lookup fails, so it doubles as an error
            // value.
            Color colorObj = Color.Blue;
            try
            {
                // API 23 is where GetColor gained a theme parameter; null resolves the colour
                // without a theme.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
                {
                    colorObj = cntxt.Resources.GetColor(id, null);
                }
                else
                {
                    colorObj = cntxt.Resources.GetColor(id);
                }
            }
            catch (Exception e1)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
            return colorObj;
        }

        public static void startVibrate(Vibrator mVibrator, long vibrateInterval)
        {
            try
            {
                // From API 26 a vibration is described by a VibrationEffect, and -1 is the
                // platform's default amplitude; older versions take the duration in milliseconds
                // directly.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
                {
                    mVibrator.Vibrate(VibrationEffect.CreateOneShot(vibrateInterval, -1));
                }
                else
                {
                    mVibrator.Vibrate(vibrateInterval);
                }
            }
            catch (Exception e1)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}" + string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
        }

        /// <summary>
        /// Classifies the active connection: an empty string when there is none or it is not
        /// connected, "WIFI" for Wi-Fi, the mobile subtype name such as "LTE" for cellular data,
        /// and string.Empty for any other type. A null context throws inside the try and also
        /// yields string.Empty.
        /// </summary>
        public static string getNetworkClass(Context cntxt = null)
        {
            try
            {
                ConnectivityManager cm = (ConnectivityManager)cntxt.GetSystemService(Context.ConnectivityService);
                NetworkInfo info = cm.ActiveNetworkInfo;
                if (info == null || !info.IsConnected)
                {
                    // not connected 
                    return "";
                }
                if (info.Type == ConnectivityType.Wifi)
                {
                    // connected to wifi 
                    return "WIFI";
                }
                if (info.Type == ConnectivityType.Mobile)
                {
                    // connected to mobile data   
                    return String.Format("{0}", info.SubtypeName);
                }
            }
            catch (Exception e1)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}" + string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
            return string.Empty;
        }

        public static string getNetworkProvider(Context cntxt = null)
        {
            try
            {
                // Returns the carrier name that the telephony service reports; the result is an
                // empty string when the service is unavailable, when the call throws, or when the
                // context is null.
                Android.Telephony.TelephonyManager mTelPhonyManager = (Android.Telephony.TelephonyManager)cntxt.GetSystemService(Context.TelephonyService);
                if (mTelPhonyManager == null)
                {
                    return "";
                }
                return mTelPhonyManager.NetworkOperatorName;
            }
            catch (Exception e1)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}" + string.Format("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
            return string.Empty;
        }

        /// <summary>
        /// User-facing texts for when a required permission is denied; they are mutable public
        /// statics, so any code can replace them at runtime.
        /// </summary>
        public static string ALERT_CALL_PHONE_PERMISSION_REQUIRED = "SATATYA SIGHT won't work without Call Phone permission. Tap on GRANT > Permissions, and turn Phone on.";
        public static string ALERT_STORAGE_PERMISSION_REQUIRED = "SATATYA SIGHT won't work without Storage permission. Tap on GRANT > Permissions, and turn Storage on.";
        public static string ALERT_AUDIO_PERMISSION_REQUIRED = "SATATYA SIGHT won't work without Record Audio permission. Tap on GRANT > Permissions, and turn  Microphone on.";
        public static string ALERT_CAMERA_PERMISSION_REQUIRED = "SATATYA SIGHT QR Scan won't work without Camera permission. Tap on GRANT > Permissions, and turn Camera on.";
        public static string ALERT_GALLERY_PERMISSION_REQUIRED = "SATATYA SIGHT wants gallery permission to read QR. Tap on GRANT > Permissions, and turn Storage on.";

        /// <summary>
        /// There are two notification variants: the first asks the user to allow the permission
        /// directly, the second points to the app's permission settings.
        /// </summary>
        public static string ALERT_NOTIFICATION_PERMISSION_REQUEIRED_MSG = "SATATYA SIGHT requires Notifications permisison to display notification. Tap on GRANT and Allow it";
        public static string ALERT_NOTIFICATION_PERMISSION_REQUEIRED_SETTINGS_MSG = "SATATYA SIGHT requires Notifications permisison to display notification. Tap on GRANT > Permissions, and turn Notifications on";
    }
}
