/*
 * Turns a ListView into a list of saved favourites, shown either in selection style or in editing
 * style with a delete icon per row. Only the XML-attribute constructor calls prepareUI, which
 * creates an MxFavouriteListAdapter as the data source, an MxListViewAdapter to draw rows, and
 * registers the view as its own click listener. Rows read the favourites through
 * getFavouritesList(false), while reloadList calls getFavouritesList(true) and then asks the row
 * adapter to redraw. Taps and delete-icon clicks are forwarded to mFavListner as the favourite at
 * that position.
 */
using System;
using System.Reflection;
using Android.Widget;
using Android.Content;
using Android.Util;
using Android.Views;
using MeldaLor;
using Android.Runtime;

namespace DorriTor
{
    public class MxFavouriteCommonListView : ListView, AdapterView.IOnItemClickListener
    {
        private MxListViewAdapter mListViewAdapter;
        /// <summary>
        /// Data source whose favourites list both the click handler and the row adapter index by
        /// position.
        /// </summary>
        internal MxFavouriteListAdapter mListAdapter;
        internal Context mListContext;
        public String mPreMyView;
        /// <summary>
        /// Read by the row adapter: selection style hides the delete icon, editing style shows it
        /// and wires it to deleteAction.
        /// </summary>
        public MxConstants.MxFavouritesStyle mFavouriteStyle;
        public IMxFavouriteList mFavListner;

        /// <summary>
        /// Updated only by taps in selection style. No call here redraws the rows, so the new
        /// highlight appears when the rows are next drawn.
        /// </summary>
        public int mSelectedIndex = -1;
        
        public MxFavouriteCommonListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// This constructor and the context-only one do not call prepareUI, so they leave the view
        /// with no adapter or click handler.
        /// </summary>
        public MxFavouriteCommonListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        public MxFavouriteCommonListView(Context context) : base(context) { }

        public MxFavouriteCommonListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // mListContext must be set before prepareUI, because the MxListViewAdapter constructor
            // takes its inflater from it.
            mListContext = context;
            prepareUI();
        }
        
