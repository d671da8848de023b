/*
 * A RelativeLayout that inflates the InformationViewHolder layout into itself and exposes its main
 * view and text labels, so that MxPopupControlView can fill them and show them. One instance is
 * created lazily on the application context and reused.
 */
using System;
using System.Reflection;
using Android.Widget;
using Android.Views;
using Android.Content;
using MeldaLor;

namespace DorriTor
{
    public class MxInfoPopupView : RelativeLayout
    {
        /// <summary>
        /// Backing field for sharedPopUp; it holds the single reused instance.
        /// </summary>
        static MxInfoPopupView sharedPopup;

        Context mCtx;
        View mLayoutInflater;

        public RelativeLayout mMainView;
        public TextView mRSNameLabel;
        public TextView mDeviceLabel;
        public TextView mCamNameLabel;

        public MxInfoPopupView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { mCtx = context; init(); }

        public MxInfoPopupView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { mCtx = context; init(); }

        public MxInfoPopupView(Context context) : base(context) { mCtx = context; init(); }

        /// <summary>
        /// Used when the runtime wraps an existing Java object; it does not call init, so the view
        /// and label fields stay unset.
        /// </summary>
        protected MxInfoPopupView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public static MxInfoPopupView sharedPopUp
        {
            get
            {
                // Created on the application context, so the shared instance holds no activity.
                if (sharedPopup == null)
                {
                    sharedPopup = new MxInfoPopupView(global::Android.App.Application.Context);
                }
                return sharedPopup;
            }
        }

        private void init()
        {
            try
            {
                // This guard makes inflation run only once. Inflating with attachToRoot true makes
                // this view the parent of the layout, which the FindViewById calls below then
                // search.
                if (mLayoutInflater == null)
                {
                    LayoutInflater inflater = (LayoutInflater)mCtx.GetSystemService("layout_inflater");
                    mLayoutInflater = inflater.Inflate(Resource.Layout.InformationViewHolder, this, true);
                    mMainView = FindViewById<RelativeLayout>(Resource.Id.mainView);
                    mCamNameLabel = FindViewById<TextView>(Resource.Id.camNameLabel);
                    mDeviceLabel = FindViewById<TextView>(Resource.Id.deviceLabel);
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
    }
}
