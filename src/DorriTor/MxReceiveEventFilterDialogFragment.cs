/*
 * Shows a dialog with two tabbed lists, events and devices, built from filter models, and lets the
 * user tick rows and send the ticked row indices to the host activity. The constructor turns each
 * model's isSelected flag into a list of selected indices. OnCreateDialog builds the window and an
 * adapter that starts on the event list. The tab buttons swap which list and index list the
 * adapter shows, and row taps change the active index list. Done writes the indices back into the
 * model flags and hands both index lists to the listener. Titles, models and selections are kept
 * across recreation as JSON strings in the saved-state bundle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.BottomSheet;
using MeldaLor;
using Newtonsoft.Json;

using Java.Lang;
using JavaObject = Java.Lang.Object;

namespace DorriTor
{
    /// <summary>
    /// Row index 0 has a special meaning. In multi-select it ticks or clears every row, and the
    /// adapter shows every row ticked whenever 0 is in the active selection list.
    /// </summary>
    public class MxReceiveEventFilterDialogFragment : AndroidX.Fragment.App.DialogFragment, View.IOnClickListener, AdapterView.IOnItemClickListener
    {
        //--------------------------------------------------
        #region Constructor & Destructor
        //--------------------------------------------------

        public MxReceiveEventFilterDialogFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The framework uses this constructor when it recreates the fragment, so in that case
        /// every field comes from the bundle read in OnCreate.
        /// </summary>
        public MxReceiveEventFilterDialogFragment()
        {
        }

        /// <summary>
        /// The model lists are stored by reference, not copied, so the Done button's flag updates
        /// change the caller's own model objects.
        /// </summary>
        public MxReceiveEventFilterDialogFragment(string title, List<MxFilterDialogModel> deviceFilterList, List<MxFilterDialogModel> eventFilterList)
        {
            try
            {
                mDialogTitle = title;
                mDeviceFilterList = deviceFilterList;
                mEventFilterList = eventFilterList;

                // This must run after both lists are assigned. If either list is null, the
                // resulting exception is logged and the selection lists are left partly built.
                prepareSelectedItemList();
            }
            catch (System.Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        ~MxReceiveEventFilterDialogFragment()
        {
        }

        #endregion
        //--------------------------------------------------
        #region Override methods
        //--------------------------------------------------

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // The bundle is non-null only on recreation. The keys read here must match those
                // written in OnSaveInstanceState.
                if (savedInstanceState != null)
                {
                    mDialogTitle = savedInstanceState.GetString("dialogTitle");
                    mDeviceFilterList = JsonConvert.DeserializeObject<List<MxFilterDialogModel>>(savedInstanceState.GetString("deviceFilterList"));
                    mEventFilterList = JsonConvert.DeserializeObject<List<MxFilterDialogModel>>(savedInstanceState.GetString("eventFilterList"));
                    mDeviceSelectedItemList = JsonConvert.DeserializeObject<List<int>>(savedInstanceState.GetString("deviceSelectedItemList"));
                    mEventSelectedItemList = JsonConvert.DeserializeObject<List<int>>(savedInstanceState.GetString("eventSelectedItemList"));
                }
            }
            catch (System.Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // A Bundle cannot hold these lists directly, so each one is saved as a JSON string
            // under the key that OnCreate reads back.
            outState.PutString("dialogTitle", mDialogTitle);
            outState.PutString("deviceFilterList", JsonConvert.SerializeObject(mDeviceFilterList));
            outState.PutString("eventFilterList", JsonConvert.SerializeObject(mEventFilterList));
            outState.PutString("deviceSelectedItemList", JsonConvert.SerializeObject(mDeviceSelectedItemList));
            outState.PutString("eventSelectedItemList", JsonConvert.SerializeObject(mEventSelectedItemList));
        }

        public override void OnAttach(Context context)
        {
            try
            {
                base.OnAttach(context);

                // If the context is not an Activity, or the activity does not implement
                // IMxReceiveEventFilterViewListener, the cast throws and is logged. mListener then
                // stays null, and Done only dismisses the dialog.
                Java.Lang.Ref.WeakReference activityRef = new Java.Lang.Ref.WeakReference((Activity)context);
                // The mListener setter wraps the activity in a .NET WeakReference, so the fragment
                // never holds the activity strongly.
                mListener = (IMxReceiveEventFilterViewListener)activityRef.Get();
            }
            catch (System.Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        public override void OnDetach()
        {
            base.OnDetach();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Releases the fragment's references when it is destroyed. Click handlers that run
            // afterwards would hit null fields, and those errors are caught and logged.
            Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);

                // These are the same list instances passed to onReceiveEventFilterSelectionChange.
                // Clearing them here also empties any copy the listener kept by reference, so a
                // listener that needs them later must copy them. The model lists are not touched.
                if (mDeviceSelectedItemList != null) mDeviceSelectedItemList.Clear();
                mDeviceSelectedItemList = null;

                if (mEventSelectedItemList != null) mEventSelectedItemList.Clear();
                mEventSelectedItemList = null;
                                            
                mDialogTitle = null;
                mDialog = null;
                mListView = null;

                if (mListAdapter != null) mListAdapter.Dispose();
                mListAdapter = null;

                mWeakRefObj = null;
                mListener = null;
                                
                System.GC.SuppressFinalize(this);

                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        #endregion
        //--------------------------------------------------
        #region private methods
        //--------------------------------------------------

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            try
            {
                mDialog = new Dialog(Activity);
                // RequestFeature must be called before SetContentView, or Android throws. That is
                // why the content view is set only after the window features.
                mDialog.Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
                mDialog.Window.RequestFeature(WindowFeatures.NoTitle);
                mDialog.SetContentView(Resource.Layout.event_device_filter_dialog_layout);
                // The transparent window background leaves only the layout's own drawn content
                // visible.
                mDialog.Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));

                mDialog.FindViewById<TextView>(Resource.Id.textView_event_filter_dialog_title).Text = mDialogTitle;

                mDialog.FindViewById<TextView>(Resource.Id.btn_EventFilter_Done).SetOnClickListener(this);
                // A tap on the root layout dismisses the dialog without applying the selection, as
                // handled in OnClick.
                mDialog.FindViewById<LinearLayout>(Resource.Id.linearLayout_Event_Rootview).SetOnClickListener(this);

                tvEventTab = mDialog.FindViewById<TextView>(Resource.Id.btn_EventFilterTab);
                tvDeviceTab = mDialog.FindViewById<TextView>(Resource.Id.btn_DeviceFilterTab);

                tvEventTab.SetOnClickListener(this);
                tvDeviceTab.SetOnClickListener(this);
                
                mListView = mDialog.FindViewById<ListView>(Resource.Id.listView_EventFilter);
                mListView.OnItemClickListener = this;
                                
                // The dialog starts on the event tab, which matches isEventSection's initial value
                // of true. The adapter holds these same list instances, so changes made in
                // OnItemClick appear after NotifyDataSetChanged.
                mListAdapter = new MxReceiveEventFilterListAdapter(Activity, mEventFilterList, mEventSelectedItemList);
                mListView.Adapter = mListAdapter;

                return mDialog;
            }
            catch (System.Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message);
                return null;
            }
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            try
            {
                // This runs after OnCreateDialog, once the dialog window exists.
                Dialog.Window.Attributes.Gravity = GravityFlags.Center;
                Dialog.Window.SetSoftInputMode(SoftInput.AdjustResize | SoftInput.StateHidden);

                Android.Graphics.Rect localVisibleRect = new Android.Graphics.Rect();
                Activity.Window.DecorView.GetWindowVisibleDisplayFrame(localVisibleRect);
                // The height is 75% of the visible display frame. For example, a frame 1800 px
                // tall gives (int)(1800 × 0.75) = 1350 px, while the width wraps the content.
                var height = (int)(localVisibleRect.Height() * (0.75f));

                Dialog.Window.SetLayout(ViewGroup.LayoutParams.WrapContent, height);
            }
            catch (System.Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Collects the index of every model whose isSelected is true. If none are ticked, all
        /// indices 0 to Count-1 are added instead. For example, four models with no flags set give
        /// [0,1,2,3]. With an empty model list, Enumerable.Range(1, -1) throws, the error is
        /// logged, and the list stays [0]. A throw on the device list also skips the event list's
        /// fallback.
        /// </summary>
        private void prepareSelectedItemList()
        {
            try
            {
                mDeviceSelectedItemList = new List<int>();
                mEventSelectedItemList = new List<int>();

                for (int i = 0; i < mDeviceFilterList.Count; i++)
                {
                    if (mDeviceFilterList[i].isSelected == true)
                    {
                        mDeviceSelectedItemList.Add(i);
                    }
                }

                for (int i = 0; i < mEventFilterList.Count; i++)
                {
                    if (mEventFilterList[i].isSelected == true)
                    {
                        mEventSelectedItemList.Add(i);
                    }
                }

                if (mDeviceSelectedItemList.Any() == false)
                {
                    mDeviceSelectedItemList.Add(0);
                    mDeviceSelectedItemList.AddRange(Enumerable.Range(1, mDeviceFilterList.Count - 1));
                }

                if (mEventSelectedItemList.Any() == false)
                {
                    mEventSelectedItemList.Add(0);
                    mEventSelectedItemList.AddRange(Enumerable.Range(1, mEventFilterList.Count - 1));
                }                
            }
            catch (System.Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Makes each model's flag match its index list: an index is selected if and only if it is
        /// present. For example, [0,2] over three models sets true, false, true. Done calls this
        /// before notifying the listener.
        /// </summary>
        private void updateSeletedFilterModel()
        {
            try
            {
                for (int i = 0; i < mDeviceFilterList.Count; i++)
                {
                    mDeviceFilterList[i].isSelected = mDeviceSelectedItemList.Contains(i);
                }

                for (int i = 0; i < mEventFilterList.Count; i++)
                {
                    mEventFilterList[i].isSelected = mEventSelectedItemList.Contains(i);
                }
            }
            catch (System.Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Multi-select toggle, where row 0 is the "all" row. Tapping 0 when it is absent selects
        /// every index; tapping 0 when it is present clears the list. Tapping any other row first
        /// removes 0, then toggles that row. If every non-zero row ends up ticked, 0 is added back.
        /// </summary>
        private void updateSelectedItemList(int position, List<int> mSelectedItemList)
        {
            try
            {
                if (position == 0)
                {
                    if (!mSelectedItemList.Contains(0))
                    {
                        mSelectedItemList.Clear();
                        mSelectedItemList.Add(0);
                        // The count comes from the list for the active tab, chosen by
                        // isEventSection. This must match the list OnItemClick passed in.
                        mSelectedItemList.AddRange(Enumerable.Range(1, isEventSection ? mEventFilterList.Count - 1 : mDeviceFilterList.Count - 1));
                    }
                    else
                    {
                        mSelectedItemList.Clear();
                    }
                }
                else
                {
                    mSelectedItemList.Remove(0);
                    if (!mSelectedItemList.Contains(position))
                    {
                        mSelectedItemList.Add(position);
                    }
                    else
                    {
                        mSelectedItemList.Remove(position);
                    }

                    // For example, with four rows and [1,2], tapping 3 gives [1,2,3]. That count
                    // of 3 equals 4-1, so 0 is appended, giving [1,2,3,0]. Tapping 2 then removes
                    // 0 and 2, giving [1,3].
                    if (mSelectedItemList.Count == (isEventSection ? mEventFilterList.Count - 1 : mDeviceFilterList.Count - 1))
                    {
                        mSelectedItemList.Add(0);
                    }
                }
            }
            catch (System.Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        #endregion
        //--------------------------------------------------
        #region AdapterView.IOnItemClickListener methods
        //--------------------------------------------------

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            try
            {
                // Single-select replaces the whole list with the tapped row. Tapping row 0 gives
                // [0], which the adapter draws as all rows ticked, but updateSeletedFilterModel
                // flags only model 0 as selected.
                if (mFilterType == MX_FILTER_VIEW_TYPE.MX_FILTER_VIEW_SINGLE_SELECT)
                {
                    if (isEventSection)
                    {
                        mEventSelectedItemList.Clear();
                        mEventSelectedItemList.Add(position);
                    }
                    else
                    {
                        mDeviceSelectedItemList.Clear();
                        mDeviceSelectedItemList.Add(position);
                    }
                }
                else
                {
                    updateSelectedItemList(position, isEventSection ? mEventSelectedItemList : mDeviceSelectedItemList);
                }
                
                // The adapter reads the same list instance, so a refresh is enough to redraw the
                // ticks.
                mListAdapter.NotifyDataSetChanged();
            }
            catch (System.Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        #endregion
        //--------------------------------------------------
        #region View.IOnClickListener Method
        //--------------------------------------------------

        public void OnClick(View v)
        {
            try
            {
                switch (v.Id)
                {
                    case Resource.Id.btn_EventFilter_Done:
                        // The flags are written back before the listener is called, so the models
                        // and the index lists agree when the listener reads them. The fragment's
                        // Tag is passed along with both lists.
                        updateSeletedFilterModel();
                        if (mListener != null)
                        {
                            mListener.onReceiveEventFilterSelectionChange(mDeviceSelectedItemList, mEventSelectedItemList, Tag);
                        }
                        mDialog.Dismiss();
                        break;
                    // Dismisses the dialog without updating the model flags or calling the
                    // listener.
                    case Resource.Id.linearLayout_Event_Rootview:
                        mDialog.Dismiss();
                        break;
                    case Resource.Id.btn_EventFilterTab:
                        // isEventSection must change together with the adapter's lists, because
                        // OnItemClick and updateSelectedItemList use it to pick the list to change
                        // and the row count.
                        isEventSection = true;
                        mListAdapter.setList(mEventFilterList, mEventSelectedItemList);
                        mListAdapter.NotifyDataSetChanged();

                        tvEventTab.SetBackgroundResource(Resource.Drawable.tab_select_background);
                        tvDeviceTab.SetBackgroundResource(Resource.Drawable.tab_unselect_background);
                        break;
                    case Resource.Id.btn_DeviceFilterTab:
                        // This mirrors the event-tab case: it points the adapter at the device
                        // list and its selection list, then swaps the tab backgrounds.
                        isEventSection = false;
                        mListAdapter.setList(mDeviceFilterList, mDeviceSelectedItemList);
                        mListAdapter.NotifyDataSetChanged();
                        
                        tvDeviceTab.SetBackgroundResource(Resource.Drawable.tab_select_background);
                        tvEventTab.SetBackgroundResource(Resource.Drawable.tab_unselect_background);
                        break;
                }

            }
            catch (System.Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        #endregion
        //--------------------------------------------------
        #region Declaration
        //--------------------------------------------------

        private string mDialogTitle;
        private Dialog mDialog;

        private ListView mListView;

        private TextView tvEventTab;
        private TextView tvDeviceTab;
        /// <summary>
        /// These are the caller's model instances. Their isSelected flags are read at construction
        /// and written back on Done.
        /// </summary>
        private List<MxFilterDialogModel> mDeviceFilterList;
        private List<MxFilterDialogModel> mEventFilterList;

        /// <summary>
        /// Each entry is a row index into the matching model list. The order does not matter, but 0
        /// being present changes how the adapter draws the rows.
        /// </summary>
        private List<int> mDeviceSelectedItemList;
        private List<int> mEventSelectedItemList;

        private MxReceiveEventFilterListAdapter mListAdapter;
        /// <summary>
        /// Holds the listener weakly. It is set and cleared only through the mListener property.
        /// </summary>
        private WeakReference mWeakRefObj;
        /// <summary>
        /// The getter returns null when no reference is set, when the target has been collected, or
        /// when the target does not implement the listener interface.
        /// </summary>
        private IMxReceiveEventFilterViewListener mListener
        {
            get
            {
                if (mWeakRefObj != null)
                {
                    return mWeakRefObj.Target as IMxReceiveEventFilterViewListener;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    mWeakRefObj = new WeakReference(value);
                }
                else
                {
                    mWeakRefObj = null;
                }
            }
        }

        /// <summary>
        /// Set by the caller before the dialog is shown. Any value other than
        /// MX_FILTER_VIEW_SINGLE_SELECT uses the multi-select toggling in updateSelectedItemList.
        /// </summary>
        public MX_FILTER_VIEW_TYPE mFilterType;
        /// <summary>
        /// This is not saved in the bundle, so after recreation it resets to true and the event
        /// list is shown again.
        /// </summary>
        private bool isEventSection = true;

        #endregion
    }


    /// <summary>
    /// Draws one row per filter model with its title and a tick image. It holds references to the
    /// fragment's lists instead of copies.
    /// </summary>
    public class MxReceiveEventFilterListAdapter : BaseAdapter
    {
        public MxReceiveEventFilterListAdapter(Context context, List<MxFilterDialogModel> list, List<int> preSelected)
        {
            try
            {
                mList = list;
                mPreSelection = preSelected;
                mInflator = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            }
            catch (System.Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        // DO NOT REFERENCE "handle" AND "transfer" IN THIS PROJECT CODE 
        // These arguments are specially set when this class is being referenced in a XML 
        public MxReceiveEventFilterListAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// Replaces both references only. The caller must then call NotifyDataSetChanged, as
        /// OnClick does.
        /// </summary>
        public void setList(List<MxFilterDialogModel> lst, List<int> preSelectLst)
        {
            mList = lst;
            mPreSelection = preSelectLst;
        }

        /// <summary>
        /// A null list counts as zero rows, so GetView is never called for it.
        /// </summary>
        public override int Count
        {
            get
            {
                var count = 0;
                if (mList != null && mList.Count > 0)
                {
                    count = mList.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Rows read their model straight from mList in GetView, so nothing is returned here.
        /// </summary>
        public override JavaObject GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// The row position also serves as its id.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View returnView = convertView;

            try
            {
                // A recycled row view is reused, and a new one is inflated only when none is
                // supplied. With a null root, the cell layout's root layout parameters are not
                // applied.
                if (convertView == null)
                {
                    returnView = mInflator.Inflate(Resource.Layout.filter_dialog_list_cell, null);
                }

                var titleView = returnView.FindViewById<TextView>(Resource.Id.tv_FilterTitle);
                var isSelectView = returnView.FindViewById<ImageView>(Resource.Id.iv_FilterSelectedImage);

                var model = mList[position];
                titleView.Text = model.mTitle;

                // If 0 is selected, every row shows the tick, whatever other indices the list
                // holds.
                if (mPreSelection.Contains(0))
                {
                    isSelectView.Visibility = ViewStates.Visible;
                }
                else if (mPreSelection.Contains(position))
                {
                    isSelectView.Visibility = ViewStates.Visible;
                }
                else
                {
                    // Invisible, unlike Gone, keeps the image's space, so titles stay aligned
                    // whether or not a row is ticked.
                    isSelectView.Visibility = ViewStates.Invisible;
                }
            }
            catch (System.Exception exc)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, exc.Message);
            }

            return returnView;
        }

        /// <summary>
        /// The model list for the tab being shown, swapped by setList.
        /// </summary>
        private List<MxFilterDialogModel> mList;
        /// <summary>
        /// The selection index list that goes with mList. It is read on every GetView call.
        /// </summary>
        private List<int> mPreSelection;
        private readonly LayoutInflater mInflator;
    }
}
