/*
 * Provides a progress panel: a layout holding a spinner-style ProgressBar and a label, exposed as
 * public fields for callers to update. Each constructor taking a context stores it and calls init,
 * which inflates the layout into this view once and looks up the children. The JNI handle
 * constructor skips init, leaving those fields unset. sharedPopUp lazily builds a single instance
 * on the application context and returns it on every later read.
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
	public class MxIndicatorPopupView : RelativeLayout
	{
		private static MxIndicatorPopupView sharedPopup;

		private Context mCtx;
		private View mLayoutInflater;

		public RelativeLayout mMainView;
		public TextView mProgressLabel;
		public ProgressBar mProgressBar;

		public MxIndicatorPopupView (Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			mCtx = context;
			init ();
		}

		public MxIndicatorPopupView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			mCtx = context;
			init ();
		}

		public MxIndicatorPopupView (Context context) : base (context)
		{
			mCtx = context;
			init ();
		}

		protected MxIndicatorPopupView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public static MxIndicatorPopupView sharedPopUp {
			get{ 
				// Built on the application context, not an activity, so the one shared instance is
				// not tied to any single screen.
				if (sharedPopup == null) {
					sharedPopup = new MxIndicatorPopupView (Android.App.Application.Context);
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
					// Attaching to this means FindViewById on this view finds the inflated
					// children; inflation failures are logged and leave the fields null.
					mLayoutInflater = inflater.Inflate (Resource.Layout.Popup_ProgressBar, this, true);

					mMainView = FindViewById<RelativeLayout> (Resource.Id.MainView);
					mProgressBar = FindViewById<ProgressBar> (Resource.Id.popProgressbar);
					mProgressLabel = FindViewById<TextView> (Resource.Id.popTextView);
				}
			} 
			catch (Exception ex) 
			{
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, string.Format ("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod ().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod ().Name, ex.Message));
			}
		}
	}
}
