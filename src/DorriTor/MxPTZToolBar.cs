/*
 * Provides a PTZ toolbar view with zoom-in, zoom-out and tour image buttons, along with the button
 * class it uses. MxToolBarImageButton turns raw touch Down/Up and focus changes into its own
 * events, and dims itself when disabled. MxPTZToolBar inflates its layout when constructed and
 * stores the buttons in the inherited mToolBarOptions dictionary under keys 1 to 3, then lets the
 * base toolbar finish preparing. A live player is attached with setVideoPlayer, which first
 * unbinds any earlier player and then binds this toolbar to the new one. Clicks are turned from
 * the button's mTag into an MxPTZToolBarType_e and passed to mDelegate with the player's channel
 * manager; failures are logged through MxLogger and not thrown to callers.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeldaLor;

namespace DorriTor
{
    /// <summary>
    /// Image button that raises its own events for touch down, touch up and focus changes, and
    /// keeps an enabled flag that tracks a matching alpha.
    /// </summary>
    public class MxToolBarImageButton : ImageButton
    {
        /// <summary>
        /// Number read by MxPTZToolBar.onToolBarItemClicked to decide which PTZ action a click
        /// means: 1, 2 and 3 map to zoom in, zoom out and tour.
        /// </summary>
        public int mTag { get; set; }
        private bool isEnable = false;
        /// <summary>
        /// Mirrors Enabled as last set through setEnable; the setter is private, so setEnable is
        /// the only way to change it.
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return isEnable;
            }
            private set
            {
                isEnable = value;
            }
        }

        /// <summary>
        /// Raised on every Up action of a touch, wherever the finger lifts; subscribers get the
        /// platform touch arguments typed as EventArgs.
        /// </summary>
        public event EventHandler mOnBtnTouchUpInside;
        public event EventHandler mOnBtnTouchDown;
        public event EventHandler mOnFocusChange;

        private readonly float mAlpha = 0.4f;

        /// <summary>
        /// Used by the runtime when wrapping an existing Java object; it still wires the touch and
        /// focus handlers through initView.
        /// </summary>
        protected MxToolBarImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            initView();
        }

        public MxToolBarImageButton(Context context) : base(context)
        {
            initView();
        }

        public MxToolBarImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            initView();
        }

        public MxToolBarImageButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            initView();
        }
        
        /// <summary>
        /// Hooks the platform Touch and FocusChange events once per instance; every constructor
        /// calls it, so subscribers to the custom events only need the public events, not the
        /// platform ones.
        /// </summary>
        private void initView()
        {
            try
            {
                Touch += (sender, e) =>
                {
                    // Only Down and Up are forwarded; Move, Cancel and other actions are dropped,
                    // so a cancelled gesture raises neither custom event.
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        onTouchDown(sender, e);
                    }
                    else if (e.Event.Action == MotionEventActions.Up)
                    {
                        onTouchUpInside(sender, e);
                    }
                };
                FocusChange += (sender, e) =>
                {
                    try
                    {
                        onFocusChange(sender, e);
                    }
                    catch (Exception excep)
                    {
                        MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                           $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {excep.Message}");
                    }

                };
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                                               $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Sets alpha, Enabled and IsEnable together so the look and the state stay in step: true
        /// gives full opacity, false gives 0.3 opacity and a disabled view.
        /// </summary>
        public void setEnable(bool enable)
        {
            try
            {
                if (enable)
                {
                    Alpha = 1;
                    Enabled = true;
                    IsEnable = true;
                }
                else
                {
                    Alpha = 0.3f;
                    Enabled = false;
                    IsEnable = false;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                                               $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        private void onTouchUpInside(object sender, EventArgs e)
        {
            try
            {
                // Skips raising when nobody has subscribed; an exception thrown by a subscriber is
                // logged here and does not reach the touch dispatch.
                if (mOnBtnTouchUpInside != null)
                {
                    mOnBtnTouchUpInside(sender, e);
                }
            }
            catch (Exception excep)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                                               $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {excep.Message}");
            }
        }

        private void onTouchDown(object sender, EventArgs e)
        {
            try
            {
                if (mOnBtnTouchDown != null)
                {
                    mOnBtnTouchDown(sender, e);
                }
            }
            catch (Exception excep)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                                               $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {excep.Message}");
            }
        }

        /// <summary>
        /// Raised both when focus is gained and when it is lost; subscribers must inspect the
        /// passed arguments to tell which.
        /// </summary>
        private void onFocusChange(object sender, EventArgs e)
        {
            try
            {
                if (mOnFocusChange != null)
                {
                    mOnFocusChange(sender, e);
                }
            }
            catch (Exception excep)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                                               $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {excep.Message}");
            }
        }
    }

    /// <summary>
    /// PTZ toolbar built on MxBaseToolBar; it owns the button lookup and reports clicks to
    /// mDelegate together with the bound player's channel manager.
    /// </summary>
    public class MxPTZToolBar : MxBaseToolBar
    {
        private LayoutInflater mInflater;
        private MxLivePlayer mVideoPlayer = null;
        /// <summary>
        /// Receiver of click reports; while null, clicks still run the base handler but nothing is
        /// reported.
        /// </summary>
        public IMxPTZToolBarDelegate mDelegate = null;

        public MxPTZToolBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            try
            {
                mInflater = LayoutInflater.From(context);
                prepareView();
            }
            catch (Exception excep)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                                               $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {excep.Message}");
            }
        }

        /// <summary>
        /// Runtime wrapper constructor: it skips inflation, so mInflater stays null and no buttons
        /// are registered in mToolBarOptions.
        /// </summary>
        protected MxPTZToolBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public MxPTZToolBar(Context context) : base(context)
        {
            try
            {
                mInflater = LayoutInflater.From(context);
                prepareView();
            }
            catch (Exception excep)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                                               $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {excep.Message}");
            }
        }

        public MxPTZToolBar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            try
            {
                mInflater = LayoutInflater.From(context);
                prepareView();
            }
            catch (Exception excep)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                                               $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {excep.Message}");
            }
        }

        /// <summary>
        /// initView runs first, so mToolBarOptions already holds the three buttons by the time
        /// base.prepareView runs.
        /// </summary>
        private void prepareView()
        {
            try
            {
                initView();
                base.prepareView();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                                               $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        private void initView()
        {
            try
            {
                // With attachToRoot true the layout's views become children of this toolbar and
                // the returned view is the toolbar itself, so the lookups below search those new
                // children.
                View view = mInflater.Inflate(Resource.Layout.layout_ptz_toolbar, this, true);

                // The casts need the layout to declare these ids as MxToolBarImageButton; any
                // other view type throws InvalidCastException, which is logged, and
                // mToolBarOptions is then not assigned by this call.
                MxToolBarImageButton mZoomInButton = (MxToolBarImageButton)view.FindViewById(Resource.Id.layout_ptztoolbar_zoom_in);
                MxToolBarImageButton mZoomOutButton = (MxToolBarImageButton)view.FindViewById(Resource.Id.layout_ptztoolbar_zoom_out);
                MxToolBarImageButton mTourButton = (MxToolBarImageButton)view.FindViewById(Resource.Id.layout_ptztoolbar_tour);

                // Keys 1 to 3 are the integers setEnableWithType looks up and the same numbers
                // onToolBarItemClicked expects in mTag; a new button needs an entry here and a
                // matching case there.
                mToolBarOptions = new Dictionary<int, MxToolBarImageButton>();
                mToolBarOptions.Add(1, mZoomInButton);
                mToolBarOptions.Add(2, mZoomOutButton);
                mToolBarOptions.Add(3, mTourButton);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                                               $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Public entry point; the lookup and its error handling live in setEnableWithType.
        /// </summary>
        public void setEnable(MxPTZToolBarType_e mType, bool enable)
        {
            setEnableWithType(mType, enable);
        }

        /// <summary>
        /// The previous player is unbound before the field is replaced, because after the
        /// assignment it can no longer be reached from here. Passing null leaves mVideoPlayer null:
        /// setVideoStatus logs its own NullReferenceException, and bindPTZToolbar then throws one
        /// that is logged here.
        /// </summary>
        public void setVideoPlayer(MxLivePlayer _player)
        {
            try
            {
                unRegisterToolbar();
                mVideoPlayer = _player;
                setVideoStatus();
                mVideoPlayer.bindPTZToolbar(this);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                                               $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Re-reads the player's status; does nothing until setVideoPlayer has stored a player.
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
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                                               $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }
        private void setEnableWithType(MxPTZToolBarType_e mType, bool enable)
        {
            try
            {
                // The enum is cast to its integer and used as the dictionary key, so only types
                // whose value is 1, 2 or 3 find a button; any other value throws
                // KeyNotFoundException, which is caught and logged with no change to any button.
                mToolBarOptions[(int)mType].setEnable(enable);
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                                               $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// Releases only the stored player's binding; the field itself is not cleared here, and
        /// setVideoPlayer overwrites it right after.
        /// </summary>
        private void unRegisterToolbar()
        {
            try
            {
                if (mVideoPlayer != null)
                {
                    mVideoPlayer.unbindPTZToolbar();
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                          $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        private void setVideoStatus()
        {
            try
            {
                switch (mVideoPlayer.getPlayerStatus())
                {
                    case MxVideoPlayerStatus_e.SURFACE_STATUS_DISCONNECT:
                        {
                            break;
                        }
                    case MxVideoPlayerStatus_e.SURFACE_STATUS_CONNECTING:
                        {
                            break;
                        }
                    case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_LOSS:
                        {
                            break;
                        }
                    case MxVideoPlayerStatus_e.SURFACE_STATUS_WATER_MARK:
                        {
                            break;
                        }
                    case MxVideoPlayerStatus_e.SURFACE_STATUS_VIDEO_ACTIVE:
                        {
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                                               $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {e.Message}");
            }
        }

        /// <summary>
        /// The base handler runs first, then the sender's mTag picks the type. A sender that is not
        /// an MxToolBarImageButton becomes null, so reading mTag throws and the delegate is not
        /// called. A tag other than 1 to 3 leaves PTZ_TOOLBAR_NONE, and the delegate is still
        /// called with that value.
        /// </summary>
        public override void onToolBarItemClicked(object sender, EventArgs e)
        {
            try
            {
                base.onToolBarItemClicked(sender, e);
                Console.WriteLine("In Live Tool Bar item click");
                MxToolBarImageButton mImageBtn = sender as MxToolBarImageButton;
                MxPTZToolBarType_e mType = MxPTZToolBarType_e.PTZ_TOOLBAR_NONE;
                switch (mImageBtn.mTag)
                {
                    case 1: mType = MxPTZToolBarType_e.PTZ_TOOLBAR_ZOOM_IN; break;
                    case 2: mType = MxPTZToolBarType_e.PTZ_TOOLBAR_ZOOM_OUT; break;
                    case 3: mType = MxPTZToolBarType_e.PTZ_TOOLBAR_PTZ_TOUR; break;
                }

                if (mDelegate != null)
                {
                    // mVideoPlayer is dereferenced for the channel manager, so a click before
                    // setVideoPlayer throws NullReferenceException and the delegate is not
                    // notified; the cast also throws if the returned object is of another type.
                    mDelegate.onPTZToolBarItemClicked(mType, (MxChannelManager)mVideoPlayer.getChannelManager());
                }
            }
            catch (Exception excep)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType} - " +
                                                               $"{System.Reflection.MethodBase.GetCurrentMethod().Name}, {excep.Message}");
            }
        }
    }
}
