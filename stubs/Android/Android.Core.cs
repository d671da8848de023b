// Stand-in for the core of Mono.Android: View, ViewGroup, ContextThemeWrapper, IAttributeSet.
// Each namespace's file grows these; this file holds only the shared bases.
using System;
using Android.Runtime;

namespace Android.Util
{
    public interface IAttributeSet : IJavaObject { }
}

namespace Android.Views
{
    public partial class ContextThemeWrapper : Android.Content.ContextWrapper
    {
        public ContextThemeWrapper() { }
        protected ContextThemeWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public partial class View : Java.Lang.Object
    {
        public View(Android.Content.Context context) { Context = context; }
        public View(Android.Content.Context context, Android.Util.IAttributeSet attrs) : this(context) { }
        public View(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : this(context) { }
        protected View(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public Android.Content.Context Context { get; }
    }

    public partial class ViewGroup : View
    {
        public ViewGroup(Android.Content.Context context) : base(context) { }
        public ViewGroup(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected ViewGroup(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }
}
