// Stand-in for the AndroidX bindings: AppCompat.App, Core.App, Core.Content, Fragment.App, RecyclerView.Widget, SwipeRefreshLayout.Widget.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.AppCompat.App
{
    public abstract partial class ActionBar : Java.Lang.Object
    {
        protected ActionBar() { }
    }

    public partial class AlertDialog : Android.App.AlertDialog
    {
        protected AlertDialog(Context context) : base(context) { }
    }
}

namespace AndroidX.Core.App
{
    public partial class ActivityCompat : AndroidX.Core.Content.ContextCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        /// <summary>
        /// This stub always returns false, whereas the AndroidX method returns true once the user
        /// has denied the permission without choosing not to be asked again.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => false;
    }

    public partial class NotificationCompat : Java.Lang.Object
    {
        public const int PriorityMin = -2, PriorityLow = -1, PriorityDefault = 0, PriorityHigh = 1, PriorityMax = 2;
        public const int VisibilitySecret = -1, VisibilityPrivate = 0, VisibilityPublic = 1;

        public abstract partial class Style : Java.Lang.Object
        {
            internal abstract void Apply(Notification n);
        }

        public partial class BigTextStyle : Style
        {
            string mText;
            public BigTextStyle BigText(string cs) { mText = cs; return this; }
            internal override void Apply(Notification n) => n.Extras.PutString(Notification.ExtraBigText, mText);
        }

        public partial class Builder : Java.Lang.Object
        {
            readonly Notification mNotification = new Notification();
            Style mStyle;

            public Builder(Context context, string channelId) { mNotification.ChannelId = channelId; }

            public Builder SetContentTitle(string title) { mNotification.Extras.PutString(Notification.ExtraTitle, title); return this; }
            public Builder SetContentText(string text) { mNotification.Extras.PutString(Notification.ExtraText, text); return this; }
            public Builder SetSmallIcon(int icon) { mNotification.Icon = icon; return this; }
            public Builder SetVibrate(long[] pattern) { mNotification.Vibrate = pattern; return this; }
            public Builder SetSound(Android.Net.Uri sound) { mNotification.Sound = sound; return this; }
            public Builder SetPriority(int pri) { mNotification.Priority = pri; return this; }
            public Builder SetVisibility(int visibility) { mNotification.Visibility = visibility; return this; }
            public Builder SetStyle(Style style) { mStyle = style; return this; }
            public Builder SetContentIntent(PendingIntent intent) { mNotification.ContentIntent = intent; return this; }
            public Builder SetChannelId(string channelId) { mNotification.ChannelId = channelId; return this; }

            public Builder SetAutoCancel(bool autoCancel)
            {
                mNotification.Flags = autoCancel ? mNotification.Flags | NotificationFlags.AutoCancel : mNotification.Flags & ~NotificationFlags.AutoCancel;
                return this;
            }

            public Notification Build()
            {
                mStyle?.Apply(mNotification);
                return mNotification;
            }
        }
    }
}

namespace AndroidX.Core.Content
{
    public partial class ContextCompat : Java.Lang.Object
    {
        public static Permission CheckSelfPermission(Context context, string permission) => context.PackageManager.CheckPermission(permission, context.PackageName);
    }

    public partial class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// The authority is ignored and a file URI is returned, whereas the AndroidX FileProvider
        /// builds a content URI under that authority and throws for files outside its configured
        /// paths.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.FromFile(file);
    }
}

namespace AndroidX.Fragment.App
{
    public partial class FragmentActivity : Activity
    {
        FragmentManager mSupportFragmentManager;

        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentManager SupportFragmentManager => mSupportFragmentManager ??= new FragmentManager(this);
    }

