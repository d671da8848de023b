/*
 * A full-screen transparent overlay, kept as one shared instance, that shows one of four popup
 * kinds over an activity: a toast, a progress indicator, an alert with OK and Cancel buttons, or
 * an information panel. An init method attaches the overlay to the page's window and puts the
 * matching shared child at index 0, replacing the previous one. It then records mPopupType and
 * hides the overlay; showPopControl or showInfoPopControl later makes it visible. mPopupType
 * decides touch handling, auto-hide and which child shows. Alert button presses return through
 * mxAlertButtonPressedWithIndex.
 */
using System;
using System.Timers;
using System.Reflection;
using System.Collections.Generic;

using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Graphics;
using Android.App;
using Android.OS;

using MeldaLor;
namespace DorriTor
{
    public class MxPopupControlView : FrameLayout, IMxAlertViewControl
    {
        /// <summary>
        /// Set by each init method and read by the touch handlers and show methods to decide their
        /// behaviour.
        /// </summary>
        public MxConstants.MX_POPUP_TYPE mPopupType { get; private set; }
        /// <summary>
        /// Weak reference to the page from the last init call; mPopupListner is its target cast to
        /// IMxPopupControl and is null when the page does not implement that interface.
        /// </summary>
        private WeakReference mWeakListner;
        private IMxPopupControl mPopupListner;
        /// <summary>
        /// Auto-hide delay in milliseconds, used for toast and information popups.
        /// </summary>
        const int timerToHide = 3500;
        static MxPopupControlView sharedPopup;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
        /// hidePopUpControl posts its work to the UI thread.
        /// </summary>
        Timer mTimer;
        Dictionary<MxConstants.MX_POPUP_TYPE, View> mDicOfViews;
        /// <summary>
        /// Read only for the indicator type: true makes the overlay swallow every touch, while
        /// false lets touches pass through.
        /// </summary>
        public bool mIsBlocking = false;

        Context mCtx;

        private MxToastPopupView mToastView { get; set; }

        private MxAlertPopupView mAlertView { get; set; }

        private MxIndicatorPopupView mIndicatorView { get; set; }

        private MxInfoPopupView mInformationView { get; set; }

        public MxPopupControlView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { mCtx = context; }

        public MxPopupControlView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { mCtx = context; }

        public MxPopupControlView(Context context) : base(context)
        {
            mCtx = context;
            mDicOfViews = new Dictionary<MxConstants.MX_POPUP_TYPE, View>();
        }

        protected MxPopupControlView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Lazily created on the application context; every init method configures this instance.
        /// </summary>
        public static MxPopupControlView sharedPopUp
        {
            get
            {
                if (sharedPopup == null)
                {
                    sharedPopup = new MxPopupControlView(global::Android.App.Application.Context);
                }
                return sharedPopup;
            }
        }

        /// <summary>
        /// Toast and information popups close on any touch and return false, so the overlay does
        /// not consume the touch. Alerts dispatch normally so their buttons work. Indicators
        /// consume touches only while mIsBlocking is set, and any other type consumes them. If an
        /// exception occurs, ret stays false.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            bool ret = false;
            try
            {
                if (mPopupType == MxConstants.MX_POPUP_TYPE.POPUP_TYPE_TOAST || mPopupType == MxConstants.MX_POPUP_TYPE.POPUP_TYPE_INFORMATION)
                {
                    hidePopUpControl();
                    ret = false;
                }
                else if (mPopupType == MxConstants.MX_POPUP_TYPE.POPUP_TYPE_ALERT)
                {
                    ret = base.DispatchTouchEvent(e);
                }
                else if (mPopupType == MxConstants.MX_POPUP_TYPE.POPUP_TYPE_INDICATOR)
                {
                    if (mIsBlocking == false)
                    {
                        ret = false;
                    }
                    else
                    {
                        ret = true;
                    }
                }
                else
                {
                    ret = true;
                }
            }
            catch (Exception e1)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
            return ret;
        }

        /// <summary>
        /// Alerts never intercept, so touches reach their child buttons instead of being taken by
        /// this container.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (mPopupType == MxConstants.MX_POPUP_TYPE.POPUP_TYPE_ALERT)
            {
                return false;
            }

