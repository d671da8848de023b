// Stand-in for Mono.Android's Android.App namespace (Application, Activity, dialogs, notifications, manifest attributes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool Exported { get; set; }
        public bool NoHistory { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public Type ParentActivity { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed partial class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public bool AllowBackup { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataMimeType { get; set; }
        public string Label { get; set; }
        public int Priority { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed partial class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Value { get; set; }
        public string Resource { get; set; }
    }

    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    public partial class Application : ContextWrapper
    {
        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }

        public static string DataRoot { get; set; } = Path.Combine(Path.GetTempPath(), "dorritor-" + System.Environment.ProcessId);
        public static string AppPackageName { get; set; } = "com.matrix.satatyamv";

        static Application sCurrent;
        readonly List<IActivityLifecycleCallbacks> mCallbacks = new List<IActivityLifecycleCallbacks>();

        public Application() { sCurrent = this; }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { sCurrent = this; }

        /// <summary>
        /// When no Application exists yet, this creates one, which then becomes the current one.
        /// Mono.Android's Application.Context instead returns the running app's context.
        /// </summary>
        public static Context Context => sCurrent ?? new Application();
        internal static Application Current => (Application)Context;

        internal static Java.IO.File DataFolder(string relative)
        {
            string path = Path.Combine(DataRoot, relative);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public virtual void OnLowMemory() { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (mCallbacks) mCallbacks.Add(callback); }
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (mCallbacks) mCallbacks.Remove(callback); }

        internal static void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            var app = sCurrent;
            if (app == null) return;
            IActivityLifecycleCallbacks[] list;
            lock (app.mCallbacks) list = app.mCallbacks.ToArray();
            foreach (var c in list) call(c);
        }
    }

    public partial class Service : ContextWrapper
    {
        public Service() { }
        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
        /// <summary>
        /// Empty body: nothing is stopped, unlike Android, where StopSelf stops the running
        /// service.
        /// </summary>
        public void StopSelf() { }
    }

    public partial class Activity : ContextThemeWrapper
    {
        Window mWindow;
        ActionBar mActionBar;
        Intent mIntent;
        FragmentManager mFragmentManager;

        public static Action<Activity> Finisher;

        public Activity() { }
        protected Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Intent Intent { get => mIntent ??= new Intent(); set => mIntent = value; }
        public Application Application => Application.Current;
        public override Context ApplicationContext => Application.Context;
        public ActionBar ActionBar => mActionBar ??= new ActionBar();
        public Window Window => mWindow ??= new Window(this);
        public IWindowManager WindowManager { get; } = new HostWindowManager();
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public View CurrentFocus => Window.CurrentFocus;
        public FragmentManager FragmentManager => mFragmentManager ??= new FragmentManager(this);
        public string Title { get; set; }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; private set; }
        public bool IsChangingConfigurations { get; set; }
        public Result ResultCode { get; private set; } = Result.Canceled;
        public Intent ResultData { get; private set; }

        public void SetTitle(int titleId) => Title = GetString(titleId);
        public virtual void SetContentView(int layoutResID) => Window.SetContentView(LayoutInflater.From(this).Inflate(layoutResID, null));
        public virtual void SetContentView(View view) => Window.SetContentView(view);
        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public bool RequestWindowFeature(WindowFeatures featureId) => Window.RequestFeature(featureId);
        public virtual void InvalidateOptionsMenu() { }

        /// <summary>
        /// Only sets IsFinishing and calls the Finisher hook; this stub itself runs no pause, stop
        /// or destroy callback, while Android's Finish goes on to tear the activity down through
        /// them.
        /// </summary>
        public virtual void Finish() { IsFinishing = true; Finisher?.Invoke(this); }
        public void SetResult(Result resultCode) => SetResult(resultCode, null);
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityStarter?.Invoke(this, intent, requestCode);
        public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread) action();
            else new Handler(Looper.MainLooper).Post(action);
        }

        /// <summary>
        /// No prompt is shown: grantResults are the current CheckPermission outcomes, delivered at
        /// once when called on the main thread. Android asks the user and reports the answer later.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            RunOnUiThread(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => PackageManager.CheckPermission(p, PackageName)).ToArray()));

        protected virtual void OnCreate(Bundle savedInstanceState) => Application.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        protected virtual void OnStart() => Application.Dispatch(c => c.OnActivityStarted(this));
        protected virtual void OnRestart() { }
        protected virtual void OnResume() => Application.Dispatch(c => c.OnActivityResumed(this));
        protected virtual void OnPause() => Application.Dispatch(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => Application.Dispatch(c => c.OnActivityStopped(this));
        protected virtual void OnDestroy() { IsDestroyed = true; Application.Dispatch(c => c.OnActivityDestroyed(this)); }
        protected virtual void OnSaveInstanceState(Bundle outState) => Application.Dispatch(c => c.OnActivitySaveInstanceState(this, outState));
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }

        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformStart() => OnStart();
        public void PerformRestart() => OnRestart();
        public void PerformResume() => OnResume();
        public void PerformPause() => OnPause();
        public void PerformStop() => OnStop();
        public void PerformDestroy() => OnDestroy();
        public void PerformNewIntent(Intent intent) { Intent = intent; OnNewIntent(intent); }
        public void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public virtual void OnBackPressed() => Finish();
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual bool DispatchTouchEvent(MotionEvent ev) => OnTouchEvent(ev);
        public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e) => keyCode == Keycode.Back;
        public virtual bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back) return false;
            OnBackPressed();
            return true;
        }

        public virtual bool DispatchKeyEvent(KeyEvent e) =>
            e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : e.Action == KeyEventActions.Up && OnKeyUp(e.KeyCode, e);
    }

    sealed class HostWindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    [Flags]
    public enum ActionBarDisplayOptions { UseLogo = 1, ShowHome = 2, HomeAsUp = 4, ShowTitle = 8, ShowCustom = 16 }

    public partial class ActionBar : Java.Lang.Object
    {
        internal ActionBar() { }
        public View CustomView { get; set; }
        public ActionBarDisplayOptions DisplayOptions { get; set; } = ActionBarDisplayOptions.ShowHome | ActionBarDisplayOptions.ShowTitle;
        public string Title { get; set; }
        public bool IsShowing { get; private set; } = true;
        void flag(ActionBarDisplayOptions o, bool on) => DisplayOptions = on ? DisplayOptions | o : DisplayOptions & ~o;
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => flag(ActionBarDisplayOptions.HomeAsUp, showHomeAsUp);
        public void SetDisplayShowHomeEnabled(bool showHome) => flag(ActionBarDisplayOptions.ShowHome, showHome);
        public void SetDisplayShowTitleEnabled(bool showTitle) => flag(ActionBarDisplayOptions.ShowTitle, showTitle);
        public void SetDisplayShowCustomEnabled(bool showCustom) => flag(ActionBarDisplayOptions.ShowCustom, showCustom);
        public void SetDisplayUseLogoEnabled(bool useLogo) => flag(ActionBarDisplayOptions.UseLogo, useLogo);
        public void SetCustomView(View view) => CustomView = view;
        public void Show() => IsShowing = true;
        public void Hide() => IsShowing = false;
    }

    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        Window mWindow;
        bool mCancelable = true;
        IDialogInterfaceOnDismissListener mDismissListener;
        IDialogInterfaceOnCancelListener mCancelListener;

        public Dialog(Context context) { Context = context; }
        /// <summary>
        /// themeResId is ignored, unlike Android, which applies that theme to the dialog.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context) { }
        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler ShowEvent;
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        public Context Context { get; }
        public Window Window => mWindow ??= new Window(Context);
        public bool IsShowing { get; private set; }
        public string Title { get; private set; }
        public bool IsCancelable => mCancelable;

        public void SetContentView(int layoutResID) => Window.SetContentView(LayoutInflater.From(Context).Inflate(layoutResID, null));
        public void SetContentView(View view) => Window.SetContentView(view);
        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public virtual void SetTitle(string title) => Title = title;
        public virtual void SetTitle(int titleId) => Title = Context?.GetString(titleId);
        public void SetCancelable(bool flag) => mCancelable = flag;
        /// <summary>
        /// Empty body: the setting is dropped, unlike Android, where it decides whether a touch
        /// outside the dialog cancels it.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => mDismissListener = listener;
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => mCancelListener = listener;

        public static readonly List<Dialog> Showing = new List<Dialog>();

        /// <summary>
        /// No window is put on screen: showing only records the dialog in Showing and raises
        /// ShowEvent, while Android displays the dialog's window.
        /// </summary>
        public virtual void Show()
        {
            if (IsShowing) return;
            IsShowing = true;
            lock (Showing) Showing.Add(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            lock (Showing) Showing.Remove(this);
            new Handler(Looper.MainLooper).Post(() =>
            {
                DismissEvent?.Invoke(this, EventArgs.Empty);
                mDismissListener?.OnDismiss(this);
            });
        }

        public virtual void Cancel()
        {
            new Handler(Looper.MainLooper).Post(() =>
            {
                CancelEvent?.Invoke(this, EventArgs.Empty);
                mCancelListener?.OnCancel(this);
            });
            Dismiss();
        }

        public virtual void OnBackPressed() { if (mCancelable) Cancel(); }
    }

    public partial class AlertDialog : Dialog
    {
        readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> mButtons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

        protected AlertDialog(Context context) : base(context) { }
        protected AlertDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Message { get; private set; }
        public View View { get; private set; }
        public void SetMessage(string message) => Message = message;
        public void SetView(View view) => View = view;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => mButtons[whichButton] = (text, handler);
        public string GetButtonText(int whichButton) => mButtons.TryGetValue(whichButton, out var b) ? b.Text : null;

        /// <summary>
        /// Lays out only the custom view and the buttons, never the title or message, and only
        /// while the decor view is empty; Android's AlertDialog also shows its title and message.
        /// Ids come from Button1 - 1 - which, so which -1 gives Button1 and -2 gives Button1 + 1.
        /// </summary>
        public override void Show()
        {
            if (((ViewGroup)Window.DecorView).ChildCount == 0 && (View != null || mButtons.Count > 0))
            {
                var content = new Android.Widget.LinearLayout(Context) { Orientation = Android.Widget.Orientation.Vertical };
                if (View != null) content.AddView(View);
                foreach (int which in mButtons.Keys.OrderByDescending(k => k))
                {
                    var button = new Android.Widget.Button(Context) { Id = Android.Resource.Id.Button1 - 1 - which, Text = mButtons[which].Text };
                    button.Click += (s, e) => Click(which);
                    content.AddView(button);
                }
                Window.SetContentView(content);
            }
            base.Show();
        }

        public void Click(int whichButton)
        {
            if (mButtons.TryGetValue(whichButton, out var b)) b.Handler?.Invoke(this, new DialogClickEventArgs(whichButton));
            Dismiss();
        }

        public partial class Builder : Java.Lang.Object
        {
            readonly Context mContext;
            string mTitle, mMessage;
            View mView;
            bool mCancelable = true;
            readonly Dictionary<int, (string, EventHandler<DialogClickEventArgs>)> mButtons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

            public Builder(Context context) { mContext = context; }
            /// <summary>
            /// themeResId is ignored here as well, unlike Android, which themes the dialog it
            /// builds.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context) { }
            public Context Context => mContext;

            public Builder SetTitle(string title) { mTitle = title; return this; }
            public Builder SetTitle(int titleId) => SetTitle(mContext.GetString(titleId));
            public Builder SetMessage(string message) { mMessage = message; return this; }
            public Builder SetMessage(int messageId) => SetMessage(mContext.GetString(messageId));
            public Builder SetView(View view) { mView = view; return this; }
            public Builder SetCancelable(bool cancelable) { mCancelable = cancelable; return this; }
            Builder button(int which, string text, EventHandler<DialogClickEventArgs> handler) { mButtons[which] = (text, handler); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => button((int)DialogButtonType.Positive, text, handler);
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(mContext.GetString(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => button((int)DialogButtonType.Negative, text, handler);
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(mContext.GetString(textId), handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => button((int)DialogButtonType.Neutral, text, handler);

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(mContext);
                dialog.SetTitle(mTitle);
                dialog.SetMessage(mMessage);
                dialog.SetView(mView);
                dialog.SetCancelable(mCancelable);
                foreach (var b in mButtons) dialog.SetButton(b.Key, b.Value.Item1, b.Value.Item2);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    public partial class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public bool Indeterminate { get; set; }

        public static ProgressDialog Show(Context context, string title, string message) => Show(context, title, message, false, false);
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate) => Show(context, title, message, indeterminate, false);
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable)
        {
            var dialog = new ProgressDialog(context) { Indeterminate = indeterminate };
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.SetCancelable(cancelable);
            dialog.Show();
            return dialog;
        }
    }

    public partial class DatePickerDialog : AlertDialog
    {
        public interface IOnDateSetListener : IJavaObject
        {
            void OnDateSet(Android.Widget.DatePicker view, int year, int month, int dayOfMonth);
        }

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : this(context, 0, listener, year, month, dayOfMonth) { }
        public DatePickerDialog(Context context, int themeResId, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            DatePicker = new Android.Widget.DatePicker(context) { Id = Com.Android.Internal.Resource.Id.datePicker };
            UpdateDate(year, monthOfYear, dayOfMonth);
            SetView(DatePicker);
            // Button labels are fixed English text, whereas Android's DatePickerDialog takes them
            // from localized resources.
            SetButton((int)DialogButtonType.Positive, "OK", (s, e) => listener?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
            SetButton((int)DialogButtonType.Negative, "Cancel", null);
        }

        public Android.Widget.DatePicker DatePicker { get; }
        public int Year { get; private set; }
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }
        public void UpdateDate(int year, int month, int dayOfMonth) { Year = year; Month = month; DayOfMonth = dayOfMonth; DatePicker.UpdateDate(year, month, dayOfMonth); }
    }

    public partial class TimePickerDialog : AlertDialog
    {
        public interface IOnTimeSetListener : IJavaObject
        {
            void OnTimeSet(Android.Widget.TimePicker view, int hourOfDay, int minute);
        }

        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : this(context, 0, listener, hourOfDay, minute, is24HourView) { }
        public TimePickerDialog(Context context, int themeResId, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            mPicker = new Android.Widget.TimePicker(context) { Id = Com.Android.Internal.Resource.Id.timePicker };
            UpdateTime(hourOfDay, minute);
            SetView(mPicker);
            SetButton((int)DialogButtonType.Positive, "OK", (s, e) => listener?.OnTimeSet(mPicker, mPicker.Hour, mPicker.Minute));
            SetButton((int)DialogButtonType.Negative, "Cancel", null);
        }

        public int HourOfDay { get; private set; }
        public int Minute { get; private set; }
        readonly Android.Widget.TimePicker mPicker;
        public void UpdateTime(int hourOfDay, int minuteOfHour) { HourOfDay = hourOfDay; Minute = minuteOfHour; mPicker.Hour = hourOfDay; mPicker.Minute = minuteOfHour; }
    }

    public partial class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Activity Activity { get; internal set; }
        public string Tag { get; internal set; }
        public Bundle Arguments { get; set; }
        public virtual void OnCreate(Bundle savedInstanceState) { }
    }

    public partial class DialogFragment : Fragment
    {
        public DialogFragment() { }
        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public virtual void Show(FragmentManager manager, string tag)
        {
            // Runs OnCreate and OnCreateDialog at once and passes Arguments as the saved state.
            // Android passes the saved state instead (null on a fresh fragment) and commits the
            // fragment through a transaction later.
            Activity = manager.Activity;
            Tag = tag;
            OnCreate(Arguments);
            Dialog = OnCreateDialog(null);
            Dialog?.SetCancelable(Cancelable);
            Dialog?.Show();
        }

        public virtual void Dismiss() => Dialog?.Dismiss();
    }

    public partial class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager(Activity activity) { Activity = activity; }
        internal Activity Activity { get; }
    }

    public enum NotificationImportance { Unspecified = -1000, None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    [Flags]
    public enum NotificationFlags { ShowLights = 1, OngoingEvent = 2, Insistent = 4, OnlyAlertOnce = 8, AutoCancel = 16, NoClear = 32, ForegroundService = 64 }

    [Flags]
    public enum PendingIntentFlags
    {
        Mutable = 0x02000000, Immutable = 0x04000000, UpdateCurrent = 0x08000000, CancelCurrent = 0x10000000,
        NoCreate = 0x20000000, OneShot = 0x40000000
    }

    public sealed partial class PendingIntent : Java.Lang.Object, IParcelable
    {
        PendingIntent(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            Context = context; RequestCode = requestCode; Intent = intent; Flags = flags;
        }

        public Context Context { get; }
        public int RequestCode { get; }
        public Intent Intent { get; }
        public PendingIntentFlags Flags { get; }

        /// <summary>
        /// Flags are stored but never acted on: each call makes a new PendingIntent, so NoCreate
        /// never yields null and UpdateCurrent changes nothing, unlike Android.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, requestCode, new Intent(intent), flags);

        public void Send() => Context.StartActivity(new Intent(Intent));
    }

    public partial class NotificationChannel : Java.Lang.Object, IParcelable
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; set; }
        public NotificationImportance Importance { get; set; }
        public string Description { get; set; }
        public bool CanShowBadge { get; private set; } = true;
        public void SetShowBadge(bool showBadge) => CanShowBadge = showBadge;
    }

    public partial class Notification : Java.Lang.Object, IParcelable
    {
        public const string ExtraTitle = "android.title";
        public const string ExtraText = "android.text";
        public const string ExtraBigText = "android.bigText";

        public NotificationFlags Flags { get; set; }
        public PendingIntent ContentIntent { get; set; }
        public Bundle Extras { get; set; } = new Bundle();
        public string ChannelId { get; set; }
        public int Icon { get; set; }
        public int Priority { get; set; }
        public int Visibility { get; set; }
        public long[] Vibrate { get; set; }
        public Android.Net.Uri Sound { get; set; }
        public long When { get; set; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public partial class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<int, Notification> mActive = new Dictionary<int, Notification>();
        readonly Dictionary<string, NotificationChannel> mChannels = new Dictionary<string, NotificationChannel>();

        public IReadOnlyDictionary<int, Notification> Active { get { lock (mActive) return new Dictionary<int, Notification>(mActive); } }

        public void Notify(int id, Notification notification) { lock (mActive) mActive[id] = notification; }
        /// <summary>
        /// The tag is ignored, so tagged and untagged notifications with the same id replace each
        /// other; Android keys them by tag and id together.
        /// </summary>
        public void Notify(string tag, int id, Notification notification) => Notify(id, notification);
        public void Cancel(int id) { lock (mActive) mActive.Remove(id); }
        /// <summary>
        /// The tag is ignored here too: this removes whatever is stored under the id, whichever tag
        /// it was posted with.
        /// </summary>
        public void Cancel(string tag, int id) => Cancel(id);
        public void CancelAll() { lock (mActive) mActive.Clear(); }
        /// <summary>
        /// Always true, unlike Android, where it reflects whether the user has blocked the app's
        /// notifications.
        /// </summary>
        public bool AreNotificationsEnabled() => true;
        public void CreateNotificationChannel(NotificationChannel channel) { lock (mChannels) mChannels[channel.Id] = channel; }
        public NotificationChannel GetNotificationChannel(string channelId) { lock (mChannels) return mChannels.TryGetValue(channelId, out var c) ? c : null; }
    }

    public partial class UiModeManager : Java.Lang.Object
    {
        public UiMode CurrentModeType { get; set; } = UiMode.TypeNormal;
    }
}
