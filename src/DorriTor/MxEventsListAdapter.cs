/*
 * Binds a list of event records to rows showing the event name, start time, device and NVR names
 * and a type icon. Camera rows whose event kind allows it also get live-view and playback icons,
 * and taps on them go to the listener with the row position. The list is supplied from outside
 * through setEventsList and is kept as a reference, not copied.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using Android.Views;
using MeldaLor;

namespace DorriTor
{
    /// <summary>
    /// List adapter for event rows, with click callbacks for the live-view and playback icons.
    /// </summary>
    class MxEventsListAdapter : BaseAdapter
    {
        private Context mContext;
        private List<MxEventsDBModel> mList;
        private IMxEventsListAdapterListener mListener;

        /// <summary>
        /// Holds the views of one row; GetView fills a new one each time it builds a row.
        /// </summary>
        public class ViewHolder
        {
            public TextView mEventTitle;
            public TextView mEventStartTime;
            public TextView mDeviceName;
            public TextView mNvrName;

            public ImageView mDeviceIcon;
            public ImageView mLiveViewIcon;
            public ImageView mPlaybackIcon;
            public ImageView mNvrIcon;
            public LinearLayout mDeviceNameView;
        }

        /// <summary>
        /// Receives row-icon taps together with the row's position in the current list.
        /// </summary>
        public interface IMxEventsListAdapterListener
        {
            void onLiveViewClick(int position);

            void onPlaybackActionClick(int position);
        }

        public MxEventsListAdapter(Context context, IMxEventsListAdapterListener listener)
        {
            try
            {
                mContext = context;
                mListener = listener;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        public MxEventsListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Zero until setEventsList has supplied a list.
        /// </summary>
        public override int Count
        {
            get
            {
                if (mList != null)
                {
                    return mList.Count;
                }
                return 0;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                // A new row is inflated on every call and convertView is not reused, so the click
                // handlers added below belong to this row alone and capture only its position.
                convertView = LayoutInflater.From(mContext).Inflate(Resource.Layout.row_pb_event_new, null);

                var holder = new ViewHolder();

                holder.mEventTitle = convertView.FindViewById<TextView>(Resource.Id.title);
                holder.mEventStartTime = convertView.FindViewById<TextView>(Resource.Id.duration);
                holder.mDeviceName = convertView.FindViewById<TextView>(Resource.Id.iv_pb_nvr);

                holder.mDeviceIcon = convertView.FindViewById<ImageView>(Resource.Id.icon);
                holder.mLiveViewIcon = convertView.FindViewById<ImageView>(Resource.Id.iv_pb_live);
                holder.mPlaybackIcon = convertView.FindViewById<ImageView>(Resource.Id.iv_pb_actn);

                holder.mNvrName = convertView.FindViewById<TextView>(Resource.Id.tv_pb_nvr);
                holder.mDeviceNameView = convertView.FindViewById<LinearLayout>(Resource.Id.ll_pb_nvr);
                holder.mNvrIcon = convertView.FindViewById<ImageView>(Resource.Id.iv_pb_nvr_icon);
                // The "type" text view in the row layout is always hidden.
                convertView.FindViewById<TextView>(Resource.Id.type).Visibility = ViewStates.Gone;

                if (MxApplication.mIsRunningOnTV)
                {
                    // -2 is WRAP_CONTENT, so on TV the icons take their natural size.
                    holder.mDeviceIcon.LayoutParameters = new LinearLayout.LayoutParams(-2, -2);
                    holder.mNvrIcon.LayoutParameters = new LinearLayout.LayoutParams(-2, -2);
                }

                holder.mLiveViewIcon.Click += delegate
                {
                    if (mListener != null)
                    {
                        mListener.onLiveViewClick(position);
                    }
                };

                holder.mPlaybackIcon.Click += delegate
                {
                    if (mListener != null)
                    {
                        mListener.onPlaybackActionClick(position);
                    }
                };

                holder.mEventTitle.Text = mList[position].mEventName;
                holder.mEventStartTime.Text = MxDateTimeUtil.getStringFromDateWithFormate(mList[position].mStartDateTime, MxDateTimeUtil.Mx_DateTime_Formate_e.dd_MM_yyyy_HHmmss);
                holder.mNvrName.Text = mList[position].mNvrName;
                holder.mDeviceName.Text = mList[position].mDeviceName;

                holder.mDeviceNameView.Visibility = ViewStates.Visible;     
                // Both action icons start Invisible, which keeps their space in the layout, and
                // only the camera case turns them on.
                holder.mLiveViewIcon.Visibility = ViewStates.Invisible;
                holder.mPlaybackIcon.Visibility = ViewStates.Invisible;

                switch (mList[position].mEventType)
                {
                    case MxEventType.CAMERA:
                        {
                            holder.mDeviceIcon.SetImageResource(Resource.Drawable.icon_camera);
                            // Live view and playback are offered only when the record's mEvent
                            // value is defined in EvtForLiveViewPlaybackCAM.
                            if (Enum.IsDefined(typeof(MxConstants.EvtForLiveViewPlaybackCAM), mList[position].mEvent))
                            {
                                holder.mLiveViewIcon.Visibility = ViewStates.Visible;
                                holder.mPlaybackIcon.Visibility = ViewStates.Visible;
                            }
                            break;
                        }
                    case MxEventType.SENSOR:
                        {
                            holder.mDeviceIcon.SetImageResource(Resource.Drawable.icon_sensor);
                            break;
                        }
                    case MxEventType.SYSTEM:
                        {
                            holder.mDeviceIcon.SetImageResource(Resource.Drawable.icon_nvr);
                            // System events hide the device-name area.
                            holder.mDeviceNameView.Visibility = ViewStates.Invisible;
                            break;
                        }
                    default:
                        {
                            // For any other type, the device-name area is hidden when there is no
                            // device name; otherwise the records icon is shown.
                            if (string.IsNullOrEmpty(mList[position].mDeviceName))
                            {
                                holder.mDeviceNameView.Visibility = ViewStates.Invisible;
                            }
                            else
                            {
                                holder.mDeviceIcon.SetImageResource(Resource.Drawable.ic_records);
                            }
                            break;   
                        }
                }

            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }

            // After an exception, the row is still returned, possibly only partly bound.
            return convertView;
        }

        public void setEventsList(List<MxEventsDBModel> list)
        {
            try
            {
                // The caller's list is held by reference, so later changes to that same list
                // object appear after a NotifyDataSetChanged without calling this method again.
                mList = list;
                NotifyDataSetChanged();
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
    }
}
