/*
 * Shows a centred dialog with a list of filter options and tracks which rows are selected as a
 * list of row indices. It reports the final selection to the hosting activity. The constructor
 * builds the starting selection from each model's isSelected flag. That same List<int> instance is
 * handed to MxFilterListAdapter, so every change made in OnItemClick is what the adapter draws
 * after NotifyDataSetChanged. In multi-select mode index 0 acts as an "all" entry. Done writes the
 * selection back to the models, then notifies the activity captured in OnAttach, which is held
 * only through a weak reference.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using MeldaLor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Color = Android.Graphics.Color;
using Object = Java.Lang.Object;

namespace DorriTor;

public class MxFilterDialogFragment : AndroidX.Fragment.App.DialogFragment, View.IOnClickListener, AdapterView.IOnItemClickListener
{
    /// <summary>
    /// Backed by a WeakReference, so the fragment keeps no strong reference to the listener. The
    /// getter returns null once the target has been collected, and assigning null drops the
    /// reference object.
    /// </summary>
    IMxFilterViewListener mListener
    { 
        get {
            if (mWeakRefObj != null)
                return mWeakRefObj.Target as IMxFilterViewListener;
            return null;
        }
        set
        {
            if(value != null)
            {
                mWeakRefObj = new WeakReference(value);
            }
            else
            {
                mWeakRefObj = null;
            }
        }
    }

    string mDialogTitle;
    Dialog mDialog;
    ListView mListView;
    public int mSelectedIndex;
    /// <summary>
    /// Read only for the Event Type dialog, where this variant decides whether values 2 and 3 are
    /// stripped from the selection.
    /// </summary>
    public string mProductVariant;
    List<MxFilterDialogModel> mFilterList;
    public List<MxDeviceDBModel> mDeviceList;
    List<int> mSelectedItemList;
    MxFilterListAdapter mListAdapter;
    WeakReference mWeakRefObj;
    /// <summary>
    /// Chooses the branch in OnItemClick. Single-select replaces the selection; any other value
    /// uses multi-select with the "all" row at index 0.
    /// </summary>
    public MX_FILTER_VIEW_TYPE mFilterType;
    bool isEventSection = true;

    public MxFilterDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    /// <summary>
    /// The filter list is kept by reference, so updateSeletedFilterModel later changes the caller's
    /// own models.
    /// </summary>
    public MxFilterDialogFragment(string title, List<MxFilterDialogModel> filterList)
    {
        try
        {
            mDialogTitle = title;
            mFilterList = filterList;
            prepareSelectedItemList();
        }
        catch (Exception e)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
        }
    }

    ~MxFilterDialogFragment()
    {
    }

    public override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
    }

    /// <summary>
    /// The host activity must implement IMxFilterViewListener. Otherwise the cast throws, the
    /// exception is logged and mListener is left as it was. The Java weak reference is read at
    /// once, so the activity itself is what gets stored.
    /// </summary>
    public override void OnAttach(Context context)
    {
        try
        {
            base.OnAttach(context);
            var reference = new Java.Lang.Ref.WeakReference((Activity)context);
            mListener = (IMxFilterViewListener)reference.Get();
        }
        catch (Exception e)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
        }
    }

    public override void OnDetach()
    {
        base.OnDetach();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Ties the release of references to the fragment's destruction.
        Dispose(false);
    }

    /// <summary>
    /// Clears the selection list, which the adapter shares, before dropping it. It disposes the
    /// adapter and clears both the listener and its weak reference. SuppressFinalize stops the
    /// empty finalizer from running afterwards.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        try
        {
            base.Dispose(disposing);
            if (mSelectedItemList != null)
            {
                mSelectedItemList.Clear();
            }
            mSelectedItemList = null;
            mDialogTitle = null;
            mDialog = null;
            mListView = null;
            if (mListAdapter != null)
            {
                mListAdapter.Dispose();
            }
            mListAdapter = null;
            mWeakRefObj = null;
            mListener = null;
            System.GC.SuppressFinalize(this);
            MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name);
        }
        catch (Exception e)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
        }
    }

    public override Dialog OnCreateDialog(Bundle savedInstanceState)
    {
        try
        {
            mDialog = new Dialog(Activity);
            mDialog.Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);
            mDialog.Window.RequestFeature(Android.Views.WindowFeatures.NoTitle);
            mDialog.SetContentView(Resource.Layout.lyt_filter);
            mDialog.Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
            var tvTitle = mDialog.FindViewById<TextView>(Resource.Id.tvFilterTitle);
            var btnDone = mDialog.FindViewById<TextView>(Resource.Id.tvDone);
            var btnCancel = mDialog.FindViewById<LinearLayout>(Resource.Id.llCancelBtn);
            tvTitle.Text = mDialogTitle;
            btnDone.SetOnClickListener(this);
            btnCancel.SetOnClickListener(this);
            mListView = mDialog.FindViewById<ListView>(Resource.Id.filterList);
            mListView.OnItemClickListener = this;
            // The adapter receives the same selection list instance, not a copy, so edits in
            // OnItemClick show up after NotifyDataSetChanged.
            mListAdapter = new MxFilterListAdapter(Activity, mFilterList, mSelectedItemList);
            mListView.Adapter = mListAdapter;
            return mDialog;
        }
        catch (Exception e)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
            // On failure null is returned, and the fragment has no dialog.
            return null;
        }
    }

    public override void OnActivityCreated(Bundle savedInstanceState)
    {
        base.OnActivityCreated(savedInstanceState);
        try
        {
            Dialog.Window.Attributes.Gravity = GravityFlags.Center;
            Dialog.Window.SetSoftInputMode(Android.Views.SoftInput.AdjustResize | Android.Views.SoftInput.StateHidden);
            Android.Graphics.Rect r = new Android.Graphics.Rect();
            Activity.Window.DecorView.GetWindowVisibleDisplayFrame(r);
            // Runs after OnCreateDialog, so Dialog exists. The height is 75 percent of the visible
            // display frame, so a 1600-pixel frame gives a 1200-pixel dialog; the width wraps the
            // content.
            int h = (int)(r.Height() * 0.75f);
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.WrapContent, h);
        }
        catch (Exception e)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
        }
    }

    /// <summary>
    /// Collects the indices whose model is selected. When none are, every index from 0 to Count - 1
    /// is selected, so four models give [0, 1, 2, 3]. With an empty filter list, 0 is added first
    /// and then Enumerable.Range(1, -1) throws. The exception is logged and the list is left as
    /// [0].
    /// </summary>
    void prepareSelectedItemList()
    {
        try
        {
            mSelectedItemList = new List<int>();
            for (int i = 0; i < mFilterList.Count; i++)
            {
                if (mFilterList[i].isSelected)
                {
                    mSelectedItemList.Add(i);
                }
            }
            if (!mSelectedItemList.Any())
            {
                mSelectedItemList.Add(0);
                mSelectedItemList.AddRange(Enumerable.Range(1, mFilterList.Count - 1));
            }
        }
        catch (Exception e)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
        }
    }

    /// <summary>
    /// Writes the current selection onto every model's isSelected flag; indices not in the list
    /// become false.
    /// </summary>
    private void updateSeletedFilterModel()
    {
        try
        {
            for (int i = 0; i < mFilterList.Count; i++)
            {
                mFilterList[i].isSelected = mSelectedItemList.Contains(i);
            }
        }
        catch (Exception e)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
        }
    }

    #region AdapterView.IOnItemClickListener

    public void OnItemClick(AdapterView parent, View view, int position, long id)
    {
        try
        {
            if(mFilterType == MX_FILTER_VIEW_TYPE.MX_FILTER_VIEW_SINGLE_SELECT)
            {
                // Single-select: the tapped row becomes the only selection.
                mSelectedItemList.Clear();
                mSelectedItemList.Add(position);
            }
            else if (position == 0)
            {
                // Tapping the "all" row when it is not selected selects everything; tapping it
                // when it is selected clears the selection.
                if (!mSelectedItemList.Contains(0))
                {
                    mSelectedItemList.Clear();
                    if (mDialogTitle.Equals("Event Type"))
                    {
                        // For the Event Type dialog the selection is filled with the mEventType
                        // values of enabled models instead of row positions. Disabled models are
                        // left out, and 0 is included only if an enabled model carries event type
                        // 0.
                        mSelectedItemList.AddRange(mFilterList.FindAll(e => !e.isDisabled).Select(t => t.mEventType));
                    }
                    else
                    {
                        mSelectedItemList.Add(0);
                        mSelectedItemList.AddRange(Enumerable.Range(1, mFilterList.Count - 1));
                    }
                }
                else
                {
                    mSelectedItemList.Clear();
                }
            }
            else
            {
                // A tap on any other row first removes the "all" marker, then toggles the tapped
                // row.
                mSelectedItemList.Remove(0);
                if (!mSelectedItemList.Contains(position))
                {
                    mSelectedItemList.Add(position);
                }
                else
                {
                    mSelectedItemList.Remove(position);
                }

                if(mDialogTitle.Equals("Event Type") && MxUtils.isProductVeriantForNVRXSP2Support(mProductVariant))
                {
                    // For this product variant, values 2 and 3 are removed after every individual
                    // tap in the Event Type dialog.
                    mSelectedItemList.Remove(2);
                    mSelectedItemList.Remove(3);
                }
                // When every enabled row except the "all" row is selected, the "all" marker is
                // restored. With five enabled models and [1, 2, 3] selected, tapping row 4 gives
                // [1, 2, 3, 4]. Its count of 4 equals 5 - 1, so 0 is added.
                if (mSelectedItemList.Count == mFilterList.FindAll(et => et.isDisabled != true).Count - 1)
                {
                    mSelectedItemList.Add(0);
                }
            }
            // Redraws the rows from the shared selection list.
            mListAdapter.NotifyDataSetChanged();
        }
        catch (Exception e)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
        }
    }

    #endregion

    #region View.IOnClickListener
    public void OnClick(View v)
    {
        try
        {
            var id = v.Id;
            switch (id)
            {
                case Resource.Id.llCancelBtn:
                    {
                        // Cancel closes without writing the selection to the models or notifying
                        // the listener.
                        mDialog.Dismiss();
                    }
                    break;
                case Resource.Id.tvDone:
                    {
                        // The models are updated before the listener runs, so the listener sees
                        // the new isSelected flags.
                        updateSeletedFilterModel();
                        // Call the listener here.
                        if (mListener != null)
                        {
                            // Passes the selected indices together with the fragment's Tag.
                            mListener.onFilterSelectionChange(mSelectedItemList, Tag);
                        }
                        mDialog.Dismiss();
                    }
                    break;
            }
        }
        catch (Exception e)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
        }
    }

    #endregion
}

/// <summary>
/// Draws filter rows with a check mark taken from a selection list the caller owns; the adapter
/// only reads that list.
/// </summary>
public class MxFilterListAdapter : BaseAdapter
{
    List<MxFilterDialogModel> mList;
    List<int> mPreSelection;
    readonly LayoutInflater mInflator;

    public MxFilterListAdapter(Context context, List<MxFilterDialogModel> list, List<int> preSelected)
    {
        try
        {
            mList = list;
            mPreSelection = preSelected;
            mInflator = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
        }
        catch (Exception e)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
        }
    }

    public MxFilterListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    /// <summary>
    /// Replaces both lists; NotifyDataSetChanged is still needed for the rows to redraw.
    /// </summary>
    public void setList(List<MxFilterDialogModel> lst, List<int> preSelectLst)
    {
        mList = lst;
        mPreSelection = preSelectLst;
    }

    #region Overrides

    /// <summary>
    /// A null or empty list counts as zero rows.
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

    public override Object GetItem(int position)
    {
        return null;
    }

    public override long GetItemId(int position)
    {
        return position;
    }

    /// <summary>
    /// Reuses convertView when one is given. A selection containing 0 checks every row; otherwise
    /// only rows whose position is in the list are checked. Disabled rows are greyed, made
    /// unclickable and never show a check, whatever the selection holds.
    /// </summary>
    public override View GetView(int position, View convertView, ViewGroup parent)
    {
        View view = convertView;
        try
        {
            if (convertView == null)
            {
                view = mInflator.Inflate(Resource.Layout.lyt_row_item_filter, null);
            }
            var tvFilter = view.FindViewById<TextView>(Resource.Id.tvTitle);
            var imgView = view.FindViewById<ImageView>(Resource.Id.imgCheck);
            var filter = mList[position];
            tvFilter.Text = filter.mTitle;
            if (mPreSelection.Contains(0))
            {
                imgView.Visibility = ViewStates.Visible;
            }
            else if (mPreSelection.Contains(position))
            {
                imgView.Visibility = ViewStates.Visible;
            }
            else
            {
                imgView.Visibility = ViewStates.Invisible;
            }

            if (filter.isDisabled)
            {
                view.Enabled = view.Clickable = false;
                tvFilter.SetTextColor(Android.Graphics.Color.DarkGray);
                imgView.Visibility = ViewStates.Invisible;
            }
            else
            {
                // White text and Enabled reset these two properties on a recycled row that last
                // showed a disabled filter.
                tvFilter.SetTextColor(Android.Graphics.Color.White);
                view.Enabled = true;
            }
        }
        catch (Exception e)
        {
            MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, "{0} - {1}, {2}", new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().DeclaringType, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name, e.Message);
        }
        // On failure the partly filled view is still returned.
        return view;
    }
    #endregion
}
