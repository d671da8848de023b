/*
 * Wraps an Android PopupWindow whose content comes from setContentView. mRootView keeps that
 * content as a ViewGroup, and preShow refuses to run without it. Dismiss closes the window and
 * logs any exception instead of throwing it.
 */
using System;
using System.Reflection;
using Android.Content;
using Android.Views;
using Android.Widget;
using MeldaLor;

namespace DorriTor
{
    public class MxPopupWindows : Java.Lang.Object
    {
        protected Context mContext;
        protected PopupWindow mWindow;
        protected ViewGroup mRootView;

        public MxPopupWindows(Context context)
        {
            mContext = context;
            mWindow = new PopupWindow(context);
        }

        /// <summary>
        /// Sizes the window to wrap its content, makes it touchable and focusable, accepts touches
        /// outside it, and sets the content again from mRootView.
        /// </summary>
        protected void preShow()
        {
            if (mRootView == null)
            {
                throw new InvalidOperationException("setContentView was not called with a view to display.");
            }
            mWindow.Width = ViewGroup.LayoutParams.WrapContent;
            mWindow.Height = ViewGroup.LayoutParams.WrapContent;
            mWindow.Touchable = true;
            mWindow.Focusable = true;
            mWindow.OutsideTouchable = true;
            mWindow.ContentView = mRootView;
        }

        public void setContentView(View root)
        {
            // If root is not a ViewGroup, the as cast leaves mRootView null while the window still
            // gets root, so a later preShow throws.
            mRootView = root as ViewGroup;
            mWindow.ContentView = root;
        }

        public void Dismiss()
        {
            try
            {
                mWindow?.Dismiss();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
}
