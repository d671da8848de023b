/*
 * Binds a player view into a RecyclerView row. The constructor keeps the row view, context and
 * delegate and finds the row's linear container, and setLivePlayerToView moves a player into that
 * container so it fills it. Each method logs exceptions instead of throwing them.
 */
using System;
using System.Reflection;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MeldaLor;
using View = Android.Views.View;

namespace DorriTor
{
	public class MxRPBViewHolder : RecyclerView.ViewHolder
	{
		Context             mContext;
		View                mView;

		public LinearLayout mContainer;

		IMxRPBPlayerDelegate mVideoDelegate;

		LinearLayout.LayoutParams param;

		public MxRPBViewHolder(View itemView, Context context, IMxRPBPlayerDelegate videoDelegate) : base (itemView)
		{
			try
			{
				mView = itemView;
				mContext = context;
				mVideoDelegate = videoDelegate;

				mContainer = itemView.FindViewById<LinearLayout>(Resource.Id.LayoutVideoContainer);
			}
			catch (Exception e)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", 
					MethodBase.GetCurrentMethod().DeclaringType, 
					MethodBase.GetCurrentMethod().Name, 
					e.Message));
			}
		}

		public void setLivePlayerToView(MxRPBPlayer plyr)
		{
			try
			{
				// A delegate the player already has is kept; the row's delegate only fills an
				// empty one.
				if (plyr.mDelegate == null)
				{
					plyr.mDelegate = mVideoDelegate;
				}

				// Android refuses to add a view that still has a parent, so the player is detached
				// from its former row first.
				if (plyr.Parent != null)
				{
					((ViewGroup)plyr.Parent).RemoveView(plyr);
				}

				// -1 is MATCH_PARENT for width and height.
				param = new LinearLayout.LayoutParams(-1, -1);
				plyr.LayoutParameters = param;
				mContainer.AddView(plyr);
			}
			catch (Exception e)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", 
					MethodBase.GetCurrentMethod().DeclaringType, 
					MethodBase.GetCurrentMethod().Name, 
					e.Message));
			}
		}


		public void setLayoutParams(int width, int height)
		{
			try
			{
				// Replaces the whole row's layout parameters, not the container's.
				mView.LayoutParameters = new ViewGroup.LayoutParams(width, height);
			}
			catch (Exception e)
			{
				MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", 
					MethodBase.GetCurrentMethod().DeclaringType, 
					MethodBase.GetCurrentMethod().Name, 
					e.Message));
			}
		}
	}
}
