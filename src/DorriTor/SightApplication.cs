/*
 * A process-wide Application that loads the native media libraries, builds the shared
 * MxApplication state, and tracks the activity lifecycle to know when the app moves between
 * foreground and background. OnCreate fills the static fields that other classes read, such as
 * mApplicationNew and the TV flag used by the grid layouts, then registers this object for
 * activity callbacks. The first created activity starts the device connections. After that, the
 * started and stopped callbacks keep a count of visible activities. When the count crosses between
 * zero and one outside a configuration change, they hold or resume the device connections.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using MeldaLor;
using Java.Lang;
using Com.Arthenica.Ffmpegkit;
using Firebase.Messaging;
using Java.Util;
using FirebaseMessagingService = Firebase.Messaging.FirebaseMessagingService;
using Exception = System.Exception;

namespace DorriTor
{
    [Application(Label = "@string/app_name")]
    public class SightApplication : Application, Application.IActivityLifecycleCallbacks
    {
        private Activity mCurrentActivity;
        public static SightApplication ecmsApp;
        public static MxApplication mApplicationNew;
        public static MxSystemNotification mSystemNotification;
        public static object mHomeAdapter;

        private int appLaunched = 0;
        /// <summary>
        /// Constructor used by the runtime when Android creates the application from Java. It loads
        /// the FFmpeg-related native libraries before any code can call into them.
        /// </summary>
        public SightApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            try
            {
                // The libraries load in this order, so avutil, which the other FFmpeg libraries
                // use, is in the process before them. A failure at any step skips the remaining
                // loads and the signal setting, and is only logged.
                JavaSystem.LoadLibrary("avutil");

                JavaSystem.LoadLibrary("swresample");

                JavaSystem.LoadLibrary("avcodec");

                JavaSystem.LoadLibrary("swscale");

                JavaSystem.LoadLibrary("avformat");

                JavaSystem.LoadLibrary("avfilter");

                JavaSystem.LoadLibrary("MxFFMpegAndroid");

                JavaSystem.LoadLibrary("ffmpegkit_abidetect");
                JavaSystem.LoadLibrary("ffmpegkit");

                // Tells FFmpegKit not to handle SIGXCPU itself, leaving that signal to the
                // process's existing handling.
                FFmpegKitConfig.IgnoreSignal(Signal.Sigxcpu);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public SightApplication()
        {
            // This constructor loads only MxNativeEngine, none of the libraries loaded by the
            // other constructor.
            Java.Lang.JavaSystem.LoadLibrary("MxNativeEngine");
        }

        ~SightApplication()
        {
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            try
            {
                base.OnConfigurationChanged(newConfig);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public override void OnCreate()
        {
            try
            {
                base.OnCreate();

                // Static handle so other classes can reach the application instance and its
                // services.
                ecmsApp = (SightApplication)ApplicationContext;

                // mApplicationNew is created here, before any activity callback, because the
                // lifecycle handlers below call it without a null check.
                mApplicationNew = new MxApplication();
                mApplicationNew.init();
                mApplicationNew.mAudioPlayer = new MxAudio();
                mApplicationNew.mAudioRecorder = new MxAudioRecorder(BaseContext);
                mSystemNotification = new MxSystemNotification(this);

                // From here on the activity callbacks in this class run. mIsFromAppLaunch tells
                // the first OnActivityStarted not to treat the launch as a return from background.
                RegisterActivityLifecycleCallbacks(this);
                mIsFromAppLaunch = true;

                // Saved settings are read only on Android 10 and later, or when the write-storage
                // permission is held. Otherwise shouldSaveLog is not called.
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Q || MxPermissionManager.hasPermission(ecmsApp, global::Android.Manifest.Permission.WriteExternalStorage))
                {
                    MxDBAppSettingsModel mSettingInfo = mApplicationNew.getAppSettingsInfoModel();
                    if (mSettingInfo != null)
                    {
                        MxLogger.shouldSaveLog(mSettingInfo.enableLog);
                    }
                }
                // The TV flag is read by the grid adapters and the grid view when they choose
                // between width and height for sizing.
                MxApplication.mIsRunningOnTV = ((Android.App.UiModeManager) ecmsApp.GetSystemService(UiModeService)).CurrentModeType == Android.Content.Res.UiMode.TypeTelevision;

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "OnCreate Called");
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public override void OnTerminate()
        {
            base.OnTerminate();
        }

        public Android.App.Activity getCurrentActivity()
        {
            return mCurrentActivity;
        }

        public void OnActivityCreated(Android.App.Activity activity, Android.OS.Bundle savedInstanceState)
        {
            try
            {
                // appLaunched is never reset, so the device connections and the push process start
                // only for the first activity created in this process.
                if(appLaunched == 0) {
                    mApplicationNew.initP2PDeviceConnection();
                    mApplicationNew.initNonP2PDeviceConnection();
                    mApplicationNew.startDisablePushProcess();
                    appLaunched++;
                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "OnActivityCreated Called");
                }
                // Set on every creation, so getCurrentActivity can return an activity before it is
                // started or resumed.
                mCurrentActivity = activity;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void OnActivityDestroyed(Android.App.Activity activity)
        {
        }

        public void OnActivityPaused(Android.App.Activity activity)
        {
            try
            {
                // After a pause, getCurrentActivity returns null until an activity is created,
                // started or resumed.
                mCurrentActivity = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void OnActivityResumed(Android.App.Activity activity)
        {
            try
            {
                mCurrentActivity = activity;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void OnActivitySaveInstanceState(Android.App.Activity activity, Android.OS.Bundle outState)
        {
        }

        /// <summary>
        /// Number of started, not yet stopped, activities. A value of 0 means no activity is
        /// visible.
        /// </summary>
        private int activityReferences;
        /// <summary>
        /// Set by each stop from the activity's IsChangingConfigurations, so a rotation counts as
        /// neither leaving nor returning. The old activity's stop takes the count from 1 to 0 with
        /// the flag true, and the new activity's start takes it back to 1 with the flag still true,
        /// so neither branch runs.
        /// </summary>
        bool isActivityChangingConfigurations;
        /// <summary>
        /// True from OnCreate until the first activity start, which marks the app as foreground
        /// without sending resume requests.
        /// </summary>
        private bool mIsFromAppLaunch;

        public void OnActivityStarted(Activity activity)
        {
            try
            {
                mCurrentActivity = activity;

                // Only the move from 0 to 1 visible activities counts as entering the foreground.
                if (++activityReferences == 1 && !isActivityChangingConfigurations)
                {
                    mApplicationNew.mIsBackground = false;

                    if (!mIsFromAppLaunch)
                    {
                        mApplicationNew.sendResumeRequestToP2PDevice();
                        mApplicationNew.resumeNonP2PConnectionIfNeeded();

                        // Compares the exact type, so a subclass of MxHomeActivity is not flagged.
                        if (mCurrentActivity.GetType() == typeof(MxHomeActivity))
                        {
                            ((MxHomeActivity)mCurrentActivity).mIsAppActiveFromBg = true;

                            System.Console.WriteLine("Home");
                        }

                        MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "App comes to foreground");
                    }

                    mIsFromAppLaunch = false;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void OnActivityStopped(Android.App.Activity activity)
        {
            try
            {
                isActivityChangingConfigurations = activity.IsChangingConfigurations;

                // Only the move from 1 to 0 visible activities outside a configuration change
                // counts as going to the background.
                if (--activityReferences == 0 && !isActivityChangingConfigurations)
                {
                    mApplicationNew.mIsBackground = true;

                    // Find returns the first channel manager with recording on. So at most one
                    // recording is switched off, and its clip download started with false, before
                    // the devices are put on hold.
                    var channel = mApplicationNew.mPoolManager.mChannelPool.mChannelManagerList.Find(mng => (mng.mChannelModel != null && mng.mChannelModel.mIsEnableRecording));
                    if (channel != null)
                    {
                        ((MxChannelManager)channel).mChannelModel.mIsEnableRecording = false;
                        ((MxChannelManager)channel).startVideoClipDownload(false);
                    }
                    // These run only on entering the background. OnActivityStarted sends the
                    // resume requests when the count next rises from 0.
                    mApplicationNew.sendHoldRequestToP2PDevices();
                    mApplicationNew.startBgConnectionTimer(true);

                    MxLogger.printLine(MxLogger.LOG_TAG.DEBUG_INTERNAL, "App goes to background");
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
