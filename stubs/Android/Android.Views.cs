// Stand-in for Mono.Android's Android.Views and Android.Views.InputMethods namespaces.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17,
        Top = 48, Bottom = 80, FillVertical = 112, FillHorizontal = 7, Fill = 119, Start = 8388611, End = 8388613
    }

    public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }

    public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }

    [Flags]
    public enum MotionEventActions
    {
        Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6,
        Mask = 255, PointerIndexMask = 65280, PointerIndexShift = 8
    }

    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }

    public enum Keycode
    {
        Unknown = 0, Home = 3, Back = 4, Num0 = 7, Num1 = 8, Num2 = 9, Num3 = 10, Num4 = 11, Num5 = 12, Num6 = 13,
        Num7 = 14, Num8 = 15, Num9 = 16, DpadUp = 19, DpadDown = 20, DpadLeft = 21, DpadRight = 22, DpadCenter = 23,
        VolumeUp = 24, VolumeDown = 25, Tab = 61, Space = 62, Enter = 66, Del = 67, Menu = 82, Search = 84,
        MediaPlayPause = 85, MediaStop = 86, MediaNext = 87, MediaPrevious = 88, MediaRewind = 89, MediaFastForward = 90,
        PageUp = 92, PageDown = 93, Escape = 111, ForwardDel = 112, MediaPlay = 126, MediaPause = 127,
        ChannelUp = 166, ChannelDown = 167
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4,
        StateAlwaysVisible = 5, AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48
    }

    public enum WindowFeatures { OptionsPanel = 0, NoTitle = 1, Progress = 2, LeftIcon = 3, RightIcon = 4, ActionBar = 8, ActionBarOverlay = 9 }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128, LayoutInScreen = 256, LayoutNoLimits = 512, Fullscreen = 1024, ForceNotFullscreen = 2048,
        Secure = 8192, ShowWhenLocked = 524288, TurnScreenOn = 2097152
    }

    public interface IViewParent : IJavaObject { IViewParent Parent { get; } }

    public interface IMenu : IJavaObject { }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        IMenuItem SetActionView(View view);
        IMenuItem SetActionView(int resId);
    }

    public interface ISurfaceHolder : IJavaObject
    {
        void AddCallback(ISurfaceHolderCallback callback);
        void RemoveCallback(ISurfaceHolderCallback callback);
        void SetFormat(Format format);
    }

    public interface ISurfaceHolderCallback : IJavaObject
    {
        void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height);
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    public class InputEvent : Java.Lang.Object
    {
        public long EventTime { get; protected set; } = Environment.TickCount64;
    }

    public class KeyEvent : InputEvent
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEvent(long downTime, long eventTime, KeyEventActions action, Keycode code, int repeat) : this(action, code) { RepeatCount = repeat; EventTime = eventTime; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        public int RepeatCount { get; }
        /// <summary>
        /// Counts any repeat as a long press; Android's IsLongPress reads the long-press flag
        /// instead.
        /// </summary>
        public bool IsLongPress => RepeatCount > 0;
    }

    public class MotionEvent : InputEvent
    {
        readonly List<(int id, float x, float y)> mPointers = new List<(int, float, float)>();
        public MotionEvent(MotionEventActions action, float x, float y) { Action = action; mPointers.Add((0, x, y)); RawX = x; RawY = y; }
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
            => new MotionEvent(action, x, y) { EventTime = eventTime };
        public void AddPointer(int id, float x, float y) => mPointers.Add((id, x, y));
        public MotionEventActions Action { get; set; }
        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
        public int ActionIndex => ((int)Action & (int)MotionEventActions.PointerIndexMask) >> 8;
        public int PointerCount => mPointers.Count;
        public float RawX { get; set; }
        public float RawY { get; set; }
        public float GetX() => mPointers[0].x;
        public float GetY() => mPointers[0].y;
        public float GetX(int pointerIndex) => mPointers[pointerIndex].x;
        public float GetY(int pointerIndex) => mPointers[pointerIndex].y;
        public int GetPointerId(int pointerIndex) => mPointers[pointerIndex].id;
        public int FindPointerIndex(int pointerId) => mPointers.FindIndex(p => p.id == pointerId);
        public void Recycle() { }
    }

    public class VelocityTracker : Java.Lang.Object
    {
        readonly List<(long t, float x, float y)> mSamples = new List<(long, float, float)>();
        public static VelocityTracker Obtain() => new VelocityTracker();
        public void AddMovement(MotionEvent e) => mSamples.Add((e.EventTime, e.GetX(), e.GetY()));
        public void Clear() => mSamples.Clear();
        public void Recycle() => mSamples.Clear();
        public void ComputeCurrentVelocity(int units) => ComputeCurrentVelocity(units, float.MaxValue);
        public void ComputeCurrentVelocity(int units, float maxVelocity)
        {
            XVelocity = YVelocity = 0;
            if (mSamples.Count < 2) return;
            var a = mSamples[0]; var b = mSamples[mSamples.Count - 1];
            // Uses only the first and last samples since the last Clear, not Android's fit over
            // recent motion; for example, x moving from 0 to 50 over 100 ms with units 1000 gives
            // 500 px/s.
            float dt = Math.Max(1, b.t - a.t);
            XVelocity = Math.Clamp((b.x - a.x) * units / dt, -maxVelocity, maxVelocity);
            YVelocity = Math.Clamp((b.y - a.y) * units / dt, -maxVelocity, maxVelocity);
        }
        public float XVelocity { get; private set; }
        public float YVelocity { get; private set; }
    }

    public class GestureDetector : Java.Lang.Object
    {
        public interface IOnGestureListener : IJavaObject
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }

        public interface IOnDoubleTapListener : IJavaObject
        {
            bool OnDoubleTap(MotionEvent e);
            bool OnDoubleTapEvent(MotionEvent e);
            bool OnSingleTapConfirmed(MotionEvent e);
        }

        readonly IOnGestureListener mListener;
        MotionEvent mDown, mLast;
        public GestureDetector(IOnGestureListener listener) { mListener = listener; }
        public GestureDetector(Context context, IOnGestureListener listener) : this(listener) { }

        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    mDown = mLast = e;
                    return mListener.OnDown(e);
                case MotionEventActions.Move:
                    if (mLast == null) return false;
                    var handled = mListener.OnScroll(mDown, e, mLast.GetX() - e.GetX(), mLast.GetY() - e.GetY());
                    mLast = e;
                    return handled;
                case MotionEventActions.Up:
                    if (mDown == null) return false;
                    // A release within 10 px of the down point counts as a tap and anything else
                    // as a fling with zero velocities; Android uses touch slop and real fling
                    // velocities and confirms single taps only after the double-tap timeout. It
                    // also reports show press, long press and double taps, which this stub never
                    // calls.
                    bool tap = Math.Abs(e.GetX() - mDown.GetX()) < 10 && Math.Abs(e.GetY() - mDown.GetY()) < 10;
                    var r = tap ? mListener.OnSingleTapUp(e) : mListener.OnFling(mDown, e, 0, 0);
                    if (tap && mListener is IOnDoubleTapListener dt) dt.OnSingleTapConfirmed(e);
                    mDown = mLast = null;
                    return r;
            }
            return false;
        }
    }

    public class ScaleGestureDetector : Java.Lang.Object
    {
        public interface IOnScaleGestureListener : IJavaObject
        {
            bool OnScale(ScaleGestureDetector detector);
            bool OnScaleBegin(ScaleGestureDetector detector);
            void OnScaleEnd(ScaleGestureDetector detector);
        }

        readonly IOnScaleGestureListener mListener;
        float mSpan;
        public ScaleGestureDetector(Context context, IOnScaleGestureListener listener) { mListener = listener; }
        public bool IsInProgress { get; private set; }
        public float ScaleFactor { get; private set; } = 1f;
        public float FocusX { get; private set; }
        public float FocusY { get; private set; }

        public bool OnTouchEvent(MotionEvent e)
        {
            if (e.PointerCount < 2)
            {
                if (IsInProgress) { IsInProgress = false; mListener.OnScaleEnd(this); }
                return false;
            }
            // Only the first two pointers count, and scaling begins on the first two-pointer
            // event, whereas Android averages the focus over all pointers and waits for the span
            // to pass a threshold.
            float dx = e.GetX(1) - e.GetX(0), dy = e.GetY(1) - e.GetY(0);
            float span = (float)Math.Sqrt(dx * dx + dy * dy);
            FocusX = (e.GetX(0) + e.GetX(1)) / 2; FocusY = (e.GetY(0) + e.GetY(1)) / 2;
            if (!IsInProgress) { IsInProgress = mListener.OnScaleBegin(this); mSpan = span; return true; }
            ScaleFactor = mSpan > 0 ? span / mSpan : 1f;
            if (mListener.OnScale(this)) mSpan = span;
            if (e.ActionMasked == MotionEventActions.Up || e.ActionMasked == MotionEventActions.PointerUp) { IsInProgress = false; mListener.OnScaleEnd(this); }
            return true;
        }
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        public interface IOnScrollChangedListener : IJavaObject { void OnScrollChanged(); }

        readonly List<IOnScrollChangedListener> mScroll = new List<IOnScrollChangedListener>();
        public bool IsAlive => true;
        public void AddOnScrollChangedListener(IOnScrollChangedListener l) => mScroll.Add(l);
        public void RemoveOnScrollChangedListener(IOnScrollChangedListener l) => mScroll.Remove(l);
        public void DispatchOnScrollChanged() { foreach (var l in mScroll.ToArray()) l.OnScrollChanged(); }
    }

    public class Display : Java.Lang.Object
    {
        public static int HostWidth = 1080, HostHeight = 1920;
        public int Width => HostWidth;
        public int Height => HostHeight;
        public void GetSize(Point outSize) { outSize.X = HostWidth; outSize.Y = HostHeight; }
        /// <summary>
        /// Sets only the pixel size from the shared host size and leaves the density fields
        /// untouched; GetRealMetrics gives the same size, with no difference for system bars.
        /// </summary>
        public void GetMetrics(DisplayMetrics outMetrics) { outMetrics.WidthPixels = HostWidth; outMetrics.HeightPixels = HostHeight; }
        public void GetRealMetrics(DisplayMetrics outMetrics) => GetMetrics(outMetrics);
    }

    public interface IWindowManager : IJavaObject { Display DefaultDisplay { get; } }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public GravityFlags Gravity { get; set; }
        public WindowManagerFlags Flags { get; set; }
        public SoftInput SoftInputMode { get; set; }
        public float DimAmount { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    public class Window : Java.Lang.Object
    {
        public Window(Context context) { Context = context; DecorView = new Android.Widget.FrameLayout(context); }
        public Context Context { get; }
        public View DecorView { get; }
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public Drawable BackgroundDrawable { get; private set; }
        public HashSet<WindowFeatures> Features { get; } = new HashSet<WindowFeatures>();
        public bool RequestFeature(WindowFeatures feature) => Features.Add(feature);
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);
        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;
        public void SetSoftInputMode(SoftInput mode) => Attributes.SoftInputMode = mode;
        public void SetBackgroundDrawable(Drawable drawable) => BackgroundDrawable = drawable;
        public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
        public void SetGravity(GravityFlags gravity) => Attributes.Gravity = gravity;
        public void SetContentView(View view) { ((ViewGroup)DecorView).RemoveAllViews(); ((ViewGroup)DecorView).AddView(view); }
        public void AddContentView(View view, ViewGroup.LayoutParams lp) { view.LayoutParameters = lp; ((ViewGroup)DecorView).AddView(view); }
        public View CurrentFocus => DecorView.FindFocus();
    }

    public class LayoutInflater : Java.Lang.Object
    {
        public static Func<Context, int, ViewGroup, View> InflateHook;
        public LayoutInflater(Context context) { Context = context; }
        public Context Context { get; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public static LayoutInflater FromContext(Context context) => From(context);
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            // Without InflateHook, layouts are read from .xml text files under ResourceDirectory
            // instead of compiled resources, and only the id, text, hint and visibility attributes
            // are applied.
            var view = InflateHook?.Invoke(Context, resource, root) ?? FromXml(resource);
            // When attachToRoot is false, the view gets no layout params generated from root,
            // unlike Android.
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }

        sealed class XmlAttributes : Java.Lang.Object, IAttributeSet
        {
            public XmlAttributes(XElement e) { Element = e; }
            public XElement Element { get; }
        }

        const string AndroidNs = "http://schemas.android.com/apk/res/android";
        static Dictionary<string, Type> sWidgets;
        static readonly Dictionary<string, Type> sAppViews = new Dictionary<string, Type>();

        View FromXml(int resource)
        {
            var res = Android.Content.Res.Resources.System;
            string path = Path.Combine(Android.Content.Res.Resources.ResourceDirectory, "layout", res.GetResourceEntryName(resource) + ".xml");
            if (!File.Exists(path)) throw new InflateException("Binary XML file: layout " + path + " not found");
            return Create(XDocument.Load(path).Root, res);
        }

        View Create(XElement e, Android.Content.Res.Resources res)
        {
            string Attr(string name) => e.Attribute(XName.Get(name, AndroidNs))?.Value;
            int Ref(string value, string kind) => res.GetIdentifier(value.Substring(value.IndexOf('/') + 1), kind, null);
            // include is expanded from its layout attribute alone, so an id given on the include
            // tag is not applied; merge is not supported and fails as an unknown class.
            if (e.Name.LocalName == "include") return Inflate(Ref(e.Attribute("layout").Value, "layout"), null);
            var type = ViewType(e.Name.LocalName) ?? throw new InflateException("Binary XML file: Error inflating class " + e.Name.LocalName);
            var view = (View)Activator.CreateInstance(type, Context, new XmlAttributes(e));
            if (Attr("id") is string id) view.Id = Ref(id, "id");
            if (view is Android.Widget.TextView tv)
            {
                if (Attr("text") is string text) tv.Text = text.StartsWith("@string/") ? res.GetString(Ref(text, "string")) : text;
                if (Attr("hint") is string hint) tv.Hint = hint.StartsWith("@string/") ? res.GetString(Ref(hint, "string")) : hint;
            }
            if (Attr("visibility") is string vis) view.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (view is ViewGroup group) foreach (var child in e.Elements()) group.AddView(Create(child, res));
            return view;
        }

        static Type ViewType(string name)
        {
            lock (sAppViews)
            {
                if (sWidgets == null)
                {
                    sWidgets = new Dictionary<string, Type>();
                    foreach (var t in typeof(View).Assembly.GetTypes().Where(t => typeof(View).IsAssignableFrom(t) && t.IsPublic && !t.IsAbstract))
                        if (!sWidgets.TryGetValue(t.Name, out var had) || (t.Namespace.StartsWith("Android.") && !had.Namespace.StartsWith("Android.")))
                            sWidgets[t.Name] = t;
                }
                // A bare tag matches a public View subclass of this assembly by its simple name,
                // preferring Android.* namespaces, instead of using Android's framework package
                // prefixes. A dotted name is looked up case-insensitively in the other assemblies
                // and otherwise falls back to its simple name.
                if (!name.Contains('.')) return sWidgets.GetValueOrDefault(name);
                if (!sAppViews.TryGetValue(name, out var type))
                {
                    type = AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(View).Assembly)
                        .Select(a => a.GetType(name, false, true)).FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t))
                        ?? sWidgets.GetValueOrDefault(name.Substring(name.LastIndexOf('.') + 1));
                    sAppViews[name] = type;
                }
                return type;
            }
        }
    }

    public class InflateException : Exception
    {
        public InflateException(string message) : base(message) { }
    }

    public partial class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext) { ThemeResId = themeResId; }
        protected ContextThemeWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public int ThemeResId { get; private set; }
        public virtual void SetTheme(int resid) => ThemeResId = resid;
    }

    public partial class View : Java.Lang.Object, IViewParent
    {
        public interface IOnClickListener : IJavaObject { void OnClick(View v); }
        public interface IOnTouchListener : IJavaObject { bool OnTouch(View v, MotionEvent e); }
        public interface IOnFocusChangeListener : IJavaObject { void OnFocusChange(View v, bool hasFocus); }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, [GeneratedEnum] MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000));
        }

        ViewStates mVisibility = ViewStates.Visible;
        bool mFocused;
        ViewTreeObserver mTreeObserver;
        public event EventHandler Click;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }
        protected View(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Context Context { get; }
        public Android.Content.Res.Resources Resources => Context?.Resources;
        public int Id { get; set; } = -1;
        public Java.Lang.Object Tag { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IViewParent Parent { get; internal set; }
        public float Alpha { get; set; } = 1f;
        public Drawable Background { get; set; }
        public int BackgroundResource { get; private set; }
        public bool Clickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public string ContentDescription { get; set; }
        public bool Enabled { get; set; } = true;
        public virtual bool Selected { get; set; }
        public bool Activated { get; set; }
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public int NextFocusDownId { get; set; } = -1;
        public int NextFocusUpId { get; set; } = -1;
        public int NextFocusLeftId { get; set; } = -1;
        public int NextFocusRightId { get; set; } = -1;
        public int NextFocusForwardId { get; set; } = -1;
        public IOnFocusChangeListener OnFocusChangeListener { get; set; }
        public IOnClickListener OnClickListener { get; private set; }
        public IOnTouchListener OnTouchListener { get; private set; }
        public bool WillNotDraw { get; private set; }
        public bool WillNotCacheDrawing { get; private set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int ScrollX { get; set; }
        public int ScrollY { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float Rotation { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        /// <summary>
        /// Only visibility up the parent chain counts; Android also requires the view to be
        /// attached to a window.
        /// </summary>
        public bool IsShown => Visibility == ViewStates.Visible && (Parent is not View p || p.IsShown);
        /// <summary>
        /// Always null, even for an attached view.
        /// </summary>
        public Android.OS.IBinder WindowToken => null;
        public ViewTreeObserver ViewTreeObserver => (RootView == this ? (mTreeObserver ??= new ViewTreeObserver()) : RootView.ViewTreeObserver);
        public View RootView => Parent is View p ? p.RootView : this;

        public virtual ViewStates Visibility
        {
            get => mVisibility;
            set { if (mVisibility == value) return; mVisibility = value; OnVisibilityChanged(this, value); }
        }

        protected virtual void OnVisibilityChanged(View changedView, [GeneratedEnum] ViewStates visibility) { }

        public bool IsFocused => mFocused;
        public virtual bool HasFocus => mFocused;
        public bool RequestFocus() => RequestFocus(FocusSearchDirection.Down, null);
        public virtual bool RequestFocus(FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            // A ViewGroup takes focus itself whether or not Focusable is set, without first
            // offering it to its children.
            if (!Focusable && !(this is ViewGroup) || Visibility != ViewStates.Visible) return false;
            RootView.FindFocus()?.SetFocused(false, direction);
            SetFocused(true, direction);
            return true;
        }
        public virtual void ClearFocus() => SetFocused(false, FocusSearchDirection.Forward);
        internal void SetFocused(bool focused, FocusSearchDirection direction)
        {
            if (mFocused == focused) return;
            mFocused = focused;
            OnFocusChanged(focused, direction, null);
        }
        protected virtual void OnFocusChanged(bool gainFocus, [GeneratedEnum] FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            OnFocusChangeListener?.OnFocusChange(this, gainFocus);
            FocusChange?.Invoke(this, new FocusChangeEventArgs(gainFocus));
        }
        public virtual View FindFocus() => mFocused ? this : null;

        /// <summary>
        /// Only a non-null listener makes the view clickable; Android sets Clickable even when the
        /// listener is null.
        /// </summary>
        public void SetOnClickListener(IOnClickListener l) { OnClickListener = l; if (l != null) Clickable = true; }
        public void SetOnTouchListener(IOnTouchListener l) => OnTouchListener = l;
        public void SetOnFocusChangeListener(IOnFocusChangeListener l) => OnFocusChangeListener = l;

        public virtual bool PerformClick()
        {
            // Returns false for a disabled view, while Android's performClick calls the listener
            // whatever the enabled state.
            if (!Enabled) return false;
            bool handled = false;
            if (OnClickListener != null) { OnClickListener.OnClick(this); handled = true; }
            if (Click != null) { Click(this, EventArgs.Empty); handled = true; }
            return handled;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (Enabled && OnTouchListener != null && OnTouchListener.OnTouch(this, e)) return true;
            if (Enabled && Touch != null) { var a = new TouchEventArgs(true, e); Touch(this, a); if (a.Handled) return true; }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            // A disabled clickable view returns false here, while Android still consumes its
            // touches; a click fires on any Up, with no check that the pointer stayed inside the
            // view.
            if (!Enabled || !Clickable) return false;
            if (e.ActionMasked == MotionEventActions.Up) PerformClick();
            return true;
        }

        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            return e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);
        }

        public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // Clicks without requiring Clickable or an earlier key-down press, both of which
            // Android requires.
            if (keyCode == Keycode.DpadCenter || keyCode == Keycode.Enter) return PerformClick();
            return false;
        }
        public virtual bool OnKeyPreIme([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
        public virtual void OnWindowFocusChanged(bool hasWindowFocus) { }
        protected virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public void DispatchConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            OnConfigurationChanged(newConfig);
            if (this is ViewGroup g) foreach (var c in g.Children) c.DispatchConfigurationChanged(newConfig);
        }

        public void SetBackgroundColor(Color color) { Background = new ColorDrawable(color); BackgroundResource = 0; }
        /// <summary>
        /// Clears Background instead of loading the resource's drawable.
        /// </summary>
        public virtual void SetBackgroundResource(int resid) { BackgroundResource = resid; Background = null; }
        public void SetBackgroundDrawable(Drawable d) => Background = d;
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public void SetWillNotDraw(bool willNotDraw) => WillNotDraw = willNotDraw;
        public void SetWillNotCacheDrawing(bool willNotCacheDrawing) => WillNotCacheDrawing = willNotCacheDrawing;
        public void GetHitRect(Rect outRect) => outRect.Set(Left, Top, Right, Bottom);
        /// <summary>
        /// Always reports the full host display size.
        /// </summary>
        public bool GetWindowVisibleDisplayFrame(Rect outRect) { outRect.Set(0, 0, Display.HostWidth, Display.HostHeight); return true; }
        public void GetLocationOnScreen(int[] location)
        {
            int x = 0, y = 0;
            // Adds up positions and scroll offsets only, ignoring translation, scale, rotation and
            // the window's own offset on screen.
            for (View v = this; v != null; v = v.Parent as View) { x += v.Left - v.ScrollX; y += v.Top - v.ScrollY; }
            location[0] = x; location[1] = y;
        }

        /// <summary>
        /// Invalidate, RequestLayout and ForceLayout do nothing here, so no redraw or layout pass
        /// follows them.
        /// </summary>
        public virtual void Invalidate() { }
        public void PostInvalidate() => Invalidate();
        public virtual void RequestLayout() { }
        public virtual void ForceLayout() { }
        public virtual void BringToFront() => (Parent as ViewGroup)?.BringChildToFront(this);

        public static Action<Action, long> PostHook;
        public bool Post(Action action) => PostDelayed(action, 0);
        public bool Post(Java.Lang.IRunnable action) => PostDelayed(action.Run, 0);
        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) => PostDelayed(action.Run, delayMillis);
        /// <summary>
        /// Without PostHook the action runs on a thread-pool thread after the delay, not on the UI
        /// thread as on Android.
        /// </summary>
        public bool PostDelayed(Action action, long delayMillis)
        {
            if (PostHook != null) PostHook(action, delayMillis);
            else System.Threading.Tasks.Task.Delay((int)Math.Max(0, delayMillis)).ContinueWith(_ => action());
            return true;
        }
        /// <summary>
        /// Never removes a posted action and always returns false.
        /// </summary>
        public bool RemoveCallbacks(Action action) => false;

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        /// <summary>
        /// Uses the spec size whatever the mode, whereas Android's default uses the suggested
        /// minimum size when the mode is Unspecified.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
            => SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }
        public void Layout(int l, int t, int r, int b)
        {
            bool changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l; Top = t; Right = r; Bottom = b;
            OnLayout(changed, l, t, r, b);
        }
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        public void Draw(Canvas canvas) { if (!WillNotDraw) OnDraw(canvas); DispatchDraw(canvas); }
        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void DispatchDraw(Canvas canvas) { }
        public virtual void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
        public void ScrollBy(int x, int y) => ScrollTo(ScrollX + x, ScrollY + y);

        public View FindViewById(int id) => FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => FindViewTraversal(id) as T;
        public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);
        internal virtual View FindViewTraversal(int id) => id == Id ? this : null;
        internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => Equals(Tag, tag) ? this : null;
    }

    public partial class ViewGroup : View
    {
        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }

        readonly List<View> mChildren = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
        protected ViewGroup(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        internal IReadOnlyList<View> Children => mChildren;
        public int ChildCount => mChildren.Count;
        public View GetChildAt(int index) => index >= 0 && index < mChildren.Count ? mChildren[index] : null;
        public int IndexOfChild(View child) => mChildren.IndexOf(child);
        public View FocusedChild => mChildren.Find(c => c.HasFocus);
        public override bool HasFocus => base.HasFocus || FocusedChild != null;

        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        public virtual void AddView(View child, int width, int height) => AddView(child, -1, new LayoutParams(width, height));
        public virtual void AddView(View child, LayoutParams lp) => AddView(child, -1, lp);
        public virtual void AddView(View child, int index, LayoutParams lp)
        {
            // Throws Java.Lang.Exception carrying the message text, not the
            // Java.Lang.IllegalStateException that Mono.Android raises.
            if (child.Parent != null) throw new Java.Lang.Exception("IllegalStateException: The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters = lp;
            child.Parent = this;
            if (index < 0 || index > mChildren.Count) mChildren.Add(child); else mChildren.Insert(index, child);
        }
        public virtual void RemoveView(View view) { if (mChildren.Remove(view)) view.Parent = null; }
        public virtual void RemoveViewAt(int index) => RemoveView(mChildren[index]);
        public virtual void RemoveAllViews() { foreach (var c in mChildren) c.Parent = null; mChildren.Clear(); }
        public void RemoveAllViewsInLayout() => RemoveAllViews();
        public virtual void BringChildToFront(View child) { if (mChildren.Remove(child)) mChildren.Add(child); }
        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (!OnInterceptTouchEvent(e))
                for (int i = mChildren.Count - 1; i >= 0; i--)
                {
                    var c = mChildren[i];
                    // Hit-tests the event's own coordinates against the child bounds and passes
                    // the same event on, without shifting it into the child's coordinates or for
                    // scroll as Android does.
                    if (c.Visibility == ViewStates.Visible && e.GetX() >= c.Left && e.GetX() < c.Right && e.GetY() >= c.Top && e.GetY() < c.Bottom && c.DispatchTouchEvent(e)) return true;
                }
            return base.DispatchTouchEvent(e);
        }
        protected override void DispatchDraw(Canvas canvas) { foreach (var c in mChildren.ToArray()) if (c.Visibility == ViewStates.Visible) c.Draw(canvas); }
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // Android's ViewGroup leaves OnLayout abstract; here every child is laid out to fill
            // the whole group from its origin.
            foreach (var c in mChildren) c.Layout(0, 0, r - l, b - t);
        }
        public override View FindFocus() => base.FindFocus() ?? FocusedChild?.FindFocus();
        internal override View FindViewTraversal(int id)
        {
            if (id == Id) return this;
            foreach (var c in mChildren) { var v = c.FindViewTraversal(id); if (v != null) return v; }
            return null;
        }
        internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            if (Equals(Tag, tag)) return this;
            foreach (var c in mChildren) { var v = c.FindViewWithTagTraversal(tag); if (v != null) return v; }
            return null;
        }
    }

    public class SurfaceView : View
    {
        sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
        {
            internal readonly List<ISurfaceHolderCallback> Callbacks = new List<ISurfaceHolderCallback>();
            internal Format Format = Format.Opaque;
            public void AddCallback(ISurfaceHolderCallback callback) => Callbacks.Add(callback);
            public void RemoveCallback(ISurfaceHolderCallback callback) => Callbacks.Remove(callback);
            public void SetFormat(Format format) => Format = format;
        }

        readonly SurfaceHolder mHolder = new SurfaceHolder();
        public SurfaceView(Context context) : base(context) { }
        public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SurfaceView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public ISurfaceHolder Holder => mHolder;

        /// <summary>
        /// CreateSurface and DestroySurface have no Android counterpart; the holder callbacks fire
        /// only when these are called.
        /// </summary>
        public void CreateSurface(int width, int height)
        {
            foreach (var c in mHolder.Callbacks.ToArray()) { c.SurfaceCreated(mHolder); c.SurfaceChanged(mHolder, mHolder.Format, width, height); }
        }

        public void DestroySurface() { foreach (var c in mHolder.Callbacks.ToArray()) c.SurfaceDestroyed(mHolder); }
    }
}

namespace Android.Views.Animations
{
    public abstract class Animation : Java.Lang.Object { }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    [Flags]
    public enum ShowSoftInputFlags { None = 0, Implicit = 1, Forced = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool IsSoftInputShown { get; private set; }
        /// <summary>
        /// Only tracks a flag; no keyboard is shown or hidden.
        /// </summary>
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, [GeneratedEnum] HideSoftInputFlags flags) { bool was = IsSoftInputShown; IsSoftInputShown = false; return was; }
        public void ToggleSoftInputFromWindow(Android.OS.IBinder windowToken, [GeneratedEnum] ShowSoftInputFlags showFlags, [GeneratedEnum] HideSoftInputFlags hideFlags) => IsSoftInputShown = !IsSoftInputShown;
    }
}
