/*
 * A playback view for recorded video: it inflates a layout holding a GL surface, an error button,
 * a warning button and a status label, then receives decoded frames through the two displayFrame
 * overloads and either draws them, changes the on-screen status, or stops playback. Its
 * collaborators are the delegate, toolbar, seek bar, channel manager and channel model. Each is
 * held only through a WeakReference, so a getter returns null once the target is collected. Status
 * changes are posted to the UI thread and applied under a lock by setSurfaceStatus, which records
 * them in mDisplayStatus. Both displayFrame overloads and setPlayerStateStop read the channel
 * manager, so bindChannelManager must run before frames arrive; otherwise these calls end in their
 * catch blocks, which log the exception.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeldaLor;
using System.Timers;
using Timer = System.Timers.Timer;
using Android.Media;
using static Android.Views.View;
using Android.Provider;
using static Java.Util.Regex.Matcher;

namespace DorriTor
{
    public class MxRPBPlayer : FrameLayout, IMxSurfaceBehavior,  IMxVideoPlayer,IOnClickListener
    {
        /// <summary>
        /// Backing field for mDelegate; a weak reference means this view does not keep its delegate
        /// alive.
        /// </summary>
        WeakReference _delegate;
        /// <summary>
        /// The getter returns null when nothing was set, when the target was collected, or when the
        /// target is not an IMxRPBPlayerDelegate. The setter ignores null, so clearing the delegate
        /// means nulling _delegate directly, as Dispose does.
        /// </summary>
        public IMxRPBPlayerDelegate mDelegate
        {
            get
            {
                if (_delegate != null)
                    return _delegate.Target as IMxRPBPlayerDelegate;

                return null;
            }
            set
            {
                if (value != null)
                    _delegate = new WeakReference(value);
            }
        }

        private MxAndroidGesture mGestureRecognizer;
        /// <summary>
        /// Serializes setSurfaceStatus. It is created as the last step of Initialize, so it exists
        /// only if every earlier step there succeeded.
        /// </summary>
        private object mLock;

        WeakReference _RPBToolbar;
        /// <summary>
        /// Same weak pattern as mDelegate, and the setter also ignores null. For that reason
        /// unbindRPBToolbar also nulls _RPBToolbar.
        /// </summary>
        MxRPBToolBar mRPBToolbar 
        {
            get
            {
                if (_RPBToolbar != null)
                    return _RPBToolbar.Target as MxRPBToolBar;

                return null;
            }
            set
            {
                if (value != null)
                    _RPBToolbar = new WeakReference(value);
            }
        }

        WeakReference _RPBSeekBar;
        /// <summary>
        /// The seek bar is held weakly like the toolbar. Its flags mIsSeekEnable and
        /// mIsUserInteractionOn decide whether displayFrame moves mCurrentime.
        /// </summary>
        public MxRPBSeekBarViewSingle mRPBSeekBar
        {
            get
            {
                if (_RPBSeekBar != null)
                    return _RPBSeekBar.Target as MxRPBSeekBarViewSingle;

                return null;
            }
            set
            {
                if (value != null)
                    _RPBSeekBar = new WeakReference(value);
            }
        }
       
        /// <summary>
        /// Found in Initialize and given this player as its surface listener; frames and status
        /// codes end up here.
        /// </summary>
        public MxGLSurfaceView mSurface { get; private set; }

        /// <summary>
        /// The last status applied by setSurfaceStatus, starting at NONE. displayFrame drops frames
        /// while it is DISCONNECT and switches to VIDEO_ACTIVE on a good frame unless it is already
        /// VIDEO_ACTIVE or VIDEO_ERROR.
        /// </summary>
        MxVideoPlayerStatus_e mDisplayStatus = MxVideoPlayerStatus_e.SURFACE_STATUS_NONE;

        /// <summary>
        /// Playback position in seconds since 1970-01-01, in the form used by
        /// convertTimeStempToDateTime. A value of 0 makes getCurrentTime return null.
        /// </summary>
        double mCurrentime;

        /// <summary>
        /// These four lists are stored by setPlayerData as the caller's own list objects, so
        /// changes the caller makes later are visible here.
        /// </summary>
        List<double> mRecordingArr;
        List<double> mGenEventArr;
        List<double> mMotionEventArr;
        List<double> mDeviceRecArr;

        /// <summary>
        /// Only setSurfaceStatus changes the visibility of these three widgets; OnClick also hides
        /// the warning button.
        /// </summary>
        ImageButton mErrorBtn;
        ImageButton mWarningBtn;
        TextView mStatusText;

        View mRPBPlayerView;
        Context mContext;
        WeakReference wChannelManager;
        /// <summary>
        /// Unlike the delegate, toolbar and seek bar setters, this setter wraps null as well.
        /// Assigning null therefore leaves a WeakReference whose target is null, and the getter
        /// then returns null; unBindChannelManager relies on this.
        /// </summary>
        public MxRPBChannelManager mRPBChannelManager
        {
            get
            {
                if (wChannelManager != null)
                    return wChannelManager.Target as MxRPBChannelManager;

                return null;
            }
            set
            {
                wChannelManager = new WeakReference(value);
            }
        }

        WeakReference wChannelDbModel;
        /// <summary>
        /// Uses the same wrapping as mRPBChannelManager, so assigning null here clears it.
        /// </summary>
        public MxChannelDBModel mChannelDbModel
        {
            get
            {
                if (wChannelDbModel != null)
                    return wChannelDbModel.Target as MxChannelDBModel;

                return null;
            }
            set
            {
                wChannelDbModel = new WeakReference(value);
            }
        }

        int prevSec;
        /// <summary>
        /// The second displayFrame overload uses prevSecNow and FPSNow to count frames per
        /// wall-clock second and print the count.
        /// </summary>
        int prevSecNow;
        int FPS;
        int FPSNow;
        /// <summary>
        /// Every constructor stores the context before Initialize, because Initialize needs it to
        /// get the layout inflater.
        /// </summary>
        public MxRPBPlayer(Context context) : base(context)
        {
            mContext = context;
            Initialize();
        }

        /// <summary>
        /// This is the signature Android calls when the view is inflated from XML with attributes.
        /// </summary>
        public MxRPBPlayer(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            mContext = context;
            Initialize();
        }

        public MxRPBPlayer(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            mContext = context;
            Initialize();
        }

        /// <summary>
        /// Builds the view from the application context rather than an activity context.
        /// </summary>
        public static MxRPBPlayer Create()
        {
            return new MxRPBPlayer(Android.App.Application.Context);
        }

        /// <summary>
        /// Inflates rpb_player with attachToRoot set to true, so the inflated widgets become
        /// children of this FrameLayout and FindViewById on this view finds them. It then registers
        /// this player as the surface listener and as the click listener for both buttons. Any
        /// failure is logged, and every field after the failing step stays null.
        /// </summary>
        private void Initialize()
        {
            try
            {
                LayoutInflater inflater = (LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService);
                mRPBPlayerView = inflater.Inflate(Resource.Layout.rpb_player, this, true);
                mSurface = FindViewById<MxGLSurfaceView>(Resource.Id.rpb_gl_surface);
                mSurface.mSurfaceListner = this;
                mErrorBtn = FindViewById<ImageButton>(Resource.Id.btnErr);
                mWarningBtn = FindViewById<ImageButton>(Resource.Id.btnWar);
                mStatusText = FindViewById<TextView>(Resource.Id.txtStatus);
                mErrorBtn.SetOnClickListener(this);
                mWarningBtn.SetOnClickListener(this);
                mLock = new object();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// The finalizer goes through the same Dispose path as an explicit dispose.
        /// </summary>
        ~MxRPBPlayer()
        {
            Dispose(true);
        }

        /// <summary>
        /// Clears the weak references before base.Dispose. The backing fields are nulled directly
        /// because the delegate, toolbar and seek bar setters ignore null. Exceptions are logged
        /// and not rethrown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                _delegate = null;
                mDelegate = null;

                _RPBToolbar = null;
                mRPBToolbar = null;

                _RPBSeekBar = null;
                mRPBSeekBar = null;

                wChannelManager = null;
                mChannelDbModel = null;

                mChannelDbModel = null;
                wChannelDbModel = null;

                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// This touches views, so it must run on the UI thread; setVideoStatus and setPlayerStatus
        /// post it there. Each listed case sets all three widgets: only ERROR shows the error
        /// button, CONNECTING and VIDEO_LOSS show the label, and no case shows the warning button.
        /// A status without a case, such as NONE, leaves the widgets unchanged but still reaches
        /// the surface and mDisplayStatus.
        /// </summary>
        private void setSurfaceStatus(MxVideoPlayerStatus_e status)
        {
            try
            {
                lock (mLock)
                {
                    switch (status)
                    {
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING:
                            // A late CONNECTING must not cover live video. The return exits inside
                            // the lock before the surface, mDisplayStatus and the toolbar are
                            // touched, so the status stays VIDEO_ACTIVE.
                            if(mDisplayStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE)
                            {
                                return;
                            }
                            mErrorBtn.Visibility = ViewStates.Gone;
                            mWarningBtn.Visibility = ViewStates.Gone;
                            mStatusText.Visibility = ViewStates.Visible;
                            mStatusText.Text = MxConstants.EmptyString + "Connecting...";
                            break;

                        case MxVideoPlayerStatus_e.SURFACE_STATUS_DISCONNECT:
                            mErrorBtn.Visibility = ViewStates.Gone;
                            mWarningBtn.Visibility = ViewStates.Gone;
                            mStatusText.Visibility = ViewStates.Gone;
                            break;

                        case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE:
                            mErrorBtn.Visibility = ViewStates.Gone;
                            mWarningBtn.Visibility = ViewStates.Gone;
                            mStatusText.Visibility = ViewStates.Gone;
                            break;

                        case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_LOSS:
                            mErrorBtn.Visibility = ViewStates.Gone;
                            mWarningBtn.Visibility = ViewStates.Gone;
                            mStatusText.Visibility = ViewStates.Visible;
                            mStatusText.Text = MxConstants.EmptyString + "Video Loss";
                            break;

                        case MxVideoPlayerStatus_e.SURFACE_STATUS_WATER_MARK:
                            mErrorBtn.Visibility = ViewStates.Gone;
                            mWarningBtn.Visibility = ViewStates.Gone;
                            mStatusText.Visibility = ViewStates.Gone;
                            break;

                        case MxVideoPlayerStatus_e.SURFACE_STATUS_ERROR:
                            mErrorBtn.Visibility = ViewStates.Visible;
                            mWarningBtn.Visibility = ViewStates.Gone;
                            mStatusText.Visibility = ViewStates.Gone;
                            break;
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR:
                            mErrorBtn.Visibility = ViewStates.Gone;
                            mWarningBtn.Visibility = ViewStates.Gone;
                            mStatusText.Visibility = ViewStates.Gone;
                            break;

                    }
                    // mDisplayStatus is stored before the toolbar refresh, so anything the toolbar
                    // reads from this player during updateToolBar already sees the new status.
                    mSurface.displayStatus(status, null);
                    mDisplayStatus = status;

                    // The toolbar may be unbound or already collected, in which case the getter
                    // returns null and the refresh is skipped.
                    if (mRPBToolbar != null)
                    {
                        mRPBToolbar.updateToolBar();
                    }

                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Treats the value as seconds after 1970-01-01 00:00:00 and returns a DateTime of
        /// unspecified kind. For example, 86400 gives 1970-01-02 00:00:00 and 90.5 gives 00:01:30.5
        /// on the first day.
        /// </summary>
        private DateTime convertTimeStempToDateTime(double timeStemp)
        {
            DateTime result = new DateTime(1970, 1, 1, 0, 0, 0);
            result = result.AddSeconds(timeStemp);

            return result;
        }

        /// <summary>
        /// The inverse of convertTimeStempToDateTime. The DateTime's kind is ignored, so 1970-01-01
        /// 00:01:30 gives 90 whether it is local or UTC. The method returns 0 if the subtraction
        /// throws.
        /// </summary>
        protected double getTimeStampFromDateTime(DateTime dateTime)
        {
            double timeStemp = 0;
            try
            {
                TimeSpan t = dateTime - new DateTime(1970, 1, 1, 0, 0, 0);
                timeStemp = t.TotalSeconds;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }

            return timeStemp;
        }

        #region Public Methods

        /// <summary>
        /// Safe to call from a decoder thread, because the status change itself runs through
        /// MxUtils.runOnMainUIThread.
        /// </summary>
        public void setVideoStatus(MxVideoPlayerStatus_e surfaceStatus)
        {
            MxUtils.runOnMainUIThread(() =>
            {
                setSurfaceStatus(surfaceStatus);
            }, false);
        }

        /// <summary>
        /// Reads mDisplayStatus without taking mLock.
        /// </summary>
        public MxVideoPlayerStatus_e getDisplayStatus()
        {
            return this.mDisplayStatus;
        }

        /// <summary>
        /// Passing null leaves the previous toolbar bound, because the setter ignores null.
        /// </summary>
        public void bindRPBToolbar(MxRPBToolBar RPBToolbar)
        {
            try
            {
                mRPBToolbar = RPBToolbar;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Setting the property to null does nothing, so the backing field is cleared here as well.
        /// </summary>
        public void unbindRPBToolbar()
        {
            try
            {
                mRPBToolbar = null;
                _RPBToolbar = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void bindRPBSeekbar(MxRPBSeekbarView RPBSeekbar)
        {
            try
            {

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Holds the seek bar weakly and gives it a reference back to this player through
        /// setRPBPlayer. A null argument is ignored and keeps the current seek bar.
        /// </summary>
        public void bindRPBSeekbarSingle(MxRPBSeekBarViewSingle RPBSeekbarS)
        {
            try
            {
                if (RPBSeekbarS != null)
                {
                    mRPBSeekBar = RPBSeekbarS;
                    mRPBSeekBar.setRPBPlayer(this);                     
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// When a channel manager is bound, seeking is switched back on first. setIsSeek writes
        /// through mRPBSeekBar, so it must run before the reference is dropped.
        /// </summary>
        public void unbindRPBSeekbar()
        {
            try
            {
                if (mRPBChannelManager != null)
                {
                    setIsSeek(true);

                }
                mRPBSeekBar = null;
                _RPBSeekBar = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Unlike unbindRPBSeekbar, this drops the seek bar without touching its seek flag.
        /// </summary>
        public void unbindRPBSeekbarSingle()
        {
            try
            {
                mRPBSeekBar = null;
                _RPBSeekBar = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }
        
        /// <summary>
        /// The cast requires an MxRPBChannelManager. Any other subtype throws InvalidCastException,
        /// which is logged, and the previous manager stays bound. A null argument passes the cast
        /// and unbinds.
        /// </summary>
        public void bindChannelManager(MxBaseChannelManager channel)
        {
            try
            {
                mRPBChannelManager = (MxRPBChannelManager)channel;

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        public MxRPBChannelManager getRPBChnlManager()
        {
            return mRPBChannelManager;
        }

        public MxGLSurfaceView getSurface()
        {
            return mSurface;
        }

        /// <summary>
        /// Formats the position as ddMMyyyyHHmmss; for example, 86400 gives "02011970000000". The
        /// method returns null when the time is 0 or when formatting fails.
        /// </summary>
        public string getCurrentTime()
        {
            try
            {
                if (mCurrentime != 0)
                {
                    DateTime dateTime = convertTimeStempToDateTime(mCurrentime);
                    return dateTime.ToString("ddMMyyyyHHmmss");
                }
               
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }

            return null;

        }

        /// <summary>
        /// displayFrame may overwrite this value again with the next frame time while seeking is
        /// enabled.
        /// </summary>
        public void setCurrentTime(double time)
        {
            this.mCurrentime = time;
        }

        /// <summary>
        /// On the UI thread, the status optionally becomes DISCONNECT, which makes both
        /// displayFrame overloads drop later frames. The position is then reset to the request's
        /// start time, and the seek bar is moved there and stopped before the toolbar is set to
        /// stop. The channel manager and its request object must exist at this point.
        /// </summary>
        public void setPlayerStateStop(bool shouldUpdateStatus)
        {
            try
            {
                MxUtils.runOnMainUIThread(() =>
                {
                    if (shouldUpdateStatus)
                    {
                        setSurfaceStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_DISCONNECT);
                    }
                    mCurrentime = Convert.ToDouble(mRPBChannelManager.getRequestObj().mStartTime);
                    if (mRPBSeekBar != null)
                    {
                        mRPBSeekBar.setSeekBarTime(mCurrentime);
                        mRPBSeekBar.setToStop();
                    }
                    setPlayerToolbarStop();
                }, true);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// An unbound or collected toolbar makes this throw NullReferenceException, which is only
        /// logged.
        /// </summary>
        public void setPlayerToolbarStop()
        {
            try
            {
                mRPBToolbar.setStateStop();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Stores the four time lists without copying or checking them; null entries are accepted.
        /// </summary>
        public void setPlayerData(List<double> recordingArr, List<double> genEventArr, List<double> motionEventArr, List<double> deviceRecArr)
        {
            try
            {
                mRecordingArr = recordingArr;
                mGenEventArr = genEventArr;
                mMotionEventArr = motionEventArr;
                mDeviceRecArr = deviceRecArr;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Passes the setting on to the surface, and does nothing if the surface was never found.
        /// </summary>
        public void allowPinchAndPanOnSurface(bool shouldAllow)
        {
            try
            {
                if (mSurface != null)
                {
                    mSurface.allowPinchAndPan(shouldAllow);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Returns false when no seek bar is bound; the resulting exception is logged. The same
        /// fallback applies to isSeekEnable, and getSeekFrameTime returns 0 in that case.
        /// </summary>
        public bool isSeekUserInteractionEnable()
        {
            try
            {
                return mRPBSeekBar.mIsUserInteractionOn;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
            return false;

        }
        
        public bool isSeekEnable()
        {
            try
            {
                return mRPBSeekBar.mIsSeekEnable;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
            return false;
        }

        public double getSeekFrameTime()
        {
            try
            {
                return mRPBSeekBar.mSeekFrameTime;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
            return 0;
        }

        /// <summary>
        /// With no seek bar this throws NullReferenceException, which is logged, so the flag change
        /// is lost.
        /// </summary>
        public void setIsSeek(bool wantToSeek)
        {
            try
            {
                mRPBSeekBar.mIsSeekEnable = wantToSeek;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Passes the screen mode straight to the GL surface.
        /// </summary>
        public void setScreenMode(Surface_Screen_Mode_e screenMode)
        {
            try
            {
                mSurface.setScreenMode(screenMode);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Both buttons report the channel manager's mErrorCode, mapped to a message by
        /// MxErrorCodeHelper, and only when both a manager and a delegate are present. The warning
        /// button also hides itself and requests VIDEO_ACTIVE first; because that request is
        /// posted, the report can reach the delegate before the status changes.
        /// </summary>
        public void OnClick(View v)
        {
            try
            {
                int id = v.Id;
                if (id == Resource.Id.btnErr)
                {
                    if (mRPBChannelManager != null && mDelegate != null)
                    {
                        mDelegate.onCameraError(MxErrorCodeHelper.getSharedInstance().getErrorMsg(mRPBChannelManager.mErrorCode.ToString()));
                    }

                }
                else if (id == Resource.Id.btnWar)
                {
                    mWarningBtn.Visibility = ViewStates.Gone;
                    setVideoStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE);

                    if (mRPBChannelManager != null && mDelegate != null)
                    {
                        mDelegate.onCameraError(MxErrorCodeHelper.getSharedInstance().getErrorMsg(mRPBChannelManager.mErrorCode.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        #endregion

        #region Gesture Delegate Methods

        /// <summary>
        /// Every gesture callback replaces the original sender with this player, so the delegate
        /// can tell which player was touched.
        /// </summary>
        public void onSingleTapDetect(object sender)
        {
            if (mDelegate != null)
            {
                mDelegate.onRPBSingleTap(this);
            }
        }

        public void onDoubleTapDetect(object sender)
        {
            if (mDelegate != null)
            {
                mDelegate.onRPBDoubleTap(this);
            }
        }

        /// <summary>
        /// The swipe arguments are passed through unchanged.
        /// </summary>
        public void onSwipeLeftDetect(object sender, EventArgs args)
        {
            if (mDelegate != null)
            {
                mDelegate.onSwipeLeftDetect(this, args);
            }
        }

        public void onSwipeRightDetect(object sender, EventArgs args)
        {
            if (mDelegate != null)
            {
                mDelegate.onSwipeRightDetect(this, args);
            }
        }

        public void onSwipeDownDetect(object sender, EventArgs args)
        {
            if (mDelegate != null)
            {
                mDelegate.onSwipeDownDetect(this, args);
            }
        }

        public void onSwipeUpDetect(object sender, EventArgs args)
        {
            if (mDelegate != null)
            {
                mDelegate.onSwipeUpDetect(this, args);
            }
        }



        #endregion

        /// <summary>
        /// Returns the same field as getDisplayStatus, and setPlayerStatus posts changes the same
        /// way setVideoStatus does.
        /// </summary>
        public MxVideoPlayerStatus_e getPlayerStatus()
        {
            return this.mDisplayStatus;
        }

        public void setPlayerStatus(MxVideoPlayerStatus_e status)
        {
            MxUtils.runOnMainUIThread(() =>
            {
                setSurfaceStatus(status);
            }, false);
        }

        /// <summary>
        /// Works because the mRPBChannelManager setter wraps null in a new WeakReference, which
        /// makes the getter return null.
        /// </summary>
        public void unBindChannelManager()
        {
            mRPBChannelManager = null;
        }

        public MxBaseChannelManager getChannelManager()
        {
            return mRPBChannelManager;
        }

        public void updateAudioRecordBtn()
        {

        }

        /// <summary>
        /// Frames are dropped while the manager is stopped or the status is DISCONNECT. VIDEO_LOSS
        /// changes the status, NO_FRAME is still passed to the surface, and FAILED or DECODE_FAILED
        /// draw nothing. PB_OVER posts a click on the toolbar option at index 3, and ERROR_NONE
        /// draws the frame. Except for dropped frames, every path then goes on to update the seek
        /// bar.
        /// </summary>
        public void displayFrame(ref byte[] buff, int width, int height, int frmTime, int status)
        {
            try
            {
                if ((mRPBChannelManager.mRPBState == MxRPB_State_e.RPB_State_STOP) || (mDisplayStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_DISCONNECT))
                {
                    return;
                }
                if (status == MxConstants.ERROR_VIDEO_LOSS)
                {
                    setVideoStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_LOSS);
                }
                else if(status == MxConstants.ERROR_NO_FRAME)
                {
                    mSurface.displayFrame(ref buff, width, height, frmTime, status);
                }
                else if(status == MxConstants.ERROR_FAILED || status == MxConstants.ERROR_DECODE_FAILED)
                {
                }
                else if(status == MxConstants.ERROR_PB_OVER )
                {
                    System.Console.WriteLine("==-=------=========   Video over ---=====0--");
                    MxUtils.runOnMainUIThread(() =>
                    {
                        mRPBToolbar.onToolBarItemClicked(mRPBToolbar.mRPBToolBarOptions[3], EventArgs.Empty);
                    }, false);

                }
                else
                {
                    switch(status)
                    {
                        // Codes 1, 5 and 6 reach this switch only if they match none of the named
                        // constants checked above; they show the error button.
                        case 1:
                        case 5:
                        case 6:
                            setVideoStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_ERROR);
                            break;
                        default:

                            if (status == MxConstants.ERROR_NONE)
                            {
                                // The status change is posted, and this overload draws the frame
                                // right away whether or not that change has been applied yet.
                                if (mDisplayStatus != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE && mDisplayStatus != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR)
                                {
                                    setVideoStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE);
                                }
                                mSurface.displayFrame(ref buff, width, height, frmTime, status);                                                              
                            }
                            break;
                    }

                }

                // Seeking is switched back on only when it is off, the user is not touching the
                // seek bar, and the manager reports no seek in progress. The bar then follows the
                // frame time.
                if (mRPBSeekBar != null)
                {
                    if (!isSeekEnable() && !isSeekUserInteractionEnable() && !mRPBChannelManager.mSeekOperationOn)
                    {
                        setIsSeek(true);
                    }

                    mRPBSeekBar.setSeekBarTime(frmTime);
                }

                // Because the step above turns seeking back on except during user interaction or a
                // seek operation, mCurrentime tracks frame times except in those periods.
                if (mRPBSeekBar != null && mRPBSeekBar.mIsSeekEnable)
                {
                    this.mCurrentime = frmTime;
                }
            }
            catch(Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Takes planes with per-plane line sizes and an optional decoder; the status handling
        /// matches the buffer overload. Two things differ: NO_FRAME is not drawn here, and a good
        /// frame is drawn only when mDisplayStatus already reads VIDEO_ACTIVE or VIDEO_ERROR. If
        /// the posted change to VIDEO_ACTIVE has not run yet, the first good frame is skipped.
        /// </summary>
        public void displayFrame(byte[][] pixelsForWin, int[] lineSize, int width, int height, int frmTime, int status, MxDecoder decoder = null)
        {
            try
            {
                if ((mRPBChannelManager.mRPBState == MxRPB_State_e.RPB_State_STOP) || (mDisplayStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_DISCONNECT))
                {
                    return;
                }
                if (status == MxConstants.ERROR_VIDEO_LOSS)
                {
                    setVideoStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_LOSS);
                }
                else if (status == MxConstants.ERROR_NO_FRAME || status == MxConstants.ERROR_FAILED || status == MxConstants.ERROR_DECODE_FAILED)
                {
                }
                else if (status == MxConstants.ERROR_PB_OVER)
                {
                    System.Console.WriteLine("==-=------=========   Video over ---=====0--");
                    MxUtils.runOnMainUIThread(() =>
                    {
                        mRPBToolbar.onToolBarItemClicked(mRPBToolbar.mRPBToolBarOptions[3], EventArgs.Empty);
                    }, false);

                }
                else
                {
                    switch (status)
                    {
                        case 1:
                        case 5:
                        case 6:
                            setVideoStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_ERROR);
                            break;
                        default:

                            if (status == MxConstants.ERROR_NONE)
                            {
                                if (mDisplayStatus != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE && mDisplayStatus != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR)
                                {
                                    setVideoStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE);
                                }
                                if (mDisplayStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE || mDisplayStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR)
                                {
                                    mSurface.displayFrame(pixelsForWin, lineSize, width, height, frmTime, status, decoder);
                                }
                            }
                            break;
                    }

                }

                if (mRPBSeekBar != null)
                {
                    if (!isSeekEnable() && !isSeekUserInteractionEnable() && !mRPBChannelManager.mSeekOperationOn)
                    {
                        setIsSeek(true);
                    }

                    mRPBSeekBar.setSeekBarTime(frmTime);
                }

                if (mRPBSeekBar != null && mRPBSeekBar.mIsSeekEnable)
                {
                    this.mCurrentime = frmTime;
                }

                DateTime pdt = convertTimeStempToDateTime(mCurrentime);
                pdt = DateTime.Now;
                 // Compares only the Second field of DateTime.Now with the previous frame's. A
                 // match adds one to FPSNow; a new second prints the count, resets it to 0 and
                 // records the second. Starting from prevSecNow 0, frames at 10.1, 10.5 and 10.9
                 // seconds leave FPSNow at 0, 1 and 2, and a frame at 11.2 prints 2 and resets it.
                 if (prevSecNow == pdt.Second)
                        FPSNow++;
                    else
                    {
                        System.Console.WriteLine(" ================= FPSNow " + FPSNow.ToString());
                        FPSNow = 0;
                        prevSecNow = pdt.Second;
                    }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format(MxConstants.EXCEPTION_MSG_FORMAT, MethodInfo.GetCurrentMethod().DeclaringType, MethodInfo.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void setChnlMobNo(string phoneNo, int errorCode)
        {
          
        }

        public void unInitGL()
        {
           
        }

        /// <summary>
        /// This player always reports itself as not selected.
        /// </summary>
        public bool isVideoPlayerSelected()
        {
            return false;
        }
    }
}