    public partial class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentActivity Activity { get; private set; }
        public Context Context => Activity;
        public FragmentManager FragmentManager { get; private set; }
        public FragmentManager ParentFragmentManager => FragmentManager;
        /// <summary>
        /// This stub always returns null, even for nested fragments, whereas AndroidX returns the
        /// parent fragment.
        /// </summary>
        public Fragment ParentFragment => null;
        public string Tag { get; private set; }
        public Bundle Arguments { get; set; }
        public bool IsAdded { get; private set; }
        public View View { get; private set; }
        /// <summary>
        /// System resources are returned here, so app string ids passed to GetString are not found,
        /// whereas AndroidX uses the host activity's resources.
        /// </summary>
        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;
        public string GetString(int resId) => Resources.GetString(resId);

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }

        /// <summary>
        /// Lifecycle callbacks run synchronously, straight through to OnResume, inside Commit.
        /// OnStart may dismiss a dialog fragment, which clears IsAdded and stops the sequence
        /// before OnShown.
        /// </summary>
        internal void PerformAdd(FragmentManager manager, string tag)
        {
            FragmentManager = manager;
            Activity = manager.Activity;
            Tag = tag;
            IsAdded = true;
            OnAttach(Activity);
            OnCreate(null);
            OnCreateContent();
            OnActivityCreated(null);
            OnStart();
            if (!IsAdded) return;
            OnShown();
            OnResume();
        }

        internal void PerformRemove()
        {
            if (!IsAdded) return;
            IsAdded = false;
            OnPause();
            OnStop();
            OnHidden();
            OnDestroyView();
            View = null;
            OnDestroy();
            OnDetach();
            Activity = null;
            FragmentManager = null;
        }

        internal virtual void OnCreateContent()
        {
            View = OnCreateView(LayoutInflater.From(Activity), null, null);
            if (View != null) OnViewCreated(View, null);
        }

        internal virtual void OnShown() { }
        internal virtual void OnHidden() { }
        internal void SetView(View view) => View = view;
    }

    public partial class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        bool mCancelable = true;
        bool mRemoving;

        public DialogFragment() { }
        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Dialog Dialog { get; private set; }
        public bool ShowsDialog { get; set; } = true;
        public int Theme { get; private set; }
        public bool Cancelable { get => mCancelable; set { mCancelable = value; Dialog?.SetCancelable(value); } }

        /// <summary>
        /// The style argument is ignored and only the theme is kept, whereas AndroidX also applies
        /// the style, such as hiding the title.
        /// </summary>
        public void SetStyle(int style, int theme) => Theme = theme;
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity, Theme);

        public virtual void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();
        public virtual int Show(FragmentTransaction transaction, string tag) { transaction.Add(this, tag); return transaction.Commit(); }

        public virtual void Dismiss()
        {
            if (IsAdded && !mRemoving) FragmentManager.BeginTransaction().Remove(this).Commit();
        }

        public virtual void DismissAllowingStateLoss() => Dismiss();
        public virtual void OnCancel(IDialogInterface dialog) { }
        public virtual void OnDismiss(IDialogInterface dialog) => Dismiss();

        internal override void OnCreateContent()
        {
            base.OnCreateContent();
            if (!ShowsDialog) return;
            Dialog = OnCreateDialog(null);
            if (Dialog == null) return;
            if (View != null) Dialog.SetContentView(View);
            Dialog.SetCancelable(mCancelable);
            Dialog.SetOnCancelListener(this);
            Dialog.SetOnDismissListener(this);
        }

        internal override void OnShown() => Dialog?.Show();

        internal override void OnHidden()
        {
            mRemoving = true;
            try { Dialog?.Dismiss(); }
            finally { mRemoving = false; }
        }
    }

    public partial class FragmentManager : Java.Lang.Object
    {
        readonly List<Fragment> mFragments = new List<Fragment>();

        internal FragmentManager(FragmentActivity activity) { Activity = activity; }
        internal FragmentActivity Activity { get; }

        public IList<Fragment> Fragments { get { lock (mFragments) return mFragments.ToList(); } }
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentByTag(string tag) { lock (mFragments) return mFragments.LastOrDefault(f => f.Tag == tag); }
        /// <summary>
        /// This stub always returns true because commits already ran, whereas AndroidX returns true
        /// only when pending transactions were actually executed.
        /// </summary>
        public bool ExecutePendingTransactions() => true;

        internal void Add(Fragment fragment, string tag)
        {
            // Adding a fragment that is already present returns silently here, whereas AndroidX
            // throws IllegalStateException.
            lock (mFragments) { if (mFragments.Contains(fragment)) return; mFragments.Add(fragment); }
            fragment.PerformAdd(this, tag);
        }

        internal void Remove(Fragment fragment)
        {
            lock (mFragments) { if (!mFragments.Remove(fragment)) return; }
            fragment.PerformRemove();
        }
    }

    public partial class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager mManager;
        readonly List<Action> mOps = new List<Action>();
        bool mCommitted;

        internal FragmentTransaction(FragmentManager manager) { mManager = manager; }

        public FragmentTransaction Add(Fragment fragment, string tag) { mOps.Add(() => mManager.Add(fragment, tag)); return this; }
        public FragmentTransaction Remove(Fragment fragment) { mOps.Add(() => mManager.Remove(fragment)); return this; }
        /// <summary>
        /// The name is ignored and nothing is recorded, so the back key cannot reverse the
        /// transaction, unlike in AndroidX.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name) => this;

        /// <summary>
        /// The queued operations run immediately and 0 is always returned, whereas AndroidX
        /// schedules the commit on the main thread and returns a negative number unless
        /// AddToBackStack was called.
        /// </summary>
        public int Commit()
        {
            if (mCommitted) throw new InvalidOperationException("commit already called");
            mCommitted = true;
            foreach (var op in mOps) op();
            return 0;
        }

        public int CommitAllowingStateLoss() => Commit();
        public void CommitNow() => Commit();
    }
}

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView : ViewGroup
    {
        public const int ScrollStateIdle = 0, ScrollStateDragging = 1, ScrollStateSettling = 2;
        public const int NoPosition = -1;

        readonly List<OnScrollListener> mScrollListeners = new List<OnScrollListener>();
        LayoutManager mLayoutManager;
        Adapter mAdapter;

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ScrollState { get; private set; }
        public int ScrolledX { get; private set; }
        public int ScrolledY { get; private set; }
        public OnFlingListener GetOnFlingListener() => mFlingListener;
        OnFlingListener mFlingListener;

        public virtual Adapter GetAdapter() => mAdapter;
        public virtual void SetAdapter(Adapter adapter) { mAdapter = adapter; adapter?.Attach(this); }
        public virtual LayoutManager GetLayoutManager() => mLayoutManager;
        public virtual void SetLayoutManager(LayoutManager layout) => mLayoutManager = layout;
        public virtual void AddOnScrollListener(OnScrollListener listener) => mScrollListeners.Add(listener);
        public virtual void RemoveOnScrollListener(OnScrollListener listener) => mScrollListeners.Remove(listener);
        public virtual void ClearOnScrollListeners() => mScrollListeners.Clear();
        public virtual void SetOnFlingListener(OnFlingListener onFlingListener) => mFlingListener = onFlingListener;

        /// <summary>
        /// The position is ignored and only the scroll counters are reset, whereas RecyclerView
        /// lays out so that the item becomes visible.
        /// </summary>
        public virtual void ScrollToPosition(int position) { ScrolledX = 0; ScrolledY = 0; }

        /// <summary>
        /// Offsets are always added and listeners are always told, even with no layout manager or
        /// on an axis it cannot scroll, whereas RecyclerView skips such scrolls.
        /// </summary>
        public virtual void ScrollBy(int x, int y)
        {
            ScrolledX += x;
            ScrolledY += y;
            foreach (var l in mScrollListeners.ToArray()) l.OnScrolled(this, x, y);
        }

        /// <summary>
        /// The scroll happens at once, with the state going to settling and then back to idle,
        /// instead of being animated over time.
        /// </summary>
        public virtual void SmoothScrollBy(int dx, int dy)
        {
            SetScrollState(ScrollStateSettling);
            ScrollBy(dx, dy);
            SetScrollState(ScrollStateIdle);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
        public virtual bool Fling(int velocityX, int velocityY) => mFlingListener != null && mFlingListener.OnFling(velocityX, velocityY);

        public void SetScrollState(int state)
        {
            if (state == ScrollState) return;
            ScrollState = state;
            foreach (var l in mScrollListeners.ToArray()) l.OnScrollStateChanged(this, state);
        }

        public abstract partial class Adapter : Java.Lang.Object
        {
            readonly List<RecyclerView> mRecyclerViews = new List<RecyclerView>();

            protected Adapter() { }
            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => NoPosition;
            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder) { }
            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder) { }
            public virtual void OnViewRecycled(Java.Lang.Object holder) { }
            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView) { }

            public event EventHandler DataSetChanged;
            public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
            public void NotifyItemChanged(int position) => NotifyDataSetChanged();
            public void NotifyItemInserted(int position) => NotifyDataSetChanged();
            public void NotifyItemRemoved(int position) => NotifyDataSetChanged();

            internal void Attach(RecyclerView rv)
            {
                if (mRecyclerViews.Contains(rv)) return;
                mRecyclerViews.Add(rv);
                OnAttachedToRecyclerView(rv);
            }

            public ViewHolder CreateViewHolder(ViewGroup parent, int viewType)
            {
                var holder = OnCreateViewHolder(parent, viewType);
                holder.ItemViewType = viewType;
                return holder;
            }

            public void BindViewHolder(ViewHolder holder, int position)
            {
                holder.Position = position;
                OnBindViewHolder(holder, position);
            }
        }

        public abstract partial class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView)); }
            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public View ItemView { get; }
            public int ItemViewType { get; internal set; }
            public int Position { get; internal set; } = NoPosition;
            public int AdapterPosition => Position;
            public int LayoutPosition => Position;
            public int BindingAdapterPosition => Position;
        }

        public abstract partial class LayoutManager : Java.Lang.Object
        {
            protected LayoutManager() { }
            protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public virtual bool CanScrollHorizontally() => false;
            public virtual bool CanScrollVertically() => false;
        }

        public abstract partial class OnScrollListener : Java.Lang.Object
        {
            protected OnScrollListener() { }
            protected OnScrollListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }

        public abstract partial class OnFlingListener : Java.Lang.Object
        {
            protected OnFlingListener() { }
            protected OnFlingListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public abstract bool OnFling(int velocityX, int velocityY);
        }
    }

    public partial class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0, Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }
        /// <summary>
        /// The attributes are ignored and the layout is always vertical and not reversed, whereas
        /// AndroidX reads the orientation from them.
        /// </summary>
        public LinearLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }
        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }
        public override bool CanScrollHorizontally() => Orientation == Horizontal;
        public override bool CanScrollVertically() => Orientation == Vertical;
    }

    public partial class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout) { SpanCount = spanCount; }
        public GridLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { SpanCount = 1; }
        protected GridLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { SpanCount = 1; }

        public int SpanCount { get; set; }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public partial class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
        public event EventHandler Refresh;
        public bool Refreshing { get; set; }

        public void PerformRefresh()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}
