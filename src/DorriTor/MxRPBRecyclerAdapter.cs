/*
 * Adapter for a RecyclerView that shows a single MxRPBPlayer. ItemCount is fixed at 1, so only
 * position 0 is bound, and OnBindViewHolder hands mVideoList[0] to an MxRPBViewHolder built from
 * the rpb_recycler_item layout. The caller supplies the list, grid layout manager and delegate,
 * and the adapter keeps them by reference. The span count is read from the layout manager once and
 * can be replaced later. Failures in creation or binding are logged, and creation then returns
 * null.
 */
using System;
using System.Collections.Generic;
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
    public class MxRPBRecyclerAdapter : RecyclerView.Adapter
    {
        Context mContext;
        public List<MxRPBPlayer> mVideoList;
        MxGridLayoutManager gridLayoutManager;
        IMxRPBPlayerDelegate mVideoDelegate;
        int spanCount;

        public MxRPBRecyclerAdapter(Context context, List<MxRPBPlayer> videoList, MxGridLayoutManager gridLayoutManager, IMxRPBPlayerDelegate videoDelegate) : base()
        {
            try
            {
                mContext = context;
                mVideoList = videoList;
                this.gridLayoutManager = gridLayoutManager;
                // The span count is captured once here, so later changes on the layout manager
                // reach this adapter only through updateSpanCount or NotifyDataSetChangeWithSpan.
                spanCount = gridLayoutManager.SpanCount;
                mVideoDelegate = videoDelegate;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Exactly one item exists however many players mVideoList holds, so the list must hold at
        /// least one or binding throws and is logged.
        /// </summary>
        public override int ItemCount => 1;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            try
            {
                var view = LayoutInflater.From(mContext).Inflate(Resource.Layout.rpb_recycler_item, parent, false);
                System.Console.WriteLine("debugx " + GetType().Name + " OnCreateViewHolder call");
                // The holder gets the delegate so the player it hosts can report back to the same
                // receiver.
                return new MxRPBViewHolder(view, mContext, mVideoDelegate);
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
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "OnBindViewHolder - " + position.ToString());
                System.Console.WriteLine("debugx " + GetType().Name + " OnBindViewHolder call ,pos - " + position.ToString());
                // The cast assumes every holder came from OnCreateViewHolder above, and a foreign
                // holder makes the bind fail and be logged.
                MxRPBViewHolder liveViewHolder = (MxRPBViewHolder)holder;
                liveViewHolder.setLivePlayerToView(mVideoList[position]);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType} - {System.Reflection.MethodInfo.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Stores the span count without asking for a rebind, so cells already bound keep their
        /// current state.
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
        /// Stores the span count before asking the RecyclerView to rebind every item, so the new
        /// value is in place when binding runs.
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
