/*
 * Makes a FrameLayout square: after the base measure pass, both measured dimensions are reset to
 * the measured width, minus 15 in landscape. The same sizing also runs on configuration changes,
 * using the new configuration's orientation.
 */
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Widget;

namespace DorriTor
{
    public class MxSquareView : FrameLayout
    {
        public MxSquareView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MxSquareView(Context context) : base(context)
        {
        }

        protected MxSquareView(nint javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MxSquareView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            setOnOrientationChanged(newConfig);
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            // Orientation is read from the current resource configuration, not from the measure
            // specs.
            setOnOrientationChanged(this.Resources.Configuration);
        }

        private void setOnOrientationChanged(Configuration newConfig)
        {

            // For example, a measured width of 300 gives 285 by 285 in landscape and 300 by 300 in
            // portrait. Any other orientation value keeps the base measurement.
            if (newConfig.Orientation == Android.Content.Res.Orientation.Landscape)
            {
                SetMeasuredDimension(MeasuredWidth - 15,
                MeasuredWidth - 15);
            }
            else if (newConfig.Orientation == Android.Content.Res.Orientation.Portrait)
            {
                SetMeasuredDimension(MeasuredWidth,
                MeasuredWidth);
            }
        }
    }
}
