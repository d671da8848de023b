/*
 * Draws a horizontally scrolling 24-hour ruler and maps its scroll offset to a time of day. Once
 * the window gains focus, 24 hour cells are built inside a cell container that sits between two
 * spacer views, each half the view's measured width. The pixel scale is the container width
 * divided by 86400 seconds. While a finger is down, scroll changes are converted to seconds and
 * reported through onSeekTimeChanged. After release, ScrollX is polled every mDelay ms until it
 * stops moving, then RulerSeekAndPlay gets the final seconds. setSeekBarData hands each hour cell
 * its recording, event and motion marks, and setSeekBarTime scrolls to a timestamp's time of day.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeldaLor;
using Java.Lang;

namespace DorriTor
{
    public class MxSeekScrollView : HorizontalScrollView, ViewTreeObserver.IOnScrollChangedListener, View.IOnTouchListener
    {
        /// <summary>
        /// Used as the number of seconds spanned by the whole cell container. The conversions below
        /// divide the container width by it, or divide it by that width.
        /// </summary>
        private const long SecondsInHour = 86400;
        /// <summary>
        /// Set from the view's own Context in each public constructor and used to inflate the
        /// layout and to build cells.
        /// </summary>
        private Context mCtx;
        /// <summary>
        /// Hour cells in order, index 0 to 23; PrepareStartTask and findCellIFromArrWith index it
        /// by hour of day. It stays empty until postUIInit runs.
        /// </summary>
        private List<MxSeekbarCell> mSeekCellList;
        /// <summary>
        /// Pixel width of the cell container, read after layout in reloadSeekCell. It stays 0 until
        /// the first such read, and getSecPerPixel returns 0 while it is 0.
        /// </summary>
        private float mCurCellContainerW;

        /// <summary>
        /// Width given to every cell by calculateWidth. With Width 1080 it is 45 in 24-hour mode
        /// and 90 in 12-hour mode.
        /// </summary>
        private int mPerCellWidth;
        private const int CELL_COUNT = 24;
        /// <summary>
        /// Label step: a cell shows its hour number only when its index is a multiple of this
        /// value.
        /// </summary>
        private int mWidthMultipTxt;
        /// <summary>
        /// Seconds of day of the current ruler position. It is updated by setSeekBarTime and by
        /// scrollViewDidEndScrolling, and compared against incoming times to filter them after a
        /// seek.
        /// </summary>
        private double mCurTimePosition;

        private LinearLayout mHoriContainer;
        private View mLeftView;
        private View mRightView;
        private LinearLayout mCellContainerView;
        /// <summary>
        /// Receiver of time-changed, seek-and-play and reload callbacks; every call checks it for
        /// null first.
        /// </summary>
        private IMxSeekScrollView mDelegate;

        /// <summary>
        /// Polling task that detects the end of a fling. It is created in OnWindowFocusChanged, so
        /// startScrollTask relies on focus having been gained once.
        /// </summary>
        private Runnable mScrollerTask;
        /// <summary>
        /// ScrollX sample from the previous poll; an unchanged value means scrolling has stopped.
        /// </summary>
        private int mInitialPosition;
        /// <summary>
        /// Milliseconds used for the scroll poll and for the deferred relayout steps.
        /// </summary>
        private int mDelay = 100;

        /// <summary>
        /// Flat list of start/stop timestamp pairs, so index i is a start and i + 1 is its stop.
        /// </summary>
        List<double> mArrRecordings;
        /// <summary>
        /// Single event timestamps, one mark each.
        /// </summary>
        List<double> mArrEvents;
        /// <summary>
        /// Start/stop timestamp pairs where either member may be -1 to mark a missing end.
        /// </summary>
        List<double> mArrMotionEvents;
        /// <summary>
        /// Start/stop timestamp pairs, handled like mArrRecordings but flagged as device data.
        /// </summary>
        List<double> mArrDeviceRecordings;

        /// <summary>
        /// Selects which per-cell list findCellIFromArrWith appends to.
        /// </summary>
        enum EVENT_TYPE
        {
            EVENT_RECORDING = 0,
            EVENT_MOTION = 1,
            EVENT_DEVICE = 2

        }

        /// <summary>
        /// Seek state. NoSeek and Started let scroll changes be reported. Started also makes
        /// setSeekBarTime ignore updates. Seek_Left and Seek_Right make setSeekBarTime drop times
        /// on one side of mCurTimePosition until a time on the other side arrives.
        /// </summary>
        private const int SeekStatus_NoSeek = 0;
        private const int SeekStatus_Started = 1;
        private const int SeekStatus_Seek_Left = 2;
        private const int SeekStatus_Seek_Right = 3;

        private int mSeekStatus;

        /// <summary>
        /// Each public constructor inflates the layout immediately through prepareUI. Cells are not
        /// built yet because the width is unknown.
        /// </summary>
        public MxSeekScrollView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            mCtx = Context;
            prepareUI();
        }

        public MxSeekScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            mCtx = Context;
            prepareUI();
        }

        public MxSeekScrollView(Context context) : base(context)
        {
            mCtx = Context;
            prepareUI();
        }

        /// <summary>
        /// Used by the runtime to wrap an existing Java peer. It skips prepareUI, so the inflated
        /// child fields stay null on this path.
        /// </summary>
        protected MxSeekScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Zoom level. It decides how wide each cell is, and so how many seconds one scrolled pixel
        /// represents.
        /// </summary>
        public Seekbar_Hour_Formate_e mHourFormate { get; private set; }

        /// <summary>
        /// After a rotation or other configuration change, the format is reapplied after mDelay so
        /// that cell widths are recomputed from the new Width.
        /// </summary>
        protected override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            try
            {
                base.OnConfigurationChanged(newConfig);
                mCellContainerView.PostDelayed(() =>
                {
                    setHourFormate(mHourFormate);
                    Invalidate();
                }, mDelay);
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Runs on every focus gain, but postUIInit builds cells only while mSeekCellList is empty.
        /// The scroll poll task is rebuilt each time.
        /// </summary>
        public override void OnWindowFocusChanged(bool hasWindowFocus)
        {
            base.OnWindowFocusChanged(hasWindowFocus);

            // Losing focus changes nothing; MeasuredWidth is only useful once the window is shown.
            if (!hasWindowFocus) return;
            Console.WriteLine("OnWindowFocusChanged--->{0}", MeasuredWidth);

            postUIInit();

            // Each run compares ScrollX with the previous sample. If it is equal, scrolling has
            // ended and onScrollStopped runs. Otherwise it stores the new sample and re-posts
            // itself after mDelay.
            mScrollerTask = new Runnable(() =>
            {
                int newPosition = ScrollX;
                if (mInitialPosition - newPosition == 0)
                {
                    onScrollStopped();
                }
                else
                {
                    mInitialPosition = ScrollX;
                    PostDelayed(mScrollerTask, mDelay);
                }
            });
        }

        protected override void DispatchDraw(Canvas canvas)
        {
            base.DispatchDraw(canvas);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
        }

        /// <summary>
        /// Inflates the ruler layout into this view, attaching it, and keeps references to the
        /// spacer and cell container children. It also sets the 24-hour default and registers this
        /// object as its own touch listener. Any exception is logged and leaves the fields partly
        /// set.
        /// </summary>
        private void prepareUI()
        {
            try
            {
                var view = ((LayoutInflater) mCtx.GetSystemService(Context.LayoutInflaterService)).Inflate(
                    Resource.Layout.MxSeekScrollView, this, true);

                mHoriContainer = view.FindViewById<LinearLayout>(Resource.Id.ctrl_seek_hor_container);
                mLeftView = view.FindViewById<View>(Resource.Id.ctrl_seek_left_view);
                mRightView = view.FindViewById<View>(Resource.Id.ctrl_seek_right_view);
                mCellContainerView = view.FindViewById<LinearLayout>(Resource.Id.ctrl_seek_cell_container);
                // Turns on drawing for the container, which would otherwise skip its draw
                // callbacks as a plain layout.
                mCellContainerView.SetWillNotDraw(false);
                mSeekCellList = new List<MxSeekbarCell>();
                HorizontalScrollBarEnabled = true;
                SmoothScrollingEnabled = false;
                mHourFormate = Seekbar_Hour_Formate_e.Hour_Formate_24;
                SetOnTouchListener(this);

                mCurTimePosition = 0;
                FillViewport = true;

                Console.WriteLine("FillViewport = {0}", FillViewport);
                SetWillNotDraw(false);
                SetWillNotCacheDrawing(false);
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Builds the 24 hour cells once, the first time a measured width is available, then sizes
        /// them through reloadSeekCell.
        /// </summary>
        private void postUIInit()
        {
            try
            {
                if (mSeekCellList.Count == 0)
                {
                    // Each spacer is half the view wide. This lets the start and end of the
                    // container be scrolled to the middle of the view.
                    mLeftView.LayoutParameters.Width = MeasuredWidth / 2;
                    mRightView.LayoutParameters.Width = MeasuredWidth / 2;

                    for (int i = 0; i < CELL_COUNT; i++)
                    {
                        var cell = new MxSeekbarCell(mCtx, i);
                        cell.mText = i.ToString();
                        // Width 0 is a placeholder; reloadSeekCell replaces it with mPerCellWidth.
                        var cellLayoutParams = new ViewGroup.LayoutParams(0, ViewGroup.LayoutParams.MatchParent);

                        cell.LayoutParameters = cellLayoutParams;
                        cell.SetBackgroundColor(Color.Transparent);
                        mCellContainerView.AddView(cell);

                        mSeekCellList.Add(cell);
                    }

                    reloadSeekCell();
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Sets the per-cell width so the 24 cells together span 1, 2, 4 or 8 view widths for
        /// formats 24, 12, 6 and 3. With Width 1080 and format 6 each cell is 1080 / 6 = 180 px,
        /// giving a 4320 px container. Integer division drops any remainder pixels.
        /// </summary>
        private void calculateWidth()
        {

            try
            {
                switch (mHourFormate)
                {
                    case Seekbar_Hour_Formate_e.Hour_Formate_24:
                        mPerCellWidth = Width / CELL_COUNT;
                        mWidthMultipTxt = 4;
                        break;
                    case Seekbar_Hour_Formate_e.Hour_Formate_12:
                        mPerCellWidth = Width / (CELL_COUNT / 2);
                        mWidthMultipTxt = 2;
                        break;
                    case Seekbar_Hour_Formate_e.Hour_Formate_6:
                        mPerCellWidth = Width / (CELL_COUNT / 4);
                        mWidthMultipTxt = 1;
                        break;
                    case Seekbar_Hour_Formate_e.Hour_Formate_3:
                        mPerCellWidth = Width / (CELL_COUNT / 8);
                        mWidthMultipTxt = 1;
                        break;
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

        }

        /// <summary>
        /// Reapplies widths and labels for the current format and clears every cell's event marks.
        /// It then reads the container width on a later UI pass and rebuilds the marks from the
        /// stored lists. Callers change mHourFormate before calling it.
        /// </summary>
        private void reloadSeekCell()
        {
            try
            {
                calculateWidth();
                // Spacers are resized again because MeasuredWidth can differ from the value seen
                // when the cells were built.
                mLeftView.LayoutParameters.Width = MeasuredWidth / 2;
                mRightView.LayoutParameters.Width = MeasuredWidth / 2;

                int idx = 0;
                foreach (var cell in mSeekCellList)
                {
                    // Example in 24-hour mode (step 4): cells 0, 4, 8 … 20 show their number and
                    // the rest are blank.
                    cell.mText = idx % mWidthMultipTxt == 0 ? idx.ToString() : "";
            
                    var cLayout = cell.LayoutParameters;
                    cLayout.Width = mPerCellWidth;
                    cell.LayoutParameters = cLayout;
                    // Marks are cleared here because prepareViewData re-adds them against the new
                    // cell positions.
                    cell.clearEventList();

                    idx++;
                }

                // Posted so the width is read after the new cell widths have gone through layout.
                // Reading it now would give the old width. The marks depend on this width, so they
                // are built in the same callback.
                mCellContainerView.Post(() =>
                {
                    mCurCellContainerW = mCellContainerView.Width;
                    prepareViewData();
                });
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Turns a scroll offset into seconds (offsetX × seconds-per-pixel) and reports it.
        /// Example: container 1080 px gives 80 s/px, so ScrollX 540 gives 43200 s, reported as
        /// "12:00:00". Reports are only sent while status is NoSeek or Started.
        /// </summary>
        private void calculateTime(float offsetX)
        {
            float numberOfSecs = 0;
            try
            {
                // Despite the variable name, this value is seconds per pixel.
                var pixelPerSec = getSecPerPixel();
                Console.WriteLine("OffsetX : " + offsetX + " PixelPerPoitn " + pixelPerSec);
                numberOfSecs = (offsetX * pixelPerSec);
                Console.WriteLine("MaxScrollAmount : {0}", MaxScrollAmount);
        
                Console.WriteLine("numberofsec : " + numberOfSecs);

                if (mSeekStatus == SeekStatus_Started || mSeekStatus == SeekStatus_NoSeek) {
                                // Delivery goes through the main UI thread helper so that delegate
                                // code touching views runs there.
                                MxUtils.runOnMainUIThread(() =>
                    {
                      
                        sendSeekBarTimeChanged(numberOfSecs);
                    }, false);
                }
                else
                {
                    Console.WriteLine("M_SEEKSTATUS : {0}", mSeekStatus);
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Formats seconds as hh:mm:ss and passes the text, with the current format, to the
        /// delegate.
        /// </summary>
        private void sendSeekBarTimeChanged(float numberOfSecs)
        {
            try
            {
                string time = getHourFromSeconds(numberOfSecs, ":");
                if (mDelegate != null)
                {
                    mDelegate.onSeekTimeChanged(time, mHourFormate);
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));

            }
        }

        /// <summary>
        /// Returns how many seconds one container pixel covers: 86400 / container width. Example:
        /// 2160 px in 12-hour mode gives 40 s/px. Every format uses the same formula because the
        /// container already widens with zoom. It returns 0 until the width is known.
        /// </summary>
        private float getSecPerPixel()
        {
            var secPerPixel = 0f;
            try
            {
                var pixelPerSec = mCurCellContainerW;

                if (Equals(pixelPerSec, 0f))
                    return 0f;

                switch (mHourFormate)
                {
                    case Seekbar_Hour_Formate_e.Hour_Formate_24:
                        secPerPixel = SecondsInHour / pixelPerSec;
                        break;
                    case Seekbar_Hour_Formate_e.Hour_Formate_12:
                        secPerPixel = SecondsInHour / pixelPerSec;
                        break;
                    case Seekbar_Hour_Formate_e.Hour_Formate_6:
                        secPerPixel = SecondsInHour / pixelPerSec;
                        break;
                    case Seekbar_Hour_Formate_e.Hour_Formate_3:
                        secPerPixel = SecondsInHour / pixelPerSec;
                        break;
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));

            }

            return (float)secPerPixel;
        }

        /// <summary>
        /// Formats via TimeSpan custom format "hh\:mm\:ss". The hh field is the hours component
        /// 0–23, so whole days are dropped. Example: 3723.4 s gives "01:02:03". On failure the
        /// logged exception leaves an empty string.
        /// </summary>
        private string getHourFromSeconds(float numberOfSeconds, string seprator)
        {
            var time = "";
            try
            {
                var t = TimeSpan.FromSeconds(numberOfSeconds);
                // TimeSpan custom formats only accept literal characters when escaped, so the
                // separator gets a backslash. An empty separator yields "hhmmss".
                if (seprator != "")
                    seprator = "\\" + seprator;

                var format = "hh" + seprator + "mm" + seprator + "ss";
                time = t.ToString(format);
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));

            }
            return time;
        }

        /// <summary>
        /// Reduces a Unix timestamp in seconds to seconds since midnight of its day, dropping the
        /// date and any fraction. No time zone conversion is applied. Example: 90061 gives 01:01:01
        /// on the second day, which becomes "1:1:1" and then 3661.
        /// </summary>
        private double getSecondsFromTimeStemp(double timeStemp)
        {
            double totalSecond = 0;

            try
            {
                var curDateTime = convertTimeStempToDateTime(timeStemp);
                var secString = curDateTime.Hour + ":" + curDateTime.Minute + ":" + curDateTime.Second;
                totalSecond = TimeSpan.Parse(secString).TotalSeconds;
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));

            }
            return totalSecond;
        }

        /// <summary>
        /// Scrolls to the pixel for the given seconds of day. The work is posted to the main
        /// looper, so the scroll happens on the UI thread after the current message even when
        /// called from it.
        /// </summary>
        private void updatePositionFromSeconds(double seconds)
        {
            try
            {
                using (var handler = new Handler(Looper.MainLooper))
                {
                    handler.Post(() =>
                   {
                       var offsetX = getOffsetXFromSeconds(seconds);
                       Console.WriteLine("offsetX 0 -->{0}", offsetX);
                       // The float offset is rounded to the nearest whole pixel because ScrollTo
                       // takes integers.
                       ScrollTo(Java.Lang.Math.Round(offsetX), ScrollY);

                       Invalidate();
                   });
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));

            }
        }

        /// <summary>
        /// Converts seconds of day to a container pixel offset. CompareTo against 1 yields -1, 0 or
        /// 1. With more than one pixel per second the offset is pixels-per-second × seconds.
        /// Otherwise it is seconds divided by seconds-per-pixel. Example: 1080 px container, 3661 s
        /// / 80 gives 45.76 px.
        /// </summary>
        private float getOffsetXFromSeconds(double seconds)
        {
            float offsetX = 0;
            try
            {
                var pixelsPerSec = getPixelsPerSecond();
                Console.WriteLine("pixelsPerSec :: {0}", pixelsPerSec);
                var result = (pixelsPerSec).CompareTo(1);

                if (Equals(result, 1))
                {
                    offsetX = (pixelsPerSec * (float)seconds);
                }
                else if (result > 1)
                {
                    offsetX = (float)(pixelsPerSec * seconds);
                }
                else if (result < 1)
                {
                    offsetX = (float)seconds / getSecPerPixel();
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));

            }
            return offsetX;
        }

        /// <summary>
        /// Pixels per second is the container width divided by 86400. Example: 4320 px in 6-hour
        /// mode gives 0.05 px/s, so one hour spans 180 px, one cell.
        /// </summary>
        private float getPixelsPerSecond()
        {
            var pxPerSec = 0f;

            try
            {
                Console.WriteLine("getPixelsPerSecond --> {0}", mCurCellContainerW);
                float pxPerDay = mCurCellContainerW;
                switch (mHourFormate)
                {
                    case Seekbar_Hour_Formate_e.Hour_Formate_24:
                        pxPerSec = pxPerDay / SecondsInHour;
                        break;
                    case Seekbar_Hour_Formate_e.Hour_Formate_12:
                        pxPerSec = pxPerDay / SecondsInHour;
                        break;
                    case Seekbar_Hour_Formate_e.Hour_Formate_6:
                        pxPerSec = pxPerDay / SecondsInHour;
                        break;
                    case Seekbar_Hour_Formate_e.Hour_Formate_3:
                        pxPerSec = pxPerDay / SecondsInHour;
                        break;
                }
            }
            catch (Java.Lang.Exception e1)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));

            }
            return pxPerSec;
        }

        /// <summary>
        /// Adds the seconds to the Unix epoch as an unspecified-kind DateTime, so the result
        /// carries no time zone adjustment.
        /// </summary>
        private DateTime convertTimeStempToDateTime(double timeStemp)
        {
            var dateTime = new DateTime(1970, 1, 1, 0, 0, 0);
            dateTime = dateTime.AddSeconds(timeStemp);
            return dateTime;
        }

        /// <summary>
        /// Runs once a released scroll has settled. It stops listening for scroll changes, so later
        /// programmatic ScrollTo calls do not report times. It then turns ScrollX into seconds and
        /// records the seek direction before telling the delegate to seek and play.
        /// </summary>
        private void scrollViewDidEndScrolling()
        {
            try
            {
                if (ViewTreeObserver.IsAlive)
                    ViewTreeObserver.RemoveOnScrollChangedListener(this);

                var pixelPerSec = getSecPerPixel();
            
                var perscroll = ScrollX * pixelPerSec;

                // Direction example: the position was 7200 s and the user stops at 3600 s, so
                // status becomes Seek_Right. setSeekBarTime then drops times above 3600 until one
                // at or below it arrives.
                if (mCurTimePosition > perscroll)
                {
                    mSeekStatus = SeekStatus_Seek_Right;
                    Console.WriteLine("---=====----- Seek RIght ------===");
                }
                else
                {
                    mSeekStatus = SeekStatus_Seek_Left;
                    Console.WriteLine("---=====----- Seek Left ------===");

                }

                mCurTimePosition = (double)perscroll;


                if (mDelegate != null)
                {
                    mDelegate.RulerSeekAndPlay(mCurTimePosition, mHourFormate);
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));

            }
        }

        private void onScrollStopped()
        {
             scrollViewDidEndScrolling();
        }

        /// <summary>
        /// Called on finger up or cancel. The first check waits mDelay so a fling has time to move
        /// ScrollX.
        /// </summary>
        private void startScrollTask()
        {
            mInitialPosition = ScrollX;
            PostDelayed(mScrollerTask, mDelay);
        }

        /// <summary>
        /// Inverse of convertTimeStempToDateTime: seconds elapsed since the Unix epoch, with no
        /// time zone handling.
        /// </summary>
        protected double getTimeStampFromDateTime(DateTime dateTime)
        {
            var timestamp = 0d;

            try
            {
                timestamp = (dateTime - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));

            }
            return timestamp;
        }

        /// <summary>
        /// Builds cell marks only after cells exist. It is reached from the posted callback in
        /// reloadSeekCell once the container width is known.
        /// </summary>
        private void prepareViewData()
        {
            try
            {
                if (mSeekCellList.Count == 0)
                {
                    return;
                }
                PrepareStartTask();
                Invalidate();
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Converts every stored timestamp to a container offset and hands it to the hour cell it
        /// falls in. For pairs, the cells strictly between the start cell and the stop cell are
        /// flagged as full. Example: a recording from 01:30 to 04:15 puts a start mark in cell 1
        /// and a stop mark in cell 4, and flags cells 2 and 3 full. The pair loops assume an even
        /// count; a missing partner throws and is logged.
        /// </summary>
        private void PrepareStartTask()
        {
            try
            {
                List<float> arrRecordingsF = null;
                List<float> arrEventsF = null;
                List<float> arrDeviceRecF = null;
                List<float> arrMotionEventsF = null;

                if (mArrRecordings != null && mArrRecordings.Count > 0)
                {
                    arrRecordingsF = new List<float>();
                    for (int i = 0; i < mArrRecordings.Count; i += 2)
                    {
                        arrRecordingsF.Add((getOffsetXFromSeconds(getSecondsFromTimeStemp(mArrRecordings[i]))));
                        // The offset list grows by two per pair, so index i here is the offset
                        // just added for this start timestamp.
                        var currCell1 = findCellIFromArrWith(EVENT_TYPE.EVENT_RECORDING, mArrRecordings[i], arrRecordingsF[i], RPB_EVENT_STATUS.RPB_EVENT_START_POINT);

                        arrRecordingsF.Add((getOffsetXFromSeconds(getSecondsFromTimeStemp(mArrRecordings[i + 1]))));
                        var currCell2 = findCellIFromArrWith(EVENT_TYPE.EVENT_RECORDING, mArrRecordings[i + 1], arrRecordingsF[i + 1], RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT);

                        int idx1 = currCell1.mTag;
                        int idx2 = currCell2.mTag;

                        // When both ends land in the same hour the cell holds both marks and no
                        // cell is filled.
                        if (idx1 != idx2)
                        {
                            // Cell tags are used as indices into mSeekCellList to walk the hours
                            // between the two ends.
                            for (int j = idx1 + 1; j < idx2; j++)
                            {
                                var mCell = mSeekCellList[j];
                                mCell.mIsFullRecording = true;
                                Console.WriteLine("cell wnat to drawing : {0}", mCell.mTag);
                            }
                        }
                    }
                }

                if (mArrEvents != null && mArrEvents.Count > 0)
                {
                    if (mArrEvents != null && mArrEvents.Count > 0)
                    {
                        arrEventsF = new List<float>();
                        int index1 = 0;
                        foreach (var rs in mArrEvents)
                        {
                            arrEventsF.Add(getOffsetXFromSeconds(getSecondsFromTimeStemp(rs)));
                            // The hour of day picks the cell. The hit rect, in container
                            // coordinates, is then checked at y 0 so that only the horizontal
                            // position decides membership.
                            var time = TimeSpan.FromSeconds(getSecondsFromTimeStemp(rs));
                            int h = time.Hours;
                            var mCell = mSeekCellList[h];
                            var cellRect = new Rect();
                            mCell.GetHitRect(cellRect);
                            var point = (int)arrEventsF[index1];
                            if (cellRect.Contains(point, 0))
                            {
                                // Stored relative to the cell's left edge. Example: 45 px cells,
                                // offset 67 in cell 1 (45–90) gives 22.
                                float offsetX = (float)(point - cellRect.Left);
                                Console.WriteLine(" arrEventsF is contain point {0} at : {1} : {2}", cellRect, mCell.mTag, offsetX);

                                mCell.mArrEvents.Add(offsetX);
                            }

                            index1++;
                        }
                    }
                }

                if (mArrDeviceRecordings != null && mArrDeviceRecordings.Count > 0)
                {
                    arrDeviceRecF = new List<float>();
                    for (int i = 0; i < mArrDeviceRecordings.Count; i += 2)
                    {
                        arrDeviceRecF.Add((getOffsetXFromSeconds(getSecondsFromTimeStemp(mArrDeviceRecordings[i]))));
                        var currCellView1 = findCellIFromArrWith(EVENT_TYPE.EVENT_DEVICE, mArrDeviceRecordings[i], arrDeviceRecF[i], RPB_EVENT_STATUS.RPB_EVENT_START_POINT);

                        arrDeviceRecF.Add((getOffsetXFromSeconds(getSecondsFromTimeStemp(mArrDeviceRecordings[i + 1]))));
                        var currCellView2 = findCellIFromArrWith(EVENT_TYPE.EVENT_DEVICE, mArrDeviceRecordings[i + 1], arrDeviceRecF[i + 1], RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT);

                        var idx1 = currCellView1.mTag;
                        var idx2 = currCellView2.mTag;

                        if (idx1 != idx2)
                        {
                            for (var j = idx1 + 1; j < idx2; j++)
                            {
                                var mCell = mSeekCellList[j];
                                mCell.mIsFullDevice = true;
                            }
                        }
                    }
                }

                if (mArrMotionEvents != null && mArrMotionEvents.Count > 0)
                {
                    arrMotionEventsF = new List<float>();

                    for (int i = 0; i < mArrMotionEvents.Count; i += 2)
                    {
                        // A -1 start means only the stop time is known, so that time is registered
                        // as both the start and the stop mark. No cells are filled.
                        if (mArrMotionEvents[i] == -1)
                        {
                            arrMotionEventsF.Add((getOffsetXFromSeconds(getSecondsFromTimeStemp(mArrMotionEvents[i + 1]))));
                            var currCellView1 = findCellIFromArrWith(EVENT_TYPE.EVENT_MOTION, mArrMotionEvents[i + 1], arrMotionEventsF[i], RPB_EVENT_STATUS.RPB_EVENT_START_POINT);

                            arrMotionEventsF.Add((getOffsetXFromSeconds(getSecondsFromTimeStemp(mArrMotionEvents[i + 1]))));
                            var currCellView2 = findCellIFromArrWith(EVENT_TYPE.EVENT_MOTION, mArrMotionEvents[i + 1], arrMotionEventsF[i + 1], RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT);

                            Console.WriteLine("(idx = -1 ) Cell 1 = {0} , cell 2 = {1}", currCellView1.mTag, currCellView2.mTag);
                        }
                        else if (mArrMotionEvents[i + 1] == -1)
                        {
                            arrMotionEventsF.Add((getOffsetXFromSeconds(getSecondsFromTimeStemp(mArrMotionEvents[i]))));
                            var currCellView1 = findCellIFromArrWith(EVENT_TYPE.EVENT_MOTION, mArrMotionEvents[i], arrMotionEventsF[i], RPB_EVENT_STATUS.RPB_EVENT_START_POINT);

                            arrMotionEventsF.Add((getOffsetXFromSeconds(getSecondsFromTimeStemp(mArrMotionEvents[i]))));
                            var currCellView2 = findCellIFromArrWith(EVENT_TYPE.EVENT_MOTION, mArrMotionEvents[i], arrMotionEventsF[i], RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT);

                            Console.WriteLine("(idx+1 = -1 ) Cell 1 = {0} , cell 2 = {1}", currCellView1.mTag, currCellView2.mTag);
                        }
                        else
                        {
                            arrMotionEventsF.Add((getOffsetXFromSeconds(getSecondsFromTimeStemp(mArrMotionEvents[i]))));
                            var currCellView1 = findCellIFromArrWith(EVENT_TYPE.EVENT_MOTION, mArrMotionEvents[i], arrMotionEventsF[i], RPB_EVENT_STATUS.RPB_EVENT_START_POINT);

                            arrMotionEventsF.Add((getOffsetXFromSeconds(getSecondsFromTimeStemp(mArrMotionEvents[i + 1]))));
                            var currCellView2 = findCellIFromArrWith(EVENT_TYPE.EVENT_MOTION, mArrMotionEvents[i + 1], arrMotionEventsF[i + 1], RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT);


                            var idx1 = currCellView1.mTag;
                            var idx2 = currCellView2.mTag;

                            if (idx1 != idx2)
                            {
                                for (int j = idx1 + 1; j < idx2; j++)
                                {
                                    var mCell = mSeekCellList[j];
                                    mCell.mIsFullMotion = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));

            }
        }

        /// <summary>
        /// Returns the cell for the timestamp's hour of day. It adds a one-entry status-to-offset
        /// map to that cell's list for the event type only when the pixel offset falls inside the
        /// cell's hit rect. The cell is returned either way, so callers always get a tag; it is
        /// null only if lookup throws.
        /// </summary>
        private MxSeekbarCell findCellIFromArrWith(EVENT_TYPE eventType, double recordingIndex, double recordingF, RPB_EVENT_STATUS stus)
        {
            MxSeekbarCell cell = null;

            try
            {
                var time = TimeSpan.FromSeconds(getSecondsFromTimeStemp(recordingIndex));
                int h = time.Hours;

                cell = mSeekCellList[h];
                var cellRect = new Rect();
                cell.GetHitRect(cellRect);

                // Truncated toward zero, so an offset on a cell's exact right edge counts toward
                // the next cell.
                var point = (int) recordingF;

                Console.WriteLine("cell is1 : {0}", cell.mTag);
                if (cellRect.Contains(point, 0))
                {
                    float offsetX = (float) (point - cellRect.Left);
                    Dictionary<RPB_EVENT_STATUS, double> mDic = new Dictionary<RPB_EVENT_STATUS, double>();
                    mDic.Add(stus, offsetX);

                    Console.WriteLine("cell is2 : {0}", cell.mTag);
                    switch (eventType)
                    {
                        case EVENT_TYPE.EVENT_RECORDING:
                            cell.mArrRecordings.Add(mDic);
                            Console.WriteLine("Hours : {0}, status :{1}, point : {2}", cell.mTag, stus, mDic[stus]);
                            break;
                        case EVENT_TYPE.EVENT_MOTION:
                            cell.mArrMotionEvents.Add(mDic);
                            Console.WriteLine("MOtion -->Hours : {0}, status :{1}, point : {2}", cell.mTag, stus, mDic[stus]);
                            break;
                        case EVENT_TYPE.EVENT_DEVICE:
                            cell.mArrDeviceRecordings.Add(mDic);
                            Console.WriteLine("Device Hours : {0}, status :{1}, point : {2}", cell.mTag, stus, mDic[stus]);
                            break;
                    }
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));

            }
            return cell;
        }

        /// <summary>
        /// Replaces all mark sources. Any null list is skipped by PrepareStartTask. It applies the
        /// format, which rebuilds cells and marks, then moves the ruler to the value
        /// MxUtils.getOldestTimeFromArrays returns for the recording and device lists. That move is
        /// subject to the seek filter in setSeekBarTime.
        /// </summary>
        public void setSeekBarData(Seekbar_Hour_Formate_e hourFormate, List<double> arrRecordings = null,
            List<double> arrEvents = null, List<double> arrMotionEvents = null, List<double> arrDeviceRec = null)
        {
            try
            {
                mArrRecordings = arrRecordings;
                mArrEvents = arrEvents;
                mArrMotionEvents = arrMotionEvents;
                mArrDeviceRecordings = arrDeviceRec;

                mHourFormate = hourFormate;
                setHourFormate(mHourFormate);

                var min = MxUtils.getOldestTimeFromArrays(arrRecordings, mArrDeviceRecordings);
                setSeekBarTime(min);
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));

            }
        }

        public void setSeekScrollViewDelegate(IMxSeekScrollView seekDelegate)
        {
            mDelegate = seekDelegate;
        }

        /// <summary>
        /// Hides the cells while they are resized, so the jump to the new scale is not seen. After
        /// mDelay it scrolls to the stored position with the new scale, then shows the container
        /// after another mDelay. The deferral lets the width read posted by reloadSeekCell happen
        /// before the position is converted to pixels.
        /// </summary>
        public void setHourFormate(Seekbar_Hour_Formate_e hourFormat)
        {
            try
            {
                mCellContainerView.Visibility = ViewStates.Invisible;
                mHourFormate = hourFormat;
                reloadSeekCell();

                mCellContainerView.PostDelayed(() =>
                {
                    updatePositionFromSeconds(mCurTimePosition);

                    PostDelayed(() => { mCellContainerView.Visibility = ViewStates.Visible; }, mDelay);

                }, mDelay);
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Moves the ruler to a timestamp's time of day and reports it, always on the UI thread.
        /// While a touch is active it does nothing. After a seek it discards times that go back
        /// across the seek point, and the first accepted time clears the status.
        /// </summary>
        public void setSeekBarTime(double timeStemp)
        {
            try
            {
                MxUtils.runOnMainUIThread(() =>
                {
                    // Only non-zero statuses are filtered; NoSeek (0) lets every time through.
                    if (mSeekStatus > 0)
                    {
                        if (mSeekStatus == SeekStatus_Started)
                            return;

                        var secsToSet = getSecondsFromTimeStemp(timeStemp);
                        if (mSeekStatus == SeekStatus_Seek_Left)
                        {
                            if (secsToSet < mCurTimePosition)
                            {
                                Console.WriteLine(" ==------- Left Seek discared secs : " + secsToSet + " Current sec --" + mCurTimePosition);
                                return;
                            }

                            mSeekStatus = SeekStatus_NoSeek;
                        }
                        else if (mSeekStatus == SeekStatus_Seek_Right)
                        {
                            if (secsToSet > mCurTimePosition)
                            {
                                Console.WriteLine(" ==------- Right Seek discared secs : " + secsToSet + " Current sec --" + mCurTimePosition);
                                return;
                            }
                            mSeekStatus = SeekStatus_NoSeek;

                        }
                    }

                    Console.WriteLine("SeekBar Timer : {0}", timeStemp);

                    var secs = getSecondsFromTimeStemp(timeStemp);
                    updatePositionFromSeconds(secs);

                    // Stored after scrolling so the next filtered comparison uses this time.
                    mCurTimePosition = secs;

                    sendSeekBarTimeChanged((float)secs);
                },false);
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Scroll listener callback. It is registered on touch down and removed once scrolling
        /// settles, so it reports only user-driven movement.
        /// </summary>
        public void OnScrollChanged()
        {
            try
            {
                Console.WriteLine("onScrollChanged");
                calculateTime(ScrollX);
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));

            }
        }

        /// <summary>
        /// Tracks the seek gesture. Down marks the seek as started, asks the delegate to reload,
        /// and begins listening for scroll changes. Up or Cancel starts the stop-detection poll. It
        /// returns false so HorizontalScrollView still handles the touch and performs the actual
        /// scrolling.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    {
                        mSeekStatus = SeekStatus_Started;

                        if (mDelegate != null)
                        {
                            mDelegate.reloadTimerRuler();
                        }
                        ViewTreeObserver.AddOnScrollChangedListener(this);
                        break;
                    }
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    {
                        startScrollTask();
                        break;
                    }
                case MotionEventActions.Move:
                    {
                        break;
                    }
                default:
                    {
                        Console.WriteLine("e action : {0}", e.Action);
                        break;
                    }
            }

            return false;
        }
    }
}
