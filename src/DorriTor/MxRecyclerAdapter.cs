/*
 * Adapter for the live camera grid. It always reports MAX_CHANNEL_SUPPORTED items and binds
 * position n to the n-th MxLivePlayer in mVideoList. On each bind it sizes the cell from the
 * activity's width and the span count, and it attaches the channel selected at that position, or
 * null beyond the selected list. It then moves the player into the holder with its selected flag.
 * mSelectedCameraPosition and the span count are changed from outside, and
 * NotifyDataSetChangeWithSpan sets the count before rebinding so the new widths use it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public class MxRecyclerAdapter : RecyclerView.Adapter
    {
        Context mContext;
        public List<MxLivePlayer> mVideoList;
        MxGridLayoutManager gridLayoutManager;
        IMxVideoPlayerDelegate mVideoDelegate;
        int spanCount;
        /// <summary>
        /// Index of the camera bound as selected, compared with each bound position and starting at
        /// 0.
        /// </summary>
        public int mSelectedCameraPosition;

        public MxRecyclerAdapter(Context context, List<MxLivePlayer> videoList, MxGridLayoutManager gridLayoutManager, IMxVideoPlayerDelegate videoDelegate) : base()
        {
            try
            {
                mContext = context;
                mVideoList = videoList;
                this.gridLayoutManager = gridLayoutManager;
                spanCount = gridLayoutManager.SpanCount;
                mVideoDelegate = videoDelegate;
                mSelectedCameraPosition = 0;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// mVideoList must hold at least this many players, since every position below this count
        /// indexes it.
        /// </summary>
        public override int ItemCount => MxConstants.MAX_CHANNEL_SUPPORTED;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            try
            {
                var view = LayoutInflater.From(mContext).Inflate(Resource.Layout.recyclerview_live_item, parent, false);
                System.Console.WriteLine("debugx " + GetType().Name + " OnCreateViewHolder call");
                return new MxLiveViewHolder(view, mContext, mVideoDelegate);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
                return null;
            }
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "OnBindViewHolder - "+position.ToString());
                System.Console.WriteLine("debugx " + GetType().Name + " OnBindViewHolder call ,pos - "+position.ToString());
                MxLiveViewHolder liveViewHolder = (MxLiveViewHolder)holder;
                // mContext must be an MxHomeActivity; otherwise the cast throws, the error is
                // logged and the cell stays unbound.
                int width = ((MxHomeActivity)mContext).widthComparator;
                
                // Cells are width / spanCount pixels wide, truncated. Example: width 1000 and
                // spanCount 3 give 333 with a 1-pixel defect.
                int currSize = (width / spanCount);

                if (width != currSize * spanCount)
                {
                    int defect = width - (currSize * spanCount);
                    System.Console.WriteLine("debugxdf " + GetType().Name + ", " + position.ToString()+" defect: " + defect.ToString());
                    // A page holds spanCount × spanCount cells, and only the last cell of each
                    // page gets the leftover pixels. Example: spanCount 3 makes hm 9, so positions
                    // 8, 17, 26 and so on are 334 wide and the rest 333.
                    int hm = spanCount * spanCount;
                    if ((position + 1) % hm == 0)
                    {
                        System.Console.WriteLine("debugxdf " + GetType().Name + ", " + position.ToString() + " defect added");
                        currSize += defect;
                    }
                }

                // -1 is ViewGroup.LayoutParams.MatchParent, so the cell takes the full height it
                // is given.
                liveViewHolder.setLayoutParams(currSize, -1);
                // A recycled holder may still contain a player from an earlier position, so child
                // views are detached here before the new player is added.
                if (liveViewHolder.mContainer.ChildCount > 0)
                {
                    for (int i = 0; i < liveViewHolder.mContainer.ChildCount; i++)
                    {
                        ((ViewGroup)liveViewHolder.mContainer.GetChildAt(i).Parent).RemoveView(liveViewHolder.mContainer.GetChildAt(i));
                    }
                }
                // Positions past the end of the application's selected channel list get a null
                // channel model, so those players carry no channel.
                if (position < SightApplication.mApplicationNew.mSelectedChannelList.Count)
                {
                    mVideoList[position].mChannelDbModel = SightApplication.mApplicationNew.mSelectedChannelList[position];
                    System.Console.WriteLine("debugx " + GetType().Name + " in Selected channel list ,change " + position.ToString());
                }
                else
                {
                    mVideoList[position].mChannelDbModel = null;
                    System.Console.WriteLine("debugx " + GetType().Name + " not in Selected channel list " + position.ToString());
                }
                // Passing the position also lets setLivePlayerToView tag the player with its
                // index.
                liveViewHolder.setLivePlayerToView(mVideoList[position],position, position == mSelectedCameraPosition);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public override void OnViewAttachedToWindow(Java.Lang.Object holder)
        {
            base.OnViewAttachedToWindow(holder);
        }

        public override void OnViewDetachedFromWindow(Java.Lang.Object holder)
        {
            base.OnViewDetachedFromWindow(holder);
        }

        public override void OnViewRecycled(Java.Lang.Object holder)
        {
            base.OnViewRecycled(holder);
        }

        void setWidthHeightInPixel(Context context)
        {

        }

        /// <summary>
        /// Changes only the stored span count, and cell widths pick it up at the next bind.
        /// </summary>
        public void updateSpanCount(int count)
        {
            try
            {
                spanCount = count;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Sets the count before the rebind request, so every OnBindViewHolder triggered by it
        /// computes widths from the new value.
        /// </summary>
        public void NotifyDataSetChangeWithSpan(int count)
        {
            try
            {
                spanCount = count;
                NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }
    }
}