        /// <summary>
        /// The finalizer releases both adapters and the listener when the view is collected.
        /// </summary>
        ~MxFavouriteCommonListView()
        {
            try
            {
                mFavListner = null;
                mPreMyView = null;
                if (mListAdapter != null)
                {
                    mListAdapter.dispose();
                    mListAdapter = null;
                }
                mListContext = null;

                if (this.mListViewAdapter != null)
                {
                    this.mListViewAdapter.Dispose();
                    this.mListViewAdapter = null;
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            try
            {
                // Does nothing without a listener; otherwise the favourite is looked up by
                // position in the current list.
                if (this.mFavListner != null)
                {
                    var favourite = this.mListAdapter.getFavouritesList(false)[position];
                    this.mFavListner.onSelectedMyView(favourite);

                    if(this.mFavouriteStyle == MxConstants.MxFavouritesStyle.FAVOURITES_STYLE_SELECTION)
                    {
                        this.mSelectedIndex = position;
                    }
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        public void reloadList()
        {
            try
            {
                // The list returned with true is discarded, and the row adapter then re-reads
                // through getFavouritesList(false).
                this.mListAdapter.getFavouritesList(true);
                this.mListViewAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }
        
        private void prepareUI()
        {
            try
            {
                if (this.mListAdapter == null)
                {
                    // The data source is created only once, even if prepareUI runs again.
                    mListAdapter = new MxFavouriteListAdapter(SightApplication.mApplicationNew);
                }
                mListViewAdapter = new MxListViewAdapter(this);
                this.Adapter = this.mListViewAdapter;
                this.OnItemClickListener = this;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }
    }
    
    /// <summary>
    /// Draws each favourite's name, colours the selected or preset row, and in editing style wires
    /// the delete icon per row.
    /// </summary>
    internal class MxListViewAdapter : BaseAdapter
    {
        #region Private_Variables

        private readonly MxFavouriteCommonListView mFavouriteList;
        private WeakReference mWeak;
        private readonly LayoutInflater mLayoutInflater;
        #endregion
        public MxListViewAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public MxListViewAdapter(MxFavouriteCommonListView mList)
        {
            try
            {
                // The list view passes through a WeakReference but is read back at once and kept
                // in mFavouriteList as an ordinary reference.
                this.mWeak = new WeakReference(mList);
                var target = this.mWeak.Target;
                this.mFavouriteList = target as MxFavouriteCommonListView;
                this.mLayoutInflater = (LayoutInflater)mList.mListContext.GetSystemService(Context.LayoutInflaterService);

            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }
        
        ~MxListViewAdapter()
        {
        }
        
        public override int Count
        {
            get
            {
                try
                {
                    // A null or empty favourites list gives 0; otherwise its count. Each
                    // evaluation calls getFavouritesList(false) up to three times.
                    return (this.mFavouriteList.mListAdapter.getFavouritesList(false) == null || this.mFavouriteList.mListAdapter.getFavouritesList(false).Count == 0) ? 0 : this.mFavouriteList.mListAdapter.getFavouritesList(false).Count;
                }
                catch (Exception ex)
                {
                    MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
                    return 0;
                }
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // No item objects are exposed, and every row id is 0.
            return null;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                ViewHolder viewHolder;
                if (convertView == null)
                {
                    convertView = this.mLayoutInflater.Inflate(Resource.Layout.favourite_preset_list_item, null);
                    viewHolder = new ViewHolder();
                    viewHolder.mTxtViewHolder = convertView.FindViewById<TextView>(Resource.Id.tx_holder);
                    viewHolder.mDeleteImgView = convertView.FindViewById<ImageView>(Resource.Id.img_delete);
                    convertView.Tag = viewHolder;
                }
                else
                {
                    viewHolder = (ViewHolder)convertView.Tag;
                }

                // The default colour is col_transparent_5, and it is set on every call so a
                // recycled row loses an earlier green.
                Int32 ResourceId = Resource.Color.col_transparent_5;

                if (this.mFavouriteList.mSelectedIndex == position)
                {
                    ResourceId = Resource.Color.col_theme_green;
                }
                viewHolder.mTxtViewHolder.SetTextColor(MxCommon.getUtilColor(this.mLayoutInflater.Context, ResourceId));

                if (this.mFavouriteList.mListAdapter.getFavouritesList(false) != null)
                {
                    String itemName = this.mFavouriteList.mListAdapter.getFavouritesList(false)[position].mFavouriteName;
                    viewHolder.mTxtViewHolder.Text = itemName;
                }

                // Selection style hides the delete icon. In a style other than these two, the icon
                // keeps whatever visibility the recycled row had.
                if (this.mFavouriteList.mFavouriteStyle == MxConstants.MxFavouritesStyle.FAVOURITES_STYLE_SELECTION)
                {
                    viewHolder.mDeleteImgView.Visibility = Android.Views.ViewStates.Gone;
                }
                else if (this.mFavouriteList.mFavouriteStyle == MxConstants.MxFavouritesStyle.FAVOURITES_STYLE_EDITING)
                {
                    // The old handler is removed first because rows are recycled. Example: a view
                    // first drawn for row 0 and reused for row 5 would otherwise call deleteAction
                    // for both favourites on one tap.
                    if (viewHolder.mDeleteHandler != null)
                    {
                        viewHolder.mDeleteImgView.Click -= viewHolder.mDeleteHandler;
                    }
                    // The handler captures the position and looks the favourite up only when
                    // tapped, so it deletes whatever sits at that index then.
                    viewHolder.mDeleteHandler = delegate
                    {
                        if (this.mFavouriteList.mFavListner != null)
                        {
                            mFavouriteList.mFavListner.deleteAction(this.mFavouriteList.mListAdapter.getFavouritesList(false)[position]);
                        }
                    };
                    viewHolder.mDeleteImgView.Click += viewHolder.mDeleteHandler;

                    viewHolder.mDeleteImgView.Visibility = Android.Views.ViewStates.Visible;

                    // In editing style, the row whose mFavouriteId equals mPreMyView is turned
                    // green, overriding the colour set above.
                    if (this.mFavouriteList.mPreMyView != null && this.mFavouriteList.mListAdapter.getFavouritesList(false)[position].mFavouriteId == this.mFavouriteList.mPreMyView)
                    {
                        ResourceId = Resource.Color.col_theme_green;
                        viewHolder.mTxtViewHolder.SetTextColor(MxCommon.getUtilColor(this.mLayoutInflater.Context, ResourceId));
                    }
                }
                
                return convertView;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
                return convertView;
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);
                // Only the weak reference is cleared; mFavouriteList and the inflater are readonly
                // and stay set.
                this.mWeak = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, $"{MethodBase.GetCurrentMethod().DeclaringType} - {MethodBase.GetCurrentMethod().Name}, {ex.Message}");
            }
        }

        /// <summary>
        /// Unlike the namespace-level ViewHolder, this nested one also holds the delete icon and
        /// its current click handler, so the handler can be unsubscribed on reuse.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView mTxtViewHolder { get; set; }
            public ImageView mDeleteImgView { get; set; }
            public EventHandler mDeleteHandler { get; set; }
        }
    }
}
