// Stand-in for Mono.Android's Android.Widget namespace.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public enum LayoutRules
    {
        LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7,
        AlignBottom = 8, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12,
        CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15
    }

    /// <summary>
    /// Android also defines a multiple-modal choice mode with value 3, which this stub leaves out.
    /// </summary>
    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        int ViewTypeCount { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        int GetItemViewType(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IAdapter { }

    public interface IFilterable : IJavaObject { Filter Filter { get; } }

    public interface IExpandableListAdapter : IJavaObject
    {
        int GroupCount { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        int GetChildrenCount(int groupPosition);
        Java.Lang.Object GetGroup(int groupPosition);
        Java.Lang.Object GetChild(int groupPosition, int childPosition);
        long GetGroupId(int groupPosition);
        long GetChildId(int groupPosition, int childPosition);
        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        bool IsChildSelectable(int groupPosition, int childPosition);
        void OnGroupExpanded(int groupPosition);
        void OnGroupCollapsed(int groupPosition);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public event EventHandler DataSetChanged;
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual int ViewTypeCount => 1;
        public virtual int GetItemViewType(int position) => 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
        public virtual void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
        /// <summary>
        /// Invalidation raises the same DataSetChanged event as a change here, whereas Android
        /// reports it to observers as a separate invalidated callback.
        /// </summary>
        public virtual void NotifyDataSetInvalidated() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object;
    }

    public class ArrayAdapter<T> : BaseAdapter, IFilterable
    {
        readonly List<T> mItems;
        readonly int mResource;
        public ArrayAdapter(Context context, int resource) : this(context, resource, new List<T>()) { }
        /// <summary>
        /// The array is copied into a growable list, so Add and Remove work here; Android wraps the
        /// array in a fixed-size list, and adding or removing then throws an unsupported-operation
        /// exception.
        /// </summary>
        public ArrayAdapter(Context context, int resource, T[] objects) : this(context, resource, new List<T>(objects)) { }
        public ArrayAdapter(Context context, int resource, IList<T> objects)
        {
            Context = context; mResource = resource;
            mItems = objects as List<T> ?? new List<T>(objects);
        }
        protected ArrayAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { mItems = new List<T>(); }
        public Context Context { get; }
        public override int Count => mItems.Count;
        public override Java.Lang.Object GetItem(int position) => mItems[position] as Java.Lang.Object;
        public T GetItemAt(int position) => mItems[position];
        public override long GetItemId(int position) => position;
        public int GetPosition(T item) => mItems.IndexOf(item);
        /// <summary>
        /// This stub returns null, so ArrayAdapter gives no filtering; Android's ArrayAdapter
        /// lazily creates and returns a built-in filter that matches items by prefix.
        /// </summary>
        public virtual Filter Filter => null;
        public void Add(T item) { mItems.Add(item); NotifyDataSetChanged(); }
        public void AddAll(ICollection<T> items) { mItems.AddRange(items); NotifyDataSetChanged(); }
        public void Insert(T item, int index) { mItems.Insert(index, item); NotifyDataSetChanged(); }
        public void Remove(T item) { mItems.Remove(item); NotifyDataSetChanged(); }
        public void Clear() { mItems.Clear(); NotifyDataSetChanged(); }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(Context).Inflate(mResource, parent, false);
            // When the inflated view is not a TextView, this stub searches its descendants depth
            // first and binds the first TextView it finds, or binds nothing; Android throws an
            // illegal-state exception when no text field id was given.
            var text = view as TextView ?? FirstTextView(view);
            if (text != null) text.Text = mItems[position]?.ToString();
            return view;
        }

        static TextView FirstTextView(View v)
        {
            if (v is TextView t) return t;
            if (v is ViewGroup g) for (int i = 0; i < g.ChildCount; i++) { var r = FirstTextView(g.GetChildAt(i)); if (r != null) return r; }
            return null;
        }
    }

    public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        public event EventHandler DataSetChanged;
        protected BaseExpandableListAdapter() { }
        protected BaseExpandableListAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract int GroupCount { get; }
        public abstract bool HasStableIds { get; }
        public virtual bool IsEmpty => GroupCount == 0;
        public abstract int GetChildrenCount(int groupPosition);
        public abstract Java.Lang.Object GetGroup(int groupPosition);
        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
        public abstract long GetGroupId(int groupPosition);
        public abstract long GetChildId(int groupPosition, int childPosition);
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);
        public virtual bool AreAllItemsEnabled() => true;
        public virtual void OnGroupExpanded(int groupPosition) { }
        public virtual void OnGroupCollapsed(int groupPosition) { }
        public virtual void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
        public virtual void NotifyDataSetInvalidated() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    public abstract class Filter : Java.Lang.Object
    {
        public class FilterResults : Java.Lang.Object
        {
            public int Count;
            public Java.Lang.Object Values;
        }

        protected Filter() { }
        protected Filter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);
        protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);

        /// <summary>
        /// Both steps run at once on the caller's thread; Android runs the filtering on a worker
        /// thread and publishes the results later on the UI thread.
        /// </summary>
        public void InvokeFilter(Java.Lang.ICharSequence constraint)
        {
            var results = PerformFiltering(constraint);
            PublishResults(constraint, results);
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        public interface IOnItemClickListener : IJavaObject { void OnItemClick(AdapterView parent, View view, int position, long id); }
        public interface IOnItemLongClickListener : IJavaObject { bool OnItemLongClick(AdapterView parent, View view, int position, long id); }
        public interface IOnItemSelectedListener : IJavaObject
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);
            void OnNothingSelected(AdapterView parent);
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
            public bool Handled { get; set; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public const int InvalidPosition = -1;
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        View mEmptyView;

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected AdapterView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public IOnItemClickListener OnItemClickListener { get; set; }
        public IOnItemLongClickListener OnItemLongClickListener { get; set; }
        public IOnItemSelectedListener OnItemSelectedListener { get; set; }
        public virtual int SelectedItemPosition { get; protected set; } = InvalidPosition;
        public int SelectedPosition => SelectedItemPosition;
        public abstract View SelectedView { get; }
        public long SelectedItemId => SelectedItemPosition < 0 ? long.MinValue : GetItemIdAtPosition(SelectedItemPosition);
        public long SelectedId => SelectedItemId;
        public abstract int Count { get; }
        public abstract long GetItemIdAtPosition(int position);
        public abstract Java.Lang.Object GetItemAtPosition(int position);

        public View EmptyView
        {
            get => mEmptyView;
            set { mEmptyView = value; UpdateEmptyStatus(); }
        }

        protected void UpdateEmptyStatus()
        {
            if (mEmptyView == null) return;
            bool empty = Count == 0;
            mEmptyView.Visibility = empty ? ViewStates.Visible : ViewStates.Gone;
            Visibility = empty ? ViewStates.Gone : ViewStates.Visible;
        }

        public void SetOnItemClickListener(IOnItemClickListener l) => OnItemClickListener = l;
        public void SetOnItemLongClickListener(IOnItemLongClickListener l) => OnItemLongClickListener = l;

        /// <summary>
        /// An out-of-range position is silently ignored, and the selection listener is called at
        /// once; Android delivers the item-selected callback later, from layout.
        /// </summary>
        public virtual void SetSelection(int position)
        {
            if (position < 0 || position >= Count) return;
            SelectedItemPosition = position;
            OnItemSelectedListener?.OnItemSelected(this, SelectedView, position, GetItemIdAtPosition(position));
        }

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            bool handled = false;
            if (OnItemClickListener != null) { OnItemClickListener.OnItemClick(this, view, position, id); handled = true; }
            if (ItemClick != null) { ItemClick(this, new ItemClickEventArgs(this, view, position, id)); handled = true; }
            return handled;
        }

        public virtual bool PerformItemLongClick(View view, int position, long id)
        {
            bool handled = OnItemLongClickListener?.OnItemLongClick(this, view, position, id) ?? false;
            if (ItemLongClick != null) { var a = new ItemLongClickEventArgs(true, this, view, position, id); ItemLongClick(this, a); handled |= a.Handled; }
            return handled;
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        T mAdapter;
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected AdapterView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public virtual T Adapter
        {
            get => mAdapter;
            set
            {
                if (mAdapter is BaseAdapter old) old.DataSetChanged -= OnDataSetChanged;
                mAdapter = value;
                if (mAdapter is BaseAdapter b) b.DataSetChanged += OnDataSetChanged;
                SelectedItemPosition = InvalidPosition;
                RenderItems();
            }
        }

        void OnDataSetChanged(object sender, EventArgs e) => RenderItems();

        /// <summary>
        /// Every adapter item becomes a child, so child index equals item position; Android's list
        /// views create children only for the visible rows, and GetChildAt there counts from the
        /// first visible row.
        /// </summary>
        protected virtual void RenderItems()
        {
            var old = new List<View>();
            for (int i = 0; i < ChildCount; i++) old.Add(GetChildAt(i));
            RemoveAllViews();
            int n = mAdapter?.Count ?? 0;
            for (int i = 0; i < n; i++)
            {
                var convert = mAdapter.GetItemViewType(i) == 0 && i < old.Count ? old[i] : null;
                if (convert != null && convert.Parent != null) convert = null;
                var v = mAdapter.GetView(i, convert, this);
                if (v != null) AddView(v);
            }
            UpdateEmptyStatus();
        }

        public override int Count => mAdapter?.Count ?? 0;
        public override long GetItemIdAtPosition(int position) => mAdapter == null || position < 0 ? long.MinValue : mAdapter.GetItemId(position);
        public override Java.Lang.Object GetItemAtPosition(int position) => mAdapter == null || position < 0 ? null : mAdapter.GetItem(position);
        public override View SelectedView => SelectedItemPosition >= 0 ? GetChildAt(SelectedItemPosition) : null;
        public View GetViewAt(int position) => GetChildAt(position);
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, int viewType) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
        }

        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AbsListView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected AbsListView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public ChoiceMode ChoiceMode { get; set; }
        public int CheckedItemPosition { get; private set; } = InvalidPosition;
        /// <summary>
        /// The position is recorded even when ChoiceMode is None, and only one position is ever
        /// held; Android ignores the call in None mode and keeps several checked positions in
        /// multiple mode.
        /// </summary>
        public void SetItemChecked(int position, bool value) { if (value) CheckedItemPosition = position; else if (CheckedItemPosition == position) CheckedItemPosition = InvalidPosition; }
        /// <summary>
        /// This moves the selection and fires the selection listener, with no scrolling; Android's
        /// smoothScrollToPosition only scrolls and leaves the selection unchanged.
        /// </summary>
        public void SmoothScrollToPosition(int position) => SetSelection(position);
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
    }

    public class ListView : AbsListView
    {
        readonly List<View> mHeaders = new List<View>(), mFooters = new List<View>();
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ListView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
        public int HeaderViewsCount => mHeaders.Count;
        public int FooterViewsCount => mFooters.Count;
        /// <summary>
        /// Headers and footers are added as children but left out of Count and item positions;
        /// Android wraps the adapter so that its count and the positions passed to click listeners
        /// include them.
        /// </summary>
        public void AddHeaderView(View v) { mHeaders.Add(v); RenderItems(); }
        public void AddFooterView(View v) { mFooters.Add(v); RenderItems(); }
        public bool RemoveFooterView(View v) { bool r = mFooters.Remove(v); RenderItems(); return r; }
        public override View SelectedView => SelectedItemPosition >= 0 ? GetChildAt(SelectedItemPosition + mHeaders.Count) : null;

        protected override void RenderItems()
        {
            foreach (var h in mHeaders) if (h.Parent != null) RemoveView(h);
            foreach (var f in mFooters) if (f.Parent != null) RemoveView(f);
            base.RenderItems();
            for (int i = 0; i < mHeaders.Count; i++) AddView(mHeaders[i], i);
            foreach (var f in mFooters) AddView(f);
        }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public GridView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public GridView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected GridView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public int NumColumns { get; set; } = 1;
        public void SetNumColumns(int numColumns) => NumColumns = numColumns;
    }

    public class ExpandableListView : ListView
    {
        public interface IOnGroupClickListener : IJavaObject { bool OnGroupClick(ExpandableListView parent, View v, int groupPosition, long id); }
        public interface IOnChildClickListener : IJavaObject { bool OnChildClick(ExpandableListView parent, View v, int groupPosition, int childPosition, long id); }

        readonly HashSet<int> mExpanded = new HashSet<int>();
        readonly List<(int group, int child)> mRows = new List<(int, int)>();
        IExpandableListAdapter mExpAdapter;
        IOnGroupClickListener mGroupClick;
        IOnChildClickListener mChildClick;

        public ExpandableListView(Context context) : base(context) { }
        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ExpandableListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ExpandableListView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public IExpandableListAdapter ExpandableListAdapter => mExpAdapter;
        public void SetOnGroupClickListener(IOnGroupClickListener l) => mGroupClick = l;
        public void SetOnChildClickListener(IOnChildClickListener l) => mChildClick = l;
        /// <summary>
        /// The drawable is ignored in this stub; Android draws it as the expand and collapse
        /// indicator of each group.
        /// </summary>
        public void SetGroupIndicator(Drawable d) { }

        public void SetAdapter(IExpandableListAdapter adapter)
        {
            if (mExpAdapter is BaseExpandableListAdapter old) old.DataSetChanged -= OnExpChanged;
            mExpAdapter = adapter;
            if (adapter is BaseExpandableListAdapter b) b.DataSetChanged += OnExpChanged;
            mExpanded.Clear();
            RenderItems();
        }

        void OnExpChanged(object sender, EventArgs e) => RenderItems();

        public override int Count => mExpAdapter == null ? base.Count : mRows.Count;

        protected override void RenderItems()
        {
            if (mExpAdapter == null) { base.RenderItems(); return; }
            RemoveAllViews();
            mRows.Clear();
            for (int g = 0; g < mExpAdapter.GroupCount; g++)
            {
                bool expanded = mExpanded.Contains(g);
                mRows.Add((g, -1));
                // A null convert view is always passed, so every group and child view is inflated
                // again on each render, whereas Android offers recycled views.
                var gv = mExpAdapter.GetGroupView(g, expanded, null, this);
                if (gv != null) AddView(gv);
                if (!expanded) continue;
                int n = mExpAdapter.GetChildrenCount(g);
                for (int c = 0; c < n; c++)
                {
                    mRows.Add((g, c));
                    var cv = mExpAdapter.GetChildView(g, c, c == n - 1, null, this);
                    if (cv != null) AddView(cv);
                }
            }
            UpdateEmptyStatus();
        }

        public bool IsGroupExpanded(int groupPosition) => mExpanded.Contains(groupPosition);

        // Packed as on Android: bit 63 the child type, bits 32-62 the group, bits 0-31 the child; 0xFFFFFFFF is no position.
        public long GetExpandableListPosition(int flatListPosition)
        {
            if (flatListPosition < 0 || flatListPosition >= mRows.Count) return 0xFFFFFFFFL;
            var r = mRows[flatListPosition];
            return r.child < 0 ? ((long)r.group << 32) | 0xFFFFFFFFL : long.MinValue | ((long)r.group << 32) | (uint)r.child;
        }

        public static int GetPackedPositionGroup(long packedPosition) => packedPosition == 0xFFFFFFFFL ? -1 : (int)((packedPosition & 0x7FFFFFFF00000000L) >> 32);

        public bool ExpandGroup(int groupPosition)
        {
            if (!mExpanded.Add(groupPosition)) return false;
            mExpAdapter?.OnGroupExpanded(groupPosition);
            RenderItems();
            return true;
        }

        public bool CollapseGroup(int groupPosition)
        {
            if (!mExpanded.Remove(groupPosition)) return false;
            mExpAdapter?.OnGroupCollapsed(groupPosition);
            RenderItems();
            return true;
        }

        public override long GetItemIdAtPosition(int position)
        {
            if (mExpAdapter == null) return base.GetItemIdAtPosition(position);
            if (position < 0 || position >= mRows.Count) return long.MinValue;
            var r = mRows[position];
            return r.child < 0 ? mExpAdapter.GetGroupId(r.group) : mExpAdapter.GetChildId(r.group, r.child);
        }

        public override bool PerformItemClick(View view, int position, long id)
        {
            if (mExpAdapter == null || position < 0 || position >= mRows.Count) return base.PerformItemClick(view, position, id);
            var r = mRows[position];
            if (r.child >= 0)
                return mChildClick?.OnChildClick(this, view, r.group, r.child, mExpAdapter.GetChildId(r.group, r.child)) ?? false;
            if (mGroupClick != null && mGroupClick.OnGroupClick(this, view, r.group, mExpAdapter.GetGroupId(r.group))) return true;
            if (IsGroupExpanded(r.group)) CollapseGroup(r.group); else ExpandGroup(r.group);
            return true;
        }
    }

    public class FrameLayout : ViewGroup
    {
        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }

        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected FrameLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
    }

    public class AbsoluteLayout : ViewGroup
    {
        public AbsoluteLayout(Context context) : base(context) { }
        public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AbsoluteLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AbsoluteLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class LinearLayout : ViewGroup
    {
        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }

        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected LinearLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public Orientation Orientation { get; set; } = Orientation.Horizontal;
        public float WeightSum { get; set; } = -1f;
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        public GravityFlags Gravity { get; private set; } = GravityFlags.Start | GravityFlags.Top;

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => Orientation == Orientation.Horizontal
            ? new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            : new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
    }

    public class RelativeLayout : ViewGroup
    {
        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            readonly Dictionary<LayoutRules, int> mRules = new Dictionary<LayoutRules, int>();
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public void AddRule(LayoutRules verb) => mRules[verb] = -1;
            public void AddRule(LayoutRules verb, int subject) => mRules[verb] = subject;
            public void RemoveRule(LayoutRules verb) => mRules.Remove(verb);
            public int GetRule(LayoutRules verb) => mRules.TryGetValue(verb, out var v) ? v : 0;
        }

        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected RelativeLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        /// <summary>
        /// This defaults to no gravity here, whereas Android's RelativeLayout starts with
        /// start-and-top gravity.
        /// </summary>
        public GravityFlags Gravity { get; private set; }
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected HorizontalScrollView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public bool FillViewport { get; set; }
        public bool SmoothScrollingEnabled { get; set; } = true;
        public int MaxScrollAmount => (int)(0.5f * Width);

        public override void ScrollTo(int x, int y)
        {
            // Only negative x is clamped; Android also limits the scroll to the width of the child
            // content.
            base.ScrollTo(Math.Max(0, x), y);
            ViewTreeObserver.DispatchOnScrollChanged();
        }

        /// <summary>
        /// This jumps straight to the position with no animation, unlike Android.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
    }

    public class TextView : View
    {
        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        string mText = string.Empty;
        readonly List<ITextWatcher> mWatchers = new List<ITextWatcher>();
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected TextView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public string Text
        {
            get => mText;
            set
            {
                var text = value ?? string.Empty;
                // Setting equal text raises no events here; Android's setText notifies watchers
                // even when the text is unchanged.
                if (text == mText) return;
                var old = mText;
                BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, old.Length, text.Length));
                mText = text;
                OnTextChanged(text, 0, old.Length, text.Length);
                // Handlers and watchers get a null editable here rather than the view's text, and
                // watchers get only the after-change call: their BeforeTextChanged and
                // OnTextChanged are never called, unlike Android, which calls all three.
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(null));
                foreach (var w in mWatchers.ToArray()) w.AfterTextChanged(null);
            }
        }

        protected virtual void OnTextChanged(string text, int start, int lengthBefore, int lengthAfter)
            => TextChanged?.Invoke(this, new TextChangedEventArgs(text, start, lengthBefore, lengthAfter));

        public void SetText(string text, BufferType type) => Text = text;
        public void SetText(int resId) => Text = Context?.GetString(resId);
        /// <summary>
        /// The whole text is replaced, so change events report start 0 with the old and new full
        /// lengths, whereas Android reports an insertion at the end.
        /// </summary>
        public void Append(string text) => Text = mText + text;
        public int Length() => mText.Length;
        public string Hint { get; set; }
        public InputTypes InputType { get; set; } = InputTypes.ClassText;
        public Color CurrentTextColor { get; private set; } = Color.Black;
        public Color HighlightColor { get; private set; }
        public float TextSize { get; set; } = 14f;
        public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;
        public Typeface Typeface { get; private set; }
        public int MaxLines { get; private set; } = int.MaxValue;
        public void SetTextColor(Color color) => CurrentTextColor = color;
        public void SetHighlightColor(Color color) => HighlightColor = color;
        /// <summary>
        /// The unit is ignored and the size stored as given; Android converts it by the unit and
        /// TextSize then returns pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create(tf, style);
        public void SetTypeface(Typeface tf) => Typeface = tf;
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;
        public void AddTextChangedListener(ITextWatcher watcher) => mWatchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => mWatchers.Remove(watcher);

        readonly Drawable[] mCompound = new Drawable[4];
        public Drawable[] GetCompoundDrawables() => (Drawable[])mCompound.Clone();
        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
            mCompound[0] = left; mCompound[1] = top; mCompound[2] = right; mCompound[3] = bottom;
        }
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
            foreach (var d in new[] { left, top, right, bottom }) d?.SetBounds(0, 0, Math.Max(0, d.IntrinsicWidth), Math.Max(0, d.IntrinsicHeight));
            SetCompoundDrawables(left, top, right, bottom);
        }
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom)
            => SetCompoundDrawablesWithIntrinsicBounds(Res(left), Res(top), Res(right), Res(bottom));
        static Drawable Res(int id) => id == 0 ? null : Drawable.FromResource(id);
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = true; Clickable = true; }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; Clickable = true; }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Focusable = true; Clickable = true; }
        protected EditText(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
        public void SetSelection(int index) => SetSelection(index, index);
        public void SetSelection(int start, int stop)
        {
            // This throws System.IndexOutOfRangeException; on Android an out-of-range selection
            // throws the Java IndexOutOfBoundsException instead.
            if (start < 0 || stop > Text.Length || start > Text.Length) throw new IndexOutOfRangeException($"setSelection({start}, {stop}) out of range {Text.Length}");
            SelectionStart = start; SelectionEnd = stop;
        }
        public void SelectAll() => SetSelection(0, Text.Length);
    }

    public class AutoCompleteTextView : EditText
    {
        IListAdapter mAdapter;
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AutoCompleteTextView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public AdapterView.IOnItemClickListener OnItemClickListener { get; set; }
        public int Threshold { get; set; } = 2;
        public bool IsPopupShowing { get; private set; }
        public IListAdapter Adapter { get => mAdapter; set => mAdapter = value; }
        public void SetAdapter<T>(T adapter) where T : IListAdapter, IFilterable => mAdapter = adapter;
        public virtual bool EnoughToFilter() => Text.Length >= Threshold;
        public void ShowDropDown() => IsPopupShowing = true;
        public void DismissDropDown() => IsPopupShowing = false;

        protected override void OnTextChanged(string text, int start, int lengthBefore, int lengthAfter)
        {
            base.OnTextChanged(text, start, lengthBefore, lengthAfter);
            // Filtering runs on every change, and the dropdown is marked showing even when the
            // filter finds nothing; it is never dismissed when the text becomes too short, whereas
            // Android shows it only for results and dismisses it below the threshold.
            if (mAdapter is IFilterable f && f.Filter != null && EnoughToFilter()) { f.Filter.InvokeFilter(new Java.Lang.String(text)); ShowDropDown(); }
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Focusable = true; Clickable = true; }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; Clickable = true; }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Focusable = true; Clickable = true; }
        protected Button(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public abstract class CompoundButton : Button
    {
        public interface IOnCheckedChangeListener : IJavaObject { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }

        bool mChecked;
        IOnCheckedChangeListener mListener;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CompoundButton(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public virtual bool Checked
        {
            get => mChecked;
            set
            {
                if (mChecked == value) return;
                mChecked = value;
                mListener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public virtual void Toggle() => Checked = !Checked;
        public override bool PerformClick() { Toggle(); return base.PerformClick(); }
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) => mListener = l;
        public int ButtonDrawableResource { get; private set; }
        public Drawable ButtonDrawable { get; private set; }
        /// <summary>
        /// Only the id is stored, and ButtonDrawable stays unchanged; Android resolves the id and
        /// sets that drawable as the button.
        /// </summary>
        public void SetButtonDrawable(int resId) => ButtonDrawableResource = resId;
        public void SetButtonDrawable(Drawable d) => ButtonDrawable = d;
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CheckBox(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ImageView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public int ImageResource { get; private set; }
        public Drawable Drawable { get; private set; }
        public Bitmap ImageBitmap { get; private set; }
        /// <summary>
        /// The drawable stays null here; Android resolves the resource, so the Drawable property
        /// then returns it.
        /// </summary>
        public virtual void SetImageResource(int resId) { ImageResource = resId; Drawable = null; ImageBitmap = null; }
        public virtual void SetImageDrawable(Drawable drawable) { Drawable = drawable; ImageResource = drawable?.ResourceId ?? 0; ImageBitmap = null; }
        public virtual void SetImageBitmap(Bitmap bm) { ImageBitmap = bm; Drawable = bm == null ? null : new BitmapDrawable(bm); ImageResource = 0; }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Focusable = true; Clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; Clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Focusable = true; Clickable = true; }
        protected ImageButton(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class ProgressBar : View
    {
        int mProgress, mMax = 100;
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ProgressBar(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public bool Indeterminate { get; set; }
        public virtual int Max { get => mMax; set { mMax = Math.Max(0, value); if (mProgress > mMax) SetProgressInternal(mMax, false); } }
        public virtual int Progress { get => mProgress; set => SetProgressInternal(value, false); }
        /// <summary>
        /// The animate flag is ignored, and progress changes at once; Android can animate the
        /// change.
        /// </summary>
        public void SetProgress(int progress, bool animate) => SetProgressInternal(progress, false);

        internal void SetProgressInternal(int progress, bool fromUser)
        {
            progress = Math.Clamp(progress, 0, mMax);
            if (progress == mProgress) return;
            mProgress = progress;
            OnProgressRefresh(progress, fromUser);
        }

        internal virtual void OnProgressRefresh(int progress, bool fromUser) { }
    }

    public class SeekBar : ProgressBar
    {
        public interface IOnSeekBarChangeListener : IJavaObject
        {
            void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser);
            void OnStartTrackingTouch(SeekBar seekBar);
            void OnStopTrackingTouch(SeekBar seekBar);
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }

        public class StartTrackingTouchEventArgs : EventArgs
        {
            public StartTrackingTouchEventArgs(SeekBar seekBar) { SeekBar = seekBar; }
            public SeekBar SeekBar { get; }
        }

        public class StopTrackingTouchEventArgs : EventArgs
        {
            public StopTrackingTouchEventArgs(SeekBar seekBar) { SeekBar = seekBar; }
            public SeekBar SeekBar { get; }
        }

        IOnSeekBarChangeListener mListener;
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch;
        public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;

        public SeekBar(Context context) : base(context) { Focusable = true; }
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; }
        public SeekBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Focusable = true; }
        protected SeekBar(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public void SetOnSeekBarChangeListener(IOnSeekBarChangeListener l) => mListener = l;

        internal override void OnProgressRefresh(int progress, bool fromUser)
        {
            mListener?.OnProgressChanged(this, progress, fromUser);
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, progress, fromUser));
        }

        /// <summary>
        /// Android's SeekBar has no such method; this simulates a user drag by firing start
        /// tracking, a progress change marked as from the user, and stop tracking, in that order.
        /// </summary>
        public void DragTo(int progress)
        {
            mListener?.OnStartTrackingTouch(this);
            StartTrackingTouch?.Invoke(this, new StartTrackingTouchEventArgs(this));
            SetProgressInternal(progress, true);
            mListener?.OnStopTrackingTouch(this);
            StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected DatePicker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public int Year { get; private set; } = DateTime.Now.Year;
        public int Month { get; private set; } = DateTime.Now.Month - 1;
        public int DayOfMonth { get; private set; } = DateTime.Now.Day;
        public void UpdateDate(int year, int month, int dayOfMonth) { Year = year; Month = month; DayOfMonth = dayOfMonth; }
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { }
        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected TimePicker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public int Hour { get; set; } = DateTime.Now.Hour;
        public int Minute { get; set; } = DateTime.Now.Minute;
    }
}

namespace Android.Widget
{
    public class PopupWindow : Java.Lang.Object
    {
        public static readonly System.Collections.Generic.List<PopupWindow> Showing = new System.Collections.Generic.List<PopupWindow>();
        public PopupWindow(Android.Content.Context context) { }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Touchable { get; set; }
        public bool Focusable { get; set; }
        public bool OutsideTouchable { get; set; }
        public Android.Views.View ContentView { get; set; }
        public bool IsShowing { get; private set; }
        /// <summary>
        /// Parent, gravity and offsets are ignored, and ContentView is never attached to a window,
        /// unlike Android; the popup only becomes marked showing and is added to the static Showing
        /// list.
        /// </summary>
        public void ShowAtLocation(Android.Views.View parent, Android.Views.GravityFlags gravity, int x, int y)
        {
            IsShowing = true;
            lock (Showing) Showing.Add(this);
        }
        public void Dismiss()
        {
            IsShowing = false;
            lock (Showing) Showing.Remove(this);
        }
    }
}
