/*
 * An auto-hiding toolbar. Subclasses fill mToolBarOptions or mRPBToolBarOptions and then call
 * prepareView or prepareRPBView, which tag each button with its dictionary key and wire its touch
 * and focus events to this class. Clicks and focus changes call showToolBar, which restarts a
 * System.Timers countdown and makes the bar visible. When the timer fires in landscape or on TV,
 * hideToolBar closes the timer, reposts itself to the main looper and hides the bar there, unless
 * a touch is still down. isTouchDown is the state shared between the touch handlers and the hide
 * step.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Timers;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeldaLor;

namespace DorriTor
{
  public class MxBaseToolBar : RelativeLayout
  {
    Timer mTimer;

    public Dictionary<int, MxToolBarImageButton> mToolBarOptions { get; set; }
    public Dictionary<int, View> mRPBToolBarOptions { get; set; }

    /// <summary>
    /// Countdown length in seconds. showToolBar multiplies it by 1000, so 10 gives a 10000 ms
    /// interval.
    /// </summary>
    protected int timerTimeInSec = 10;
    /// <summary>
    /// When false, clicks and focus changes do not call showToolBar, so they never start a timer.
    /// </summary>
    protected bool shouldUseTimer = true;

    /// <summary>
    /// Set on touch down and cleared on touch up inside. While it is true, hideToolBar leaves the
    /// bar visible unless the hide is forced.
    /// </summary>
    public bool isTouchDown = false;

    public MxBaseToolBar(Context context, IAttributeSet attrs) : base(context, attrs)
    {

    }

    protected MxBaseToolBar(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
    : base(javaReference, transfer)
    {
    }

    public MxBaseToolBar(Context context) : base(context)
    {

    }

    public MxBaseToolBar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {

    }

    protected virtual void prepareView()
    {
      try {
        // mToolBarOptions must be assigned first. If it is null, the exception is caught and
        // logged and nothing is wired. Calling this again subscribes each handler a second time.
        foreach (var button in mToolBarOptions)
        {
          MxToolBarImageButton toolBarBtn = button.Value;
          toolBarBtn.mTag = button.Key;

          toolBarBtn.mOnBtnTouchUpInside += new EventHandler(onToolBarItemClicked);
          toolBarBtn.mOnBtnTouchDown += new EventHandler(onSubViewTouchDown);
          toolBarBtn.mOnFocusChange += new EventHandler(onToolbarItemFocusChange);
        }
      }
      catch (Exception ex) {
        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                            MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
      }
    }

    protected virtual void prepareRPBView()
    {
      try {
        foreach (var button in mRPBToolBarOptions)
        {
          View toolBarBtn = mRPBToolBarOptions[button.Key];
          // Only the exact type matches. Anything else, subclasses included, goes to the text-view
          // branch, where a failed cast throws, stops the loop and is logged.
          if (toolBarBtn.GetType() == typeof(MxToolBarImageButton))
          {
            (toolBarBtn as MxToolBarImageButton).mTag = button.Key;
            (toolBarBtn as MxToolBarImageButton).mOnBtnTouchUpInside += new EventHandler(onToolBarItemClicked);
            (toolBarBtn as MxToolBarImageButton).mOnBtnTouchDown += new EventHandler(onSubViewTouchDown);
            (toolBarBtn as MxToolBarImageButton).mOnFocusChange += new EventHandler(onToolbarItemFocusChange);
          }
          else
          {
            (toolBarBtn as MxToolBarTextView).SetHighlightColor(Color.Transparent);
            (toolBarBtn as MxToolBarTextView).mTag = button.Key;
          }
        }
      }
      catch (Exception ex) {
        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                            MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
      }
    }

    private void onTimerElapsed(System.Object sender, ElapsedEventArgs e)
    {
      // This runs on a timer thread. In portrait off TV nothing hides and the auto-resetting timer
      // keeps firing each interval.
      if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape || MxApplication.mIsRunningOnTV) {
        hideToolBar();
      }
    }

    void onSubViewTouchDown(object sender, EventArgs e)
    {
      try {
        isTouchDown = true;
      }
      catch (Exception ex) {
        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                              MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
      }
    }

    public virtual void onToolbarItemFocusChange(object sender, EventArgs e)
    {
      try {
        if (shouldUseTimer) {
          showToolBar();
        }
      }
      catch (Exception ex) {
        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                              MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
      }
    }

    public virtual void onToolBarItemClicked(object sender, EventArgs e)
    {
      try {
        View btn = sender as View;
        if (btn != null) {
          isTouchDown = false;
          System.Console.WriteLine("Tap Tag - " + btn.Tag);
          if (shouldUseTimer) {
            showToolBar();
          }
        }
      }
      catch (Exception ex) {
        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                              MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
      }
    }

    ////BrilarixSight ToolBar toggle
    public void showToolBar()
    {
      try {
        // The timer is created lazily. On later calls, Stop then Start restarts the full
        // countdown, so each interaction pushes the hide back.
        if (mTimer == null) {
          mTimer = new Timer();
          mTimer.Interval = timerTimeInSec * 1000;
          mTimer.Elapsed += new ElapsedEventHandler(onTimerElapsed);
        }
        else {
          mTimer.Stop();
        }

        mTimer.Start();
       Visibility = ViewStates.Visible;
      }
      catch (Exception ex) {
        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                              MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
      }
    }

    public void hideToolBar(bool hideForceFully = false)
    {
      try
      {
        // The timer is closed only while it is enabled. After a hide it is null, so the next
        // showToolBar builds a fresh one.
        if (mTimer != null && mTimer.Enabled)
        {
          mTimer.Close();
          mTimer.Elapsed -= new ElapsedEventHandler(onTimerElapsed);
          mTimer = null;
        }
        // Views may be changed only on the UI thread, so a call from the timer thread is reposted
        // to the main looper and this call returns. The reposted call finds the timer already
        // cleared.
        if (Looper.MainLooper.Thread != Java.Lang.Thread.CurrentThread())        {
          using (var foo = new Handler(Looper.MainLooper))
          {
            foo.Post(() => { hideToolBar(hideForceFully); });
          }
          return;
        }
        // A touch that is still held keeps the bar shown; hideForceFully overrides that.
        if (!isTouchDown || hideForceFully)
        {
          Visibility = ViewStates.Gone;
        }
      }
      catch (Exception ex)
      {
        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                              MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
      }
    }

    public override ViewStates Visibility {
      get { return base.Visibility; }
    }
  }
}
