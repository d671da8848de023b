/*
 * A GridView subclass for the player grids that leaves touches that start on its cells to those
 * cells. In portrait on a phone it measures its height against its width. The swipe handlers
 * forward left and right swipes to an IMxGridViewDelegate, which callers register with
 * setDelegate. If no delegate is set, a forwarded swipe fails with a null reference that is only
 * logged.
 */
using System;
using System.Reflection;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using MeldaLor;

namespace DorriTor
{
    public class MxGridView : GridView
    {
        /// <summary>
        /// Receives the swipe callbacks. It stays null until setDelegate is called.
        /// </summary>
        private IMxGridViewDelegate mDelegate = null;

        private MxAndroidGesture mGestureRecognizer;

        public MxGridView(Context context) : base(context)
        {
            init();
        }

        public MxGridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            init();
        }

        public MxGridView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            init();
        }

        public MxGridView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs,
           defStyleAttr, defStyleRes)
        {
            init();
        }

        ~MxGridView()
        {
        }


        /// <summary>
        /// The grid never intercepts, so a touch that a cell accepts stays with that cell instead
        /// of being taken over by the grid.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return false;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            try
            {
                // In portrait on a phone, the width spec is passed as the height spec, which gives
                // the grid the same height limit as its width. Elsewhere the given height spec is
                // kept.
                int height = heightMeasureSpec;
                if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait && !MxApplication.mIsRunningOnTV)
                {
                    height = widthMeasureSpec;
                }
                base.OnMeasure(widthMeasureSpec, height);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", this.GetType().Name,
                    MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        private void init()
        {
        }

        private void swipeLeftDetect(Object sender, EventArgs EventArgs)
        {
            try
            {
                // Passes the sender and event args to the registered delegate exactly as received.
                mDelegate.onSwipeLeftGrid(sender, EventArgs);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        private void swipeRightDetect(Object sender, EventArgs EventArgs)
        {
            try
            {
                // Same forwarding as the left swipe, to the right-swipe callback.
                mDelegate.onSwipeRightGrid(sender, EventArgs);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }


        /// <param name="rvDelegate"></param>
        public void setDelegate(IMxGridViewDelegate rvDelegate)
        {
            try
            {
                mDelegate = rvDelegate;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void onPinchTouch(View v, MotionEvent e, ScaleGestureDetector scaleGesture)
        {
        }

        /// <summary>
        /// Callbacks for horizontal swipes on the grid, implemented by whoever owns the grid.
        /// </summary>
        public interface IMxGridViewDelegate
        {
            void onSwipeLeftGrid(Object sender, EventArgs EventArgs);
            void onSwipeRightGrid(Object sender, EventArgs EventArgs);
        }
    }
} 
