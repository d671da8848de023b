// Placeholders for other helpers' types that h2's files use (deleted at merge).
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Java.Lang
{
    public partial class Thread : Object
    {
        public Thread(string threadName) { }
        protected Thread(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public virtual void Run() { }
        public virtual void Start() => new System.Threading.Thread(Run).Start();
        public static Thread CurrentThread() => null;
    }
}

namespace Java.IO
{
    public partial class File : Java.Lang.Object
    {
        public File(string pathname) { AbsolutePath = pathname; }
        public string AbsolutePath { get; }
    }

    public sealed partial class FileDescriptor : Java.Lang.Object { }
}

namespace Android.Graphics
{
    public partial struct Color
    {
        public static Color Transparent => default;
        public static Color ParseColor(string colorString) => default;
    }
}

namespace Android.Graphics.Drawables
{
    public abstract partial class Drawable : Java.Lang.Object { }
    public partial class ColorDrawable : Drawable { public ColorDrawable(Color color) { } }
}

namespace Android.Util
{
    public partial class DisplayMetrics : Java.Lang.Object { public float Density = 1f; }
    public partial class TypedValue : Java.Lang.Object { public int Data; }
}

namespace Android.Views
{
    public interface IMenu : IJavaObject { }
    public interface IMenuItem : IJavaObject { }
    public interface IWindowManager : IJavaObject { Display DefaultDisplay { get; } }
    public partial class Display : Java.Lang.Object { }
    public partial class View { public View FindViewById(int id) => null; }
    public enum WindowFeatures { NoTitle = 1 }
    public enum KeyEventActions { Down = 0, Up = 1 }
    public enum Keycode { Back = 4 }
    public sealed partial class MotionEvent : Java.Lang.Object { }
    public partial class KeyEvent : Java.Lang.Object { public KeyEventActions Action { get; } public Keycode KeyCode { get; } }

    public partial class LayoutInflater : Java.Lang.Object { public static LayoutInflater From(Context context) => null; public View Inflate(int resource, ViewGroup root) => null; }

    public partial class ViewGroup { protected virtual void OnLayout(bool changed, int l, int t, int r, int b) { } }

    public partial class Window : Java.Lang.Object
    {
        public Window(Context context) { }
        public View DecorView => null;
        public View CurrentFocus => null;
        public void SetContentView(View view) { }
        public bool RequestFeature(WindowFeatures featureId) => true;
    }
}

namespace Android.Views.InputMethods
{
    public partial class InputMethodManager : Java.Lang.Object { internal InputMethodManager() { } }
}

namespace Android.Widget
{
    public partial class DatePicker : Android.Views.View { public DatePicker(Context context) : base(context) { } }
    public partial class TimePicker : Android.Views.View { public TimePicker(Context context) : base(context) { } }
    public partial class ImageButton : Android.Views.View
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public partial class EditText : Android.Views.View
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public partial class HorizontalScrollView : Android.Views.View
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public partial class ProgressBar : Android.Views.View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
