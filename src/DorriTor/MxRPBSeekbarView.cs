/*
 * Provides a playback timeline control that inflates a layout with a scrollable ruler, a time
 * label and an hour-scale picker, and relays between that ruler and a delegate. Outside calls that
 * set data, time or scale are forwarded to the ruler, some of them marshalled to the main UI
 * thread first. The ruler calls back through IMxSeekScrollView with the time text and with
 * seek-and-play and reload requests, which this view shows or passes on to mDelegate. The current
 * scale lives in mCurGourFormat and changes when one of the four scale options is tapped, which
 * also collapses the picker and notifies the delegate. prepareUI must run before any other member,
 * since the methods use the views it looks up.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Media;
using Android.Net;
using Android.Runtime;
using DorriTor;
using MeldaLor;
using Android.Content.Res;

namespace DorriTor
{
    /// <summary>
    /// Acts as its own click listener for the scale texts and as the callback target of its ruler.
    /// </summary>
    public class MxRPBSeekbarView : LinearLayout, View.IOnClickListener, IMxSeekScrollView
    {
        private Context mCtx;
        /// <summary>
        /// Starts as the 24-hour scale in prepareUI and is updated only by setHourFormat; the
        /// public setHourFormate hands a scale to the ruler without touching this field.
        /// </summary>
        private Seekbar_Hour_Formate_e mCurGourFormat;
        private MxSeekScrollView mScrollView;
        private TextView mtxtScrollTime;
        private View mCenterView;
        public FrameLayout mHrSelectionFrame;
        private TextView mHrTxt;
        private TextView m3HrsTxt;
        private TextView m6HrsTxt;
        private TextView m12HrsTxt;
        private TextView m24HrsTxt;
        private MxRPBPlayer mRPBPlayer;

        /// <summary>
        /// Optional receiver of scale, seek and reload notifications; every use checks it for null
        /// first, so with none set these events are dropped.
        /// </summary>
        public IMxPlayBackSeekBar mDelegate;
        public bool mIsSeekEnable;
        public bool mIsUserInteractionOn;
        public double mSeekFrameTime;

        public MxRPBSeekbarView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            mCtx = context;
            prepareUI();
        }

        public MxRPBSeekbarView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            mCtx = context;
            prepareUI();
        }

        public MxRPBSeekbarView(Context context) : base(context)
        {
            mCtx = context;
            prepareUI();
        }

        /// <summary>
        /// Runtime handle constructor; it does not inflate the layout, so the view fields stay null
        /// for instances created this way.
        /// </summary>
        protected MxRPBSeekbarView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
        }

        private void prepareUI()
        {
            try
            {
                var inflater = (LayoutInflater)mCtx.GetSystemService(Context.LayoutInflaterService);
                // Attaching to this LinearLayout makes the inflated views its children, which is
                // what lets the FindViewById calls below find them.
                inflater.Inflate(Resource.Layout.MxSeekbarEventsView, this, true);
                mtxtScrollTime = FindViewById<TextView>(Resource.Id.txtScrollTime);
                mCenterView = FindViewById<View>(Resource.Id.centerView);
                mScrollView = FindViewById<MxSeekScrollView>(Resource.Id.srScrollView);
                mHrSelectionFrame = FindViewById<FrameLayout>(Resource.Id.hr_selection_frame);
                mHrTxt = FindViewById<TextView>(Resource.Id.hr_scale_txt);
                m3HrsTxt = FindViewById<TextView>(Resource.Id.scale_3hrs_txt);
                m6HrsTxt = FindViewById<TextView>(Resource.Id.scale_6hrs_txt);
                m12HrsTxt = FindViewById<TextView>(Resource.Id.scale_12hrs_txt);
                m24HrsTxt = FindViewById<TextView>(Resource.Id.scale_24hrs_txt);

                // Without this registration the ruler has nowhere to send onSeekTimeChanged,
                // RulerSeekAndPlay or reloadTimerRuler.
                mScrollView.setSeekScrollViewDelegate(this);

                // Label text matches the initial scale stored at the end of this block.
                mHrTxt.Text = "24hr";

                mHrTxt.SetOnClickListener(this);
                m3HrsTxt.SetOnClickListener(this);
                m6HrsTxt.SetOnClickListener(this);
                m12HrsTxt.SetOnClickListener(this);
                m24HrsTxt.SetOnClickListener(this);

                mCurGourFormat = Seekbar_Hour_Formate_e.Hour_Formate_24;
            }
            catch (Exception ex)
            {
                // If inflation or a lookup fails, the error is only logged and later fields stay
                // null.
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Applies a scale picked by the user on the main UI thread; for example Hour_Formate_6
        /// sets the label to "6hr", collapses the picker, sends the scale to the ruler and reports
        /// it to the delegate. A value outside the four cases leaves the prefix empty, giving just
        /// "hr".
        /// </summary>
        private void setHourFormat(Seekbar_Hour_Formate_e format)
        {
            try
            {
                MxUtils.runOnMainUIThread(() =>
                {
                    string s = "";

                    switch (format)
                    {
                        case Seekbar_Hour_Formate_e.Hour_Formate_3: s = "3"; break;
                        case Seekbar_Hour_Formate_e.Hour_Formate_6: s = "6"; break;
                        case Seekbar_Hour_Formate_e.Hour_Formate_12: s = "12"; break;
                        case Seekbar_Hour_Formate_e.Hour_Formate_24: s = "24"; break;
                    }

                    mCurGourFormat = format;
                    mHrTxt.Text = s + "hr";
                    // False means show the label and hide the selection frame, closing the picker
                    // after a pick.
                    hrourScaleFrameHide(false);
                    mScrollView.setHourFormate(mCurGourFormat);

                    if (mDelegate != null)
                    {
                        mDelegate.hourScaleChanged(mCurGourFormat);
                    }

                }, false);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void setRPBPlayer(MxRPBPlayer player)
        {
            try
            {
                mRPBPlayer = player;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Each event list is optional and defaults to null; the call goes straight to the ruler on
        /// the calling thread, unlike setSeekBarTime, which posts to the UI thread.
        /// </summary>
        public void setSeekBarData(Seekbar_Hour_Formate_e hourFormate, List<double> arrRecordings = null, List<double> arrEvents = null, List<double> arrMotionEvents = null, List<double> arrDeviceRec = null)
        {
            try
            {
                mScrollView.setSeekBarData(hourFormate, arrRecordings, arrEvents, arrMotionEvents, arrDeviceRec);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Changes only the ruler's scale; the label, mCurGourFormat and the delegate are left as
        /// they were, unlike setHourFormat.
        /// </summary>
        public void setHourFormate(Seekbar_Hour_Formate_e hourformate)
        {
            try
            {
                mScrollView.setHourFormate(hourformate);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Moves the ruler to the given time, posted to the main UI thread so it can be called from
        /// a player thread.
        /// </summary>
        public void setSeekBarTime(double timeStemp)
        {
            try
            {
                MxUtils.runOnMainUIThread(() =>
                {
                    mScrollView.setSeekBarTime(timeStemp);

                }, false);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// The four option texts choose a scale; tapping the collapsed label opens the picker and
        /// reports the unchanged current scale to the delegate. This handler has no exception
        /// guard.
        /// </summary>
        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.scale_3hrs_txt:
                    setHourFormat(Seekbar_Hour_Formate_e.Hour_Formate_3);
                    break;
                case Resource.Id.scale_6hrs_txt:
                    setHourFormat(Seekbar_Hour_Formate_e.Hour_Formate_6);
                    break;
                case Resource.Id.scale_12hrs_txt:
                    setHourFormat(Seekbar_Hour_Formate_e.Hour_Formate_12);
                    break;
                case Resource.Id.scale_24hrs_txt:
                    setHourFormat(Seekbar_Hour_Formate_e.Hour_Formate_24);
                    break;
                case Resource.Id.hr_scale_txt:
                    hrourScaleFrameHide(true);
                    if (mDelegate != null)
                    {
                        mDelegate.hourScaleChanged(mCurGourFormat);
                    }
                    break;
            }
        }

        /// <summary>
        /// Ruler callback that shows the time text under the ruler; the curHour argument is not
        /// used here.
        /// </summary>
        public void onSeekTimeChanged(string timeString, Seekbar_Hour_Formate_e curHour)
        {
            try
            {
                MxUtils.runOnMainUIThread(() =>
                {
                    if (mtxtScrollTime != null)
                    {
                        mtxtScrollTime.Text = timeString;
                    }

                }, false);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Ruler callback when the user lands on a time; only the seconds value reaches the
        /// delegate, and curHour is dropped.
        /// </summary>
        public void RulerSeekAndPlay(double totalSeconds, Seekbar_Hour_Formate_e curHour)
        {

            try
            {
                if (mDelegate != null)
                {
                    mDelegate.seekAndPlaySeekBar(totalSeconds);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Ruler callback forwarded to the delegate as a reload request.
        /// </summary>
        public void reloadTimerRuler()
        {
            try
            {
                if (mDelegate != null)
                {
                    mDelegate.reloadTimerRPB();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// True shows the selection frame and hides the label, false does the reverse, so after a
        /// call exactly one of the two is visible. It does not switch threads itself; in this class
        /// it is called from the click handler and from inside setHourFormat's main-thread block.
        /// </summary>
        public void hrourScaleFrameHide(bool show)
        {

            if (show)
            {
                mHrTxt.Visibility = ViewStates.Gone;
                mHrSelectionFrame.Visibility = ViewStates.Visible;
            }
            else
            {
                mHrSelectionFrame.Visibility = ViewStates.Gone;
                mHrTxt.Visibility = ViewStates.Visible;
            }

        }

    }
}
