/*
 * Renders MxEventsDBModel rows in a ListView from a list handed over by setEventsList, whose
 * reference is kept rather than copied. GetView inflates a new row on every call, fills event
 * name, formatted start time, NVR and device names, and picks the icon by event type. Live-view
 * and playback buttons appear only for camera events whose mEvent is defined in
 * EvtForLiveViewPlaybackCAM, and a badge marks events whose isNewEvent is "1". Button clicks pass
 * the row position to IMxReceiveEventsListAdapterListener, so positions index the same list the
 * rows show.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MeldaLor;
using static MeldaLor.IMxBaseAdapterListener;
using static MeldaLor.MxConstants;
using static MeldaLor.MxDateTimeUtil;
using Android.Provider;
using static MeldaLor.MxApplication;

namespace DorriTor
{
    class MxReceiveEventsListAdapter : BaseAdapter
    {
        private Context mContext;
        /// <summary>
        /// Shared with the owner; a null list reads as zero rows.
        /// </summary>
        private List<MxEventsDBModel> mList;
        private IMxReceiveEventsListAdapterListener mListener;
        public MxReceiveEventsListAdapter(Context context, IMxReceiveEventsListAdapterListener listener)
        {
            try
            {
                mContext = context;
                mListener = listener;
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
        }

        /// <summary>
        /// Constructor for the Xamarin runtime when it wraps an existing Java object; context, list
        /// and listener stay null.
        /// </summary>
        public MxReceiveEventsListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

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

        /// <summary>
        /// Rows are never handed out as Java objects; callers work with positions instead.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // The row position doubles as its id, so ids are not stable across list changes.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                // The recycled convertView is ignored and a new row inflated each time. Each row
                // therefore gets its own Click handlers bound to its own position, with no stale
                // handlers from reuse, at the cost of an inflate per row.
                convertView = LayoutInflater.From(mContext).Inflate(Resource.Layout.mx_notification_device_type_item,null);
                var holder = new ViewHolder();
                holder.mEventTitle = convertView.FindViewById<TextView>(Resource.Id.tvEventTitle);
                holder.mEventStartTime = convertView.FindViewById<TextView>(Resource.Id.tvEventStartTime);
                holder.mDeviceName = convertView.FindViewById<TextView>(Resource.Id.tvCameraName);
                holder.mDeviceIcon = convertView.FindViewById<ImageView>(Resource.Id.llCameraNameIcon);
                holder.mLiveViewIcon = convertView.FindViewById<ImageView>(Resource.Id.btnLiveView);
                holder.mPlaybackIcon = convertView.FindViewById<ImageView>(Resource.Id.btnPlayback);
                holder.tvBadge = convertView.FindViewById<TextView>(Resource.Id.tvBadge);
                holder.mNvrName = convertView.FindViewById<TextView>(Resource.Id.tvNvrName);

                holder.mDeviceNameView = convertView.FindViewById<LinearLayout>(Resource.Id.deviceName);
                holder.mNvrIcon = convertView.FindViewById<ImageView>(Resource.Id.llNvrNameIcon);
                // On TV the device and NVR icons use their natural size instead of the layout's
                // dimensions.
                if (mIsRunningOnTV)
                {
                    holder.mDeviceIcon.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                    holder.mNvrIcon.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                }
                // position is captured per row, so a click reports the index this row was built
                // for.
                holder.mLiveViewIcon.Click += (sender, e) => {
                    if (mListener != null)
                    {
                        mListener.onLiveViewClick(position);
                    }
                };
                holder.mPlaybackIcon.Click += (sender, e) => {
                    if (mListener != null)
                    {
                        mListener.onPlaybackActionClick(position);
                    }
                };

                holder.mEventTitle.Text = mList[position].mEventName;
                holder.mEventStartTime.Text = MxDateTimeUtil.getStringFromDateWithFormate(mList[position].mStartDateTime, Mx_DateTime_Formate_e.dd_MM_yyyy_HHmmss);
                holder.mNvrName.Text = mList[position].mNvrName;
                holder.mDeviceName.Text = mList[position].mDeviceName;

                // Defaults reset before the type switch. Invisible keeps the buttons' space, so
                // rows line up whether or not the buttons show.
                holder.mDeviceNameView.Visibility = ViewStates.Visible;
                holder.mLiveViewIcon.Visibility = ViewStates.Invisible;
                holder.mPlaybackIcon.Visibility = ViewStates.Invisible;
                switch (mList[position].mEventType)
                {
                    case MxEventType.CAMERA:
                        holder.mDeviceIcon.SetImageResource(Resource.Drawable.seen_camera);

                        // Only camera events whose mEvent value is a defined member of
                        // EvtForLiveViewPlaybackCAM get both buttons; other cameras keep them
                        // invisible.
                        if (Enum.IsDefined(typeof(MxConstants.EvtForLiveViewPlaybackCAM), mList[position].mEvent))
                        {
                            holder.mLiveViewIcon.Visibility = ViewStates.Visible;
                            holder.mPlaybackIcon.Visibility = ViewStates.Visible;
                        }
                        break;
                    case MxEventType.SENSOR:
                        holder.mDeviceIcon.SetImageResource(Resource.Drawable.gasdetection_seen);
                        break;
                    case MxEventType.SYSTEM:
                        holder.mDeviceIcon.SetImageResource(Resource.Drawable.alarm_seen);
                        // System events show no device name block.
                        holder.mDeviceNameView.Visibility = ViewStates.Invisible;
                        break;
                    default:
                        // Any other type hides the device block when there is no device name;
                        // otherwise it uses the server icon.
                        if (string.IsNullOrEmpty(mList[position].mDeviceName))
                        {
                            holder.mDeviceNameView.Visibility = ViewStates.Invisible;
                        }
                        else
                        {
                            holder.mDeviceIcon.SetImageResource(Resource.Drawable.server_seen);
                        }
                        break;
                }
                // The flag is a string, and only the exact value "1" shows the badge.
                if (mList[position].isNewEvent.Equals("1"))
                {
                    holder.tvBadge.Visibility = ViewStates.Visible;
                }
                else
                {
                    holder.tvBadge.Visibility = ViewStates.Invisible;
                }
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
            // After an exception the row is returned as far as it was filled; if inflation itself
            // failed, the caller's convertView is returned.
            return convertView;
        }

        public void setEventsList(List<MxEventsDBModel> list)
        {
            try
            {
                // The reference is stored, not copied; the notify call makes the ListView redraw
                // from it.
                mList = list;
                NotifyDataSetChanged();
            }
            catch (Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message));
            }
        }

        /// <summary>
        /// Implemented by the hosting activity to act on row button clicks.
        /// </summary>
        public interface IMxReceiveEventsListAdapterListener
        {
            void onLiveViewClick(int position);
            void onPlaybackActionClick(int position);
        }

        /// <summary>
        /// Used only as a local bundle of the row's views inside GetView; it is never attached to
        /// the row as a tag.
        /// </summary>
        public class ViewHolder
        {
            public TextView mEventTitle;
            public TextView mEventStartTime;
            public TextView mDeviceName;
            public TextView mNvrName;
            public TextView tvBadge;
            public ImageView mDeviceIcon;
            public ImageView mLiveViewIcon;
            public ImageView mPlaybackIcon;
            public ImageView mNvrIcon;
            public LinearLayout mDeviceNameView;
        }
    }
}
