/*
 * Shows a list of strings in a full-screen, transparent dialog and reports the tapped row to the
 * hosting activity. When the caller has not supplied data (mIsDataProvided false), OnCreate asks
 * an MxModalListAdapter for devices, cameras or streams, chosen by mListType; onDataPrepare then
 * swaps in a new string list and rebuilds the row adapter if the dialog already exists. OnAttach
 * takes the activity as the listener, OnCreateDialog builds the view around
 * MxDialogModelListAdapter, and OnItemClick dismisses the dialog and forwards the position, the
 * row text, the fragment tag and an extra object. The public fields have to be set before the
 * fragment is shown, because OnCreate and OnCreateDialog read them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using AndroidX.Fragment.App;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;

using MeldaLor;

using Android.Runtime;

namespace DorriTor
{
    public class MxDialogModelFragment : AndroidX.Fragment.App.DialogFragment, AdapterView.IOnItemClickListener, IMxModalListAdapter
    {
        private String mDialogTitle;
        private Dialog mDialog;
        private ListView mDialogListView;
        private MxDialogModelListAdapter mDialogListAdapter;
        private IMxDialogModelFragment mDialogListner;
        private MxModalListAdapter mListAdapter;
        
        /// <summary>
        /// When true, the rows come from the constructor's list: OnCreate fetches nothing, and a
        /// tap passes null as the extra object.
        /// </summary>
        public Boolean mIsDataProvided;
        /// <summary>
        /// Read only in camera mode, where OnCreate passes it to getListOfCameras.
        /// </summary>
        public int mRSIndex;
        public MODEL_LIST_TYPE mListType;
        /// <summary>
        /// Passed as the extra object on every tap in stream mode.
        /// </summary>
        public MxChannelManager mStreamOfChannel;
        public List<String> mDataList;
        /// <summary>
        /// -1 means no row is highlighted. The value is copied into the row adapter when the dialog
        /// is built, so later changes do not repaint it.
        /// </summary>
        public int mSelectedIndex = -1;

        /// <summary>
        /// Runtime constructor, used when Android creates the managed wrapper for an existing Java
        /// object.
        /// </summary>
        public MxDialogModelFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public MxDialogModelFragment() { }

        /// <summary>
        /// Stores the list and the title only. mIsDataProvided stays false unless the caller sets
        /// it.
        /// </summary>
        public MxDialogModelFragment(List<String> dataList, String title)
        {
            mDataList = dataList;
            mDialogTitle = title;
        }
        
        ~MxDialogModelFragment()
        {
            mStreamOfChannel = null;
        }
        
        /// <summary>
        /// The MxModalListAdapter is created lazily and kept, so a second OnCreate on the same
        /// instance reuses it. Failures are only logged.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                if (!mIsDataProvided)
                {
                    if (mListAdapter == null)
                    {
                        mListAdapter = new MxModalListAdapter(this, SightApplication.mApplicationNew);
                    }
                    // There is no default case, so any other list type fetches nothing.
                    switch (mListType)
                    {
                        case MODEL_LIST_TYPE.LIST_TYPE_RS:
                            mListAdapter.getDevicelist();
                            break;
                        case MODEL_LIST_TYPE.LIST_TYPE_CAMERS:
                            mListAdapter.getListOfCameras(mRSIndex);
                            break;
                        case MODEL_LIST_TYPE.LIST_TYPE_STREAM:
                            mListAdapter.getListOfStream();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }
        
        public override void OnAttach(Context context)
        {
            try
            {
                base.OnAttach(context);
                // The context is cast to Activity and then to IMxDialogModelFragment. If either
                // cast fails, the exception is logged and mDialogListner stays null. The activity
                // is read back from the Java weak reference at once and kept in a plain field.
                Java.Lang.Ref.WeakReference weak = new Java.Lang.Ref.WeakReference((Android.App.Activity)context);
                mDialogListner = (IMxDialogModelFragment)weak.Get();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }
        
        public override void OnDetach()
        {
            base.OnDetach();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Dispose(false) clears the fields and disposes the row adapter, so nothing built by
            // OnCreateDialog can be used after this.
            this.Dispose(false);
        }
        
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The base disposal runs first. SuppressFinalize then stops the finalizer from
                // running later for this instance.
                base.Dispose(disposing);
                this.mDataList = null;
                this.mDialogTitle = null;
                this.mDialog = null;
                this.mDialogListView = null;
                if (mDialogListAdapter != null)
                {
                    mDialogListAdapter.Dispose();
                    mDialogListAdapter = null;
                }
                mDialogListner = null;
                GC.SuppressFinalize(this);
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            try
            {
                // Builds a plain Dialog rather than using the fragment's view, and sets the
                // full-screen window flag.
                mDialog = new Dialog(Activity);
                mDialog.Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);
                // Android requires the window feature request before SetContentView, so these two
                // calls must stay in this order.
                mDialog.Window.RequestFeature(WindowFeatures.NoTitle);
                mDialog.SetContentView(Resource.Layout.model_list_name);
                // A transparent window background lets only the layout's own drawing show.
                mDialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

                TextView modelTitle = mDialog.FindViewById<TextView>(Resource.Id.txt_model_title);
                modelTitle.Text = mDialogTitle;
                this.mDialogListView = mDialog.FindViewById<ListView>(Resource.Id.lv_model_list);
                this.mDialogListView.OnItemClickListener = this;

                // The row adapter receives the current list and the highlight index. If mDataList
                // is still null at this point, the adapter is built on null.
                this.mDialogListAdapter = new MxDialogModelListAdapter(this.Activity, this.mDataList,this.mSelectedIndex);
                this.mDialogListView.Adapter = this.mDialogListAdapter;
                this.mDialogListView.SetSelection(mSelectedIndex);
                return mDialog;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
                // Returning null leaves the DialogFragment with no dialog to show.
                return null;
            }
        }

        /// <summary>
        /// Replaces the list and, only if OnCreateDialog has already built an adapter, installs a
        /// fresh adapter on the existing ListView. Otherwise OnCreateDialog picks up the new
        /// mDataList later.
        /// </summary>
        public void onDataPrepare(List<String> list)
        {
            try
            {
                mDataList = null;
                mDataList = list;

                if (this.mDialogListAdapter != null)
                {
                    this.mDialogListAdapter = new MxDialogModelListAdapter(this.Activity, this.mDataList, this.mSelectedIndex);
                    this.mDialogListView.Adapter = this.mDialogListAdapter;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// The dialog is dismissed before the listener runs. Example: in stream mode, tapping row 2
        /// sends (2, mDataList[2], Tag, mStreamOfChannel); in device or camera mode the last
        /// argument is mListAdapter.getObjectFromIndex(2).
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            try
            {
                mDialog.Dismiss();
                if (!mIsDataProvided)
                {
                    if (mListType == MODEL_LIST_TYPE.LIST_TYPE_STREAM)
                    {
                        this.mDialogListner.onDialogSelectionChange(position, mDataList[position], this.Tag, mStreamOfChannel);
                    }
                    else
                    {
                        this.mDialogListner.onDialogSelectionChange(position, mDataList[position], this.Tag, mListAdapter.getObjectFromIndex(position));
                    }
                }
                else
                {
                    this.mDialogListner.onDialogSelectionChange(position, mDataList[position], this.Tag, null);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// The title is read only in OnCreateDialog, so a call made after the dialog exists does
        /// not change the visible text.
        /// </summary>
        public void setDialougeTitle(String title)
        {
            try
            {
                mDialogTitle = title;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Selects which fetch OnCreate performs, and whether a tap sends mStreamOfChannel or an
        /// object looked up by index.
        /// </summary>
        public enum MODEL_LIST_TYPE
        {
            LIST_TYPE_RS,
            LIST_TYPE_CAMERS,
            LIST_TYPE_STREAM
        }
    }
    
    /// <summary>
    /// Renders the strings in rows and colours the one at the preselected position with the theme
    /// green.
    /// </summary>
    internal class MxDialogModelListAdapter : BaseAdapter
    {
        private List<String> mList;
        private LayoutInflater mLayoutInflater;
        private Color colorUnselect;
        private Color colorSelected;
        /// <summary>
        /// -1 means no row is coloured as selected.
        /// </summary>
        private int mPreSelect = -1;
        
        public MxDialogModelListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public MxDialogModelListAdapter(Context context, List<String> list, int preSelected)
        {
            try
            {
                // The inflater and both colours are resolved once here and reused for every row.
                mLayoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                mPreSelect = preSelected;
                this.mList = list;
                colorUnselect = MxCommon.getUtilColor(context, Resource.Color.col_transparent_7);
                colorSelected = MxCommon.getUtilColor(context, Resource.Color.col_theme_green);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }
        
        ~MxDialogModelListAdapter()
        {
        }

        /// <summary>
        /// The count comes straight from the list, with no null check.
        /// </summary>
        public override int Count
        {
            get { return mList.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            Java.Lang.Object item = null;
            try
            {
                if(this.mList != null)
                {
                    // The string is converted to a Java.Lang.Object for the Java side. An
                    // out-of-range position is caught, logged, and gives null.
                    item = this.mList[position];
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
            return item;
        }

        public override long GetItemId(int position)
        {
            // Every row reports id 0.
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                ViewHolder viewHolder;
                if (convertView == null)
                {
                    // Rows are inflated without a parent, and a ViewHolder kept in Tag saves
                    // repeated FindViewById calls on recycled rows.
                    convertView = mLayoutInflater.Inflate(Resource.Layout.model_list_item, null);
                    viewHolder = new ViewHolder();
                    viewHolder.mTxtViewHolder = convertView.FindViewById<TextView>(Resource.Id.tx_holder);
                    convertView.Tag = viewHolder;
                }
                else
                {
                    viewHolder = (ViewHolder)convertView.Tag;
                }

                // Both branches set a colour because a recycled row keeps its previous one.
                // Example: with mPreSelect 3, row 3 is green and every other row uses
                // col_transparent_7.
                if (mPreSelect == position && mPreSelect != -1)
                {
                    viewHolder.mTxtViewHolder.SetTextColor(colorSelected);
                }
                else
                {
                    viewHolder.mTxtViewHolder.SetTextColor(colorUnselect);
                }
                
                if( this.mList != null)
                {
                    String itemName = this.mList[position];
                    viewHolder.mTxtViewHolder.Text = itemName;
                }
                
                return convertView;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
                // On failure, the row view as it stood (possibly null or half-filled) is returned.
                return convertView;
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Drops the list and inflater references after the base disposal. The colours are
                // plain values and are left as they are.
                base.Dispose(disposing);
                this.mList = null;
                this.mLayoutInflater = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }
    }
    
    /// <summary>
    /// Derives from Java.Lang.Object because View.Tag holds only Java objects.
    /// </summary>
    internal class ViewHolder : Java.Lang.Object
    {
        public TextView mTxtViewHolder { get; set; }
    }
}
