/*
 * Custom View that draws one cell of a horizontal strip: a top rule, an optional text label, red
 * vertical event ticks and three colored horizontal lanes built from lists of start and stop
 * points. Callers fill the public lists and full-lane flags, then call clearCanvas, which
 * invalidates the view so Android runs OnDraw. OnDraw stores the canvas in mCanvas and calls
 * drawLineAndText, which draws the recording lane at y=1, the device lane at y=3, the event ticks
 * and the motion lane at y=7. Paired start/stop segments are handed to drawSingleLine. The paints
 * and empty lists are created once, from the public constructor, by prepareUI and preparePaints.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Graphics;
using MeldaLor;

namespace DorriTor
{
    /// <summary>
    /// All list values are used directly as x coordinates on this view's canvas, so they are
    /// expected to fall between 0 and the measured width.
    /// </summary>
    public class MxSeekbarCell : View
    {
        /// <summary>
        /// Set at the start of every OnDraw and read by drawLineAndText; it holds the canvas only
        /// for that draw pass, so drawLineAndText is only called from OnDraw.
        /// </summary>
        private Canvas mCanvas = null;
        /// <summary>
        /// Built by preparePaints: the recording, device, event and motion paints are yellow, blue,
        /// red and green.
        /// </summary>
        private Paint mHoriLinePaint = null, mDigitPaint = null;
        private Paint mRecPaint = null, mGenPaint = null, mMotionPaint = null, mDevicePaint = null;
        /// <summary>
        /// Refreshed from MeasuredWidth and MeasuredHeight at each draw; mWidth is also the x where
        /// open-ended segments stop.
        /// </summary>
        private float mWidth, mHeight;
        /// <summary>
        /// Set once by the public constructor; the value 23 makes drawLineAndText add a right-edge
        /// tick and the text "24".
        /// </summary>
        public int mTag { get; private set; }

        /// <summary>
        /// Drawn at x=0 below the top rule; when empty the left tick is skipped, but DrawText is
        /// still called with the empty string.
        /// </summary>
        public string mText = "";
        /// <summary>
        /// drawLineAndText reads one key from each dictionary, either a start or a stop point, and
        /// uses its value as an x coordinate; a key missing where the code expects it throws, and
        /// the exception is caught and logged.
        /// </summary>
        public List<Dictionary<RPB_EVENT_STATUS, double>> mArrRecordings = null;
        /// <summary>
        /// Each value is the x of a single event, drawn as a vertical tick from the top down to y1.
        /// </summary>
        public List<double> mArrEvents = null;
        /// <summary>
        /// Same shape and pairing rules as mArrRecordings, drawn at y=7 with the motion paint.
        /// </summary>
        public List<Dictionary<RPB_EVENT_STATUS, double>> mArrMotionEvents = null;
        /// <summary>
        /// Same shape and pairing rules as mArrRecordings, drawn at y=3 with the device paint.
        /// </summary>
        public List<Dictionary<RPB_EVENT_STATUS, double>> mArrDeviceRecordings = null;
        /// <summary>
        /// When a flag is set, its lane is drawn across the full width before any segments; the
        /// segment lists are still drawn over it in the same color.
        /// </summary>
        public bool mIsFullRecording = false, mIsFullMotion = false, mIsFullDevice = false;

        /// <summary>
        /// Afterwards the paints exist and all four lists are empty, non-null instances.
        /// </summary>
        public MxSeekbarCell(Context c, int tag)
            : base(c)
        {
            mTag = tag;
            prepareUI();
        }

        /// <summary>
        /// Used by the Android runtime to wrap an existing Java object; it does not call prepareUI,
        /// so the paints and lists stay null and mTag stays 0.
        /// </summary>
        protected MxSeekbarCell(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
        }

        protected override void DispatchDraw(Canvas canvas)
        {
            // Only forwards to the base class and logs each call.
            base.DispatchDraw(canvas);
            Console.WriteLine("Dispatch draw called");
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            // Keeps drawing and drawing-cache use enabled for this view before the cell content is
            // drawn.
            SetWillNotDraw(false);
            SetWillNotCacheDrawing(false);
            // drawLineAndText takes the canvas from this field rather than as a parameter, so this
            // assignment must come before the call.
            mCanvas = canvas;

            drawLineAndText();
        }

        #region PRIVATE_FUNCTIONS
        /// <summary>
        /// Paints are created first, then four fresh empty lists replace the null field values.
        /// </summary>
        private void prepareUI()
        {
            try
            {
                preparePaints();

                mArrRecordings = new List<Dictionary<RPB_EVENT_STATUS, double>>();
                mArrEvents = new List<double>();
                mArrMotionEvents = new List<Dictionary<RPB_EVENT_STATUS, double>>();
                mArrDeviceRecordings = new List<Dictionary<RPB_EVENT_STATUS, double>>();
            }
            catch (Exception ex)
            {
                // Failures are logged with the declaring type and method name and swallowed; any
                // lists not yet assigned stay null.
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Draws in a fixed order, so later items paint over earlier ones: top rule, label,
        /// optional right-edge label, recording lane, device lane, event ticks, motion lane. One
        /// try block covers all of it, so an exception in any lane is logged and everything after
        /// it in this pass is skipped.
        /// </summary>
        private void drawLineAndText()
        {
            try
            {
                Console.WriteLine("DrawLineAndText Call 1");
                Canvas canvas = this.mCanvas;
                canvas.DrawColor(global::Android.Graphics.Color.Transparent);
                // The measured size is read on every draw, so a new layout size is used without
                // extra state.
                mWidth = this.MeasuredWidth;
                mHeight = this.MeasuredHeight;

                canvas.DrawLine(0, 0, mWidth, 0, mHoriLinePaint);
                // y1 is the pixel length of the tick lines from the top, and it also pushes the
                // label baseline down.
                float y1 = Resources.GetDimension(Resource.Dimension.mx_linetoptomiddle);

                if (mText != "")
                    canvas.DrawLine(0, 0, 0, y1, mHoriLinePaint);
                // The baseline is half the height plus y1; for example, a height of 40 and y1 of
                // 10 put the text baseline at y=30.
                canvas.DrawText(mText, 0, mHeight / 2 + y1, mDigitPaint);

                // Only a cell with tag 23 gets a tick at x=mWidth and the text "24", shifted left
                // by the hour text size plus one pixel so it is drawn inside the view.
                if (mTag == 23)
                {
                    canvas.DrawLine(mWidth, 0, mWidth, y1, mHoriLinePaint);
                    canvas.DrawText("24", mWidth - Resources.GetDimension(Resource.Dimension.mx_hour_text_size) - 1,
                        mHeight / 2 + y1, mDigitPaint);
                }

                if(mIsFullRecording)
                    canvas.DrawLine(0, 1, mWidth, 1, mRecPaint);
                // The segments are chosen by whether the list length is even or odd and by the
                // kind of the first point: a leading stop is drawn from x=0 to that stop, and a
                // trailing unpaired start is drawn from that start to mWidth.
                if (mArrRecordings != null && mArrRecordings.Count > 0)
                {
                    if (mArrRecordings.Count % 2 == 0)
                    {
                        //If first point is start then draw lines sequentially
                        if (mArrRecordings[0].ContainsKey(RPB_EVENT_STATUS.RPB_EVENT_START_POINT))
                        {
                            // With an even count that starts with a start, the entries pair as
                            // (0,1), (2,3) and so on; for example, [start 10, stop 30, start 50,
                            // stop 90] draws 10-30 and 50-90.
                            drawSingleLine(canvas, mArrRecordings, mRecPaint, 1f);
                        }//If first point is stop then draw line from 0 to first point and from first and last point
                        else if (mArrRecordings[0].ContainsKey(RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT))
                        {
                            //Draw stop to 'stop point' first

                            Dictionary<RPB_EVENT_STATUS, double> dic = mArrRecordings[0];
                            if (dic != null)
                            {
                                float stopPoint = (float)dic[RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT];
                                canvas.DrawLine(0, 1, stopPoint, 1, mRecPaint);
                            }
                            //Draw 'start point' to end 
                            if (mArrRecordings.Count == 2)
                            {
                                //Draw 'start point' to End
                                Dictionary<RPB_EVENT_STATUS, double> dic1 = mArrRecordings[1];
                                if (dic1 != null)
                                {
                                    // With [stop 15, start 60] and a width of 100, this lane gets
                                    // 0-15 from the step above and 60-100 here.
                                    float startPoint = (float)dic1[RPB_EVENT_STATUS.RPB_EVENT_START_POINT];
                                    canvas.DrawLine(startPoint, 1, mWidth, 1, mRecPaint);
                                }
                            }
                            else
                            {
                                //Draw rest of line sequentially
                                drawSingleLine(canvas, mArrRecordings.GetRange(1, mArrRecordings.Count - 1), mRecPaint, 1f);

                                Console.WriteLine("Out of for loop1");

                                // For an even count of four or more that starts with a stop, for
                                // example [stop 10, start 20, stop 40, start 70] with a width of
                                // 100, this draws 0-10, then drawSingleLine on the tail draws
                                // 20-40 and skips the unpaired 70, and this last start is drawn to
                                // 100.
                                int lastIndex = mArrRecordings.Count - 1;
                                Dictionary<RPB_EVENT_STATUS, double> dicOfLast = mArrRecordings[lastIndex];
                                if (dicOfLast != null)
                                {
                                    float startPoint = (float)dicOfLast[RPB_EVENT_STATUS.RPB_EVENT_START_POINT];
                                    canvas.DrawLine(startPoint, 1, mWidth, 1, mRecPaint);
                                }

                                Console.WriteLine("Out of for loop2");
                            }
                        }
                    }
                    else
                    {
                        if(mArrRecordings[0].ContainsKey(RPB_EVENT_STATUS.RPB_EVENT_START_POINT))
                        {
                            // With an odd count that starts with a start, the list ends on an
                            // unpaired start.
                            if (mArrRecordings.Count == 1)
                            {
                                Dictionary<RPB_EVENT_STATUS, double> dic = mArrRecordings[0];
                                if (dic != null)
                                {
                                    float startPoint = (float)dic[RPB_EVENT_STATUS.RPB_EVENT_START_POINT];
                                    // A single start is drawn from that point to the right edge.
                                    canvas.DrawLine(startPoint, 1, mWidth, 1, mRecPaint);
                                }
                            }
                            else
                            {
                                // For example, [start 10, stop 30, start 80] draws 10-30 through
                                // the pairing, skips the unpaired 80 there, and the lines below
                                // draw 80 to mWidth.
                                drawSingleLine(canvas, mArrRecordings, mRecPaint, 1f);

                                int lastIndex = mArrRecordings.Count - 1;
                                Dictionary<RPB_EVENT_STATUS, double> dicOfLast = mArrRecordings[lastIndex];
                                if (dicOfLast != null)
                                {
                                    float startPoint = (float)dicOfLast[RPB_EVENT_STATUS.RPB_EVENT_START_POINT];
                                    canvas.DrawLine(startPoint, 1, mWidth, 1, mRecPaint);
                                }
                            }
                        }
                        else if(mArrRecordings[0].ContainsKey(RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT))
                        {
                            // With an odd count that starts with a stop, the list ends on a stop,
                            // so no segment reaches the right edge.
                            if (mArrRecordings.Count == 1)
                            {
                                Dictionary<RPB_EVENT_STATUS, double> dic1 = mArrRecordings[0];
                                if (dic1 != null)
                                {
                                    float stopPoint = (float)dic1[RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT];
                                    // A single stop is drawn from the left edge to that point.
                                    canvas.DrawLine(0, 1, stopPoint, 1, mRecPaint);
                                }
                            }
                            else
                            {
                                // For example, [stop 15, start 40, stop 60] draws 0-15 here and
                                // 40-60 from the pairing of the tail.
                                Dictionary<RPB_EVENT_STATUS, double> dic = mArrRecordings[0];
                                if (dic != null)
                                {
                                    float stopPoint = (float)dic[RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT];
                                    canvas.DrawLine(0, 1, stopPoint, 1, mRecPaint);
                                }
                                drawSingleLine(canvas, mArrRecordings.GetRange(1, mArrRecordings.Count - 1), mRecPaint, 1f);
                            }
                        }
                    }
                }

                // The device lane repeats the recording cases one for one, at y=3 with the blue
                // paint.
                if (mIsFullDevice)
                    canvas.DrawLine(0, 3, mWidth, 3, mDevicePaint);
                if (mArrDeviceRecordings != null && mArrDeviceRecordings.Count > 0)
                {
                    if (mArrDeviceRecordings.Count % 2 == 0)
                    {
                        //If first point is start then draw lines sequentially
                        if (mArrDeviceRecordings[0].ContainsKey(RPB_EVENT_STATUS.RPB_EVENT_START_POINT))
                        {
                            // An even count that starts with a start is simple pairing, as in the
                            // recording lane.
                            drawSingleLine(canvas, mArrDeviceRecordings, mDevicePaint, 3f);
                        }//If first point is stop then draw line from 0 to first point and from first and last point
                        else if (mArrDeviceRecordings[0].ContainsKey(RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT))
                        {
                            //Draw stop to 'stop point' first

                            Dictionary<RPB_EVENT_STATUS, double> dic = mArrDeviceRecordings[0];
                            if (dic != null)
                            {
                                float stopPoint = (float)dic[RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT];
                                canvas.DrawLine(0, 3, stopPoint, 3, mDevicePaint);
                            }
                            //Draw 'start point' to end 
                            if (mArrDeviceRecordings.Count == 2)
                            {
                                //Draw 'start point' to End
                                Dictionary<RPB_EVENT_STATUS, double> dic1 = mArrDeviceRecordings[1];
                                if (dic1 != null)
                                {
                                    float startPoint = (float)dic1[RPB_EVENT_STATUS.RPB_EVENT_START_POINT];
                                    canvas.DrawLine(startPoint, 3, mWidth, 3, mDevicePaint);
                                }
                            }
                            else
                            {
                                //Draw rest of line sequentially
                                drawSingleLine(canvas, mArrDeviceRecordings.GetRange(1, mArrDeviceRecordings.Count - 1), mDevicePaint, 3f);

                                Console.WriteLine("Out of for loop1");

                                // This is the same as the recording lane: the leading stop, then
                                // the tail pairs, then the last unpaired start drawn to mWidth.
                                int lastIndex = mArrDeviceRecordings.Count - 1;
                                Dictionary<RPB_EVENT_STATUS, double> dicOfLast = mArrDeviceRecordings[lastIndex];
                                if (dicOfLast != null)
                                {
                                    float startPoint = (float)dicOfLast[RPB_EVENT_STATUS.RPB_EVENT_START_POINT];
                                    canvas.DrawLine(startPoint, 3, mWidth, 3, mDevicePaint);
                                }

                                Console.WriteLine("Out of for loop2");
                            }
                        }
                    }
                    else
                    {
                        if (mArrDeviceRecordings[0].ContainsKey(RPB_EVENT_STATUS.RPB_EVENT_START_POINT))
                        {
                            if (mArrDeviceRecordings.Count == 1)
                            {
                                Dictionary<RPB_EVENT_STATUS, double> dic = mArrDeviceRecordings[0];
                                if (dic != null)
                                {
                                    float startPoint = (float)dic[RPB_EVENT_STATUS.RPB_EVENT_START_POINT];
                                    canvas.DrawLine(startPoint, 3, mWidth, 3, mDevicePaint);
                                }
                            }
                            else
                            {
                                // Pairs everything, then draws the unpaired final start to the
                                // right edge.
                                drawSingleLine(canvas, mArrDeviceRecordings, mDevicePaint, 3f);

                                int lastIndex = mArrDeviceRecordings.Count - 1;
                                Dictionary<RPB_EVENT_STATUS, double> dicOfLast = mArrDeviceRecordings[lastIndex];
                                if (dicOfLast != null)
                                {
                                    float startPoint = (float)dicOfLast[RPB_EVENT_STATUS.RPB_EVENT_START_POINT];
                                    canvas.DrawLine(startPoint, 3, mWidth, 3, mDevicePaint);
                                }
                            }
                        }
                        else if (mArrDeviceRecordings[0].ContainsKey(RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT))
                        {
                            if (mArrDeviceRecordings.Count == 1)
                            {
                                Dictionary<RPB_EVENT_STATUS, double> dic1 = mArrDeviceRecordings[0];
                                if (dic1 != null)
                                {
                                    float stopPoint = (float)dic1[RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT];
                                    canvas.DrawLine(0, 3, stopPoint, 3, mDevicePaint);
                                }
                            }
                            else
                            {
                                // The leading stop is drawn from x=0, then the rest is paired.
                                Dictionary<RPB_EVENT_STATUS, double> dic = mArrDeviceRecordings[0];
                                if (dic != null)
                                {
                                    float stopPoint = (float)dic[RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT];
                                    canvas.DrawLine(0, 3, stopPoint, 3, mDevicePaint);
                                }
                                drawSingleLine(canvas, mArrDeviceRecordings.GetRange(1, mArrDeviceRecordings.Count - 1), mDevicePaint, 3f);
                            }
                        }
                    }
                }

                // Event ticks are drawn after the recording and device lanes and before the motion
                // lane, so the motion line paints over any tick it crosses.
                if (mArrEvents != null && mArrEvents.Count > 0)
                {
                    foreach (double point in mArrEvents)
                    {
                        canvas.DrawLine((float)point, 0, (float)point, y1, mGenPaint);
                    }
                }

                // The motion lane repeats the same cases at y=7 with the green paint, whose stroke
                // width comes from a different dimension.
                if (mIsFullMotion)
                    canvas.DrawLine(0, 7, mWidth, 7, mMotionPaint);
                if (mArrMotionEvents != null && mArrMotionEvents.Count > 0)
                {
                    if (mArrMotionEvents.Count % 2 == 0)
                    {
                        //If first point is start then draw lines sequentially
                        if (mArrMotionEvents[0].ContainsKey(RPB_EVENT_STATUS.RPB_EVENT_START_POINT))
                        {
                            // An even count that starts with a start is simple pairing.
                            drawSingleLine(canvas, mArrMotionEvents, mMotionPaint, 7f);
                        }//If first point is stop then draw line from 0 to first point and from first and last point
                        else if (mArrMotionEvents[0].ContainsKey(RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT))
                        {
                            //Draw stop to 'stop point' first

                            Dictionary<RPB_EVENT_STATUS, double> dic = mArrMotionEvents[0];
                            if (dic != null)
                            {
                                float stopPoint = (float)dic[RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT];
                                canvas.DrawLine(0, 7, stopPoint, 7, mMotionPaint);
                            }
                            //Draw 'start point' to end 
                            if (mArrMotionEvents.Count == 2)
                            {
                                //Draw 'start point' to End
                                Dictionary<RPB_EVENT_STATUS, double> dic1 = mArrMotionEvents[1];
                                if (dic1 != null)
                                {
                                    float startPoint = (float)dic1[RPB_EVENT_STATUS.RPB_EVENT_START_POINT];
                                    canvas.DrawLine(startPoint, 7, mWidth, 7, mMotionPaint);
                                }
                            }
                            else
                            {
                                //Draw rest of line sequentially
                                drawSingleLine(canvas, mArrMotionEvents.GetRange(1, mArrMotionEvents.Count - 1), mMotionPaint, 7f);

                                Console.WriteLine("Out of for loop1");

                                // Leading stop, then the tail pairs, then the last start drawn to
                                // mWidth, as in the other lanes.
                                int lastIndex = mArrMotionEvents.Count - 1;
                                Dictionary<RPB_EVENT_STATUS, double> dicOfLast = mArrMotionEvents[lastIndex];
                                if (dicOfLast != null)
                                {
                                    float startPoint = (float)dicOfLast[RPB_EVENT_STATUS.RPB_EVENT_START_POINT];
                                    canvas.DrawLine(startPoint, 7, mWidth, 7, mMotionPaint);
                                }

                                Console.WriteLine("Out of for loop2");
                            }
                        }
                    }
                    else
                    {
                        if (mArrMotionEvents[0].ContainsKey(RPB_EVENT_STATUS.RPB_EVENT_START_POINT))
                        {
                            // A single start runs from that point to the right edge.
                            if (mArrMotionEvents.Count == 1)
                            {
                                Dictionary<RPB_EVENT_STATUS, double> dic = mArrMotionEvents[0];
                                if (dic != null)
                                {
                                    float startPoint = (float)dic[RPB_EVENT_STATUS.RPB_EVENT_START_POINT];
                                    canvas.DrawLine(startPoint, 7, mWidth, 7, mMotionPaint);
                                }
                            }
                            else
                            {
                                drawSingleLine(canvas, mArrMotionEvents, mMotionPaint, 7f);

                                int lastIndex = mArrMotionEvents.Count - 1;
                                Dictionary<RPB_EVENT_STATUS, double> dicOfLast = mArrMotionEvents[lastIndex];
                                if (dicOfLast != null)
                                {
                                    float startPoint = (float)dicOfLast[RPB_EVENT_STATUS.RPB_EVENT_START_POINT];
                                    canvas.DrawLine(startPoint, 7, mWidth, 7, mMotionPaint);
                                }
                            }
                        }
                        else if (mArrMotionEvents[0].ContainsKey(RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT))
                        {
                            // An odd count that starts with a stop ends on a stop, so nothing
                            // reaches mWidth.
                            if (mArrMotionEvents.Count == 1)
                            {
                                Dictionary<RPB_EVENT_STATUS, double> dic1 = mArrMotionEvents[0];
                                if (dic1 != null)
                                {
                                    float stopPoint = (float)dic1[RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT];
                                    canvas.DrawLine(0, 7, stopPoint, 7, mMotionPaint);
                                }
                            }
                            else
                            {
                                Dictionary<RPB_EVENT_STATUS, double> dic = mArrMotionEvents[0];
                                if (dic != null)
                                {
                                    float stopPoint = (float)dic[RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT];
                                    canvas.DrawLine(0, 7, stopPoint, 7, mMotionPaint);
                                }
                                // Pairs the entries after the leading stop.
                                drawSingleLine(canvas, mArrMotionEvents.GetRange(1, mArrMotionEvents.Count - 1), mMotionPaint, 7f);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This logs the first failure only; the lanes after the failing one are not drawn
                // in this pass.
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            // Outside the try block, so it is logged even after an exception.
            Console.WriteLine("DrawLineAndText Call 2");
        }

        /// <summary>
        /// Walks the list two at a time, taking the start value from each even entry and the stop
        /// value from the following odd entry, and draws between them at height yPoint. A trailing
        /// unpaired entry is skipped, and a pair with a null entry is skipped. If an entry lacks
        /// the expected key, the indexer throws, the catch logs it and the remaining pairs in this
        /// call are not drawn, but drawLineAndText goes on with its next step.
        /// </summary>
        private void drawSingleLine(Canvas canvas, List<Dictionary<RPB_EVENT_STATUS, double>> arryOfEvent, Paint paintType, float yPoint)
        {
            try
            {
                //Draw other lines sequentially
                for (int i = 0; i < arryOfEvent.Count; i += 2)
                {
                    // Keeps i+1 in range when the count is odd.
                    if ((i + 1) < arryOfEvent.Count)
                    {
                        Dictionary<RPB_EVENT_STATUS, double> dic = arryOfEvent[i];
                        Dictionary<RPB_EVENT_STATUS, double> dic1 = arryOfEvent[i + 1];
                        if (dic != null && dic1 != null)
                        {
                            float startPoint = (float)dic[RPB_EVENT_STATUS.RPB_EVENT_START_POINT];
                            float stopPoint = (float)dic1[RPB_EVENT_STATUS.RPB_EVENT_STOP_POINT];
                            canvas.DrawLine(startPoint, yPoint, stopPoint, yPoint, paintType);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Stroke widths come from dimension resources, which GetDimension returns as pixel values
        /// already scaled for the display density.
        /// </summary>
        private void preparePaints()
        {
            try
            {
                // Invalidate only schedules a redraw; the drawing happens later in OnDraw, after
                // these paints exist.
                clearCanvas();

                //Horizontal line from 0 to MAXWIDTH
                mHoriLinePaint = new Paint();
                mHoriLinePaint.AntiAlias = true;
                mHoriLinePaint.Color = Color.DimGray;
                mHoriLinePaint.SetStyle(Paint.Style.Stroke);
                mHoriLinePaint.StrokeJoin = Paint.Join.Round;
                mHoriLinePaint.StrokeWidth = this.Resources.GetDimension(Resource.Dimension.mx_horizontal_line_width);

                //Digits on the bottom of horizontal line for hours
                mDigitPaint = new Paint();
                mDigitPaint.AntiAlias = true;
                mDigitPaint.Color = Color.White;
                mDigitPaint.SetStyle(Paint.Style.Stroke);
                // A stroke width of 0 is Android's hairline setting; the text is drawn in the
                // Stroke style instead of being filled.
                mDigitPaint.StrokeWidth = 0;
                mDigitPaint.TextSize = this.Resources.GetDimension(Resource.Dimension.mx_hour_text_size);

                //Line to represent Recording
                mRecPaint = new Paint();
                mRecPaint.SetStyle(Paint.Style.Stroke);
                mRecPaint.StrokeWidth = this.Resources.GetDimension(Resource.Dimension.mx_horizontal_line_width);
                mRecPaint.AntiAlias = true;
                mRecPaint.Color = Color.Yellow;

                //Line to represent Motion
                mMotionPaint = new Paint();
                mMotionPaint.SetStyle(Paint.Style.Stroke);
                // Motion is the only lane whose width comes from mx_horizontal_line_size instead
                // of mx_horizontal_line_width.
                mMotionPaint.StrokeWidth = this.Resources.GetDimension(Resource.Dimension.mx_horizontal_line_size);
                mMotionPaint.AntiAlias = true;
                mMotionPaint.Color = Color.Green;

                //Line to represent Events
                mGenPaint = new Paint();
                mGenPaint.SetStyle(Paint.Style.Stroke);
                mGenPaint.StrokeWidth = this.Resources.GetDimension(Resource.Dimension.mx_horizontal_line_width);
                mGenPaint.AntiAlias = true;
                mGenPaint.Color = Color.Red;

                mDevicePaint = new Paint();
                mDevicePaint.SetStyle(Paint.Style.Stroke);
                mDevicePaint.StrokeWidth = this.Resources.GetDimension(Resource.Dimension.mx_horizontal_line_width);
                mDevicePaint.AntiAlias = true;
                mDevicePaint.Color = Color.Blue;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Clear lists of recording, motion and events list
        /// </summary>
        public void clearEventList()
        {
            // Empties all four lists in place, so callers holding the same list instances see them
            // cleared, and resets the three full-lane flags. It does not invalidate the view, so
            // callers call clearCanvas to see the change. If the lists are null, as after the
            // Java-reference constructor, the first Clear throws and the exception is logged.
            try
            {
                mArrRecordings.Clear();
                mArrMotionEvents.Clear();
                mArrEvents.Clear();
                mArrDeviceRecordings.Clear();
                mIsFullMotion = false;
                mIsFullRecording = false;
                mIsFullDevice = false;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Clear all drawing from canvas
        /// </summary>
        public void clearCanvas()
        {
            try
            {
                // Invalidate marks the view dirty so OnDraw runs again and redraws from the
                // current lists and flags; after clearEventList that leaves only the top rule and
                // the label. Android requires this call on the UI thread.
                Invalidate();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        #endregion
    }
}
