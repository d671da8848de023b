/*
 * Shows one live camera tile as an Android FrameLayout: it inflates a layout holding an OpenGL
 * surface, caption and watermark labels, a status text and several overlay buttons, and picks
 * which of them are visible from a player status. Decoded frames come in through displayFrame,
 * which maps each frame's status code to a player status, requests that status through
 * setVideoStatus, and hands good frames to the surface view. Status requests are posted to the
 * main UI thread and applied under mLock in setSurfaceStatus, which also records mDisplayStatus
 * and refreshes the audio button and the bound live toolbar. Taps, swipes and button clicks are
 * passed to mDelegate with this player as argument. The channel manager and channel database model
 * are held only through weak references, so either may read back as null at any moment.
 */
using Android.App;
using Android.Content;
using Android.Opengl;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeldaLor;
using System;
using static MeldaLor.MxLogger;

namespace DorriTor
{
    /// <summary>
    /// prepareUI registers this instance as the click listener of the five overlay buttons and as
    /// the surface view's listener, which is how clicks and gestures reach the handler methods
    /// below.
    /// </summary>
    public class MxLivePlayer : FrameLayout, View.IOnClickListener, IMxSurfaceBehavior, IMxVideoPlayer
    {
        /// <summary>
        /// Held strongly, unlike the channel objects. It is set by bindLiveToolbar and cleared by
        /// unbindLiveToolbar. While set, it is refreshed after every status change and on each call
        /// to updateAudioRecordBtn.
        /// </summary>
        private MxLiveToolBar mLiveToolBar;
        /// <summary>
        /// Set by bindPTZToolbar and cleared by unbindPTZToolbar.
        /// </summary>
        private MxPTZToolBar mPTZToolBar;
        /// <summary>
        /// Inflate with attachToRoot set to true returns the root it attached to, so this holds the
        /// player itself rather than the inflated child.
        /// </summary>
        private View mLivePlayerView;
        /// <summary>
        /// Assigned by prepareUI from the inflated layout. setSurfaceStatus is the one member that
        /// checks it for null before use.
        /// </summary>
        public MxGLSurfaceView mSurfaceView { get; private set; }
        /// <summary>
        /// The getter yields null if the property was never set, if the manager has been collected,
        /// or if the target is not an MxChannelManager. The setter wraps even null in a new
        /// WeakReference. Callers must keep the manager alive elsewhere, because this player does
        /// not.
        /// </summary>
        public MxChannelManager mChannelManager
        {
            get
            {
                return wChannelManager != null ? wChannelManager.Target as MxChannelManager : null;
            }
            set
            {
                wChannelManager = new WeakReference(value);
            }
        }
        /// <summary>
        /// Weakly held like mChannelManager. setPlayerStatus and updateAudioRecordBtn read it, and
        /// both treat null as having no bound channel model.
        /// </summary>
        public MxChannelDBModel mChannelDbModel
        {
            get
            {
                return wChannelDbModel != null ? wChannelDbModel.Target as MxChannelDBModel : null;
            }
            set
            {
                wChannelDbModel = new WeakReference(value);
            }
        }
        private WeakReference wChannelManager;
        private WeakReference wChannelDbModel;
        /// <summary>
        /// Created in Initialize only after the inflate succeeds. It serialises the whole body of
        /// setSurfaceStatus, including the view updates and the write of mDisplayStatus.
        /// </summary>
        private object mLock;
        /// <summary>
        /// When true, setSurfaceStatus forces the close button to Gone as its last step, overriding
        /// the per-status rule. liveSquence sets this flag.
        /// </summary>
        private bool mLiveSeqStatus;
        private TextView mCaptionLbl, mWaterMarkLbl, mStatusText;
        private ImageButton mCloseCamBtn, mAddCamBtn, mErrorBtn, mVideoErrorBtn;
        private ImageView mBtnAudio;
        private Context mContext;
        private FrameLayout frameMain;
        public IMxVideoPlayerDelegate mDelegate;
        /// <summary>
        /// Written only inside setSurfaceStatus. It is volatile because displayFrame,
        /// setVideoStatus and the render-mode methods read it outside the lock.
        /// </summary>
        public volatile MxVideoPlayerStatus_e mDisplayStatus;
        public int mTag;
        /// <summary>
        /// Stored by setSelected and returned by isVideoPlayerSelected, including on TV, where the
        /// frame highlight is not changed.
        /// </summary>
        private bool mIsSelected;
        /// <summary>
        /// All three constructors store the context and then call Initialize. An exception is
        /// logged and swallowed, so construction still succeeds, with whatever views were wired up
        /// before the failure.
        /// </summary>
        public MxLivePlayer(Context context) : base(context)
        {
            try
            {
                mContext = context;
                Initialize();
            }
            catch (System.Exception e)
            {
                // The log entry has the form "DeclaringType - MethodName, message". Frame 0 of a
                // fresh StackTrace is the method running the catch block, so inside a lambda the
                // entry names the compiler-generated method instead of the outer one.
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// This signature is the one Android layout inflation uses when the player is declared in
        /// XML.
        /// </summary>
        public MxLivePlayer(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            try
            {
                mContext = context;
                Initialize();
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }

        }

        /// <summary>
        /// Same as the two-argument form, but also passes a default style attribute to the base
        /// FrameLayout.
        /// </summary>
        public MxLivePlayer(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            try
            {
                mContext = context;
                Initialize();
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        ~MxLivePlayer()
        {
            Dispose();
        }
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            try
            {
                base.OnLayout(changed, left, top, right, bottom);
                System.Console.WriteLine("onLayout Called");
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }
        #region privateMethod.
        /// <summary>
        /// Asks the delegate to remove this camera first and then reports a single tap on it. With
        /// no delegate the click does nothing.
        /// </summary>
        void closeBtnClick()
        {
            try
            {
                if (mDelegate != null)
                {
                    mDelegate.onRemoveCamera(this);
                    mDelegate.onCameraSingleTap(this);
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Reports the tap before onAddCamera, the reverse of the order closeBtnClick uses.
        /// </summary>
        void addBtnClick()
        {
            try
            {
                if (mDelegate != null)
                {
                    mDelegate.onCameraSingleTap(this);
                    mDelegate.onAddCamera();
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Hides the video-error button straight away, even when no channel manager is bound. With
        /// a manager and a delegate, it reports a tap and shows the message looked up from the
        /// manager's error code as text. Then, whenever a manager exists, it requests VIDEO_ACTIVE;
        /// setVideoStatus applies that only if the decoder is on.
        /// </summary>
        void warningImgBtnClick()
        {
            try
            {
                mVideoErrorBtn.Visibility = ViewStates.Gone;
                if (mChannelManager != null)
                {
                    if (mDelegate != null)
                    {
                        mDelegate.onCameraSingleTap(this);
                        mDelegate.onCameraError(MxErrorCodeHelper.getSharedInstance().getErrorMsg(mChannelManager.mErrorCode.ToString()));
                    }
                    setVideoStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE);
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Shows the same error message as warningImgBtnClick but leaves the button and the status
        /// unchanged, so it can be pressed again.
        /// </summary>
        void errorImgBtnClick()
        {
            try
            {
                if (mChannelManager != null && mDelegate != null)
                {
                    mDelegate.onCameraSingleTap(this);
                    mDelegate.onCameraError(MxErrorCodeHelper.getSharedInstance().getErrorMsg(mChannelManager.mErrorCode.ToString()));
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Passes the manager's mChnlMobileNo through unchecked, so the delegate may receive null
        /// or an empty string.
        /// </summary>
        void btnCallAction()
        {
            try
            {
                if (mDelegate != null && mChannelManager != null)
                {
                    mDelegate.onCameraSingleTap(this);
                    mDelegate.onCallThisPhoneNum(mChannelManager.mChnlMobileNo, this);
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }
        #endregion 
        #region UIEventHandlers
        /// <summary>
        /// Dispatches on the view id that was clicked. Any id other than the five buttons wired in
        /// prepareUI is ignored.
        /// </summary>
        public void OnClick(View v)
        {
            try
            {
                switch (v.Id)
                {
                    case Resource.Id.btnClose: closeBtnClick(); break;
                    case Resource.Id.btnAdd: addBtnClick(); break;
                    case Resource.Id.btnVedioErrorImg: warningImgBtnClick(); break;
                    case Resource.Id.btnErrorImg: errorImgBtnClick(); break;
                    case Resource.Id.btnCall: btnCallAction(); break;
                }
            }
            catch (System.Exception e)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }
        #endregion
        /// <summary>
        /// Must run after the layout has been inflated into this view, because FindViewById only
        /// searches its children. If a lookup returns null, the first SetOnClickListener on it
        /// throws and every listener after it stays unregistered; the exception is only logged.
        /// </summary>
        private void prepareUI()
        {
            try
            {
                mSurfaceView = FindViewById<MxGLSurfaceView>(Resource.Id.textureView);
                // Lets the surface view call back into this player, which is how the tap and swipe
                // handlers below are reached.
                mSurfaceView.mSurfaceListner = this;
                mCaptionLbl = FindViewById<TextView>(Resource.Id.txtCaption);
                mWaterMarkLbl = FindViewById<TextView>(Resource.Id.txtWaterMark);
                mCloseCamBtn = FindViewById<ImageButton>(Resource.Id.btnClose);
                mAddCamBtn = FindViewById<ImageButton>(Resource.Id.btnAdd);
                mVideoErrorBtn = FindViewById<ImageButton>(Resource.Id.btnVedioErrorImg);
                mErrorBtn = FindViewById<ImageButton>(Resource.Id.btnErrorImg);
                // The call/audio control is an ImageView, not an ImageButton. Its clicks go to
                // btnCallAction, and updateAudioRecordBtn sets its icon and visibility.
                mBtnAudio = FindViewById<ImageView>(Resource.Id.btnCall);
                mStatusText = FindViewById<TextView>(Resource.Id.txtStatus);
                frameMain = FindViewById<FrameLayout>(Resource.Id.frameMain);
                mCloseCamBtn.SetOnClickListener(this);
                mAddCamBtn.SetOnClickListener(this);
                mVideoErrorBtn.SetOnClickListener(this);
                mErrorBtn.SetOnClickListener(this);
                mBtnAudio.SetOnClickListener(this);

            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }
        /// <summary>
        /// This catch block handles only Java.Lang.Exception. Any other exception propagates to the
        /// calling constructor, which logs it. Because mLock is assigned after the inflate, a
        /// failed inflate also leaves mLock null.
        /// </summary>
        private void Initialize()
        {
            try
            {
                // "layout_inflater" is the Android system service name for the LayoutInflater.
                LayoutInflater inflator = (LayoutInflater)mContext.GetSystemService("layout_inflater");
                mLivePlayerView = inflator.Inflate(Resource.Layout.CustomLivePlayerLayout, this, true);
                mLock = new object();
                SetPadding(0, 0, 0, 0);
                // Uses AbsListView.LayoutParams, the type a child of a list or grid view must
                // carry. The starting height of 20 pixels is replaced later through
                // updateLayoutParamsHeight.
                LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, 20);
                prepareUI();

            }
            catch (Java.Lang.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Sets the visibility of every overlay for the requested status. Then it forwards the
        /// status to the surface view, records it, refreshes the audio button and toolbar, and
        /// applies the live-sequence override. It touches views directly, so callers reach it
        /// through runOnMainUIThread. A status value with no case skips the switch but is still
        /// forwarded and recorded.
        /// </summary>
        void setSurfaceStatus(MxVideoPlayerStatus_e status)
        {
            try
            {
                lock (mLock)
                {
                    switch (status)
                    {
                        // Empty-tile look: only the watermark shows. The caption and the
                        // video-error button are Invisible, which keeps their layout space, while
                        // the other controls are Gone.
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_NONE:
                            mAddCamBtn.Visibility = ViewStates.Gone;
                            mCloseCamBtn.Visibility = ViewStates.Gone;
                            mErrorBtn.Visibility = ViewStates.Gone;
                            mVideoErrorBtn.Visibility = ViewStates.Invisible;
                            mBtnAudio.Visibility = ViewStates.Gone;
                            mStatusText.Visibility = ViewStates.Gone;
                            mCaptionLbl.Visibility = ViewStates.Invisible;
                            mWaterMarkLbl.Visibility = ViewStates.Visible;

                            break;

                        // The add button is Invisible rather than Gone here, and the status text
                        // reads "Connecting...". The caption follows the global caption setting
                        // through updateCaptionVisibility.
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING:
                            mAddCamBtn.Visibility = ViewStates.Invisible;
                            // The close button shows only in live view mode and only when not on
                            // TV. Live mode on a phone gives Visible, live mode on TV gives Gone,
                            // and any other view mode gives Gone. The same expression recurs in
                            // the cases below and in liveSquence.
                            mCloseCamBtn.Visibility = SightApplication.mApplicationNew.mCurrViewMode != MxConstants.ViewMode_e.ViewMode_LIVE ? ViewStates.Gone : MxApplication.mIsRunningOnTV ? ViewStates.Gone : ViewStates.Visible;
                            mErrorBtn.Visibility = ViewStates.Gone;
                            mWaterMarkLbl.Visibility = ViewStates.Gone;
                            mVideoErrorBtn.Visibility = ViewStates.Invisible;
                            mBtnAudio.Visibility = ViewStates.Gone;
                            mStatusText.Visibility = ViewStates.Visible;
                            mStatusText.Text = "Connecting...";
                            updateCaptionVisibility();

                            break;

                        // Like CONNECTING, but the add button is Gone and the status text is
                        // hidden, so the tile shows no message.
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_DISCONNECT:
                            mAddCamBtn.Visibility = ViewStates.Gone;
                            mCloseCamBtn.Visibility = SightApplication.mApplicationNew.mCurrViewMode != MxConstants.ViewMode_e.ViewMode_LIVE ? ViewStates.Gone : MxApplication.mIsRunningOnTV ? ViewStates.Gone : ViewStates.Visible;
                            mErrorBtn.Visibility = ViewStates.Gone;
                            mWaterMarkLbl.Visibility = ViewStates.Gone;
                            mVideoErrorBtn.Visibility = ViewStates.Invisible;
                            mBtnAudio.Visibility = ViewStates.Gone;
                            mStatusText.Visibility = ViewStates.Gone;
                            updateCaptionVisibility();
                            break;

                        // The audio button is made visible here except on TV. The
                        // updateAudioRecordBtn call after the switch may hide it again, depending
                        // on the channel model.
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE:
                            mAddCamBtn.Visibility = ViewStates.Gone;
                            mCloseCamBtn.Visibility = SightApplication.mApplicationNew.mCurrViewMode != MxConstants.ViewMode_e.ViewMode_LIVE ? ViewStates.Gone : MxApplication.mIsRunningOnTV ? ViewStates.Gone : ViewStates.Visible;
                            mErrorBtn.Visibility = ViewStates.Gone;
                            mWaterMarkLbl.Visibility = ViewStates.Gone;
                            mVideoErrorBtn.Visibility = ViewStates.Invisible;
                            mStatusText.Visibility = ViewStates.Gone;
                            mBtnAudio.Visibility = MxApplication.mIsRunningOnTV ? ViewStates.Gone : ViewStates.Visible;
                            updateCaptionVisibility();
                            break;

                        // This case leaves the video-error button untouched, so it keeps whatever
                        // visibility the previous status gave it. The status text reads "Video
                        // Loss".
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_LOSS:
                            mAddCamBtn.Visibility = ViewStates.Gone;
                            mCloseCamBtn.Visibility = SightApplication.mApplicationNew.mCurrViewMode != MxConstants.ViewMode_e.ViewMode_LIVE ? ViewStates.Gone : MxApplication.mIsRunningOnTV ? ViewStates.Gone : ViewStates.Visible;
                            mErrorBtn.Visibility = ViewStates.Gone;
                            mWaterMarkLbl.Visibility = ViewStates.Gone;
                            mStatusText.Visibility = ViewStates.Visible;
                            mStatusText.Text = "Video Loss";
                            mBtnAudio.Visibility = MxApplication.mIsRunningOnTV ? ViewStates.Gone : ViewStates.Visible;
                            updateCaptionVisibility();
                            break;

                        // While the bound manager reports STARTED, this returns from the whole
                        // method. The views, the surface status, mDisplayStatus, the audio button
                        // and the toolbar are then all left as they were.
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_WATER_MARK:
                            if (mChannelManager != null && mChannelManager.mChannelStatus == MxChannelManager.MxChannelStatus.STARTED)
                                return;
                            mCloseCamBtn.Visibility = ViewStates.Gone;
                            mErrorBtn.Visibility = ViewStates.Gone;
                            mVideoErrorBtn.Visibility = ViewStates.Invisible;
                            mBtnAudio.Visibility = ViewStates.Gone;
                            mCaptionLbl.Visibility = ViewStates.Invisible;
                            mWaterMarkLbl.Visibility = ViewStates.Visible;
                            mStatusText.Visibility = ViewStates.Gone;
                            // The add button is offered only in live view mode. Here it is shown
                            // even on TV, unlike the close button.
                            if (SightApplication.mApplicationNew.mCurrViewMode == MxConstants.ViewMode_e.ViewMode_LIVE)
                                mAddCamBtn.Visibility = ViewStates.Visible;
                            else
                                mAddCamBtn.Visibility = ViewStates.Gone;
                            break;

                        // The generic error button becomes visible. errorImgBtnClick shows the
                        // message for mChannelManager.mErrorCode, which displayFrame sets when
                        // decoding fails.
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_ERROR:
                            mAddCamBtn.Visibility = ViewStates.Gone;
                            mCloseCamBtn.Visibility = SightApplication.mApplicationNew.mCurrViewMode != MxConstants.ViewMode_e.ViewMode_LIVE ? ViewStates.Gone : MxApplication.mIsRunningOnTV ? ViewStates.Gone : ViewStates.Visible;
                            mErrorBtn.Visibility = ViewStates.Visible;
                            mWaterMarkLbl.Visibility = ViewStates.Gone;
                            mVideoErrorBtn.Visibility = ViewStates.Invisible;
                            mStatusText.Visibility = ViewStates.Gone;
                            mBtnAudio.Visibility = MxApplication.mIsRunningOnTV ? ViewStates.Gone : ViewStates.Visible;
                            updateCaptionVisibility();
                            break;

                        // The video-error button becomes visible. warningImgBtnClick hides it
                        // again and requests VIDEO_ACTIVE.
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR:
                            mAddCamBtn.Visibility = ViewStates.Gone;
                            mCloseCamBtn.Visibility = SightApplication.mApplicationNew.mCurrViewMode != MxConstants.ViewMode_e.ViewMode_LIVE ? ViewStates.Gone : MxApplication.mIsRunningOnTV ? ViewStates.Gone : ViewStates.Visible;
                            mErrorBtn.Visibility = ViewStates.Gone;
                            mWaterMarkLbl.Visibility = ViewStates.Gone;
                            mVideoErrorBtn.Visibility = ViewStates.Visible;
                            mStatusText.Visibility = ViewStates.Gone;
                            mBtnAudio.Visibility = MxApplication.mIsRunningOnTV ? ViewStates.Gone : ViewStates.Visible;
                            updateCaptionVisibility();
                            break;
                        // The status text reads "Video Stopped", and the audio button stays
                        // available off TV.
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_STOP:
                            mAddCamBtn.Visibility = ViewStates.Gone;
                            mCloseCamBtn.Visibility = SightApplication.mApplicationNew.mCurrViewMode != MxConstants.ViewMode_e.ViewMode_LIVE ? ViewStates.Gone : MxApplication.mIsRunningOnTV ? ViewStates.Gone : ViewStates.Visible;
                            mErrorBtn.Visibility = ViewStates.Gone;
                            mWaterMarkLbl.Visibility = ViewStates.Gone;
                            mVideoErrorBtn.Visibility = ViewStates.Invisible;
                            mBtnAudio.Visibility = MxApplication.mIsRunningOnTV ? ViewStates.Gone : ViewStates.Visible;
                            mStatusText.Visibility = ViewStates.Visible;
                            mStatusText.Text = "Video Stopped";
                            updateCaptionVisibility();
                            break;
                    }
                    // The surface view gets the same status, so it can adjust its own drawing for
                    // the state.
                    if (mSurfaceView != null)
                    {
                        mSurfaceView.displayStatus(status);
                    }
                    else
                    {
                        System.Console.WriteLine("Surface View is Null");
                    }
                    // Recorded before updateAudioRecordBtn, which reads the status back through
                    // getPlayerStatus. Moving this line below that call would make the audio
                    // button follow the previous status.
                    mDisplayStatus = status;

                    updateAudioRecordBtn();
                    if (mLiveToolBar != null) mLiveToolBar.updateToolBar();
                    // Runs after the switch, so sequence mode wins over every case that would show
                    // the close button.
                    if (mLiveSeqStatus)
                    {
                        mCloseCamBtn.Visibility = ViewStates.Gone;
                    }
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }


        /// <summary>
        /// Builds the player on the application context rather than an activity context.
        /// </summary>
        public static MxLivePlayer Create()
        {
            return new MxLivePlayer(Android.App.Application.Context);
        }

        /// <summary>
        /// WhenDirty stops the continuous render loop, so the surface redraws only when a render is
        /// requested.
        /// </summary>
        public void pauseLivePlayer()
        {
            try
            {
                mSurfaceView.RenderMode = Rendermode.WhenDirty;
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Renders continuously only in VIDEO_ACTIVE or VIDEO_ERROR. For example, a tile in
        /// CONNECTING switches to WhenDirty and asks for one render, so the current state is drawn
        /// once.
        /// </summary>
        public void resumeLivePlayer(Surface_Screen_Mode_e mScreenMode)
        {
            try
            {
                updateCaptionVisibility();
                mSurfaceView.setScreenMode(mScreenMode);
                if (mDisplayStatus != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE &&
                                       mDisplayStatus != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR)
                {
                    mSurfaceView.RenderMode = Rendermode.WhenDirty;
                    mSurfaceView.RequestRender();
                }
                else
                {
                    mSurfaceView.RenderMode = Rendermode.Continuously;
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Makes the same choice as resumeLivePlayer, but passes it to setTempRenderMode instead of
        /// applying it to the surface.
        /// </summary>
        public void SaveTempRenderMode()
        {
            try
            {
                if (mDisplayStatus != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE &&
                         mDisplayStatus != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR)
                {
                    mSurfaceView.setTempRenderMode(Rendermode.WhenDirty);
                }
                else
                {
                    mSurfaceView.setTempRenderMode(Rendermode.Continuously);
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// The caption shows only when the global caption setting is on and a channel manager is
        /// still reachable through the weak reference. Otherwise it is Gone, not Invisible.
        /// </summary>
        public void updateCaptionVisibility()
        {
            try
            {
                if (SightApplication.mApplicationNew.mSettingManager.mSettingInfoModal.mIsCaptionWindowEnable &&
                            mChannelManager != null)
                    mCaptionLbl.Visibility = ViewStates.Visible;
                else
                    mCaptionLbl.Visibility = ViewStates.Gone;
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }

        }

        /// <summary>
        /// The watermark label is visible only in the NONE and WATER_MARK statuses, so text set
        /// here appears only in those states.
        /// </summary>
        public void setWaterMark(string strWaterMark)
        {
            try
            {
                mWaterMarkLbl.Text = strWaterMark;
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Replaces any toolbar bound earlier. It is kept as a strong reference until
        /// unbindLiveToolbar.
        /// </summary>
        public void bindLiveToolbar(MxLiveToolBar liveToolbar)
        {
            try
            {
                mLiveToolBar = liveToolbar;
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        public void unbindLiveToolbar()
        {
            try
            {
                mLiveToolBar = null;
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        public void bindPTZToolbar(MxPTZToolBar PTZToolBar)
        {
            try
            {
                mPTZToolBar = PTZToolBar;
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        public void unbindPTZToolbar()
        {
            try
            {
                mPTZToolBar = null;
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Returns the surface view found by prepareUI. The code after the catch returns null.
        /// </summary>
        public MxGLSurfaceView getSurface()
        {
            try
            {
                return mSurfaceView;
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
            MxGLSurfaceView mSurface = null;
            return mSurface;
        }

        /// <summary>
        /// Turning sequence mode on hides the close button at once. Turning it off restores the
        /// standard close-button rule, but only for statuses whose case in setSurfaceStatus would
        /// show it. In NONE and WATER_MARK the button stays Gone.
        /// </summary>
        public void liveSquence(bool isON)
        {
            try
            {
                mLiveSeqStatus = isON;
                if (isON)
                {
                    mCloseCamBtn.Visibility = ViewStates.Gone;
                }
                else if (mDisplayStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING ||
                    mDisplayStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_DISCONNECT ||
                    mDisplayStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE ||
                    mDisplayStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_LOSS ||
                    mDisplayStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR ||
                    mDisplayStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_STOP ||
                    mDisplayStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_ERROR)
                {
                    mCloseCamBtn.Visibility = SightApplication.mApplicationNew.mCurrViewMode != MxConstants.ViewMode_e.ViewMode_LIVE ?
                                        ViewStates.Gone : MxApplication.mIsRunningOnTV ? ViewStates.Gone : ViewStates.Visible;
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }

        }

        /// <summary>
        /// A repeated VIDEO_LOSS is dropped before anything is posted, so a run of loss frames from
        /// displayFrame does not queue repeated UI work. Other repeats, such as VIDEO_ACTIVE, are
        /// still posted each time.
        /// </summary>
        public void setVideoStatus(MxVideoPlayerStatus_e surfaceStatus)
        {
            try
            {
                if (mDisplayStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_LOSS && surfaceStatus == mDisplayStatus)
                {
                    return;
                }

                // The checks inside run on the UI thread when the action executes, not at call
                // time. The manager and decoder state are therefore read as they stand then.
                MxUtils.runOnMainUIThread(new Action(() =>
                {
                    // Video statuses need a live manager whose decoder is on. Otherwise the
                    // request is silently dropped and the tile keeps its current look. Non-video
                    // statuses are always applied.
                    if (surfaceStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE ||
                    surfaceStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_LOSS ||
                    surfaceStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR)
                    {
                        if (mChannelManager != null &&
                            mChannelManager.checkDecoderIsOn())
                        {
                            setSurfaceStatus(surfaceStatus);
                        }
                    }
                    else
                    {
                        setSurfaceStatus(surfaceStatus);
                    }
                }), false);

            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// The selection flag is always stored, but the highlight on frameMain changes only when
        /// not running on TV.
        /// </summary>
        public void setSelected(bool selected)
        {
            try
            {
                mIsSelected = selected;
                if (!MxApplication.mIsRunningOnTV)
                {
                    frameMain.Selected = selected;
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// If the layout params are missing, new list-style params with the given height are
        /// created. If the height is unchanged, nothing happens. For example, moving from 20 to 300
        /// sets the new height and calls ForceLayout, which marks this view for a fresh layout
        /// pass.
        /// </summary>
        public void updateLayoutParamsHeight(int height)
        {
            try
            {
                if (LayoutParameters == null)
                {
                    LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, height);
                }
                else if (height != LayoutParameters.Height)
                {
                    LayoutParameters.Height = height;
                    ForceLayout();
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// The sender from the surface view is ignored, and the delegate receives this player
        /// instead.
        /// </summary>
        public void onSingleTapDetect(object sender)
        {
            try
            {
                if (mDelegate != null)
                {
                    mDelegate.onCameraSingleTap(this);
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        public void onDoubleTapDetect(object sender)
        {
            try
            {
                if (mDelegate != null)
                {
                    mDelegate.onCameraDoubleTap(this);
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Swipe handlers pass the original sender and event args on, with this player added, so
        /// the delegate knows which tile was swiped. The other three swipe handlers follow the same
        /// pattern.
        /// </summary>
        public void onSwipeLeftDetect(object sender, EventArgs args)
        {
            try
            {
                if (mDelegate != null)
                {
                    mDelegate.onSwipeLeftDetect(sender, args, this);
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        public void onSwipeRightDetect(object sender, EventArgs args)
        {
            try
            {
                if (mDelegate != null)
                {
                    mDelegate.onSwipeRightDetect(sender, args, this);
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        public void onSwipeDownDetect(object sender, EventArgs args)
        {
            try
            {
                if (mDelegate != null)
                {
                    mDelegate.onSwipeDownDetect(sender, args, this);
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        public void onSwipeUpDetect(object sender, EventArgs args)
        {
            try
            {
                if (mDelegate != null)
                {
                    mDelegate.onSwipeUpDetect(sender, args, this);
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Acts only on TV. It simulates a click on whichever error button is visible, checking the
        /// video-error button first, and falls back to reporting a plain single tap.
        /// </summary>
        public void showStatusErrorTv()
        {
            try
            {
                if (MxApplication.mIsRunningOnTV)
                {
                    if (mVideoErrorBtn.Visibility == ViewStates.Visible)
                    {
                        mVideoErrorBtn.PerformClick();
                    }
                    else if (mErrorBtn.Visibility == ViewStates.Visible)
                    {
                        mErrorBtn.PerformClick();
                    }
                    else
                    {
                        mDelegate.onCameraSingleTap(this);
                    }
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Decides per frame which status to request and whether to draw. Only frames with
        /// ERROR_NONE reach the surface view. Status changes are posted to the UI thread, so the
        /// frame is drawn before its status is applied. For example, in CONNECTING an ERROR_NONE
        /// frame posts VIDEO_ACTIVE and is drawn immediately.
        /// </summary>
        public void displayFrame(byte[][] pixelsForWin, int[] lineSize, int width, int height, int frmTime, int status, MxDecoder decoder = null)
        {
            try
            {
                // A tile that has been disconnected drops all frames without changing its status.
                if (mDisplayStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_DISCONNECT)
                {
                    System.Console.WriteLine("LIVE PLAYER UNASSIGNED");
                    return;
                }

                // Frames are dropped whenever no channel manager is bound, whatever the status.
                // This includes a manager that has already been collected.
                if ((mDisplayStatus == MxVideoPlayerStatus_e.SURFACE_STATUS_WATER_MARK && mChannelManager == null) ||
                   mChannelManager == null)
                {
                    System.Console.WriteLine("LIVE PLAYER UNASSIGNED");
                    return;
                }

                // Video loss only requests the status. The loss frame itself falls through and is
                // not drawn, because its status is not ERROR_NONE.
                if (status == MxConstants.ERROR_VIDEO_LOSS)
                {
                    setVideoStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_LOSS);
                    System.Console.WriteLine("LIVE PLAYER VIDEO LOSS");
                }

                // A decode failure changes the status only while the tile is not already showing
                // active video. During active video such a frame is silently skipped.
                if (status == MxConstants.ERROR_DECODE_FAILED &&
                    mDisplayStatus != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE)
                {
                    // The stored error code is what the error button's message lookup later reads.
                    if (mChannelManager != null)
                    {
                        mChannelManager.mErrorCode = MxConstants.ERROR_DECODE_FAILED;
                    }
                    setVideoStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_ERROR);
                }

                if (status == MxConstants.ERROR_NONE)
                {
                    // Requests VIDEO_ACTIVE only from a non-active state, and leaves a VIDEO_ERROR
                    // tile as it is. Because the request is asynchronous, every good frame that
                    // arrives before it is applied posts it again.
                    if (mDisplayStatus != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE &&
                        mDisplayStatus != MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR)
                    {
                        setVideoStatus(MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE);
                    }
                    mSurfaceView.displayFrame(pixelsForWin, lineSize, width, height, frmTime, status, decoder);
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        public void displayFrame(ref byte[] buff, int width, int height, int frmTime, int status)
        {
        }

        public MxVideoPlayerStatus_e getPlayerStatus()
        {
            return mDisplayStatus;
        }

        /// <summary>
        /// Unlike setVideoStatus, this does not skip repeated VIDEO_LOSS. For ERROR, VIDEO_ACTIVE,
        /// VIDEO_ERROR and VIDEO_LOSS, it applies the status only when the DB model and the bound
        /// manager name the same channel ID and device UUID. If the model is for one channel and
        /// the manager is bound to another, the status is dropped. All other statuses are applied
        /// unconditionally.
        /// </summary>
        public void setPlayerStatus(MxVideoPlayerStatus_e status)
        {
            try
            {
                MxUtils.runOnMainUIThread(new Action(() =>
                {
                    try
                    {
                        if (status == MxVideoPlayerStatus_e.SURFACE_STATUS_ERROR ||
                       status == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE ||
                       status == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR ||
                       status == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_LOSS)
                        {
                            if (mChannelDbModel != null && mChannelManager != null &&
                                mChannelManager.mChannelModel != null &&
                                mChannelDbModel.mChannelID.Equals(mChannelManager.mChannelModel.mChannelID) &&
                                mChannelDbModel.mDeviceUUID.Equals(mChannelManager.mChannelModel.mDeviceUUID))
                            {
                                // Inside the channel match, ERROR is applied without the decoder
                                // check, while the three video statuses also need the decoder to
                                // be on.
                                if (status == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE ||
                                    status == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_LOSS ||
                                    status == MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR)
                                {
                                    if (mChannelManager != null &&
                                        mChannelManager.checkDecoderIsOn())
                                    {
                                        setSurfaceStatus(status);
                                    }
                                }
                                else
                                {
                                    setSurfaceStatus(status);
                                }
                            }
                        }
                        else
                        {
                            setSurfaceStatus(status);
                        }
                    }
                    catch (System.Exception e)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
                    }
                }), false);
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }
        /// <summary>
        /// The cast runs before the assignment. A manager of another MxBaseChannelManager subtype
        /// throws and leaves the previous binding in place. A null argument gets bound as null and
        /// then throws on the mChannelModel access, so it is only logged.
        /// </summary>
        public void bindChannelManager(MxBaseChannelManager manager)
        {
            try
            {
                mChannelManager = (MxChannelManager)manager;
                if (manager.mChannelModel != null)
                {
                    // The caption is set only for the exact MxChannelManager type. A subclass
                    // passes the cast above but keeps the old caption text.
                    if ((manager.GetType() == typeof(MxChannelManager)))
                    {
                        mCaptionLbl.Text = manager.mChannelModel.mChannelName;
                    }
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }
        /// <summary>
        /// Clears the caption text as well, so an unbound tile shows no channel name even if
        /// captions are enabled.
        /// </summary>
        public void unBindChannelManager()
        {
            try
            {
                mChannelManager = null;
                mCaptionLbl.Text = "";

            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Returns null once the manager is unbound or has been garbage collected.
        /// </summary>
        public MxBaseChannelManager getChannelManager()
        {
            return mChannelManager;
        }

        public void setChnlMobNo(string phoneNo, int errorCode)
        {
            MxUtils.runOnMainUIThread(new Action(() =>
            {
                try
                {
                    if (errorCode == MxError.ERR_NONE &&
                        !string.IsNullOrEmpty(phoneNo))
                    {
                    }
                }
                catch (System.Exception e)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
                }
            }), false);
        }

        public bool isVideoPlayerSelected()
        {
            bool status = false;
            try
            {
                status = mIsSelected;
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }
            return status;
        }

        public void unInitGL()
        {

        }

        /// <summary>
        /// Does nothing to the button when no DB model is reachable. In CONNECTING, DISCONNECT,
        /// WATER_MARK and NONE the button is hidden. In any other status, a posted action picks its
        /// visibility and icon. The status is read at call time, but the model is read again when
        /// the action runs.
        /// </summary>
        public void updateAudioRecordBtn()
        {
            try
            {
                if (mChannelDbModel != null)
                {
                    if (getPlayerStatus() != MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING &&
                        getPlayerStatus() != MxVideoPlayerStatus_e.SURFACE_STATUS_DISCONNECT &&
                        getPlayerStatus() != MxVideoPlayerStatus_e.SURFACE_STATUS_WATER_MARK &&
                        getPlayerStatus() != MxVideoPlayerStatus_e.SURFACE_STATUS_NONE)
                    {
                        if (mBtnAudio != null)
                        {
                            MxUtils.runOnMainUIThread(new Action(() =>
                            {
                                ViewStates viewState = ViewStates.Visible;
                                if (!MxApplication.isTwoWayCommSupported(mChannelDbModel))
                                {
                                    // When two-way communication is not supported, the button
                                    // shows only if the manager has a mobile number. With no
                                    // support and an empty mChnlMobileNo the result is Gone; with
                                    // no support and a number set it is Visible. On TV it is Gone
                                    // in every case.
                                    if ((mChannelManager == null || (mChannelManager != null && string.IsNullOrEmpty(mChannelManager.mChnlMobileNo))))
                                    {
                                        viewState = ViewStates.Gone;
                                    }
                                }
                                mBtnAudio.Visibility = MxApplication.mIsRunningOnTV ? ViewStates.Gone : viewState;
                                // A non-zero mTwoWayMode selects the "speaker on" icon, and zero
                                // selects the plain speaker icon.
                                mBtnAudio.SetImageResource(mChannelDbModel.mTwoWayMode != 0 ?
                                    Resource.Drawable.ic_speaker_on : Resource.Drawable.ic_speaker);
                            }), false);
                        }
                    }
                    else
                    {
                        MxUtils.runOnMainUIThread(new Action(() =>
                        {
                            if (mBtnAudio != null)
                            {
                                mBtnAudio.Visibility = ViewStates.Gone;
                            }
                        }), false);
                    }
                }
                // The toolbar is refreshed even when no DB model is bound, so it always reflects
                // the latest call.
                if (mLiveToolBar != null)
                {
                    mLiveToolBar.updateToolBar();
                }
            }
            catch (System.Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace(false).GetFrame(0).GetMethod().Name, e.Message));
            }

        }
    }
}
