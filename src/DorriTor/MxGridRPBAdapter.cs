/*
 * Supplies the playback-player views for a square grid of spanCount by spanCount cells in the
 * playback activity. GetView returns the MxRPBPlayer stored at the same index in mVideoList rather
 * than inflating or recycling a view. It gives that player the shared delegate when it has none,
 * and a fixed row height. The height is recomputed on every GetView from the activity's comparator
 * sizes, so there is no cached value to clear when the span changes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.Views;
using Android.Widget;
using MeldaLor;

namespace DorriTor
{
    /// <summary>
    /// Grid adapter for playback players.
    /// </summary>
    public class MxGridRPBAdapter : BaseAdapter
    {
        private Context mContext;
        public List<MxRPBPlayer> mVideoList;
        private IMxRPBPlayerDelegate videoDelegate;

        private int spanCount;

        public MxGridRPBAdapter(Context context, List<MxRPBPlayer> videoList, IMxRPBPlayerDelegate videoDelegate, int span)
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
                // The cell count depends only on the span, so mVideoList must hold at least span
                // squared players. A span of 4 asks for 16.
                return (spanCount*spanCount);
            }
        }

        /// <returns>The item.</returns>
        /// <param name="position">Position.</param>
        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the player itself, the same object GetView hands to the grid.
            return mVideoList[position];
        }

        /// <returns>The item identifier.</returns>
        /// <param name="position">Position.</param>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <returns>The view.</returns>
        /// <param name="position">Position.</param>
        /// <param name="convertView">Convert view.</param>
        /// <param name="parent">Parent.</param>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MxRPBPlayer mSurface = null;
            try
            {
                int heightComparator;
                // mContext must be an MxPlayBackMainNewActivity. In portrait on a phone the row
                // height is the width comparator divided by the span; elsewhere it is the height
                // comparator divided by it, for example 1200 / 2 = 600.
                if (((MxPlayBackMainNewActivity)mContext).Resources.Configuration.Orientation ==
                    Android.Content.Res.Orientation.Portrait && !MxApplication.mIsRunningOnTV)
                {
                    heightComparator = ((MxPlayBackMainNewActivity)mContext).widthComparator / spanCount;
                }
                else
                {
                    heightComparator = ((MxPlayBackMainNewActivity)mContext).heightComparator / spanCount;
                }

                mSurface = mVideoList[position];
                if (mSurface.mDelegate == null)
                {
                    // A delegate the player already has is left in place.
                    mSurface.mDelegate = videoDelegate;
                }

                // GridView children take AbsListView.LayoutParams. The width fills the column and
                // the height is the value worked out above.
                mSurface.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, heightComparator);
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
                // The new span changes both Count and the row height, and the refresh makes the
                // grid call GetView again for every cell.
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
                // Changes the span without refreshing, so the grid keeps its old cells until
                // something notifies it.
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
