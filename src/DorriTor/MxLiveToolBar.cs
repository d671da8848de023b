/*
 * Builds and drives the button strip shown under a live video player. The constructors inflate a
 * fixed layout, size every button to an equal share of the screen width, and register the buttons
 * in the base class's type-to-button map. setVideoPlayer binds one player; from then on
 * setVideoStatus turns that player's connection status, and some app-wide state, into each
 * button's enabled state and image on the UI thread. Clicks are turned into a MxLiveToolBarType_e
 * value and sent with the player's channel manager to mDelegate. Touches on the scroll view show
 * or hide the left and right scroll arrows.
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

namespace DorriTor
{
	/// <summary>
	/// Toolbar for one live player. It is its own touch listener so it can show or hide the scroll
	/// arrows while the horizontal scroll view is dragged.
	/// </summary>
	public class MxLiveToolBar : MxBaseToolBar, View.IOnTouchListener
	{
        #region Members

        /// <summary>
        /// Player whose status drives the buttons. It is set only through setVideoPlayer, which
        /// also binds this toolbar to it; many methods use it without a null check, and any
        /// exception that results is caught and logged.
        /// </summary>
        private MxLivePlayer mVideoPlayer;
		/// <summary>
		/// Receiver of every click, mapped to a toolbar type; when it is null, clicks still update
		/// the button state but are not passed on.
		/// </summary>
		public IMxLiveToolBarDelegate mDelegate = null;
		private LayoutInflater mInflater = null;
		private Context  mContext = null;

		private MxToolBarImageButton mImgBtnStartLiveView;
        private MxToolBarImageButton mImgBtnSnapshot;
        private MxToolBarImageButton mImgBtnPtz;
        private MxToolBarImageButton mImgBtnRecording;
        private MxToolBarImageButton mImgBtnAudio;
        private MxToolBarImageButton mImgBtnStreamChange;
        private MxToolBarImageButton mImgBtnAddMyView;
        private MxToolBarImageButton mImgBtnInfo;
        private MxToolBarImageButton mImgBtnSeq;
        private MxToolBarImageButton mImgBtnClearPage;
        private MxToolBarImageButton mImgBtnClearAll;


        private HorizontalScrollView mHScrollView;
        private TextView mRightArrow;
        private TextView mLeftArrow;
        /// <summary>
        /// Combined width of both scroll arrows, taken off the screen width before the buttons are
        /// sized; initView sets it before the buttons are measured.
        /// </summary>
        private int arrowWidth = 0;
        public static readonly int MAX_VISIBLE_TOOLBAR_BUTTON = 10;
        /// <summary>
        /// Number of buttons that fit across the screen (10, 8 or 6), chosen by
        /// getMeasuredWidthForButtons.
        /// </summary>
        int totalVisibleButton;
        /// <summary>
        /// Width given to each button; UpdateArrowStatus uses half of it as the scroll distance at
        /// which the left arrow appears.
        /// </summary>
        int ImgWidth = 0;
        /// <summary>
        /// Scroll offset below which the right arrow is shown; it can be negative when 10 buttons
        /// fit, so that check never shows the right arrow.
        /// </summary>
        int RemainWidth = 0;
        private VelocityTracker velocityTracker;


        /// <summary>
        /// When true, setVideoStatus ends by disabling every button except the sequence button.
        /// setSequenceOff clears it; nothing in this class sets it to true.
        /// </summary>
        public Boolean mIsSequenceOn
        {
            set;
            get;
        }

        #endregion


        #region Overridden Methods

        /// <summary>
        /// Layout-inflation constructor. Like the other public constructors it stores the inflater
        /// and context and then builds the view; a failure is only logged, so the constructor still
        /// returns, possibly with the button fields still null.
        /// </summary>
        public MxLiveToolBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            try
            {
                mInflater = LayoutInflater.From(context);
                this.mContext = context;
                prepareView();
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
        }


        /// <summary>
        /// Constructor the Xamarin.Android runtime uses to wrap an existing Java object; it
        /// inflates nothing and sets no fields.
        /// </summary>
        protected MxLiveToolBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }


		public MxLiveToolBar (Context context) : base(context)
		{
			try
			{
                mInflater = LayoutInflater.From(context);
                this.mContext = context;
                prepareView();
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
        }


		public MxLiveToolBar (Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			try
			{
                mInflater = LayoutInflater.From(context);
                this.mContext = context;
                prepareView();
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
        }


		/// <summary>
		/// initView runs first, so the child views and the option map exist before base.prepareView
		/// runs.
		/// </summary>
		protected override void prepareView()
		{
			try
			{
                initView();
                base.prepareView();
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
        }

		/// <summary>
		/// Inflates the layout with attachToRoot true, so the returned view is this toolbar and
		/// every FindViewById looks inside it.
		/// </summary>
		private void initView()
		{
            try
            {
                var view = mInflater.Inflate(Resource.Layout.LiveToolbar_Layout, this, true);

                mImgBtnStartLiveView = view.FindViewById<MxToolBarImageButton>(Resource.Id.imageViewStartLive);
                mImgBtnSnapshot = view.FindViewById<MxToolBarImageButton>(Resource.Id.imageViewSnapshot);
                mImgBtnPtz = view.FindViewById<MxToolBarImageButton>(Resource.Id.imageViewPtz);
                mImgBtnRecording = view.FindViewById<MxToolBarImageButton>(Resource.Id.imageViewRecording);
                mImgBtnAudio = view.FindViewById<MxToolBarImageButton>(Resource.Id.imageViewAudio);
                mImgBtnStreamChange = view.FindViewById<MxToolBarImageButton>(Resource.Id.imageViewStreamChange);
                mImgBtnAddMyView = view.FindViewById<MxToolBarImageButton>(Resource.Id.imageViewAddMyView);
                mImgBtnInfo = view.FindViewById<MxToolBarImageButton>(Resource.Id.imageViewInfo);
                mImgBtnSeq = view.FindViewById<MxToolBarImageButton>(Resource.Id.imageViewSequence);

                // On TV, snapshot and PTZ are hidden and, further down, left out of the option
                // map, so any later setEnable for those types finds no button and does nothing.
                if (MxApplication.mIsRunningOnTV == true)
                {
                    mImgBtnSnapshot.Visibility = ViewStates.Gone;
                    mImgBtnPtz.Visibility = ViewStates.Gone;
                }

                // The recording button is always hidden, and it is never added to the option map.
                mImgBtnRecording.Visibility = ViewStates.Gone;

                mImgBtnClearPage = view.FindViewById<MxToolBarImageButton>(Resource.Id.imageViewClearPage);
                mImgBtnClearAll = view.FindViewById<MxToolBarImageButton>(Resource.Id.imageViewClearAll);

                mHScrollView = view.FindViewById<HorizontalScrollView>(Resource.Id.live_toolbar1);
                mLeftArrow = view.FindViewById<TextView>(Resource.Id.leftArrow);
                mRightArrow = view.FindViewById<TextView>(Resource.Id.rightArrow);

                // Touches on the scroll view go to OnTouch, which shows and hides the arrows.
                mHScrollView.SetOnTouchListener(this);
                // Doubled to cover both arrows. It must be set before setUpButtonsWidth, which
                // subtracts it from the screen width.
                arrowWidth = (int)this.Resources.GetDimension(Resource.Dimension.leftarrow_width) * 2;

                // Must come after mHScrollView and the arrows are found, because the width
                // calculation also resets the scroll position and hides both arrows.
                setUpButtonsWidth();
                // Keys are the enum values cast to int; getItemOfType looks up buttons here, so a
                // type that is not added here can't be enabled or have its image changed.
                this.mToolBarOptions = new Dictionary<int, MxToolBarImageButton>();
                mToolBarOptions.Add((int)MxLiveToolBarType_e.LIVE_TOOLBAR_START, mImgBtnStartLiveView);
                if (MxApplication.mIsRunningOnTV == false)
                {
                    mToolBarOptions.Add((int)MxLiveToolBarType_e.LIVE_TOOLBAR_SNAP, mImgBtnSnapshot);
                    mToolBarOptions.Add((int)MxLiveToolBarType_e.LIVE_TOOLBAR_PTZ, mImgBtnPtz);
                }
                mToolBarOptions.Add((int)MxLiveToolBarType_e.LIVE_TOOLBAR_AUDIO_ON, mImgBtnAudio);
                mToolBarOptions.Add((int)MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_ON, mImgBtnSeq);
                mToolBarOptions.Add((int)MxLiveToolBarType_e.LIVE_TOOLBAR_ADD_TO_FAV, mImgBtnAddMyView);
                mToolBarOptions.Add((int)MxLiveToolBarType_e.LIVE_TOOLBAR_STREAMCHANGE, mImgBtnStreamChange);
                mToolBarOptions.Add((int)MxLiveToolBarType_e.LIVE_TOOLBAR_INFO, mImgBtnInfo);
                mToolBarOptions.Add((int)MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_PAGE, mImgBtnClearPage);
                mToolBarOptions.Add((int)MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_ALL, mImgBtnClearAll);
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The old player is unbound while mVideoPlayer still points to it, and only then is the
        /// new one stored. The new player's status is applied before this toolbar is bound to it.
        /// </summary>
        public void setVideoPlayer(MxLivePlayer _player)
		{
			try
			{
				unRegisterToolbar();
				mVideoPlayer = _player;
				setVideoStatus();
				mVideoPlayer.bindLiveToolbar(this);
			}
			catch (Exception err)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
			}
		}


		/// <summary>
		/// Enables or disables the button registered for the type; a type with no button is
		/// skipped.
		/// </summary>
		public void setEnable(MxLiveToolBarType_e mType, Boolean enable)
		{
			setEnableWithType(mType, enable);
		}


        /// <summary>
        /// Swaps the image of the button registered for the type. Any exception, including one from
        /// a type that has no button, is caught and logged.
        /// </summary>
        public void updateToolBarItemImage(MxLiveToolBarType_e mType, int imageConst)
		{
			try
			{
				((ImageView)getItemOfType(mType)).SetImageDrawable(MxCommon.getUtilDrawable(mContext, imageConst));
			}
			catch (Exception err)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
			}
		}


		/// <summary>
		/// Clears the sequence flag before updateToolBar, so the status refresh no longer ends by
		/// disabling every button. The sequence button then gets the toolbar_sequence_on image.
		/// </summary>
		public void setSequenceOff()
		{
			try
			{
				mIsSequenceOn = false;
				updateToolBar();
				updateToolBarItemImage(MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_ON, Resource.Drawable.toolbar_sequence_on);

			}
			catch (Exception err)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
			}
		}


		/// <summary>
		/// Disables every button except the sequence button, which enableAllButtonsForSequence
		/// always leaves enabled, and shows the toolbar_sequence_off image. It does not change
		/// mIsSequenceOn.
		/// </summary>
		public void updateToolBarForSequencing()
		{
			try
			{
				enableAllButtonsForSequence(false);
				updateToolBarItemImage(MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_ON, Resource.Drawable.toolbar_sequence_off);
			}
			catch (Exception err)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
			}
		}


		/// <summary>
		/// Does nothing until a player has been set with setVideoPlayer.
		/// </summary>
		public void updateToolBar()
		{
			try
			{
				if (mVideoPlayer != null)
				{
					setVideoStatus();
				}
			}
			catch (Exception err)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
			}
		}


		public MxLivePlayer getToolbarLivePlayer()
		{
			return mVideoPlayer;
		}

        /// <summary>
        /// Every registered button gets the same width. Snapshot and PTZ are sized only off TV, and
        /// the recording button keeps its layout width.
        /// </summary>
        public void setUpButtonsWidth()
        {
            int buttonWidth = getMeasuredWidthForButtons();
            mImgBtnStartLiveView.LayoutParameters.Width = buttonWidth;
            if ((MxApplication.mIsRunningOnTV == false) && (MxApplication.mIsRunningOnTV == false))
            {
                mImgBtnSnapshot.LayoutParameters.Width = buttonWidth;
                mImgBtnPtz.LayoutParameters.Width = buttonWidth;
            }
            mImgBtnAudio.LayoutParameters.Width = buttonWidth;
            mImgBtnStreamChange.LayoutParameters.Width = buttonWidth;
            mImgBtnAddMyView.LayoutParameters.Width = buttonWidth;
            mImgBtnInfo.LayoutParameters.Width = buttonWidth;
            mImgBtnSeq.LayoutParameters.Width = buttonWidth;
            mImgBtnClearPage.LayoutParameters.Width = buttonWidth;
            mImgBtnClearAll.LayoutParameters.Width = buttonWidth;
        }

        /// <summary>
        /// Returns null for any type not in the option map, such as SNAP and PTZ on TV,
        /// RECORDING_CLIP, or NONE.
        /// </summary>
        private MxToolBarImageButton getItemOfType(MxLiveToolBarType_e mType)
		{
			try
			{
				if (mToolBarOptions.ContainsKey((int)mType))
				{
					return mToolBarOptions[(int)mType];
				}
			}
			catch (Exception err)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
				return null;
			}
			return null;
		}


		/// <summary>
		/// The null check lets callers pass types that have no registered button, for example on
		/// TV, without special cases.
		/// </summary>
		private void setEnableWithType(MxLiveToolBarType_e mType, Boolean enable)
		{
			try
			{
				MxToolBarImageButton btn = (MxToolBarImageButton)getItemOfType(mType);

				if (btn != null)
				{
					btn.setEnable(enable);
				}
			}
			catch (Exception err)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
			}
		}


		/// <summary>
		/// Lets the current player release its link to this toolbar; it does nothing before the
		/// first player is set.
		/// </summary>
		private void unRegisterToolbar()
		{
			try
			{
				if (mVideoPlayer != null)
				{
					mVideoPlayer.unbindLiveToolbar();
				}
			}
			catch (Exception err)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
			}
		}


        /// <summary>
        /// All the work is posted to the main UI thread, because it changes views. Inside, the
        /// switch first sets each button's enabled state for the player's status. The checks after
        /// the switch then override parts of that, in order: view mode, selected channels, two-way
        /// audio, sequence mode and My View. Because later checks overwrite earlier ones, moving
        /// them can re-enable buttons.
        /// </summary>
        private void setVideoStatus()
		{
			try
            {
                MxUtils.runOnMainUIThread(new Action(() =>
                {
                    switch (mVideoPlayer.getPlayerStatus())
                    {
                        // While connecting, only start, stream change and audio are turned off
                        // among the status-dependent buttons. The start image still shows
                        // toolbar_start_on.
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING:
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_START, false);

                            if (!MxApplication.mIsRunningOnTV)
                            {
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SNAP, false);
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_PTZ, false);
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_RECORDING_CLIP, true);
                            }

                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_AUDIO_ON, false);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_ON, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_ADD_TO_FAV, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_STREAMCHANGE, false);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_INFO, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_PAGE, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_ALL, true);

                            updateToolBarItemImage(MxLiveToolBarType_e.LIVE_TOOLBAR_START, Resource.Drawable.toolbar_start_on);

                            updateRecordingOnOff();

                            break;

                        case MxVideoPlayerStatus_e.SURFACE_STATUS_DISCONNECT:
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_START, false);

                            if (!MxApplication.mIsRunningOnTV)
                            {
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SNAP, false);
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_PTZ, false);
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_RECORDING_CLIP, false);
                            }

                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_AUDIO_ON, false);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_ON, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_ADD_TO_FAV, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_STREAMCHANGE, false);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_INFO, false);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_PAGE, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_ALL, true);

                            updateToolBarItemImage(MxLiveToolBarType_e.LIVE_TOOLBAR_START, Resource.Drawable.toolbar_start_off);

                            updateRecordingOnOff();

                            break;

                        // Active video and a video error are handled the same way: everything is
                        // enabled, and the start button's description is set to TOOLBAR_START,
                        // which the click handler reads as the current state.
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE:
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ERROR:
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_START, true);

                            if (!MxApplication.mIsRunningOnTV)
                            {
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SNAP, true);
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_PTZ, true);
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_RECORDING_CLIP, true);
                            }

                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_AUDIO_ON, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_ON, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_ADD_TO_FAV, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_STREAMCHANGE, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_INFO, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_PAGE, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_ALL, true);

                            updateToolBarItemImage(MxLiveToolBarType_e.LIVE_TOOLBAR_START, Resource.Drawable.toolbar_start_on);
                            // onToolBarItemClicked compares this text. If it is anything other
                            // than TOOLBAR_STOP, the next click on the start button sends
                            // LIVE_TOOLBAR_STOP.
                            mImgBtnStartLiveView.ContentDescription = "TOOLBAR_START";

                            updateAudioState();
                            updateRecordingOnOff();

                            break;

                        // On video loss, start, audio, stream change and info remain enabled,
                        // while snapshot, PTZ and recording are disabled.
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_LOSS:
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_START, true);

                            if (!MxApplication.mIsRunningOnTV)
                            {
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SNAP, false);
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_PTZ, false);
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_RECORDING_CLIP, false);
                            }

                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_AUDIO_ON, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_ON, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_ADD_TO_FAV, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_STREAMCHANGE, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_INFO, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_PAGE, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_ALL, true);

                            updateToolBarItemImage(MxLiveToolBarType_e.LIVE_TOOLBAR_START, Resource.Drawable.toolbar_start_on);

                            updateAudioState();
                            updateRecordingOnOff();

                            break;

                        // Watermark status disables add-to-favourites as well. It sets the
                        // recording image after updateRecordingOnOff, so toolbar_recording_off is
                        // the image left.
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_WATER_MARK:
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_START, false);

                            if (!MxApplication.mIsRunningOnTV)
                            {
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SNAP, false);
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_PTZ, false);
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_RECORDING_CLIP, false);
                            }

                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_AUDIO_ON, false);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_ON, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_ADD_TO_FAV, false);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_STREAMCHANGE, false);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_INFO, false);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_PAGE, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_ALL, true);
                            updateRecordingOnOff();
                            updateToolBarItemImage(MxLiveToolBarType_e.LIVE_TOOLBAR_RECORDING_CLIP, Resource.Drawable.toolbar_recording_off);

                            break;

                        case MxVideoPlayerStatus_e.SURFACE_STATUS_ERROR:
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_START, false);

                            if (!MxApplication.mIsRunningOnTV)
                            {
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SNAP, false);
                            }

                            if (!MxApplication.mIsRunningOnTV)
                            {
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_PTZ, false);
                            }

                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_AUDIO_ON, false);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_RECORDING_CLIP, false);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_ON, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_ADD_TO_FAV, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_STREAMCHANGE, false);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_INFO, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_PAGE, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_ALL, true);

                            updateToolBarItemImage(MxLiveToolBarType_e.LIVE_TOOLBAR_START, Resource.Drawable.toolbar_start_off);

                            updateRecordingOnOff();

                            break;

                        // With no surface status, only the recording image is refreshed and
                        // enabled states are left as they were.
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_NONE:
                            updateRecordingOnOff();
                            break;

                        // After the video stops, the start button stays enabled and its
                        // description becomes TOOLBAR_STOP, so the next click sends
                        // LIVE_TOOLBAR_START.
                        case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_STOP:
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_START, true);

                            if (!MxApplication.mIsRunningOnTV)
                            {
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SNAP, false);
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_PTZ, false);
                                setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_RECORDING_CLIP, false);
                            }

                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_AUDIO_ON, false);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_ON, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_ADD_TO_FAV, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_STREAMCHANGE, false);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_INFO, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_PAGE, true);
                            setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_ALL, true);

                            updateToolBarItemImage(MxLiveToolBarType_e.LIVE_TOOLBAR_START, Resource.Drawable.toolbar_start_off);
                            mImgBtnStartLiveView.ContentDescription = "TOOLBAR_STOP";

                            updateAudioState();
                            updateRecordingOnOff();

                            break;
                    }

                    // The two clear buttons depend only on the app-wide view mode: they are
                    // enabled in live mode and disabled in every other mode, replacing whatever
                    // the status branch chose.
                    bool isEnabled = true;

                    if (SightApplication.mApplicationNew.mCurrViewMode != MxConstants.ViewMode_e.ViewMode_LIVE)
                    {
                        isEnabled = false;
                    }


                    setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_PAGE, isEnabled);
                    setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_ALL, isEnabled);

                    // With no selected channel of exact type MxChannelDBModel, or in device view
                    // mode, sequence and both clear buttons are disabled.
                    if (!isLiveToolBarEnable())
                    {
                        setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_ON, false);
                        setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_PAGE, false);
                        setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_ALL, false);
                    }

                    // If the two-way audio manager has a current model, the audio button is
                    // disabled, whatever the status branch set.
                    if ((SightApplication.mApplicationNew != null)
                        && (SightApplication.mApplicationNew.mTwoWayAudioMgr != null)
                        && (SightApplication.mApplicationNew.mTwoWayAudioMgr.getCurrentModel() != null))
                    {
                        setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_AUDIO_ON, false);
                    }

                    // Sequence mode overrides all the above except the sequence button itself, and
                    // the My View check below.
                    if (mIsSequenceOn)
                    {
                        enableAllButtonsForSequence(false);
                    }

                    // In My View mode the add-to-favourites button is always disabled, and this is
                    // the last rule applied.
                    if(SightApplication.mApplicationNew.mCurrViewMode == MxConstants.ViewMode_e.ViewMode_MYVIEW)
                    {
                        setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_ADD_TO_FAV, false);
                    }
                }), false);
            }
            catch (Exception err)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
			}
		}

        /// <summary>
        /// Picks the recording image from the current channel's mIsEnableRecording and keeps the
        /// description text in step with it. Nothing changes when the player has no channel model.
        /// </summary>
        private void updateRecordingOnOff()
        {
            try
            {
                if (mVideoPlayer.mChannelDbModel != null)
                {
                    if (mVideoPlayer.mChannelDbModel.mIsEnableRecording)
                    {
                        updateToolBarItemImage(MxLiveToolBarType_e.LIVE_TOOLBAR_RECORDING_CLIP, Resource.Drawable.toolbar_recording_on);
                        mImgBtnRecording.ContentDescription = "TOOLBAR_RECORDING_ON";
                    }
                    else
                    {
                        updateToolBarItemImage(MxLiveToolBarType_e.LIVE_TOOLBAR_RECORDING_CLIP, Resource.Drawable.toolbar_recording_off);
                        mImgBtnRecording.ContentDescription = "TOOLBAR_RECORDING_OFF";
                    }
                }
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
        }

        /// <summary>
        /// Audio counts as on when the channel manager reports ON or PLAY. The description set here
        /// is what the click handler later reads to decide the audio toggle direction.
        /// </summary>
        private void updateAudioState()
        {
            try
            {
                if ((((MxChannelManager)mVideoPlayer.getChannelManager()).getAudioState() == MxConstants.Audio_state_e.ON)
                    || (((MxChannelManager)mVideoPlayer.getChannelManager()).getAudioState() == MxConstants.Audio_state_e.PLAY))
                {
                    updateToolBarItemImage(MxLiveToolBarType_e.LIVE_TOOLBAR_AUDIO_ON, Resource.Drawable.toolbar_audio_on);
                    mImgBtnAudio.ContentDescription = "TOOLBAR_AUDIO_ON";
                }
                else
                {
                    updateToolBarItemImage(MxLiveToolBarType_e.LIVE_TOOLBAR_AUDIO_ON, Resource.Drawable.toolbar_audio_off);
                    mImgBtnAudio.ContentDescription = "TOOLBAR_AUDIO_OFF";
                }
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
        }

		/// <summary>
		/// The sequence button is always left enabled, whatever the argument, so sequence mode can
		/// still be turned off.
		/// </summary>
		private void enableAllButtonsForSequence(Boolean enable)
		{
			try
			{
				setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_START, enable);

				if (!MxApplication.mIsRunningOnTV)
				{
					setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SNAP, enable);
					setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_PTZ, enable);
					setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_RECORDING_CLIP, enable);
				}

				setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_AUDIO_ON, enable);
				// Kept enabled on purpose, so the sequence toggle remains reachable.
				setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_ON, true);
				setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_ADD_TO_FAV, enable);
				setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_STREAMCHANGE, enable);
				setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_INFO, enable);
				setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_PAGE, enable);
				setEnable(MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_ALL, enable);
			}
			catch (Exception err)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
			}
		}

        /// <summary>
        /// Chooses the most buttons that still leave each one wide enough. Example: 1000 px
        /// available gives 1000/10 = 100 &gt; 90, so 10 buttons of 100 px and a right-arrow limit
        /// of 100 × (9.5 − 10) = −50. 800 px gives 80, then 800/8 = 100 &gt; 88, so 8 buttons of
        /// 100 px and a limit of 150. 480 px gives 6 buttons of 80 px and a limit of 280. All
        /// divisions are integer divisions.
        /// </summary>
        private int getMeasuredWidthForButtons() {
            int buttonWidth = 0;
            try
            {
                // Index 0 of the returned pair is used as the screen width in pixels; the space
                // for both arrows is taken off first.
                int availableWidth = MxCommon.getWidthHeightInPixal(this.mContext)[0] - arrowWidth;
                
                if (availableWidth / 10 > 90)
                {
                    buttonWidth = availableWidth / 10;
                    totalVisibleButton = 10;
                }
                else if (availableWidth / 8 > 88)
                {
                    buttonWidth = availableWidth / 8;
                    totalVisibleButton = 8;
                }
                else
                {
                    buttonWidth = availableWidth / 6;
                    totalVisibleButton = 6;
                }

                ImgWidth = buttonWidth;
                // Scroll distance up to which the right arrow is shown, based on 9.5 button widths
                // minus those already visible.
                RemainWidth = (int)(buttonWidth * (9.5 - totalVisibleButton));
            
                // Resizing starts the strip scrolled back to the left edge with both arrows
                // hidden, so arrow state matches the new widths.
                if (mHScrollView.ScrollX != 0)
                {
                    mHScrollView.ScrollTo(0, 0);
                }

                SetLeftArrowStatus(ViewStates.Invisible);
                SetRightArrowStatus(ViewStates.Invisible);

                System.Console.WriteLine("image button : " + buttonWidth.ToString());
                return buttonWidth;
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
                // If an exception is thrown before a width is chosen, this returns 0 and
                // setUpButtonsWidth gives every button zero width.
                return buttonWidth;
            }
        }

        /// <summary>
        /// Left arrow appears once the strip has scrolled past half a button (for example beyond 50
        /// px with 100 px buttons). Right arrow appears while the scroll offset is below
        /// RemainWidth.
        /// </summary>
        void UpdateArrowStatus()
        {
            try
            {
                if (mHScrollView.ScrollX > (ImgWidth) / 2)
                {
                    SetLeftArrowStatus(ViewStates.Visible);
                }
                else
                {
                    SetLeftArrowStatus(ViewStates.Invisible);
                }

                if (mHScrollView.ScrollX < RemainWidth)
                {
                    SetRightArrowStatus(ViewStates.Visible);
                }
                else
                {
                    SetRightArrowStatus(ViewStates.Invisible);
                }

            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
        }

        void SetLeftArrowStatus(ViewStates state)
        {
            try
            {
                mLeftArrow.Visibility = state;
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
        }

        void SetRightArrowStatus(ViewStates state)
        {
            try
            {
                mRightArrow.Visibility = state;
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
        }

		/// <summary>
		/// True only when a non-null application exists, the view mode is not device, and at least
		/// one selected channel has the exact runtime type MxChannelDBModel. Subclass instances and
		/// null entries don't count, because GetType is compared for an exact match.
		/// </summary>
		private Boolean isLiveToolBarEnable()
		{
			Boolean enable = false;
			try
			{
				if (SightApplication.mApplicationNew != null && SightApplication.mApplicationNew.mCurrViewMode != MxConstants.ViewMode_e.ViewMode_DEVICE)
				{
					List<MxChannelDBModel> allowedChannels = SightApplication.mApplicationNew.mSelectedChannelList.FindAll(channel => (channel != null && (channel.GetType() == typeof(MxChannelDBModel))));
            
					if (allowedChannels.Count > 0)
					{
						enable = true;
					}
				}
			}
			catch (Exception err)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
			}
			
			return enable;
		}

        /// <summary>
        /// Shows both arrows, lets the base class handle the click, maps the button's mTag to a
        /// toolbar type, then hides the arrows. The start/stop and audio buttons use their
        /// description text as their current state and flip it here. Tags not listed leave the type
        /// as LIVE_TOOLBAR_NONE, which is still sent to the delegate.
        /// </summary>
        public override void onToolBarItemClicked(Object sender, EventArgs e)
        {
            SetLeftArrowStatus(ViewStates.Visible);
            SetRightArrowStatus(ViewStates.Visible);

            base.onToolBarItemClicked(sender, e);

            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "In Live Tool Bar item click");

                MxToolBarImageButton imgBtn = sender as MxToolBarImageButton;

                MxLiveToolBarType_e mButtonType = MxLiveToolBarType_e.LIVE_TOOLBAR_NONE;

                // Tags 0 and 1 both mean the start/stop button. The type sent is opposite to the
                // stored description, and the description is flipped for the next click.
                if ((imgBtn.mTag == 1) || (imgBtn.mTag == 0))
                {
                    if (imgBtn.ContentDescription == "TOOLBAR_STOP")
                    {
                        mButtonType = MxLiveToolBarType_e.LIVE_TOOLBAR_START;
                        imgBtn.ContentDescription = "TOOLBAR_START";
                    }
                    else
                    {
                        mButtonType = MxLiveToolBarType_e.LIVE_TOOLBAR_STOP;
                        imgBtn.ContentDescription = "TOOLBAR_STOP";
                    }

                }
                else if (imgBtn.mTag == 2)
                {
                    mButtonType = MxLiveToolBarType_e.LIVE_TOOLBAR_SNAP;
                }
                else if (imgBtn.mTag == 3)
                {
                    mButtonType = MxLiveToolBarType_e.LIVE_TOOLBAR_PTZ;
                }
                else if ((imgBtn.mTag == 12) || (imgBtn.mTag == 5))
                {
                    if (imgBtn.ContentDescription == "TOOLBAR_AUDIO_ON")
                    {
                        ((ImageView)imgBtn).SetImageDrawable(MxCommon.getUtilDrawable(this.mContext, Resource.Drawable.toolbar_audio_off));

                        mButtonType = MxLiveToolBarType_e.LIVE_TOOLBAR_AUDIO_OFF;
                        imgBtn.ContentDescription = "TOOLBAR_AUDIO_OFF";
                    }
                    else
                    {
                        ((ImageView)imgBtn).SetImageDrawable(MxCommon.getUtilDrawable(this.mContext, Resource.Drawable.toolbar_audio_on));
                        mButtonType = MxLiveToolBarType_e.LIVE_TOOLBAR_AUDIO_ON;
                        imgBtn.ContentDescription = "TOOLBAR_AUDIO_ON";
                    }
                }
                else if((imgBtn.mTag == 6) || (imgBtn.mTag == 14))
                {
                    if (mIsSequenceOn == false)
                    {
                        mButtonType = MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_ON;
                    }
                    else if (mIsSequenceOn == true)
                    {
                        mButtonType = MxLiveToolBarType_e.LIVE_TOOLBAR_SEQUENCE_OFF;
                        setSequenceOff();
                    }
                }
                else if(imgBtn.mTag == 4)
                {
                    mButtonType = MxLiveToolBarType_e.LIVE_TOOLBAR_RECORDING_CLIP;
                }
                else if (imgBtn.mTag == 7)
                {
                    mButtonType = MxLiveToolBarType_e.LIVE_TOOLBAR_ADD_TO_FAV;
                }
                else if (imgBtn.mTag == 8)
                {
                    mButtonType = MxLiveToolBarType_e.LIVE_TOOLBAR_STREAMCHANGE;
                }
                else if (imgBtn.mTag == 9)
                {
                    mButtonType = MxLiveToolBarType_e.LIVE_TOOLBAR_INFO;
                }
                else if (imgBtn.mTag == 10)
                {
                    mButtonType = MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_PAGE;
                }
                else if (imgBtn.mTag == 11)
                {
                    mButtonType = MxLiveToolBarType_e.LIVE_TOOLBAR_CLEAR_ALL;
                }

                if (mDelegate != null)
                {
                    // The delegate receives the chosen type together with the bound player's
                    // channel manager.
                    mDelegate.onLiveToolBarItemClicked(mButtonType, (MxChannelManager)mVideoPlayer.getChannelManager());
                }

                SetLeftArrowStatus(ViewStates.Invisible);
                SetRightArrowStatus(ViewStates.Invisible);
            }
            catch (Exception err)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, err.Message));
            }
        }

        /// <summary>
        /// While the finger is down or moving, UpdateArrowStatus runs, but its result is then
        /// replaced by showing both arrows. Lifting the finger hides them. It returns false, so the
        /// scroll view still handles the touch and scrolls.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down || e.Action == MotionEventActions.Move)
            {
                UpdateArrowStatus();
                SetLeftArrowStatus(ViewStates.Visible);
                SetRightArrowStatus(ViewStates.Visible);
            }

            if (e.Action == MotionEventActions.Up)
            {
                SetLeftArrowStatus(ViewStates.Invisible);
                SetRightArrowStatus(ViewStates.Invisible);
            }

            // Resets the inherited isTouchDown flag on every touch event, whatever the action.
            isTouchDown = false;

            return false;
        }
    }

	#endregion
}
