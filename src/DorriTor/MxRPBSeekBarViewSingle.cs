/*
 * Provides a playback scrubber: a seek bar whose progress counts seconds from a start time, with a
 * current-time label and an end label. setTimes parses the start and end strings and sets the
 * bar's maximum to the span in seconds, and it must come before any position update.
 * setSeekBarTime then turns Unix-epoch timestamps into a progress value and a label on the UI
 * thread. A drag switches the view into a user state in which outside updates are ignored and the
 * label follows the thumb. On release, the chosen moment is sent to a weakly held delegate, with
 * SeekStatus and the progress fields carrying the drag state between the seek bar callbacks.
 */
using System;

using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeldaLor;
using System.Reflection;

namespace DorriTor
{
    public class MxRPBSeekBarViewSingle : LinearLayout, SeekBar.IOnSeekBarChangeListener
    {
        private Context mContext;
        /// <summary>
        /// Held weakly so this view does not keep its delegate alive. Once that object is collected
        /// the getter yields null and the delegate calls are skipped.
        /// </summary>
        private WeakReference _Delegate;

        public IMxPlayBackSeekBarSingle mDelegate
        {
            get
            {
                if (_Delegate != null)
                {
                    return _Delegate.Target as IMxPlayBackSeekBarSingle;
                }
                return null;
            }

            set
            {
                // A null value is ignored, so the delegate cannot be cleared through this setter.
                if (value != null)
                {
                    _Delegate = new WeakReference(value);
                }
            }
        }
        const long SecondsInHour = 24 * 3600;
        public SeekBar mSeekBar;
        TextView mStartTime;
        TextView mEndTime;
        MxRPBPlayer mRPBPlayer;
        /// <summary>
        /// While this is false, setSeekBarTime ignores playback updates. A drag clears it, and
        /// nothing in this class sets it back to true.
        /// </summary>
        public bool mIsSeekEnable = true;
        double mCurTimePosition;
        double mMaxLimit = 0;
        public double mSeekFrameTime { get; private set; }
        /// <summary>
        /// startDateTime is the moment that progress 0 stands for. mDateCompair holds only its time
        /// of day, placed on the first day of year 1.
        /// </summary>
        DateTime startDateTime, endDateTime, dt1970, mDateCompair;
        /// <summary>
        /// Span from start to end in whole seconds, also used as the seek bar's maximum.
        /// </summary>
        int totalSecs = 0;
        public bool mIsUserInteractionOn { get; private set; } = false;
        bool isDateCompairSet = false;

        public int mProgress => mSeekBar.Progress;

        /// <summary>
        /// Drag state: OnMove while playback drives the bar, OnDrag while the user holds the thumb,
        /// and OnStop from release until the next playback update.
        /// </summary>
        const int SeekStatus_OnMove = 0;
        const int SeekStatus_OnDrag = 1;
        const int SeekStatus_OnStop = 2;
        int SeekStatus = SeekStatus_OnMove;
        /// <summary>
        /// Progress when the drag began, compared on release to tell a real move from a tap.
        /// </summary>
        int inStartProgress = 0;
        int inStopProgress = 0;

        public MxRPBSeekBarViewSingle(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            mContext = context;
            prepareUI();
        }

        public MxRPBSeekBarViewSingle(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            mContext = context;
            prepareUI();
        }

        public MxRPBSeekBarViewSingle(Context context) : base(context)
        {
            mContext = context;
            prepareUI();
        }

        protected MxRPBSeekBarViewSingle(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
        }


