/*
 * A TextView with an extra settable integer mTag, whose constructors pass straight to TextView,
 * including the JNI one the runtime uses to wrap Java instances.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace DorriTor
{
    public class MxToolBarTextView : TextView
    {
        public int mTag { get; set; }
        protected MxToolBarTextView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public MxToolBarTextView(Context context) : base(context) { }
        public MxToolBarTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public MxToolBarTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
    }
}