            return base.OnInterceptTouchEvent(ev);
        }

        /// <summary>
        /// Returns the shared overlay set up as a toast with the given text and colour, hidden
        /// until showPopControl is called; it returns null if setup throws.
        /// </summary>
        public MxPopupControlView initToastWithMessage(string titleString, Activity mPage, Color color)
        {
            MxPopupControlView mPopupControl = null;
            try
            {
                mWeakListner = new System.WeakReference(mPage);
                // The as cast gives null when the page does not implement IMxPopupControl; alert
                // button presses are then not forwarded to the page.
                mPopupListner = mWeakListner.Target as IMxPopupControl;

                mPopupControl = attachedToWindow(mPage);

                mPopupControl.mToastView = MxToastPopupView.sharedPopUp;
                mPopupControl.mToastView.mToastLabel.SetTextColor(color);
                mPopupControl.mToastView.mToastLabel.Text = titleString;

                // -1 and -2 are MATCH_PARENT and WRAP_CONTENT: the toast is full width, as tall as
                // its content, and placed at the bottom.
                LinearLayout.LayoutParams popUpParam = new LinearLayout.LayoutParams(-1, -2);
                popUpParam.Gravity = GravityFlags.Bottom;
                mPopupControl.mToastView.mMainView.LayoutParameters = popUpParam;

                // Removing index 0 before adding at index 0 replaces the previous popup child with
                // this one.
                if (mPopupControl.ChildCount > 0)
                {
                    mPopupControl.RemoveViewAt(0);
                }

                mPopupControl.AddView(mPopupControl.mToastView, 0);


                mPopupControl.mPopupType = MxConstants.MX_POPUP_TYPE.POPUP_TYPE_TOAST;

                // The overlay ends hidden; the caller shows it with showPopControl.
                mPopupControl.hidePopUpControl();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return mPopupControl;
        }

        /// <summary>
        /// Follows the same steps as the toast, for the progress indicator. Indicators get no
        /// auto-hide timer, so they stay up until hidePopUpControl runs.
        /// </summary>
        public MxPopupControlView initIndicatorWithMessage(string msgString, Activity mPage)
        {
            MxPopupControlView mPopupControl = null;
            try
            {
                mWeakListner = new System.WeakReference(mPage);
                mPopupListner = mWeakListner.Target as IMxPopupControl;

                mPopupControl = attachedToWindow(mPage);

                mPopupControl.mIndicatorView = MxIndicatorPopupView.sharedPopUp;
                mPopupControl.mIndicatorView.mProgressLabel.Text = msgString;

                RelativeLayout.LayoutParams popUpParam = new RelativeLayout.LayoutParams(-1, -2);
                // A RelativeLayout rule that pins the indicator to the bottom of its parent.
                popUpParam.AddRule(LayoutRules.AlignParentBottom);
                mPopupControl.mIndicatorView.mMainView.LayoutParameters = popUpParam;

                if (mPopupControl.ChildCount > 0)
                {
                    mPopupControl.RemoveViewAt(0);
                }

                mPopupControl.AddView(mPopupControl.mIndicatorView, 0);

                mPopupControl.mPopupType = MxConstants.MX_POPUP_TYPE.POPUP_TYPE_INDICATOR;

                mPopupControl.hidePopUpControl();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return mPopupControl;
        }

        public MxPopupControlView initAlertWithMessage(string msgString, Activity mPage, string OkBtnTitle, string cancelBtnTitle)
        {
            MxPopupControlView mPopupControl = null;
            try
            {
                mWeakListner = new System.WeakReference(mPage);
                mPopupListner = mWeakListner.Target as IMxPopupControl;

                mPopupControl = attachedToWindow(mPage);

                mPopupControl.mAlertView = MxAlertPopupView.sharedPopUp;
                // Sends the alert's button presses back to this view's
                // mxAlertButtonPressedWithIndex.
                mPopupControl.mAlertView.mDelegate = this;
                mPopupControl.mAlertView.mAlertMsgLabel.Text = msgString;
                mPopupControl.mAlertView.mBtnOK.Text = OkBtnTitle;
                mPopupControl.mAlertView.mBtnCancel.Text = cancelBtnTitle;

                LinearLayout.LayoutParams popUpParam = new LinearLayout.LayoutParams(-1, -2);
                popUpParam.Gravity = GravityFlags.Bottom;
                mPopupControl.mAlertView.mMainView.LayoutParameters = popUpParam;

                if (mPopupControl.ChildCount > 0)
                {
                    mPopupControl.RemoveViewAt(0);
                }

                mPopupControl.AddView(mPopupControl.mAlertView, 0);

                mPopupControl.mPopupType = MxConstants.MX_POPUP_TYPE.POPUP_TYPE_ALERT;

                mPopupControl.hidePopUpControl();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return mPopupControl;
        }

        /// <summary>
        /// Fills the shared information view with the device and camera texts. showInfoPopControl
        /// shows it later and checks for this type first.
        /// </summary>
        public MxPopupControlView initInformationView(string DeviceString, string CameraString, Activity mPage)
        {
            MxPopupControlView mPopupControl = null;
            try
            {
                mWeakListner = new System.WeakReference(mPage);
                mPopupListner = mWeakListner.Target as IMxPopupControl;

                mPopupControl = attachedToWindow(mPage);

                mPopupControl.mInformationView = MxInfoPopupView.sharedPopUp;
                mPopupControl.mInformationView.mDeviceLabel.Text = DeviceString;
                mPopupControl.mInformationView.mCamNameLabel.Text = CameraString;

                RelativeLayout.LayoutParams popUpParam = new RelativeLayout.LayoutParams(-1, -2);
                popUpParam.AddRule(LayoutRules.AlignParentBottom);
                mPopupControl.mInformationView.mMainView.LayoutParameters = popUpParam;

                if (mPopupControl.ChildCount > 0)
                {
                    mPopupControl.RemoveViewAt(0);
                }

                mPopupControl.AddView(mPopupControl.mInformationView, 0);

                mPopupControl.mPopupType = MxConstants.MX_POPUP_TYPE.POPUP_TYPE_INFORMATION;
                mPopupControl.hidePopUpControl();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return mPopupControl;
        }


        /// <summary>
        /// Puts the shared overlay into the page's window as a full-size content view, doing so on
        /// the UI thread, and returns it.
        /// </summary>
        private MxPopupControlView attachedToWindow(Activity page)
        {
            MxPopupControlView mPopupControl = null;
            try
            {
                mPopupControl = sharedPopUp;

                MxUtils.runOnMainUIThread(() =>
                {
                    //setup background transparent color
                    mPopupControl.SetBackgroundColor(Color.Transparent);

                    //Parameters
                    ViewGroup.LayoutParams popUpControlParam = new ViewGroup.LayoutParams(-1, -1);

                    //setup window properties
                    Android.Views.Window window = page.Window;

                    // A view can have only one parent, and adding one that still has a parent
                    // throws, so this view is first detached from any earlier page.
                    var parent = this.Parent as ViewGroup;
                    if (parent != null)
                    {
                        parent.RemoveView(this);
                    }
                    // MATCH_PARENT in both directions makes the transparent overlay cover the
                    // whole window above the page's existing content.
                    window.AddContentView(mPopupControl, popUpControlParam);
                }, false);
            }
            catch (Exception e1)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
            return mPopupControl;
        }


        /// <summary>
        /// Stops and disposes a running auto-hide timer and sets the shared overlay to Gone, on the
        /// UI thread; a timer that is not enabled is left alone.
        /// </summary>
        public void hidePopUpControl()
        {
            try
            {
                MxUtils.runOnMainUIThread(() =>
                {
                    if (mTimer != null)
                    {
                        if (mTimer.Enabled == true)
                        {
                            // Unhooking first means later ticks no longer reach timerElapsed. The
                            // timer repeats by default, so it must be stopped here.
                            mTimer.Elapsed -= timerElapsed;
                            mTimer.Stop();
                            mTimer.Close();
                            mTimer.Dispose();
                        }
                    }
                    sharedPopUp.Visibility = ViewStates.Gone;
                }, false);
            }
            catch (Exception e1)
            {
                Console.WriteLine("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, e1.Message);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread each time the interval passes.
        /// </summary>
        void timerElapsed(object sender, ElapsedEventArgs e)
        {
            hidePopUpControl();
        }

        // Replaces the auto-hide timer, so an earlier one never hides a later popup
        void startHideTimer(double interval)
        {
            if (mTimer != null)
            {
                mTimer.Elapsed -= timerElapsed;
                mTimer.Stop();
                mTimer.Dispose();
            }
            // The interval is in milliseconds: with the default of 3500 the popup hides about 3.5
            // s after it is shown. AutoReset defaults to true, so the timer keeps firing until
            // hidePopUpControl stops it.
            mTimer = new Timer(interval);
            mTimer.Elapsed += timerElapsed;
            mTimer.Start();
        }


        /// <summary>
        /// Shows the child that matches mPopupType; a null or empty message keeps the text set at
        /// init time. Only the toast starts an auto-hide timer, with timeOutTimeInMili defaulting
        /// to 3500 ms, while indicators and alerts stay until hidePopUpControl runs.
        /// </summary>
        public void showPopControl(string strMessage, int timeOutTimeInMili = timerToHide)
        {
            try
            {
                MxUtils.runOnMainUIThread(() =>
                {
                    // The overlay is hidden first; each case below makes it visible again. The
                    // information type and any other type have no case, so for them it stays Gone.
                    this.Visibility = ViewStates.Gone;
                    switch (mPopupType)
                    {
                        case MxConstants.MX_POPUP_TYPE.POPUP_TYPE_TOAST:
                            {
                                if (string.IsNullOrEmpty(strMessage) == false)
                                {
                                    mToastView.mToastLabel.Text = strMessage;
                                }

                                this.BringChildToFront(mToastView);
                                mToastView.Visibility = ViewStates.Visible;
                                this.Visibility = ViewStates.Visible;

                                startHideTimer(timeOutTimeInMili);
                            }
                            break;

                        case MxConstants.MX_POPUP_TYPE.POPUP_TYPE_INDICATOR:
                            {
                                if (string.IsNullOrEmpty(strMessage) == false)
                                {
                                    mIndicatorView.mProgressLabel.Text = strMessage;
                                }

                                this.BringChildToFront(mIndicatorView);
                                mIndicatorView.Visibility = ViewStates.Visible;
                                this.Visibility = ViewStates.Visible;
                            }
                            break;

                        case MxConstants.MX_POPUP_TYPE.POPUP_TYPE_ALERT:
                            {
                                if (string.IsNullOrEmpty(strMessage) == false)
                                {
                                    mAlertView.mAlertMsgLabel.Text = strMessage;
                                }

                                this.BringChildToFront(mAlertView);
                                mAlertView.Visibility = ViewStates.Visible;
                                this.Visibility = ViewStates.Visible;
                            }
                            break;
                    }
                }, false);
            }
            catch (Exception e1)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
        }

        /// <summary>
        /// Updates and shows the information panel with a 3500 ms auto-hide; it does nothing unless
        /// the last init call set the information type.
        /// </summary>
        public void showInfoPopControl(string DeviceString, string CameraString)
        {
            try
            {
                // When called from another thread, the method re-posts itself to the main looper
                // and returns; the repeated call then passes this check and does the work.
                if (Looper.MainLooper.Thread != Java.Lang.Thread.CurrentThread())
                {
                    using (Handler handler = new Handler(Looper.MainLooper))
                    {
                        handler.Post(() =>
                        {
                            showInfoPopControl(DeviceString, CameraString);
                        });
                    }
                    return;
                }

                if (this.mPopupType == MxConstants.MX_POPUP_TYPE.POPUP_TYPE_INFORMATION)
                {
                    mInformationView.mDeviceLabel.Text = DeviceString;
                    mInformationView.mCamNameLabel.Text = CameraString;
                    this.BringChildToFront(mInformationView);
                    mInformationView.Visibility = ViewStates.Visible;
                    this.Visibility = ViewStates.Visible;

                    startHideTimer(timerToHide);
                }
            }
            catch (Exception e1)
            {
                Console.WriteLine("{0} - {1}, {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, e1.Message);
            }
        }


        /// <summary>
        /// Callback from the alert view. It hides the overlay, then forwards the button tag to the
        /// listener that the last init call stored on the shared instance, if that page implements
        /// IMxPopupControl.
        /// </summary>
        public void mxAlertButtonPressedWithIndex(int tag)
        {
            try
            {
                hidePopUpControl();
                if (MxPopupControlView.sharedPopup.mPopupListner != null)
                {
                    MxPopupControlView.sharedPopup.mPopupListner.mxAlertButtonPressedWithIndex(tag);
                }
            }
            catch (Exception e1)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
        }
    }
}
