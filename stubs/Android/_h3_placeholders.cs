// Placeholders for other parts' types that h3's files need; deleted at merge.
using System;
using Android.Runtime;

namespace Android.Views
{
    public interface ISurfaceHolder : IJavaObject { void SetFormat(Android.Graphics.Format format); }

    public class SurfaceView : View
    {
        public SurfaceView(Android.Content.Context context) : base(context) { }
        public SurfaceView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        protected SurfaceView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public ISurfaceHolder Holder => null;
    }
}

namespace Android.Graphics
{
    public enum Format { Translucent = -3, Rgba8888 = 1 }
    public sealed class Bitmap : Java.Lang.Object { }
}

namespace Android.Util
{
    public class SparseArray : Java.Lang.Object
    {
        public int Size() => 0;
        public Java.Lang.Object ValueAt(int index) => null;
    }
}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString) => null;
    }
}
