/*
 * Shows a full-screen dialog that lists device model names from a name-to-flag dictionary and
 * reports the tapped row back to the host activity. The fragment holds the dictionary, title and
 * selected index, and saves them into the instance-state bundle so they can be rebuilt in OnCreate
 * after recreation. OnCreateDialog hands the same dictionary and index to
 * MxDeviceModelListAdapter. The adapter draws each key as a row, shows a badge when the key's flag
 * is true, and highlights the preselected row. Both classes turn a row position into an entry with
 * ElementAt, so a position in the list and a position in the callback refer to the same entry.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

using Android.OS;
using Android.Views;
using Android.App;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Graphics.Drawables;

using AndroidX.Fragment.App;

using MeldaLor;

namespace DorriTor
{
    /// <summary>
    /// Hosted by an activity that must implement IMxDeviceModelFragment; OnAttach picks that
    /// listener up from the context.
    /// </summary>
    public class MxDeviceModelFragment : AndroidX.Fragment.App.DialogFragment, AdapterView.IOnItemClickListener
    {
        private string mDialogTitle;
        private Dialog mDialog;
        private ListView mDeviceListView;
        /// <summary>
        /// Each key is a row label, and its bool decides whether that row's badge is visible; row
        /// order is the dictionary's enumeration order.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, bool> mDataList;
        private MxDeviceModelListAdapter mDeviceListAdapter;
        private IMxDeviceModelFragment mDeviceListner;

        /// <summary>
        /// Row to highlight when the dialog opens; -1 highlights no row.
        /// </summary>
        public int mSelectedIndex = -1;

        /// <summary>
        /// Constructor used by the runtime to wrap an existing Java peer; it leaves every field at
        /// its default.
        /// </summary>
        public MxDeviceModelFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Parameterless constructor used when the system recreates the fragment; the list and
        /// title then come only from the saved bundle in OnCreate.
        /// </summary>
        public MxDeviceModelFragment() : base()
        {
        }

        public MxDeviceModelFragment(Dictionary<string, bool> dataList, string title) : base()
        {
            mDataList = dataList;
            mDialogTitle = title;
        }

        ~MxDeviceModelFragment()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                // The bundle is null on first creation, so restoring only happens after
                // recreation.
                if (savedInstanceState != null)
                {
                    string[] keys = savedInstanceState.GetStringArray("dataListKeys");
                    bool[] values = savedInstanceState.GetBooleanArray("dataListValues");
                    // If either array is missing, mDataList keeps its previous value.
                    if (keys != null && values != null)
                    {
                        mDataList = new Dictionary<string, bool>();
                        // Stops at the shorter array, so 3 saved keys with 2 saved flags restore
                        // only the first 2 entries.
                        for (int i = 0; i < keys.Length && i < values.Length; i++)
                        {
                            mDataList[keys[i]] = values[i];
                        }
                    }
                    // The second argument is the fallback, so a missing key keeps the title or
                    // index that is already set.
                    mDialogTitle = savedInstanceState.GetString("dialogTitle", mDialogTitle);
                    mSelectedIndex = savedInstanceState.GetInt("selectedIndex", mSelectedIndex);
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public override void OnAttach(Context context)
        {
            try
            {
                base.OnAttach(context);
                // The context is cast to Activity and then to IMxDeviceModelFragment; if either
                // cast fails, the exception is logged and mDeviceListner stays unset.
                Java.Lang.Ref.WeakReference weakReference = new Java.Lang.Ref.WeakReference((Activity)context);
                mDeviceListner = (IMxDeviceModelFragment)weakReference.Get();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public override void OnDetach()
        {
            base.OnDetach();
        }

        /// <summary>
        /// Keys and values are written as two parallel arrays, because a Dictionary's Keys and
        /// Values enumerate in the same order and so line up by index.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            if (mDataList != null)
            {
                outState.PutStringArray("dataListKeys", mDataList.Keys.ToArray());
                outState.PutBooleanArray("dataListValues", mDataList.Values.ToArray());
            }
            // Title and index are saved even when the list is null, so OnCreate can still restore
            // them.
            outState.PutString("dialogTitle", mDialogTitle);
            outState.PutInt("selectedIndex", mSelectedIndex);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            Dispose();
        }

        /// <summary>
        /// Drops the fragment's references and disposes the adapter it created in OnCreateDialog;
        /// failures are only logged.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);
                mDataList = null;
                mDialogTitle = null;
                mDialog = null;
                mDeviceListView = null;
                if(mDeviceListAdapter != null)
                {
                    mDeviceListAdapter.Dispose();
                    mDeviceListAdapter = null;
                }
                mDeviceListner = null;

                GC.SuppressFinalize(this);
                MxLogger.printLine(MxLogger.LOG_TAG.DEBUG, "{0} - {1}", GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            try
            {
                mDialog = new Dialog(Activity);
                // RequestFeature must run before SetContentView, which Android requires before
                // content is added, so these window calls stay ahead of the layout.
                mDialog.Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
                mDialog.Window.RequestFeature(WindowFeatures.NoTitle);
                mDialog.SetContentView(Resource.Layout.layout_devicemodel_dialog);
                // A transparent window background leaves only the layout's own drawing visible.
                mDialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
                mDialog.FindViewById<TextView>(Resource.Id.tvDialogModelTitle).Text = mDialogTitle;

                mDeviceListView = mDialog.FindViewById<ListView>(Resource.Id.lvDevices);
                // Row taps are routed to this fragment's OnItemClick.
                mDeviceListView.OnItemClickListener = this;
                // The adapter shares mDataList rather than a copy, and mSelectedIndex decides
                // which row starts highlighted.
                mDeviceListAdapter = new MxDeviceModelListAdapter(Activity, mDataList, mSelectedIndex);
                mDeviceListView.Adapter = mDeviceListAdapter;
                return mDialog;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                // On any failure above, null is returned instead of a dialog.
                return null;
            }
        }

        /// <summary>
        /// Looks up the key at the tapped position, passes both the position and the key to the
        /// host listener, then closes the dialog.
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            try
            {
                mDeviceListner.onDeviceSelectionChange(position, mDataList.ElementAt(position).Key.ToString());
                mDialog.Dismiss();
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        /// <summary>
        /// Only stores the title; OnCreateDialog is the only place that puts it into the TextView,
        /// so a call made after the dialog exists does not change what is shown.
        /// </summary>
        public void setDialougeTitle(string title)
        {
            try
            {
                mDialogTitle = title;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }

    /// <summary>
    /// Binds each dictionary entry to a single-text-row view: the key becomes the text, the value
    /// toggles a badge, and the preselected position gets the selected color.
    /// </summary>
    class MxDeviceModelListAdapter : BaseAdapter
    {
        private Dictionary<string, bool> mList;
        private LayoutInflater mLayoutInflater;
        private Color colorUnselect;
        private Color colorSelected;
        /// <summary>
        /// Index of the highlighted row; -1 highlights nothing.
        /// </summary>
        private int mPreSelect = -1;

        public MxDeviceModelListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MxDeviceModelListAdapter(Context context, Dictionary<string, bool> list, int preSelected) : base()
        {
            try
            {
                mLayoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                mPreSelect = preSelected;
                mList = list;
                // Both colors are resolved once here so GetView does not look them up for every
                // row.
                colorUnselect = MxCommon.getUtilColor(context, Resource.Color.txtColor2);
                colorSelected = MxCommon.getUtilColor(context, Resource.Color.BrilarixTextColor);
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }

        ~MxDeviceModelListAdapter()
        {
        }

        public override int Count
        {
            get { return mList.Count; }
        }

        /// <summary>
        /// Returns the row's key as a Java object; an out-of-range position is caught and yields
        /// null.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            Java.Lang.Object ret = null;
            try
            {
                if(mList != null)
                {
                    ret = mList.ElementAt(position).Key.ToString();
                }
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
            return ret;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Reuses recycled row views through a DeviceViewHolder stored in the view's Tag, so
        /// FindViewById runs only when a new row is inflated.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                DeviceViewHolder holder;
                if (convertView == null)
                {
                    convertView = mLayoutInflater.Inflate(Resource.Layout.layout_single_row_text, null);
                    holder = new DeviceViewHolder();
                    holder.mTxtViewHolder = convertView.FindViewById<TextView>(Resource.Id.text1);
                    holder.mBadgeViewHolder = convertView.FindViewById<TextView>(Resource.Id.textView4);
                    convertView.Tag = holder;
                }
                else
                {
                    holder = (DeviceViewHolder)convertView.Tag;
                }

                // Color is set on every call, because a recycled view may still carry the
                // highlight from another row; with mPreSelect 2, only position 2 gets
                // colorSelected.
                if (mPreSelect == position && mPreSelect != -1)
                {
                    holder.mTxtViewHolder.SetTextColor(colorSelected);
                }
                else
                {
                    holder.mTxtViewHolder.SetTextColor(colorUnselect);
                }

                if (mList != null)
                {
                    string title = mList.ElementAt(position).Key.ToString();
                    holder.mTxtViewHolder.Text = title;
                    bool is_SME_Enabled = mList.ElementAt(position).Value;
                    // Invisible rather than Gone keeps the badge's space, so row text does not
                    // shift between rows with and without the badge.
                    holder.mBadgeViewHolder.Visibility = is_SME_Enabled ? ViewStates.Visible : ViewStates.Invisible;
                }
                return convertView;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
                // On failure, the possibly unbound convertView is returned so the list still gets
                // a view.
                return convertView;
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);
                mList = null;
                mLayoutInflater = null;
            }
            catch (Exception ex)
            {
                MxLogger.printLine(MxLogger.LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex.Message));
            }
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object because View.Tag only stores Java objects.
    /// </summary>
    class DeviceViewHolder : Java.Lang.Object
    {
        public TextView mTxtViewHolder
        {
            get; set;
        }

        public TextView mBadgeViewHolder
        {
            get; set;
        }
    }
}
