/*
 * Provides a modal-style alert panel: a layout with a message label and OK and Cancel buttons,
 * whose taps reach mDelegate as index 0 for OK and 1 for Cancel. Each constructor that takes a
 * context stores it and calls init, which inflates the layout into this view and wires both
 * buttons to this view's OnClick. The JNI handle constructor skips init, so no child fields are
 * set on that path. sharedPopUp lazily builds one instance on the application context, and later
 * reads return that same instance.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Android.Util;
using MeldaLor;

namespace DorriTor
{
	public class MxAlertPopupView : LinearLayout, View.IOnClickListener
	{
		public IMxAlertViewControl mDelegate;

		private static MxAlertPopupView sharedPopup;

		private Context mCtx;
		private View mLayoutInflater;

		public LinearLayout mMainView;
		public TextView mAlertMsgLabel;
		public Button mBtnOK;
		public Button mBtnCancel;

		public MxAlertPopupView (Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			mCtx = context;
			init ();
		}

		public MxAlertPopupView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			mCtx = context;
			init ();
		}

		public MxAlertPopupView (Context context) : base (context)
		{
			mCtx = context;
			init ();
		}

		protected MxAlertPopupView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Children still get the event through the base call, but the method always reports it as
		/// consumed, so touches never fall through to views behind the popup.
		/// </summary>
		public override bool DispatchTouchEvent (MotionEvent e)
		{
			base.DispatchTouchEvent (e);
			return true;
		}

		public static MxAlertPopupView sharedPopUp {
			get{
				if (sharedPopup == null) {
					sharedPopup = new MxAlertPopupView (Android.App.Application.Context);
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
				// The guard means a second init call on the same instance inflates nothing more.
				if (mLayoutInflater == null) 
				{
					var inflater = (LayoutInflater)mCtx.GetSystemService (Context.LayoutInflaterService);
					// Attaching to this (third argument true) makes the layout's views children of
					// this view, which is why the FindViewById calls below can find them.
					mLayoutInflater = inflater.Inflate (Resource.Layout.Popup_Alert, this, true);
					mMainView = FindViewById<LinearLayout> (Resource.Id.MainView);
					mAlertMsgLabel = FindViewById<TextView> (Resource.Id.AlertMsgLabel);

					mBtnOK = FindViewById<Button> (Resource.Id.BtnOk);
					// Both buttons share this view as listener; OnClick tells them apart by view
					// id.
					mBtnOK.SetOnClickListener (this);
					mBtnCancel = FindViewById<Button> (Resource.Id.BtnCancel);
					mBtnCancel.SetOnClickListener (this);
				}
			} 
			catch (Exception ex) 
			{
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, string.Format ("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod ().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod ().Name, ex.Message));
			}
		}

		#region View.IOnClickListener Members

		/// <summary>
		/// Ids other than the two buttons are ignored. If mDelegate is unset, the call throws, and
		/// the exception is caught and logged, so the tap has no effect.
		/// </summary>
		public void OnClick (View v)
		{
			try 
			{
				int viewId = v.Id;
				switch (viewId) 
				{
				case Resource.Id.BtnCancel:
					mDelegate.mxAlertButtonPressedWithIndex (1);
					break;
				case Resource.Id.BtnOk:
					mDelegate.mxAlertButtonPressedWithIndex (0);
					break;
				default:
					break;
				}
			} 
			catch (Exception ex) 
			{
				MxLogger.printLine (MxLogger.LOG_TAG.EXCEPTION, string.Format ("{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod ().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod ().Name, ex.Message));
			}
		}

		#endregion
	}
}
