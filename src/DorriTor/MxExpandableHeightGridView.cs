/*
 * A GridView that, when its expanded flag is set, measures itself tall enough to show every row
 * instead of scrolling within a bounded height. setExpandedHeight only stores the flag, and
 * OnMeasure reads it on the next measure pass.
 */
using System;
using System.Reflection;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeldaLor;

namespace DorriTor
{
    public class MxExpandableHeightGridView : GridView
    {
        /// <summary>
        /// Defaults to false, so the grid measures normally until setExpandedHeight(true) is
        /// called.
        /// </summary>
        private Boolean mExpandedHeight;
        protected MxExpandableHeightGridView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }
        public MxExpandableHeightGridView(Context context) : base(context)
        {

        }
        public MxExpandableHeightGridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {

        }
        public MxExpandableHeightGridView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {

        }
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            try
            {
                if (isHeightExpanded())
                {
                    // An AtMost spec with a very large size lets the grid report its full content
                    // height. Shifting Int32.MaxValue right by 4 gives 134217727, which fits in
                    // the size bits a MeasureSpec keeps below its two mode bits.
                    int HeightMeasureSpec = View.MeasureSpec.MakeMeasureSpec(Int32.MaxValue >> 4, MeasureSpecMode.AtMost);
                    base.OnMeasure(widthMeasureSpec, HeightMeasureSpec);

                    var layoutParams = this.GenerateDefaultLayoutParams();
                    layoutParams.Height = this.MeasuredHeight;
                }
                else
                {
                    base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
        public Boolean isHeightExpanded()
        {
            return mExpandedHeight;
        }
        /// <summary>
        /// Stores the flag only. It takes effect when the view is next measured, because nothing
        /// here requests a new layout.
        /// </summary>
        public void setExpandedHeight(Boolean isexpanded_height)
        {
            mExpandedHeight = isexpanded_height;
        }
    }
}
