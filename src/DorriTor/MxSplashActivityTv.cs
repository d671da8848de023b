/*
 * Shows a splash image as the Android TV launcher entry, then after three seconds opens the home
 * activity with the home action chosen by a splash adapter and closes itself. OnCreate sets the
 * layout, builds the adapter and calls initUI, which picks the image for the current orientation
 * and starts the timer. The timer handler tears the timer down and launches the home screen, while
 * OnDestroy stops a timer that has not fired yet.
 */
using System;
using System.Reflection;
using Android.OS;
using Android.App;
using Android.Views;
using MeldaLor;
using Android.Widget;
using Android.Content.PM;
using Android.Content.Res;
using Orientation = Android.Content.Res.Orientation;
using Android.Content;

namespace DorriTor
{
    /// <summary>
    /// Declaring orientation, screen size and keyboard changes keeps the activity alive across
    /// rotation, so OnConfigurationChanged runs instead of a restart and OnCreate does not start a
    /// second timer.
    /// </summary>
    [Activity(Theme = "@style/Theme.Transparent", Exported = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    [IntentFilter(new[] { "android.intent.action.MAIN" }, Categories = new[] { "android.intent.category.LEANBACK_LAUNCHER" })]
    public class MxSplashActivityTv : Activity
    {
        #region Private Members
        // Supplies mHomeAction, which is passed on to the home activity.
        private MxSplashAdapter mSplashAdapter;
        private TextView mTxtAppVersion;

        // One-shot delay; set to null once it fires.
        private System.Timers.Timer mTimer;
        private ImageView mImgSplash;
        #endregion

        #region Constructor & Deconstructor
        public MxSplashActivityTv(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public MxSplashActivityTv() { }

        // Empty finalizer; it does no cleanup.
        ~MxSplashActivityTv() { }
        #endregion

        #region Overriden Methods
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                RequestWindowFeature(WindowFeatures.NoTitle);
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.mx_layout_splash_screen_tv);

                // The adapter is built from the application-wide object before the UI and timer
                // start.
                mSplashAdapter = new MxSplashAdapter(SightApplication.mApplicationNew);

                initUI();
            }
            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }

        protected override void OnResume()
        {
            try
            {
                base.OnResume();
            }
            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }

        protected override void OnDestroy()
        {
            try
            {
                // Stops a timer that has not fired yet so the home activity is not launched after
                // this one is destroyed; after firing, mTimer is null and this step is skipped.
                if (mTimer != null)
                {
                    mTimer.Stop();
                    mTimer.Elapsed -= mTimerTriggered;
                }
                base.OnDestroy();
            }
            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            try
            {
                base.OnConfigurationChanged(newConfig);

                // Swaps the splash image for the new orientation, using the same rule as initUI.
                if (newConfig.Orientation == Orientation.Portrait)
                {
                    mImgSplash.SetImageResource(Resource.Drawable.mx_img_splash_portrait);
                }
                else
                {
                    mImgSplash.SetImageResource(Resource.Drawable.mx_img_splash);
                }
            }
            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }
        #endregion

        #region UI View Methods and Actions

        private void initUI()
        {
            try
            {
                mImgSplash = (ImageView)FindViewById(Resource.Id.imgSplash);

                if (Resources.Configuration.Orientation == Orientation.Portrait)
                {
                    mImgSplash.SetImageResource(Resource.Drawable.mx_img_splash_portrait);
                }
                else
                {
                    mImgSplash.SetImageResource(Resource.Drawable.mx_img_splash);
                }

                // A System.Timers timer fires on a thread-pool thread once 3000 ms have passed.
                mTimer = new System.Timers.Timer();
                mTimer.Interval = 3000;
                mTimer.Elapsed += mTimerTriggered;
                mTimer.Start();
            }
            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }
        #endregion

        #region Private Methods

        // Stops and unhooks the timer first because it would otherwise repeat every 3 s; clearing
        // the field also tells OnDestroy there is nothing left to stop.
        private void mTimerTriggered(object sender, System.Timers.ElapsedEventArgs e)
        {
            mTimer.Stop();
            mTimer.Elapsed -= mTimerTriggered;
            mTimer = null;
            showHomeView();
        }

        private void showHomeView()
        {
            try
            {
                Intent intent = new Intent(this, typeof(MxHomeActivity));
                // The home action enum travels as an int under keyHomeAction.
                intent.PutExtra("keyHomeAction", (int)mSplashAdapter.mHomeAction);
                StartActivity(intent);
                // Finishing removes the splash so Back from the home screen does not return to it.
                Finish();
            }
            catch (Exception exception)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exception.Message));
            }
        }
        #endregion
    }
}
