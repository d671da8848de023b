/*
 * Launcher activity that shows a logo for the current orientation for three seconds and then opens
 * MxHomeActivity. initUI, called from OnCreate, picks the image and starts the timer; OnPause
 * stops the timer and OnResume starts it again. The timer's Elapsed handler releases it and calls
 * showNextView, which passes the adapter's home action as an int extra and finishes this activity.
 * Rotation does not recreate the activity, so OnConfigurationChanged swaps the image instead.
 */
using System;
using System.Reflection;
using System.Diagnostics;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Activity = Android.App.Activity;
using Orientation = Android.Content.Res.Orientation;
using Android.OS;
using Android.Preferences;
using Android.Widget;
using Android.Graphics;
using Android.Views;

using MeldaLor;
using System.Timers;

namespace DorriTor
{
    /// <summary>
    /// Listing these changes keeps the activity alive through rotation and keyboard changes, which
    /// is why OnConfigurationChanged has to update the logo itself.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden|ConfigChanges.Orientation, Exported=true)]
    [IntentFilter(new[] { "android.intent.action.MAIN" }, Categories = new[] { "android.intent.category.LAUNCHER" })]
    public class MxSplashActivity : Activity
    {
        MxSplashAdapter mSplashAdapter;
        TextView mTxtAppVersion;
        ImageView mImgSplash;
        Timer mTimer;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                // Must come before SetContentView, because Android rejects window features
                // requested after the content is set.
                RequestWindowFeature(WindowFeatures.NoTitle);
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.SplashLayout);
                // Built before initUI starts the timer; showNextView reads mHomeAction from it
                // when the timer fires.
                mSplashAdapter = new MxSplashAdapter(SightApplication.mApplicationNew);
                initUI();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                // Copied to a local because the Elapsed handler sets mTimer to null on another
                // thread. Starting again counts the full three seconds, not the time that was left
                // before the pause.
                var timer = mTimer;
                if (timer != null)
                {
                    timer.Start();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
        protected override void OnPause()
        {
            try
            {
                // Stopped so the home screen is not opened while the splash is in the background.
                var timer = mTimer;
                if (timer != null)
                {
                    timer.Stop();
                }
                base.OnPause();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            try
            {
                base.OnConfigurationChanged(newConfig);
                // Any orientation other than portrait, undefined included, gets the landscape
                // logo.
                if (newConfig.Orientation == Orientation.Portrait)
                {
                    mImgSplash.SetImageResource(Resource.Drawable.App_Logo_Brilarix_Port_SplashSecLogo);
                }
                else {
                    mImgSplash.SetImageResource(Resource.Drawable.App_Logo_Brilarix_Land_SplashSecLogo);
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
        /// <summary>
        /// All ui initialization code written here 
        /// </summary>
        void initUI()
        {
            try {
                mImgSplash = FindViewById<ImageView>(Resource.Id.imgSplash);
                if (this.Resources.Configuration.Orientation == Orientation.Portrait)
                {
                    mImgSplash.SetImageResource(Resource.Drawable.App_Logo_Brilarix_Port_SplashSecLogo);
                }
                else {
                    mImgSplash.SetImageResource(Resource.Drawable.App_Logo_Brilarix_Land_SplashSecLogo);
                }
                // Starting a timer to show a splash page for 3seconds
                mTimer = new Timer();
                mTimer.Interval = 1000 * 3;  // 3 seconds
                mTimer.Elapsed += mTimerTriggered;
                mTimer.Start();
            } catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
        // Runs on a thread-pool thread; after the handler is removed and mTimer is set to null,
        // OnPause and OnResume have no timer to act on.
        void mTimerTriggered(object sender, System.Timers.ElapsedEventArgs e)
        {
            mTimer.Stop();
            mTimer.Elapsed -= mTimerTriggered;
            mTimer = null;
            showNextView();
        }
        void showNextView()
        {
            try {
                var intent = new Intent(this, typeof(MxHomeActivity));
                // The enum value is sent as an int under keyHomeAction.
                intent.PutExtra("keyHomeAction", (int)mSplashAdapter.mHomeAction);
                StartActivity(intent);
                // Finishing removes the splash from the back stack, so Back from the home screen
                // does not return to it.
                Finish();
            } catch (Exception ex) {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, String.Format("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
