// Stand-in for the core of Mono.Android: Context, View, ViewGroup, Activity, Bundle, IAttributeSet.
// Each namespace's file grows these; this file holds only the shared bases.
using System;
using Android.Runtime;

namespace Android.OS
{
    public partial class Bundle : Java.Lang.Object
    {
        public Bundle() { }
    }
}

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        protected Context() { }
        protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public partial class ContextWrapper : Context
    {
        public ContextWrapper() { }
        public ContextWrapper(Context baseContext) { BaseContext = baseContext; }
        protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public Context BaseContext { get; protected set; }
    }
}

namespace Android.App
{
    public partial class Activity : Android.Views.ContextThemeWrapper
    {
        public Activity() { }
        protected Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }
}
