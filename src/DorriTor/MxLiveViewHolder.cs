/*
 * Holds one grid cell of the live view and moves a shared MxLivePlayer into it on bind. The
 * adapter first calls setLayoutParams to size the cell. It then calls setLivePlayerToView, which
 * detaches the player from wherever it was, attaches it to this cell's container and sets whether
 * it is the selected camera. Any error in a step is logged and swallowed, so a failed bind can
 * leave the cell partly set up.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MeldaLor;

namespace DorriTor
{
    public class MxLiveViewHolder : RecyclerView.ViewHolder
    {
        Context mContext;
        View mView;
        public LinearLayout mContainer;
        IMxVideoPlayerDelegate mVideoDelegate;
        LinearLayout.LayoutParams param;

        public MxLiveViewHolder(View itemView, Context context, IMxVideoPlayerDelegate videoDelegate) : base(itemView)
        {
            try
            {
                mView = itemView;
                mContext = context;
                mVideoDelegate = videoDelegate;

                // The inflated item layout must contain a LinearLayout with id container, because
                // every player is added there.
                mContainer = itemView.FindViewById<LinearLayout>(Resource.Id.container);

                // One params object, filling the container with weight 1, is reused for every
                // player this holder receives.
                param = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 1);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void setLivePlayerToView(MxLivePlayer plyr, int position, bool isSelected)
        {
            try
            {
                // A delegate already set on the player is kept, and only a player without one gets
                // this holder's delegate.
                if (plyr.mDelegate == null)
                {
                    plyr.mDelegate = mVideoDelegate;
                }
                plyr.mTag = position;
                // An Android view can have only one parent, so the player is removed from its
                // previous cell before AddView.
                if (plyr.Parent != null)
                {
                    ((ViewGroup)plyr.Parent).RemoveView(plyr);
                }

                plyr.LayoutParameters = param;
                mContainer.AddView(plyr);
                plyr.Selected = isSelected;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void setLayoutParams(int width, int height)
        {
            try
            {
                mView.LayoutParameters = new ViewGroup.LayoutParams(width, height);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }
    }
}
