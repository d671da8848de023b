/*
 * Provides a toast-style message panel: a layout with one label, exposed as public fields for
 * callers to set. Constructors that take a context store it and call init, which inflates the
 * layout into this view once and finds the label. The JNI handle constructor skips init.
 * sharedPopUp lazily creates one instance on the application context and returns that same
 * instance afterwards.
 */
using System;

using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Android.Util;
using Android.Text;
using Android.OS;
using MeldaLor;

namespace DorriTor
{
	public class MxToastPopupView : LinearLayout
	{
		private static MxToastPopupView sharedPopup;

		private Context mCtx;
		private View mLayoutInflater;

		public LinearLayout mMainView;
		public TextView mToastLabel;

		public MxToastPopupView (Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			mCtx = context;
			init ();
		}

		public MxToastPopupView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			mCtx = context;
			init ();
		}

		public MxToastPopupView (Context context) : base (context)
		{
			mCtx = context;
			init ();
		}

		protected MxToastPopupView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public static MxToastPopupView sharedPopUp {
			get{ 
				if (sharedPopup == null) {
					// The instance is created on the first read and kept in a static field, so all
					// callers share one view and its label.
					sharedPopup = new MxToastPopupView (Android.App.Application.Context);
				}
				return sharedPopup;
			}
		}


		/// <summary>
		/// Initialize.
		/// </summary>
		private void init()
		{
			try 
			{
				if (mLayoutInflater == null) 
				{
					var inflater = (LayoutInflater)mCtx.GetSystemService (Context.LayoutInflaterService);
					// Attaching to this lets FindViewById on this view find MainView and
					// ToastLabel; on failure they stay null.
					mLayoutInflater = inflater.Inflate (Resource.Layout.Popup_Tost, this, true);

					mMainView = FindViewById<LinearLayout> (Resource.Id.MainView);
					mToastLabel = FindViewById<TextView> (Resource.Id.ToastLabel);
				}
			} 
			catch (Exception ex) 
			{
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, string.Format ("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod ().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod ().Name, ex.Message));
			}
		}
	}
}
