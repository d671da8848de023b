/*
 * Turns raw touch events on one Android view into tap, double-tap, long-press, swipe and pinch
 * events. The constructor makes this object the view's touch listener and builds a GestureDetector
 * and a ScaleGestureDetector that call back into this same object. Each touch first goes through
 * OnTouch, which tracks velocity and can raise a horizontal swipe itself when the gesture is
 * cancelled. It is then passed to the optional mGestureListner, the scale detector and the gesture
 * detector, whose callbacks raise the public events. Swipes on both paths need more than
 * sensitvity pixels of travel, and exceptions from handlers are logged rather than rethrown.
 */
using System;
using System.Reflection;
using Android.Runtime;
using Android.Content;
using Android.Views;
using MeldaLor;
using System.Timers;

namespace DorriTor
{
	/// <summary>
	/// Extends Java.Lang.Object so Android can hold this instance as a Java listener, and it
	/// implements every detector callback itself.
	/// </summary>
	public class MxAndroidGesture :
		Java.Lang.Object
		,View.IOnTouchListener
		,GestureDetector.IOnGestureListener
		,GestureDetector.IOnDoubleTapListener
		,ScaleGestureDetector.IOnScaleGestureListener
	{
		View mView;
		GestureDetector mGestureDetector;
		ScaleGestureDetector mScaleGestureDetector;
        /// <summary>
        /// Optional extra receiver that gets every touch event, together with the scale detector,
        /// before either detector sees it.
        /// </summary>
        public IMxAndroidGesture mGestureListner;

        /// <summary>
        /// Created on Down and released on Up or Cancel; only Move events are added, so velocity
        /// comes from the movement samples that follow the first touch.
        /// </summary>
        VelocityTracker velocityTracker = null;
        /// <summary>
        /// The Down event and its screen-relative coordinates, kept for the swipe test on Cancel
        /// and passed as the start of MxEventArgs.
        /// </summary>
        MotionEvent downME = null;
		float[] downXY = new float[2];
		#region events

		public event EventHandler mSingleTapEvent;
		public event EventHandler mDoubleTapEvent;
		public event EventHandler mLongTapEvent;
		public event EventHandler mSwipeLeftEvent;
		public event EventHandler mSwipeRightEvent;
		public event EventHandler mSwipeUpEvent;
		public event EventHandler mSwipeDownEvent;
		public event EventHandler mPinchStartEvent;
        public event EventHandler mPinchProgressEvent;
        public event EventHandler mPinchEndEvent;
        #endregion
        /// <summary>
        /// Set by any Move since the last Down; a Cancel with no movement raises no swipe.
        /// </summary>
        bool isMoved = false;
        /// <summary>
        /// Minimum travel in pixels for a swipe: in OnFling, X going from 300 to 150 is 150 &gt;
        /// 100, a left swipe, while 300 to 250 is not.
        /// </summary>
        const float sensitvity = 100;
        /// <summary>
        /// A one-shot 250 ms timer, and the event that onTimerElapsed reports as a single tap if it
        /// is not null when the timer fires.
        /// </summary>
        System.Timers.Timer mTimer;
        MotionEvent tempEvent = null;
        /// <summary>
        /// If creating a detector throws, the error is logged and SetOnTouchListener is never
        /// reached, so the view does not get this listener.
        /// </summary>
        public MxAndroidGesture (View view)
		{
			try {
				mView = view;
				mGestureDetector = new GestureDetector (mView.Context, this);
				mScaleGestureDetector = new ScaleGestureDetector (mView.Context, this);
				mView.SetOnTouchListener (this);
			} catch (Exception ex) {
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, String.Format ("{0} - {1}, {2}", MethodInfo.GetCurrentMethod ().DeclaringType, MethodInfo.GetCurrentMethod ().Name, ex.Message));
			}
		}
		public bool OnTouch (View v, MotionEvent e)
		{
			try {
                switch (e.ActionMasked)
                {
                    // A tracker left over from an unfinished gesture is cleared, so samples from
                    // the last gesture never mix into this one.
                    case MotionEventActions.Down:
                        if (velocityTracker == null)
                        {
                            velocityTracker = VelocityTracker.Obtain();
                        }
                        else {
                            velocityTracker.Clear();
                        }
                        downME = e;
                        downXY[0] = e.RawX;
                        downXY[1] = e.RawY;
                        isMoved = false;
                        break;
                    case MotionEventActions.Move:
                        if (velocityTracker != null) {
                            velocityTracker.AddMovement(e);
                        }
                        isMoved = true;
                        break;
                    // A normal lift only frees the tracker; swipes for a completed gesture come
                    // from OnFling, not from here.
                    case MotionEventActions.Up:
                        if (velocityTracker != null)
                        {
                            velocityTracker.Recycle();
                            velocityTracker = null;
                        }
                        break;
                    // Cancel arrives when, for example, a parent view intercepts the gesture, so
                    // the detector may never report a fling; this branch raises the horizontal
                    // swipe itself from screen coordinates.
                    case MotionEventActions.Cancel:
                        if (velocityTracker != null)
                        {
                            if (isMoved)
                            {
                                // Units of 1000 give velocities in pixels per second for
                                // MxEventArgs.
                                velocityTracker.ComputeCurrentVelocity(1000);
                                // Only horizontal travel is checked here: RawX 400 at Down and 250
                                // now is 150 > 100, a left swipe; vertical movement raises nothing
                                // on this path.
                                if (downXY[0] - e.RawX > sensitvity)
                                {
                                    Console.WriteLine("touch Swipe left..");
                                    if (mSwipeLeftEvent != null)
                                    {
                                        MxEventArgs mArgs = new MxEventArgs(downME, e, velocityTracker.XVelocity, velocityTracker.YVelocity);
                                        mSwipeLeftEvent(e, mArgs);
                                    }
                                }
                                else if (e.RawX - downXY[0] > sensitvity)
                                {
                                    Console.WriteLine("touch Swipe Right..");
                                    if (mSwipeRightEvent != null)
                                    {
                                        MxEventArgs mArgs = new MxEventArgs(downME, e, velocityTracker.XVelocity, velocityTracker.YVelocity);
                                        mSwipeRightEvent(e, mArgs);
                                    }
                                }
                               
                            }
                            
                            // The tracker is freed on every Cancel, moved or not.
                            velocityTracker.Recycle();
                            velocityTracker = null;
                        }
                        break;
                }

                // Every event, Cancel included, is passed on after the bookkeeping above.
                if (mGestureListner != null)
                {
                    mGestureListner.onPinchTouch(v, e, mScaleGestureDetector);
                }
				// The scale detector's result is ignored; only the gesture detector's answer
				// becomes the return value, which decides whether the view keeps delivering the
				// rest of a gesture after Down.
				mScaleGestureDetector.OnTouchEvent (e);	
				return mGestureDetector.OnTouchEvent (e);
			} catch (Exception ex) {
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, String.Format ("{0} - {1}, {2}", MethodInfo.GetCurrentMethod ().DeclaringType, MethodInfo.GetCurrentMethod ().Name, ex.Message));
			}
			// Reached only after an exception; returning true keeps the gesture's later events
			// coming to this listener.
			return true;
		}
		#region IOnGestureListener Members Imple   

		/// <summary>
		/// Returning true makes the gesture detector treat Down as handled, so OnTouch returns true
		/// and the view keeps sending the gesture.
		/// </summary>
		public bool OnDown (MotionEvent e)
		{
			Console.WriteLine ("OnDown");
			return true;
		}

		/// <summary>
		/// X is tested before Y, so a diagonal fling that moves 150 px left and 200 px down counts
		/// as a left swipe. Coordinates here are view-relative, unlike the Cancel path, and a fling
		/// too short on both axes is reported as a single tap.
		/// </summary>
		public bool OnFling (MotionEvent start, MotionEvent end, float velocityX, float velocityY)
		{
			try {
				if (start.GetX () - end.GetX () > sensitvity) {
                        Console.WriteLine ("Swipe left..");
                        if (mSwipeLeftEvent != null)
                        {
                            MxEventArgs mArgs = new MxEventArgs(start, end, velocityX, velocityY);
                            mSwipeLeftEvent(end, mArgs);
                        }
				}
				else if (end.GetX () - start.GetX () > sensitvity)
				{
					Console.WriteLine ("Swipe Right..");
                        if (mSwipeRightEvent != null)
                        {
                            MxEventArgs mArgs = new MxEventArgs(start, end, velocityX, velocityY);
                            mSwipeRightEvent(end, mArgs);
                        }
				}
				else if (start.GetY () - end.GetY () > sensitvity)
				{
					Console.WriteLine ("Swipe Up..");
                        if (mSwipeUpEvent != null)
                        {
                            MxEventArgs mArgs = new MxEventArgs(start, end, velocityX, velocityY);
                            mSwipeUpEvent(end, mArgs);
                        }
				}
				else if (end.GetY () - start.GetY () > sensitvity)
				{
					Console.WriteLine ("Swipe Down..");
                        if (mSwipeDownEvent != null)
                        {
                            MxEventArgs mArgs = new MxEventArgs(start, end, velocityX, velocityY);
                            mSwipeDownEvent(end, mArgs);
                        }
				}
                    else
                    {
                        Console.WriteLine("Fling Single Tap.. ");
                        if (mSingleTapEvent != null)
                        {
                            mSingleTapEvent(end, null);
                        }
                    }
                    return true;
			} catch (Exception ex) {
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, String.Format ("{0} - {1}, {2}", MethodInfo.GetCurrentMethod ().DeclaringType, MethodInfo.GetCurrentMethod ().Name, ex.Message));
				return true;
			}
		}

		/// <summary>
		/// The pressed event is the sender and the arguments are null.
		/// </summary>
		public void OnLongPress (MotionEvent e)
		{
			try {
				Console.WriteLine ("Long Press..");
				if (mLongTapEvent != null) {
					mLongTapEvent (e, null);
				}
			} catch (Exception ex) {
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, String.Format ("{0} - {1}, {2}", MethodInfo.GetCurrentMethod ().DeclaringType, MethodInfo.GetCurrentMethod ().Name, ex.Message));
			}

		}

		/// <summary>
		/// Scrolls are consumed without raising anything.
		/// </summary>
		public bool OnScroll (MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
		{
            return true;
		}

		public void OnShowPress (MotionEvent e)
		{
			
		}

		/// <summary>
		/// Single taps are raised in OnSingleTapConfirmed instead, once the detector has ruled out
		/// a double tap.
		/// </summary>
		public bool OnSingleTapUp (MotionEvent e)
		{
			Console.WriteLine ("OnSingleTapUp");
            return true;
		}

		#endregion
		#region IOnDoubleTapListener Members Impl 

		/// <summary>
		/// Returns false only when a handler threw.
		/// </summary>
		public bool OnDoubleTap (MotionEvent e)
		{
			try {
				Console.WriteLine ("Double tap..");
				if (mDoubleTapEvent != null) {
					mDoubleTapEvent (e, null);
				}
				return true;
			} catch (Exception ex) {
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, String.Format ("{0} - {1}, {2}", MethodInfo.GetCurrentMethod ().DeclaringType, MethodInfo.GetCurrentMethod ().Name, ex.Message));
			}
			return false;
		}

		public bool OnDoubleTapEvent (MotionEvent e)
		{
			return true;
		}

		public bool OnSingleTapConfirmed (MotionEvent e)
		{
			try {
				Console.WriteLine ("Single Tap..");
				if (mSingleTapEvent != null) {
					mSingleTapEvent (e, null);
				}
				return true;
			} catch (Exception ex) {
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, String.Format ("{0} - {1}, {2}", MethodInfo.GetCurrentMethod ().DeclaringType, MethodInfo.GetCurrentMethod ().Name, ex.Message));
			}
			return true;
		}

		#endregion
		#region IOnScaleGestureListener Members
		/// <summary>
		/// Returning true marks each step as handled, so the detector reports the scale relative to
		/// the previous step instead of accumulating it. Handlers get the detector as sender and
		/// read the scale from it.
		/// </summary>
		public bool OnScale (ScaleGestureDetector detector)
		{
			try {
				Console.WriteLine ("OnScale");
				if (mPinchProgressEvent != null) {
					mPinchProgressEvent (detector, null);
				}
			} catch (Exception ex) {
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, String.Format ("{0} - {1}, {2}", MethodInfo.GetCurrentMethod ().DeclaringType, MethodInfo.GetCurrentMethod ().Name, ex.Message));
			}
			return true;
		}
		/// <summary>
		/// Returning true lets the scale gesture go on to OnScale and OnScaleEnd.
		/// </summary>
		public bool OnScaleBegin (ScaleGestureDetector detector)
		{
			try {
				Console.WriteLine ("OnScaleBegin");
				if (mPinchStartEvent != null) {
					mPinchStartEvent (detector, null);
				}
			} catch (Exception ex) {
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, String.Format ("{0} - {1}, {2}", MethodInfo.GetCurrentMethod ().DeclaringType, MethodInfo.GetCurrentMethod ().Name, ex.Message));
			}
			return true;
		}
		public void OnScaleEnd (ScaleGestureDetector detector)
		{
			try {
				Console.WriteLine ("OnScaleEnd");
				if (mPinchEndEvent != null) {
					mPinchEndEvent (detector, null);
				}
			} catch (Exception ex) {
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, String.Format ("{0} - {1}, {2}", MethodInfo.GetCurrentMethod ().DeclaringType, MethodInfo.GetCurrentMethod ().Name, ex.Message));
			}
		}
		#endregion
		/// <summary>
		/// Elapsed runs on a thread-pool thread, not the UI thread, so mSingleTapEvent handlers
		/// raised from it must not touch views directly.
		/// </summary>
		void StartTimer ()
		{
			try {
				mTimer = new System.Timers.Timer ();
				mTimer.Interval = 250;
				mTimer.Elapsed += onTimerElapsed;
				mTimer.Start ();
				Console.WriteLine ("debugxtouch timer start");
			} catch (Exception ex) {
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, String.Format ("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
			}
		}
		/// <summary>
		/// Does nothing unless the timer is running, so a timer that is stopped but not released
		/// stays in mTimer.
		/// </summary>
		void StopTimer ()
		{
			try {
				if (mTimer != null && mTimer.Enabled) {
					mTimer.Stop ();
					mTimer.Close ();
					mTimer.Elapsed -= onTimerElapsed;
					mTimer = null;
					Console.WriteLine ("debugxtouch timer stop");
				}
			} catch (Exception ex) {
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, String.Format ("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
			}
		}
		/// <summary>
		/// Stops first because the timer repeats by default; tempEvent is cleared whether or not a
		/// handler ran.
		/// </summary>
		void onTimerElapsed (object sender, ElapsedEventArgs e)
		{
			try {
				StopTimer ();
				if (mSingleTapEvent != null && tempEvent!=null) {
					Console.WriteLine ("debugxtouch Single Tap..");
					mSingleTapEvent (tempEvent, null);
				}
				tempEvent = null;
			} catch (Exception ex) {
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, String.Format ("{0} - {1}, {2}", MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
			}
		}
	}

    /// <summary>
    /// OnFling fills this with the detector's velocities, and the Cancel path with the tracker's
    /// pixels-per-second values; tap and pinch events send null arguments instead.
    /// </summary>
    [Serializable]
    public sealed class MxEventArgs : EventArgs
    {
        public MotionEvent mStart;
        public MotionEvent mEnd;
        public float mVelocityX;
        public float mVelocityY;

        public MxEventArgs(MotionEvent start, MotionEvent end, float velocityX, float velocityY)
        {
            mStart = start;
            mEnd = end;
            mVelocityX = velocityX;
            mVelocityY = velocityY;
        }
    }
}
