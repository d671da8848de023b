/*
 * Drives a playback toolbar: it inflates the buttons, records them by type in the inherited
 * mRPBToolBarOptions map, and turns each press into a change of its own state plus a call on
 * mDelegate. Play, pause, stop, direction and speed are tracked in the fields below, and each
 * click handler ends by refreshing the speed title, the fast-forward/fast-reverse limits and the
 * audio button from that shared state. The player is attached through setVideoPlayer, which
 * unbinds the old player, syncs the toolbar to the new player's display status and then binds
 * itself. Every method catches and logs its own exceptions, so a failed lookup or cast leaves the
 * toolbar partly updated rather than throwing.
 */
using System;
using System.Reflection;
using Android.Content;
using Android.Media;
using Android.Runtime;
using MeldaLor;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace DorriTor
{
    /// <summary>
    /// Toolbar for playback whose enabled buttons, images and speed label follow a stop/pause/play
    /// state, a direction and a power-of-two speed.
    /// </summary>
    public class MxRPBToolBar : MxBaseToolBar
    {
        /// <summary>
        /// Player whose channel manager and current time go with every delegate call; bound and
        /// unbound in setVideoPlayer.
        /// </summary>
        private MxRPBPlayer mRPBPlayer;
        /// <summary>
        /// Receives play, pause, resume, stop, reverse, speed, audio and clip-download events;
        /// every call uses ?. so a null delegate makes presses change only the toolbar itself.
        /// </summary>
        public IMxRPBToolBarDelegate mDelegate;
        /// <summary>
        /// Current STOP, PAUSE or PLAY state; the click handlers choose their branch from this
        /// together with mRPBDirection.
        /// </summary>
        private RPB_State_e mRPBState;
        /// <summary>
        /// Compared only against MxConstants.RPB_Direction_Forward and RPB_Direction_Reverse; it
        /// starts at the int default until a play button sets it.
        /// </summary>
        private int mRPBDirection;
        /// <summary>
        /// Playback rate as a factor, kept to powers of two from 1/16 to 16 so halving and doubling
        /// stay exact and always match a key of mTitleDic.
        /// </summary>
        private float mCurrentSpeed;
        /// <summary>
        /// Base-2 exponent of mCurrentSpeed: 0 at 1x, 4 at 16x, -4 at 1/16x; this, not the float,
        /// is what onSpeedChange receives, and audio is allowed only when it is 0.
        /// </summary>
        private int mCurrentSpeedInt;
        /// <summary>
        /// Maps each allowed speed to its label; updateSpeedTitle looks up mCurrentSpeed here.
        /// </summary>
        Dictionary<float, String> mTitleDic;
        LayoutInflater mInflater;
        /// <summary>
        /// True while a clip download is toggled on; flipped by the clip button and overwritten by
        /// updateClipImage.
        /// </summary>
        private bool mClipDownloadStatus;

        /// <summary>
        /// Each constructor that gets a Context stores the inflater before prepareRPBView, because
        /// initView inflates the layout with it.
        /// </summary>
        public MxRPBToolBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.mInflater = LayoutInflater.From(context);
            prepareRPBView();
        }

        /// <summary>
        /// Runtime-handle constructor; it builds no views and fills no button map.
        /// </summary>
        protected MxRPBToolBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MxRPBToolBar(Context context) : base(context)
        {
            this.mInflater = LayoutInflater.From(context);
            prepareRPBView();
        }

        public MxRPBToolBar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.mInflater = LayoutInflater.From(context);
            prepareRPBView();
        }

        /// <summary>
        /// Hides the base prepareRPBView: it fills the button map first and only then runs the base
        /// preparation, which may depend on the map.
        /// </summary>
        private new void prepareRPBView()
        {
            initView();
            base.prepareRPBView();
        }

        /// <summary>
        /// Inflates the layout, registers every control by its RPBToolBarType key, and puts the
        /// toolbar into the stopped 1x state.
        /// </summary>
        private void initView()
        {
            try
            {
                // Passing true attaches the inflated layout to this toolbar, so the buttons are
                // found under the returned container.
                View mContainer = mInflater.Inflate(Resource.Layout.RPBLayout, this, true);
                MxToolBarImageButton mButtonAudio = (MxToolBarImageButton)mContainer.FindViewById(Resource.Id.toolbar_rpb_audio);
                MxToolBarImageButton mButtonRevse = (MxToolBarImageButton)mContainer.FindViewById(Resource.Id.toolbar_rpb_revsereplay);
                MxToolBarImageButton mButtonStop = (MxToolBarImageButton)mContainer.FindViewById(Resource.Id.toolbar_rpb_stop);
                MxToolBarImageButton mButtonPlay = (MxToolBarImageButton)mContainer.FindViewById(Resource.Id.toolbar_rpb_play);
                MxToolBarImageButton mButtonFastForward = (MxToolBarImageButton)mContainer.FindViewById(Resource.Id.toolbar_rpb_fastforward);
                MxToolBarTextView mSpeedTitle = mContainer.FindViewById<MxToolBarTextView>(Resource.Id.toolbar_rpb_speedtitle);
                MxToolBarImageButton mButtonClipDwn = (MxToolBarImageButton)mContainer.FindViewById(Resource.Id.toolbar_rpb_clipDownload);
                MxToolBarImageButton mButtonBackFrwrd = (MxToolBarImageButton)mContainer.FindViewById(Resource.Id.toolbar_rpb_backforward);

                // A fresh map is built here; adding a key twice would throw and abandon the rest
                // of the setup into the catch below.
                mRPBToolBarOptions = new Dictionary<int, View>();
                mRPBToolBarOptions.Add((int)RPBToolBarType.TOOLBAR_AUDIO, mButtonAudio);
                mRPBToolBarOptions.Add((int)RPBToolBarType.TOOLBAR_REVERSE_PLAY, mButtonRevse);
                mRPBToolBarOptions.Add((int)RPBToolBarType.TOOLBAR_STOP, mButtonStop);
                mRPBToolBarOptions.Add((int)RPBToolBarType.TOOLBAR_FORWARD_PLAY, mButtonPlay);
                // On TV the fast-reverse button is hidden and never registered, so later lookups
                // of TOOLBAR_FAST_REVERSE fail and end in the logging catch blocks of the helpers.
                if (!MxApplication.mIsRunningOnTV)
                {
                    mRPBToolBarOptions.Add((int)RPBToolBarType.TOOLBAR_FAST_REVERSE, mButtonBackFrwrd);
                    mButtonBackFrwrd.Visibility = ViewStates.Visible;
                }
                else
                {
                    mButtonBackFrwrd.Visibility = ViewStates.Gone;
                }
                mRPBToolBarOptions.Add((int)RPBToolBarType.TOOLBAR_FAST_FORWARD, mButtonFastForward);
                mRPBToolBarOptions.Add((int)RPBToolBarType.TOOLBAR_SPEED_TITLE, mSpeedTitle);
                mRPBToolBarOptions.Add((int)RPBToolBarType.TOOLBAR_CLIP_DOWNLOAD, mButtonClipDwn);

                // setStateStop runs before the speed fields below are set; it posts its work to
                // the main UI thread and reads no speed field.
                shouldUseTimer = false;
                setStateStop();

                mCurrentSpeed = 1f;
                mCurrentSpeedInt = 0;
                // The keys are exact binary fractions, so repeated halving or doubling of 1f
                // reaches them exactly; for example 1 halved four times is 0.0625, labelled
                // "1/16x".
                mTitleDic = new Dictionary<float, string> { { 1f, "1x" },
                { 2f, "2x" },
                { 4f, "4x" },
                { 8f, "8x" },
                { 16f, "16x" },
                { 0.5f, "1/2x" },
                { 0.25f, "1/4x" },
                { 0.125f, "1/8x" },
                { 0.0625f, "1/16x" } };
                updateSpeedTitle();

                mClipDownloadStatus = false;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Handles every toolbar press: the base handler runs first, then the sender's mTag selects
        /// the action.
        /// </summary>
        public override void onToolBarItemClicked(System.Object sender, EventArgs e)
        {
            base.onToolBarItemClicked(sender, e);
            try
            {
                int tag = -1;
                // The test is on the exact runtime type, so any sender other than an
                // MxToolBarImageButton is treated as a MxToolBarTextView.
                if (sender.GetType() == typeof(MxToolBarImageButton))
                {
                    tag = (sender as MxToolBarImageButton).mTag;
                }
                else
                {
                    tag = (sender as MxToolBarTextView).mTag;
                }
                View view = sender as View;
                switch ((RPBToolBarType)tag)
                {
                    case RPBToolBarType.TOOLBAR_AUDIO:
                        // The ContentDescription string stores the audio toggle state: "AUDIO_ON"
                        // takes the off branch and shows RPBAudio, anything else turns audio on
                        // and shows RPBAudioMute.
                        if (view.ContentDescription == "AUDIO_ON")
                        {
                            updateToolBarItemImage(RPBToolBarType.TOOLBAR_AUDIO, Resource.Drawable.RPBAudio);
                            mDelegate?.onAudioOff(mRPBPlayer.getRPBChnlManager(), mRPBPlayer.getCurrentTime());
                            view.ContentDescription = "AUDIO_OFF";
                        }
                        else
                        {
                            updateToolBarItemImage(RPBToolBarType.TOOLBAR_AUDIO, Resource.Drawable.RPBAudioMute);
                            mDelegate?.onAudioOn(mRPBPlayer.getRPBChnlManager(), mRPBPlayer.getCurrentTime());
                            view.ContentDescription = "AUDIO_ON";
                        }
                        break;
                    // Three cases: playing in reverse pauses, any forward state switches to
                    // reverse play at 1x, and a reverse pause resumes; a press in none of these
                    // only runs the shared refresh below.
                    case RPBToolBarType.TOOLBAR_REVERSE_PLAY:
                        if (mRPBState == RPB_State_e.RPB_State_PLAY && mRPBDirection == MxConstants.RPB_Direction_Reverse)
                        {
                            //Rev Pause
                            updateToolBarItemImage(RPBToolBarType.TOOLBAR_REVERSE_PLAY, Resource.Drawable.RPBRevPlay);
                            setStatePause();
                            mDelegate?.onPause(mRPBPlayer.getRPBChnlManager());
                            System.Console.WriteLine(" ------ Toolbar onPause --------");
                        }
                        else if (mRPBDirection == MxConstants.RPB_Direction_Forward)
                        {
                            //Fwd to Rev
                            updateToolBarItemImage(RPBToolBarType.TOOLBAR_REVERSE_PLAY, Resource.Drawable.RPBPause);
                            setStatePlay();
                            mDelegate?.onReversePlay(mRPBPlayer.getRPBChnlManager(), mRPBPlayer.getCurrentTime());
                            // Speed resets only after setStatePlay has read mCurrentSpeedInt for
                            // the audio button; updateAudioButton below recomputes it and disables
                            // audio because the direction is now reverse.
                            mCurrentSpeed = 1f;
                            mCurrentSpeedInt = 0;
                            System.Console.WriteLine(" ------ Toolbar onReversePlay --------");
                        }
                        else if (mRPBState == RPB_State_e.RPB_State_PAUSE && mRPBDirection == MxConstants.RPB_Direction_Reverse)
                        {
                            //Rev Resume
                            updateToolBarItemImage(RPBToolBarType.TOOLBAR_REVERSE_PLAY, Resource.Drawable.RPBPause);
                            setStatePlay();
                            mDelegate?.onResume(mRPBPlayer.getRPBChnlManager());
                            System.Console.WriteLine(" ------ Toolbar resume --------");
                        }
                        // Whatever branch ran, the forward button returns to its play image and
                        // the direction becomes reverse before the title and limits are refreshed,
                        // so the label gains a "-" prefix, e.g. "-1x".
                        updateToolBarItemImage(RPBToolBarType.TOOLBAR_FORWARD_PLAY, Resource.Drawable.RPBPlay);
                        mRPBDirection = MxConstants.RPB_Direction_Reverse;
                        updateSpeedTitle();
                        updateFastForwardAndReversBtns();
                        updateAudioButton();
                        break;
                    // Stop resets both play images, the state and the speed to 1x before notifying
                    // the delegate with the player's current time.
                    case RPBToolBarType.TOOLBAR_STOP:
                        updateToolBarItemImage(RPBToolBarType.TOOLBAR_REVERSE_PLAY, Resource.Drawable.RPBRevPlay);
                        updateToolBarItemImage(RPBToolBarType.TOOLBAR_FORWARD_PLAY, Resource.Drawable.RPBPlay);
                        setStateStop();
                        mCurrentSpeed = 1f;
                        mCurrentSpeedInt = 0;
                        updateSpeedTitle();
                        mDelegate?.onStop(mRPBPlayer.getRPBChnlManager(), mRPBPlayer.getCurrentTime());
                        break;
                    // Mirror of the reverse branch: stopped starts playing, reverse switches to
                    // forward at 1x, playing forward pauses, paused forward resumes.
                    case RPBToolBarType.TOOLBAR_FORWARD_PLAY:
                        if (mRPBState == RPB_State_e.RPB_State_STOP)
                        {
                            //Play
                            updateToolBarItemImage(RPBToolBarType.TOOLBAR_FORWARD_PLAY, Resource.Drawable.RPBPause);
                            setStatePlay();
                            mDelegate?.onPlay(mRPBPlayer.getRPBChnlManager(), mRPBPlayer.getCurrentTime());
                            if (mRPBPlayer != null)
                            {
                                // Starting from stop also resets the surface's pan and pinch
                                // state.
                                mRPBPlayer.getSurface().resetPanAndPinchState();
                            }
                            System.Console.WriteLine(" ------ Toolbar onPlay --------");
                        }
                        else if (mRPBDirection == MxConstants.RPB_Direction_Reverse)
                        {
                            //Rev to Fwd
                            updateToolBarItemImage(RPBToolBarType.TOOLBAR_FORWARD_PLAY, Resource.Drawable.RPBPause);
                            setStatePlay();
                            mDelegate?.onPlay(mRPBPlayer.getRPBChnlManager(), mRPBPlayer.getCurrentTime());
                            mCurrentSpeed = 1f;
                            mCurrentSpeedInt = 0;
                            System.Console.WriteLine(" ------ Toolbar onPlay --------");
                        }
                        else if (mRPBState == RPB_State_e.RPB_State_PLAY && mRPBDirection == MxConstants.RPB_Direction_Forward)
                        {
                            updateToolBarItemImage(RPBToolBarType.TOOLBAR_FORWARD_PLAY, Resource.Drawable.RPBPlay);
                            setStatePause();
                            mDelegate?.onPause(mRPBPlayer.getRPBChnlManager());
                            System.Console.WriteLine(" ------ Toolbar onPause --------");
                        }
                        else if (mRPBState == RPB_State_e.RPB_State_PAUSE && mRPBDirection == MxConstants.RPB_Direction_Forward)
                        {
                            updateToolBarItemImage(RPBToolBarType.TOOLBAR_FORWARD_PLAY, Resource.Drawable.RPBPause);
                            setStatePlay();
                            mDelegate?.onResume(mRPBPlayer.getRPBChnlManager());
                            System.Console.WriteLine(" ------ Toolbar onResume --------");
                        }
                        // Afterwards the reverse button shows its play image and the direction is
                        // forward, so the title loses its "-" prefix and audio may be enabled
                        // again at 1x.
                        updateToolBarItemImage(RPBToolBarType.TOOLBAR_REVERSE_PLAY, Resource.Drawable.RPBRevPlay);
                        mRPBDirection = MxConstants.RPB_Direction_Forward;
                        updateSpeedTitle();
                        updateFastForwardAndReversBtns();
                        updateAudioButton();
                        break;
                    // Only flips the flag and notifies the delegate; the button's image is changed
                    // by updateClipImage, not here.
                    case RPBToolBarType.TOOLBAR_CLIP_DOWNLOAD:
                        if (!mClipDownloadStatus)
                        {
                            mClipDownloadStatus = true;
                            mDelegate?.onClipDownloadOn(mRPBPlayer.getRPBChnlManager(), mRPBPlayer.getCurrentTime());
                        }
                        else
                        {
                            mClipDownloadStatus = false;
                            mDelegate?.onClipDownloadOff(mRPBPlayer.getRPBChnlManager());
                        }
                        break;
                    // Halves the speed and lowers the exponent: from 1x one press gives 0.5,
                    // exponent -1, title "1/2x", audio disabled.
                    case RPBToolBarType.TOOLBAR_FAST_REVERSE:
                        mCurrentSpeed = mCurrentSpeed / 2;
                        mCurrentSpeedInt--;
                        setEnable(RPBToolBarType.TOOLBAR_AUDIO, mCurrentSpeedInt == 0 ? true : false);
                        setEnable(RPBToolBarType.TOOLBAR_REVERSE_PLAY, true);
                        setEnable(RPBToolBarType.TOOLBAR_STOP, true);
                        setEnable(RPBToolBarType.TOOLBAR_FORWARD_PLAY, true);
                        // Fast forward is re-enabled because leaving the top bound makes it usable
                        // again; this button itself is disabled by updateFastForwardAndReversBtns
                        // only once 1/16x is reached.
                        setEnable(RPBToolBarType.TOOLBAR_FAST_FORWARD, true);
                        updateFastForwardAndReversBtns();
                        updateSpeedTitle();
                        updateAudioButton();
                        mDelegate?.onSpeedChange(mRPBPlayer.getRPBChnlManager(), mCurrentSpeedInt, mRPBPlayer.getCurrentTime());
                        break;
                    // Doubles the speed and raises the exponent: from 4x (exponent 2) one press
                    // gives 8x, exponent 3, title "8x", or "-8x" in reverse.
                    case RPBToolBarType.TOOLBAR_FAST_FORWARD:
                        mCurrentSpeed = mCurrentSpeed * 2;
                        mCurrentSpeedInt++;
                        setEnable(RPBToolBarType.TOOLBAR_AUDIO, mCurrentSpeedInt == 0 ? true : false);
                        setEnable(RPBToolBarType.TOOLBAR_REVERSE_PLAY, true);
                        setEnable(RPBToolBarType.TOOLBAR_STOP, true);
                        setEnable(RPBToolBarType.TOOLBAR_FORWARD_PLAY, true);
                        // Fast reverse is re-enabled for the same reason; fast forward is switched
                        // off at 16x by the bound check that follows.
                        setEnable(RPBToolBarType.TOOLBAR_FAST_REVERSE, true);
                        updateFastForwardAndReversBtns();
                        updateSpeedTitle();
                        updateAudioButton();
                        mDelegate?.onSpeedChange(mRPBPlayer.getRPBChnlManager(), mCurrentSpeedInt, mRPBPlayer.getCurrentTime());
                        break;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }

        }

        /// <summary>
        /// Re-syncs the toolbar with the current player's display status.
        /// </summary>
        public void updateToolBar()
        {
            try
            {
                setVideoStatus();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Unbinds the previous player before replacing it, syncs the toolbar to the new player's
        /// status, then binds this toolbar to it.
        /// </summary>
        public void setVideoPlayer(MxRPBPlayer _player)
        {
            try
            {
                unRegisterToolbar();
                mRPBPlayer = _player;
                setVideoStatus();
                mRPBPlayer.bindRPBToolbar(this);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void setEnable(RPBToolBarType mType, bool enable)
        {
            setEnableWithType(mType, enable);
        }

        /// <summary>
        /// Moves focus to the given button; for fast forward it also makes left navigation lead to
        /// the forward-play button.
        /// </summary>
        public void changeFocus(RPBToolBarType mType)
        {
            try
            {
                MxToolBarImageButton mItem = mRPBToolBarOptions[(int)mType] as MxToolBarImageButton;
                mItem.RequestFocus();
                if (mType == RPBToolBarType.TOOLBAR_FAST_FORWARD)
                {
                    mItem.NextFocusLeftId = (mRPBToolBarOptions[(int)RPBToolBarType.TOOLBAR_FORWARD_PLAY] as MxToolBarImageButton).Id;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Enters the stopped state inside the action posted through MxUtils.runOnMainUIThread:
        /// only forward play stays enabled and the play, reverse and audio images are reset.
        /// </summary>
        public void setStateStop()
        {
            MxUtils.runOnMainUIThread(() =>
            {
                try
                {
                    mRPBState = RPB_State_e.RPB_State_STOP;
                    setEnable(RPBToolBarType.TOOLBAR_AUDIO, false);
                    setEnable(RPBToolBarType.TOOLBAR_REVERSE_PLAY, false);
                    setEnable(RPBToolBarType.TOOLBAR_STOP, false);
                    setEnable(RPBToolBarType.TOOLBAR_FORWARD_PLAY, true);

                    setEnable(RPBToolBarType.TOOLBAR_FAST_REVERSE, false);
                    setEnable(RPBToolBarType.TOOLBAR_FAST_FORWARD, false);
                    updateToolBarItemImage(RPBToolBarType.TOOLBAR_FORWARD_PLAY, Resource.Drawable.RPBPlay);
                    updateToolBarItemImage(RPBToolBarType.TOOLBAR_REVERSE_PLAY, Resource.Drawable.RPBRevPlay);
                    updateToolBarItemImage(RPBToolBarType.TOOLBAR_AUDIO, Resource.Drawable.RPBAudio);
                    (mRPBToolBarOptions[1] as MxToolBarImageButton).ContentDescription = "AUDIO_OFF";
                }
                catch (Exception ex)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
                }
            }, false);
        }

        public RPB_State_e getToolBarState()
        {
            return mRPBState;
        }

        /// <summary>
        /// Paused: play, reverse and stop stay usable while audio and both speed buttons are
        /// disabled; button images are left to the caller.
        /// </summary>
        private void setStatePause()
        {
            try
            {
                mRPBState = RPB_State_e.RPB_State_PAUSE;
                setEnable(RPBToolBarType.TOOLBAR_AUDIO, false);
                setEnable(RPBToolBarType.TOOLBAR_REVERSE_PLAY, true);
                setEnable(RPBToolBarType.TOOLBAR_STOP, true);
                setEnable(RPBToolBarType.TOOLBAR_FORWARD_PLAY, true);
                setEnable(RPBToolBarType.TOOLBAR_FAST_REVERSE, false);
                setEnable(RPBToolBarType.TOOLBAR_FAST_FORWARD, false);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Playing: every transport button is enabled and audio only at 1x; callers refresh the
        /// speed bounds and audio rules afterwards, which may disable some of these again.
        /// </summary>
        private void setStatePlay()
        {
            try
            {
                mRPBState = RPB_State_e.RPB_State_PLAY;
                setEnable(RPBToolBarType.TOOLBAR_AUDIO, mCurrentSpeedInt == 0 ? true : false);
                setEnable(RPBToolBarType.TOOLBAR_REVERSE_PLAY, true);
                setEnable(RPBToolBarType.TOOLBAR_STOP, true);
                setEnable(RPBToolBarType.TOOLBAR_FORWARD_PLAY, true);
                setEnable(RPBToolBarType.TOOLBAR_FAST_REVERSE, true);
                setEnable(RPBToolBarType.TOOLBAR_FAST_FORWARD, true);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Sets the play state from outside a click; in either direction the forward-play button
        /// gets the pause image, and audio is re-evaluated for direction and speed.
        /// </summary>
        public void setToolbarStatePlay()
        {
            try
            {
                if (mRPBDirection == MxConstants.RPB_Direction_Forward)
                {
                    updateToolBarItemImage(RPBToolBarType.TOOLBAR_FORWARD_PLAY, Resource.Drawable.RPBPause);
                }
                else
                {
                    updateToolBarItemImage(RPBToolBarType.TOOLBAR_FORWARD_PLAY, Resource.Drawable.RPBPause);
                }
                setStatePlay();
                updateAudioButton();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Shows the clip-download state: while downloading every control is disabled and the
        /// active direction's button shows its play image; when off, that button shows pause and
        /// every control is enabled.
        /// </summary>
        public void updateClipImage(bool clipDownloadStatus = false)
        {
            try
            {
                mClipDownloadStatus = clipDownloadStatus;
                if (mClipDownloadStatus)
                {
                    if (mRPBDirection == MxConstants.RPB_Direction_Forward)
                    {
                        updateToolBarItemImage(RPBToolBarType.TOOLBAR_FORWARD_PLAY, Resource.Drawable.RPBPlay);
                    }
                    else if (mRPBDirection == MxConstants.RPB_Direction_Reverse) {
                        updateToolBarItemImage(RPBToolBarType.TOOLBAR_REVERSE_PLAY, Resource.Drawable.RPBRevPlay);
                    }

                    updateToolBarItemImage(RPBToolBarType.TOOLBAR_CLIP_DOWNLOAD, Resource.Drawable.RPBDownloadClip);
                    setEnable(RPBToolBarType.TOOLBAR_AUDIO, false);
                    setEnable(RPBToolBarType.TOOLBAR_REVERSE_PLAY, false);
                    setEnable(RPBToolBarType.TOOLBAR_STOP, false);
                    setEnable(RPBToolBarType.TOOLBAR_FORWARD_PLAY, false);
                    setEnable(RPBToolBarType.TOOLBAR_FAST_FORWARD, false);
                    setEnable(RPBToolBarType.TOOLBAR_FAST_REVERSE, false);
                    setEnable(RPBToolBarType.TOOLBAR_SPEED_TITLE, false);
                }
                else
                {
                    mClipDownloadStatus = false;
                    if (mRPBDirection == MxConstants.RPB_Direction_Forward)
                    {
                        updateToolBarItemImage(RPBToolBarType.TOOLBAR_FORWARD_PLAY, Resource.Drawable.RPBPause);
                    }
                    else if (mRPBDirection == MxConstants.RPB_Direction_Reverse)
                    {
                        updateToolBarItemImage(RPBToolBarType.TOOLBAR_REVERSE_PLAY, Resource.Drawable.RPBPause);
                    }

                    updateToolBarItemImage(RPBToolBarType.TOOLBAR_CLIP_DOWNLOAD, Resource.Drawable.RPBClipDownload);
                    setEnable(RPBToolBarType.TOOLBAR_AUDIO, true);
                    setEnable(RPBToolBarType.TOOLBAR_REVERSE_PLAY, true);
                    setEnable(RPBToolBarType.TOOLBAR_STOP, true);
                    setEnable(RPBToolBarType.TOOLBAR_FORWARD_PLAY, true);
                    setEnable(RPBToolBarType.TOOLBAR_FAST_FORWARD, true);
                    setEnable(RPBToolBarType.TOOLBAR_FAST_REVERSE, true);
                    // The off branch enables all controls without reapplying the audio rule or the
                    // 1/16x and 16x limits; those are reapplied on the next click that calls
                    // updateAudioButton and updateFastForwardAndReversBtns.
                    setEnable(RPBToolBarType.TOOLBAR_SPEED_TITLE, true);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Only a disconnected surface changes the toolbar, forcing stop at 1x without a delegate
        /// call; the other listed statuses leave it as it is.
        /// </summary>
        private void setVideoStatus()
        {
            try
            {
                switch (mRPBPlayer.getDisplayStatus())
                {
                    case MxVideoPlayerStatus_e.SURFACE_STATUS_DISCONNECT:
                        setStateStop();
                        mCurrentSpeed = 1f;
                        mCurrentSpeedInt = 0;
                        updateSpeedTitle();
                        break;
                    case MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING:
                        break;
                    case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_LOSS:
                        break;
                    case MxVideoPlayerStatus_e.SURFACE_STATUS_WATER_MARK:
                        break;
                    case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE:
                        break;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// The null check covers the first setVideoPlayer call, when no player has been bound yet.
        /// </summary>
        private void unRegisterToolbar()
        {
            try
            {
                if (mRPBPlayer != null)
                {
                    mRPBPlayer.unbindRPBToolbar();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Looks the control up by type and casts it to an image button; a type missing from the
        /// map or a failed cast ends in the logged catch, leaving the control unchanged.
        /// </summary>
        private void setEnableWithType(RPBToolBarType mType, bool enable)
        {
            try
            {
                (mRPBToolBarOptions[(int)mType] as MxToolBarImageButton).setEnable(enable);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Loads the drawable through MxCommon.getUtilDrawable with this view's Context and sets it
        /// on the button registered for the type.
        /// </summary>
        public void updateToolBarItemImage(RPBToolBarType mType, int imageConst)
        {
            try
            {
                (getItemOfType(mType) as MxToolBarImageButton).SetImageDrawable(MxCommon.getUtilDrawable(base.Context, imageConst));
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Builds the label from direction and speed, e.g. reverse at 0.25 gives "-1/4x"; a speed
        /// missing from mTitleDic is caught and the old label stays.
        /// </summary>
        private void updateSpeedTitle()
        {
            try
            {
                string direction = mRPBDirection == MxConstants.RPB_Direction_Reverse ? "-" : "";
                setToolbarItemTitle(RPBToolBarType.TOOLBAR_SPEED_TITLE, direction + mTitleDic[mCurrentSpeed]);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// The registered view is cast to TextView, which fits the speed-title entry.
        /// </summary>
        public void setToolbarItemTitle(RPBToolBarType mType, string title)
        {
            try
            {
                (getItemOfType(mType) as TextView).SetText(title, TextView.BufferType.Normal);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a type that was never registered, such as fast reverse
        /// on TV; each caller catches it.
        /// </summary>
        private View getItemOfType(RPBToolBarType mType)
        {
            return mRPBToolBarOptions[(int)mType];
        }

        /// <summary>
        /// Disables the button that would step past 16x or 1/16x and moves focus to the opposite
        /// speed button; between these bounds nothing changes here.
        /// </summary>
        private void updateFastForwardAndReversBtns()
        {
            try
            {
                if (mCurrentSpeed >= 16f)
                {
                    setEnable(RPBToolBarType.TOOLBAR_FAST_FORWARD, false);
                    changeFocus(RPBToolBarType.TOOLBAR_FAST_REVERSE);
                }
                else if (mCurrentSpeed <= 0.0625)
                {
                    setEnable(RPBToolBarType.TOOLBAR_FAST_REVERSE, false);
                    changeFocus(RPBToolBarType.TOOLBAR_FAST_FORWARD);
                }

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Audio is enabled only at exponent 0 in the forward direction; any other speed or reverse
        /// playback disables it.
        /// </summary>
        private void updateAudioButton()
        {
            try
            {
                bool isEnable = false;
                if ((mCurrentSpeedInt == 0) && (mRPBDirection == MxConstants.RPB_Direction_Forward))
                {
                    isEnable = true;
                }
                setEnable(RPBToolBarType.TOOLBAR_AUDIO, isEnable);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }
    }
}
