namespace DorriTor
{
    using Android.Views;
    using AndroidX.AppCompat.Widget;
    using AndroidX.RecyclerView.Widget;
    using System;
    using AndroidX.Fragment.App;
    using Android.Widget;
    using Android.OS;
    using Android.Content;
    using Android.Graphics;
    using System.Collections.Generic;
    using MeldaLor;

    /// <summary>
    /// Adapter for the audio dialog list; a null list shows as an empty list.
    /// </summary>
    class MxAudioDialogListAdapter : BaseAdapter
    {
        private List<MxDialogCellModel>? mItemList = null;
        private Android.Views.LayoutInflater? mLayoutInflater = null;

        private MxAudioDialogListAdapter()
        {

        }

        /// <summary>
        /// Used by the Android runtime to rebuild the managed peer. The list stays null, so Count
        /// is 0.
        /// </summary>
        protected MxAudioDialogListAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        {

        }

        public MxAudioDialogListAdapter(Android.Content.Context context, List<MxDialogCellModel>? list, int preSelected)
        {
            mLayoutInflater = (LayoutInflater?)context.GetSystemService(Context.LayoutInflaterService);
            mItemList = list;
        }

        private void init()
        {

        }

        public override bool IsEnabled(int position)
        {
            // Cells of the disabled type cannot be selected.
            if (mItemList![position].mType == DialogCellType_e.DialogCellType_Disable)
            {
                return false;
            }
            return base.IsEnabled(position);
        }
        public override int Count
        {
            get
            {
                return mItemList?.Count ?? 0;
            }
        }

        /// <summary>
        /// Returns the cell title. A bad position is logged and gives null.
        /// </summary>
        public override Java.Lang.Object? GetItem(int position)
        {
            Java.Lang.Object? ret = null;
            try
            {
                if (mItemList != null)
                {
                    ret = mItemList[position].mTitle;
                }
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType, System.Reflection.MethodBase.GetCurrentMethod()?.Name, e.Message);
            }
            return ret;
        }
        public override long GetItemId(int position)
        {
            // Every row reports id 0, so ids do not tell rows apart.
            return 0;
        }

        public override Android.Views.View? GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            try
            {
                MxAudioDialogCellViewHolder holder;
                // Recycled rows keep their holder in Tag, so the view lookups happen only once per
                // inflated row.
                if (convertView == null)
                {
                    convertView = mLayoutInflater!.Inflate(Resource.Layout.MxAudioDialogCellViewInfo, null);
                    holder = new MxAudioDialogCellViewHolder();
                    holder.mTxtView = (TextView)convertView.FindViewById(Resource.Id.mx_audio_source_cell_txt);
                    holder.mImgView = (ImageView)convertView.FindViewById(Resource.Id.mx_audio_source_cell_img);
                    convertView.Tag = holder;
                }
                else
                {
                    holder = (MxAudioDialogCellViewHolder)convertView.Tag;
                }
                if (mItemList != null)
                {
                    MxDialogCellModel scc = mItemList[position];
                    holder.setValues(scc, position);
                }
                return convertView;
            }
            catch (Exception e)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType, System.Reflection.MethodBase.GetCurrentMethod()?.Name, e.Message);
                return convertView;
            }
        }
    }

}
