/*
 * Supplies the rows of a playback list to an Android list view. The row count comes from the data
 * list passed to the constructor. Each row's start time, end time, playback type and camera text
 * are fetched by position from a separate MxPlaybackTableListAdapter, so the two must stay in
 * step: a position valid for the list is passed straight to the other adapter. Exceptions in the
 * constructor, Count and GetView are logged through MxLogger rather than thrown.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MeldaLor;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DorriTor
{
    class MxPBInfoListAdapter : BaseAdapter
    {
        private Context mContext;
        /// <summary>
        /// Only its size is read; row contents come from mAdapter.
        /// </summary>
        private List<MxPlayBackInfoModel> mList;
        private MxPlayBackListNewActivity mActivityContext;
        /// <summary>
        /// Source of each row's text, indexed by the same position as mList.
        /// </summary>
        private MxPlaybackTableListAdapter mAdapter;
        public MxPBInfoListAdapter(Context context, List<MxPlayBackInfoModel> dataList, MxPlaybackTableListAdapter adapter)
        {
            try
            {
                mContext = context;
                mList = dataList;
                mAdapter = adapter;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }


        /// <summary>
        /// Constructor used by the Xamarin runtime when wrapping an existing Java object; it leaves
        /// every field null, so Count then reports 0.
        /// </summary>
        public MxPBInfoListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override int Count
        {
            get
            {
                // Stays 0 when no list was given, so the view shows no rows.
                int count = 0;
                try
                {
                    if(mList!=null)
                    {
                        count = mList.Count;
                    }
                }
                catch (Exception ex)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                }
                return count;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // The position itself serves as the id, so an id follows the row's place rather than
            // its data.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            try
            {
                // A new row is inflated on every call, replacing the incoming convertView, and no
                // parent is passed to Inflate.
                convertView = ((LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.mx_pb_playbackslistviewitem, null);
                MxViewHolder viewHolder = new MxViewHolder();

                viewHolder.mStartTimeTV = convertView.FindViewById<TextView>(Resource.Id.mx_pb_starttimetv);
                viewHolder.mEndTimeTV = convertView.FindViewById<TextView>(Resource.Id.mx_pb_endtimetv);

                viewHolder.mTypeTV = convertView.FindViewById<TextView>(Resource.Id.mx_pb_typetv);

                viewHolder.mCamera = convertView.FindViewById<TextView>(Resource.Id.mx_pb_camerastv);

                viewHolder.mStartTimeTV.Text = mAdapter.getStartTime(position);
                viewHolder.mEndTimeTV.Text = mAdapter.getEndTime(position);
                viewHolder.mTypeTV.Text = mAdapter.getTypeOfPlayback(position);
                viewHolder.mCamera.Text = mAdapter.getCamera(position);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            // If inflating fails, the original convertView is returned; if a later step fails, the
            // partly filled new row is returned.
            return convertView;
        }

        public class MxViewHolder
        {
               public TextView mStartTimeTV;
               public TextView mEndTimeTV;
               public TextView mTypeTV;
               public TextView mCamera;

        }
    }
}
