/*
 * Supplies the live-player views for a square grid of spanCount by spanCount cells, one page at a
 * time. Views are not inflated or recycled: GetView hands back the MxLivePlayer already held at
 * the same index in mVideoList, then sizes it, sets its delegate and marks whether it is selected.
 * The cell height is worked out once from the home activity's comparator sizes and cached in
 * mLivePlayerHeight. Both span-changing methods clear that cache, so the next GetView recomputes
 * it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using MeldaLor;

namespace DorriTor
{
    /// <summary>
    /// Grid adapter for live players.
    /// </summary>
    public class MxGridLiveAdapter : BaseAdapter
    {
        private Context mContext;
        /// <summary>
        /// Players returned by GetView, indexed by grid position within the page. It must hold at
        /// least Count entries, because each position reads its own element.
        /// </summary>
        public List<MxLivePlayer> mVideoList;
        /// <summary>
        /// Cached cell height in pixels. A value of 0 means it has not been computed yet, so the
        /// next GetView derives it again.
        /// </summary>
        public int mLivePlayerHeight;
        private IMxVideoPlayerDelegate videoDelegate;

        private int spanCount;

        public MxGridLiveAdapter(Context context, List<MxLivePlayer> videoList, IMxVideoPlayerDelegate videoDelegate, int span, int page)
        {
            try
            {
                mContext = context;
                mVideoList = videoList;
                this.videoDelegate = videoDelegate;
                spanCount = span;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public override int Count
        {
            get
            {
                // The grid always shows a full square page, so the count comes from the span alone
                // and not from mVideoList. A span of 3 gives 9 cells.
                return (spanCount*spanCount);
            }
        }

        /// <returns>The item.</returns>
        /// <param name="position">Position.</param>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <returns>The item identifier.</returns>
        /// <param name="position">Position.</param>
        public override long GetItemId(int position)
        {
            return position;
        }

        public class LiveViewHolder : Java.Lang.Object
        {
            public LinearLayout mContainer;
            public RelativeLayout rel_wrap;
            public bool loaded = false;
            public int hId;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MxLivePlayer mSurface = null;
            try
            {
                // Index of this cell across all pages. With a span of 2 on page 3, position 1 maps
                // to 4 * 3 + 1 = 13. It is compared with the home adapter's selected channel
                // below.
                int videoId = (spanCount * spanCount) * (SightApplication.mApplicationNew.mCurrentPage) + position;

                if (mLivePlayerHeight == 0)
                {
                    // In portrait on a phone the cells are sized from the width comparator, and
                    // otherwise from the height comparator. For example, a comparator of 1080 with
                    // a span of 3 gives 360 per cell.
                    if (((MxHomeActivity)mContext).Resources.Configuration.Orientation ==
                            Android.Content.Res.Orientation.Portrait && !MxApplication.mIsRunningOnTV)
                    {
                        mLivePlayerHeight =  ((MxHomeActivity) mContext).widthComparator / spanCount;
                    }
                    else
                    {
                        mLivePlayerHeight = ((MxHomeActivity) mContext).heightComparator / spanCount;
                    }
                }
                
                // If the list is shorter than Count, this index throws. The exception is only
                // logged, and the method then returns null.
                mSurface = mVideoList[position];
                // An existing delegate is kept; videoDelegate is filled in only where none is set.
                if (mSurface.mDelegate == null)
                {
                    mSurface.mDelegate = videoDelegate;
                }

                mSurface.updateLayoutParamsHeight(mLivePlayerHeight);


                mSurface.setSelected(videoId == ((MxHomeActivity) mContext).mHomeAdapter.mSelectedChannelIndex);

                // The recycled view is never reused, because each position always maps to its own
                // player. A layout pass is requested on that player instead.
                if (convertView != null)
                {
                    mSurface.ForceLayout();
                    convertView = null;
                }
                // The surface id is the position within the page, not the cross-page videoId used
                // for selection.
                mSurface.mSurfaceView.mSurfaceID = position;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return mSurface;
        }

        /// <param name="count">Count.</param>
        public void NotifyDataSetChangeWithSpan(int count)
        {
            try
            {
                // Clearing the cached height before the refresh makes every cell recompute its
                // size for the new span.
                mLivePlayerHeight = 0;
                spanCount = count;
                NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public void UpdateSpanCount(int count)
        {
            try
            {
                // This only resets state. The grid picks up the new span and height after a later
                // data-set notification.
                mLivePlayerHeight = 0;
                
                spanCount = count;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                    MethodBase.GetCurrentMethod().DeclaringType,
                    MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }
} 