        void prepareUI()
        {
            try
            {
                var inflater = (LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService);
                // Attaches the inflated layout to this view, so the child lookups below search
                // inside it.
                inflater.Inflate(Resource.Layout.seekbar_view_single, this, true);

                mSeekBar = FindViewById<SeekBar>(Resource.Id.seek_bar);
                mStartTime = FindViewById<TextView>(Resource.Id.pb_sliderstart);
                mEndTime = FindViewById<TextView>(Resource.Id.pb_sliderend);

                mSeekBar.SetOnSeekBarChangeListener(this);
                dt1970 = new DateTime(1970, 1, 1);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        double getSecondsFromTimeStemp(double timeStamp)
        {
            double seconds = 0;
            try
            {
                // The timestamp becomes a wall-clock time, and the result is its distance in
                // seconds from startDateTime. For example, a 10:00:00 start and a timestamp for
                // 10:01:30 the same day give 90. Errors give 0.
                var dateTime = convertTimeStempToDateTime(timeStamp);
                seconds = dateTime.Subtract(startDateTime).TotalSeconds;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return seconds;
        }

        DateTime convertTimeStempToDateTime(double timeStamp)
        {
            // No time zone is applied: epoch seconds map straight onto the same clock values that
            // startDateTime was parsed into.
            DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0);
            dtDateTime = dtDateTime.AddSeconds(timeStamp);
            return dtDateTime;
        }

        string[] getHourFromSeconds(float numberOfSeconds, string seprator)
        {
            string timeStr = "";
            int seconds = 0;
            try
            {
                TimeSpan t = TimeSpan.FromSeconds(numberOfSeconds);
                if (seprator != "")
                {
                    // A custom TimeSpan format needs literal characters escaped, so the separator
                    // gets a leading backslash. An empty separator gives hhmmss.
                    seprator = @"\" + seprator;
                }
                // hh is only the hours part of the span, so 3725 seconds with ':' give 01:02:05,
                // and whole days are dropped.
                string answer = @"hh" + seprator + "mm" + seprator + "ss";

                timeStr = t.ToString(answer);

                // The span is read as a time on the first day of year 1, and the start's time of
                // day is subtracted. With a 10:00:00 start, 36090 seconds give 90.
                seconds = (int)(new DateTime(t.Ticks) - mDateCompair).TotalSeconds;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return new string[] { timeStr, seconds.ToString() };
        }

        DateTime getDateTimeFromCMDTime(string cmdTime)
        {
            try
            {
                // The command time is a fixed 14-digit string: day, month, four-digit year, hour,
                // minute and second, each two digits except the year.
                var DD = int.Parse(cmdTime.Substring(0, 2));
                var MM = int.Parse(cmdTime.Substring(2, 2));
                var YYYY = int.Parse(cmdTime.Substring(4, 4));
                var hh = int.Parse(cmdTime.Substring(8, 2));
                var mm = int.Parse(cmdTime.Substring(10, 2));
                var ss = int.Parse(cmdTime.Substring(12, 2));

                return new DateTime(YYYY, MM, DD, hh, mm, ss);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            // Reached only after a parse error, and yields DateTime.MinValue.
            return new DateTime();
        }

        protected double getTimeStampFromDateTime(DateTime dateTime)
        {
            double timestamp = 0;
            try
            {
                // Inverse of convertTimeStempToDateTime: seconds from the Unix epoch with no time
                // zone shift.
                timestamp = (dateTime - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return timestamp;
        }

        public void setDelegate(IMxPlayBackSeekBarSingle RPBdelegate)
        {
            try
            {
                mDelegate = RPBdelegate;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void setTimes(string starttime, string endtime, string starttimeCMD, string endtimeCMD)
        {
            try
            {
                mStartTime.Text = starttime;
                mEndTime.Text = endtime;

                // Start and end must be parsed before any position update, since every progress
                // value is counted from startDateTime.
                startDateTime = getDateTimeFromCMDTime(starttimeCMD);
                endDateTime = getDateTimeFromCMDTime(endtimeCMD);

                // A 10:00:00 start and an 11:00:00 end on the same day give 3600, so the bar runs
                // from 0 to 3600.
                totalSecs = (int)(endDateTime - startDateTime).TotalSeconds;

                // Only the start's time of day is kept, for the second value returned by
                // getHourFromSeconds.
                mDateCompair = new DateTime(1, 1, 1, startDateTime.Hour, startDateTime.Minute, startDateTime.Second);

                mSeekBar.Max = totalSecs;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void setStartTime(string starttime)
        {
            try
            {
                mStartTime.Text = starttime;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void setEndTime(string endtime)
        {
            try
            {
                mEndTime.Text = endtime;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void setRPBPlayer(MxRPBPlayer player)
        {
            try
            {
                mRPBPlayer = player;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void setSeekBarTime(double timeStamp)
        {
            try
            {
                // Playback updates are dropped once a drag has begun, so they cannot move the
                // thumb away from under the user.
                if (!mIsSeekEnable)
                {
                    return;
                }

                var numberOfSecs = getSecondsFromTimeStemp(timeStamp);
                // A zero timestamp resets to the start instead of measuring from the epoch, which
                // would give a large negative offset.
                if (timeStamp == 0)
                {
                    numberOfSecs = 0;
                }

                mCurTimePosition = numberOfSecs;
                sendSeekBarTimeChanged((float)numberOfSecs);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        void sendSeekBarTimeChanged(float numberOfSecs)
        {
            DateTime currentSeekDate;
            try
            {
                // The label time is computed before posting, so the UI action shows the same
                // moment as the progress it sets.
                currentSeekDate = startDateTime.AddSeconds(numberOfSecs);
                MxUtils.runOnMainUIThread(() =>
                {
                    if (SeekStatus == SeekStatus_OnMove)
                    {
                        // The cast truncates, so 90.7 seconds becomes progress 90.
                        mSeekBar.Progress = (int)numberOfSecs;
                    }
                    else
                    {
                        mSeekBar.Progress = (int)numberOfSecs;
                        // The first playback update after a release also returns the state to
                        // OnMove, ending the OnStop phase.
                        SeekStatus = SeekStatus_OnMove;
                    }
                    mStartTime.Text = currentSeekDate.ToString("HH:mm:ss");
                });
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        
        public void setToStop()
        {
            MxUtils.runOnMainUIThread(() =>
            {
                try
                {
                    // Stopping puts the label back on the start time and the thumb back at 0.
                    mStartTime.Text = string.Format("{0:00}:{1:00}:{2:00}", startDateTime.Hour, startDateTime.Minute, startDateTime.Second);
                    mSeekBar.Progress = 0;
                }
                catch (Exception e)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
                }

            });
        }

        public void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser)
        {
            try
            {

                // Setting Progress from code also raises this callback. The state check lets only
                // a user drag rewrite the label; for example, progress 90 after a 10:00:00 start
                // shows 10:01:30.
                if (SeekStatus == SeekStatus_OnDrag)
                {
                    DateTime currentSeek = startDateTime.AddSeconds(seekBar.Progress);
                    mStartTime.Text = string.Format("{0:00}:{1:00}:{2:00}", currentSeek.Hour, currentSeek.Minute, currentSeek.Second);
                }

            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void OnStartTrackingTouch(SeekBar seekBar)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name));
                SeekStatus = SeekStatus_OnDrag;
                // Kept so the release can tell whether the thumb actually moved.
                inStartProgress = seekBar.Progress;

                // From here on, playback updates are ignored, and mIsUserInteractionOn tells
                // outside code that a drag is in progress.
                mIsSeekEnable = false;
                mIsUserInteractionOn = true;

                if (mDelegate != null)
                {
                    mDelegate.reloadTimer_MxSeek();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public void OnStopTrackingTouch(SeekBar seekBar)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name));
                // OnStop lasts until the next playback update sets OnMove again.
                SeekStatus = SeekStatus_OnStop;
                mIsUserInteractionOn = false;

                // Releasing where the drag began counts as no move, and no seek is sent.
                if (inStartProgress != seekBar.Progress)
                {
                    inStopProgress = seekBar.Progress;

                    var pSeekDate = startDateTime;
                    // Progress is seconds from the start, so progress 90 with a 10:00:00 start
                    // seeks to 10:01:30.
                    pSeekDate = pSeekDate.AddSeconds(seekBar.Progress);
                    if (mDelegate != null)
                    {
                        mDelegate.seekAndPlaySeekBar_MxSeek(pSeekDate);
                    }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
    }
}
