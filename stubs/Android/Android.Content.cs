// Stand-in for Mono.Android's Android.Content and Android.Content.PM namespaces (Context, Intent, ContentResolver...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";
        public const string TelephonyService = "phone";
        public const string VibratorService = "vibrator";
        public const string UiModeService = "uimode";
        public const string WindowService = "window";
        public const string AudioService = "audio";

        public static Action<Context, Intent, int> ActivityStarter;
        static readonly Dictionary<string, Java.Lang.Object> sServices = new Dictionary<string, Java.Lang.Object>();
        static readonly PackageManager sPackageManager = new PackageManager();
        static readonly ContentResolver sContentResolver = new ContentResolver();

        protected Context() { }
        protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public virtual Context ApplicationContext => Application.Context;
        public virtual string PackageName => Application.AppPackageName;
        public virtual Resources Resources => Resources.System;
        public virtual Resources.Theme Theme => Resources.DefaultTheme;
        public virtual PackageManager PackageManager => sPackageManager;
        public virtual ContentResolver ContentResolver => sContentResolver;
        public virtual Looper MainLooper => Looper.MainLooper;
        public virtual Java.IO.File FilesDir => Application.DataFolder("files");
        public virtual Java.IO.File CacheDir => Application.DataFolder("cache");
        public virtual Java.IO.File GetExternalFilesDir(string type) =>
            Application.DataFolder(Path.Combine("external", "Android", "data", PackageName, "files", type ?? ""));

        /// <summary>
        /// Unlike Android, a missing strings.xml entry makes the string fall back to the entry name
        /// instead of throwing. Only the escapes \' and \n are undone.
        /// </summary>
        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);

        /// <summary>
        /// Only the services listed below exist, and one instance of each is shared by every
        /// Context. Any other name, including WindowService and AudioService, gives null, where
        /// Android returns a manager.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            if (name == LayoutInflaterService) return Android.Views.LayoutInflater.From(this);
            lock (sServices)
            {
                if (!sServices.TryGetValue(name ?? "", out var service))
                {
                    service = name switch
                    {
                        ConnectivityService => new Android.Net.ConnectivityManager(),
                        NotificationService => new NotificationManager(),
                        TelephonyService => new Android.Telephony.TelephonyManager(),
                        VibratorService => new Vibrator(),
                        UiModeService => new UiModeManager(),
                        InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                        _ => null
                    };
                    if (service != null) sServices[name] = service;
                }
                return service;
            }
        }

        /// <summary>
        /// Android launches the activity itself; here the intent only goes to the ActivityStarter
        /// hook, and nothing happens if no hook is set.
        /// </summary>
        public virtual void StartActivity(Intent intent) => ActivityStarter?.Invoke(this, intent, -1);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
    }

    public partial class ContextWrapper : Context
    {
        public ContextWrapper() { }
        public ContextWrapper(Context baseContext) { BaseContext = baseContext; }
        protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public Context BaseContext { get; protected set; }
        protected virtual void AttachBaseContext(Context @base) { BaseContext = @base; }
    }

    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000, SingleTop = 0x20000000, NewTask = 0x10000000, MultipleTask = 0x08000000, ClearTop = 0x04000000,
        ForwardResult = 0x02000000, ReorderToFront = 0x00020000, NoAnimation = 0x00010000, ClearTask = 0x00008000,
        GrantReadUriPermission = 0x00000001, GrantWriteUriPermission = 0x00000002
    }

    public partial class ComponentName : Java.Lang.Object, IParcelable
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public ComponentName(Context context, Type type) : this(context?.PackageName, type.FullName) { Type = type; }
        public string PackageName { get; }
        public string ClassName { get; }
        public Type Type { get; }
        /// <summary>
        /// This returns the full class name, while Android drops the package prefix when the class
        /// lies inside the package.
        /// </summary>
        public string ShortClassName => ClassName;
    }

    public partial class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        Bundle mExtras;
        readonly List<string> mCategories = new List<string>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
        public Intent(Intent o)
        {
            Action = o.Action; Data = o.Data; Type = o.Type; Flags = o.Flags; Component = o.Component;
            mCategories.AddRange(o.mCategories);
            if (o.mExtras != null) mExtras = new Bundle(o.mExtras);
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public ComponentName Component { get; set; }
        public ICollection<string> Categories => mCategories.Count == 0 ? null : mCategories.ToList();
        public Bundle Extras => mExtras == null ? null : new Bundle(mExtras);

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; Type = null; return this; }
        public Intent SetType(string type) { Type = type; Data = null; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { if (!mCategories.Contains(category)) mCategories.Add(category); return this; }
        public bool HasCategory(string category) => mCategories.Contains(category);
        public Intent SetClass(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);

        Intent put(string name, object value) { (mExtras ??= new Bundle()).PutValue(name, value); return this; }
        public Intent PutExtra(string name, string value) => put(name, value);
        public Intent PutExtra(string name, string[] value) => put(name, value);
        public Intent PutExtra(string name, bool value) => put(name, value);
        public Intent PutExtra(string name, int value) => put(name, value);
        public Intent PutExtra(string name, int[] value) => put(name, value);
        public Intent PutExtra(string name, long value) => put(name, value);
        public Intent PutExtra(string name, float value) => put(name, value);
        public Intent PutExtra(string name, double value) => put(name, value);
        public Intent PutExtra(string name, byte[] value) => put(name, value);
        public Intent PutExtra(string name, Bundle value) => put(name, value);
        public Intent PutExtra(string name, IParcelable value) => put(name, value);
        public Intent PutExtras(Bundle extras) { if (extras != null) (mExtras ??= new Bundle()).PutAll(extras); return this; }
        public Intent PutExtras(Intent src) => PutExtras(src?.mExtras);
        public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value) => put(name, value);
        public Intent PutStringArrayListExtra(string name, IList<string> value) => put(name, value);
        public void RemoveExtra(string name) => mExtras?.Remove(name);
        public bool HasExtra(string name) => mExtras != null && mExtras.ContainsKey(name);

        T get<T>(string name, T def) => mExtras?.GetValue(name) is T t ? t : def;
        public string GetStringExtra(string name) => get<string>(name, null);
        public string[] GetStringArrayExtra(string name) => get<string[]>(name, null);
        public bool GetBooleanExtra(string name, bool defaultValue) => get(name, defaultValue);
        public int GetIntExtra(string name, int defaultValue) => get(name, defaultValue);
        public int[] GetIntArrayExtra(string name) => get<int[]>(name, null);
        public long GetLongExtra(string name, long defaultValue) => get(name, defaultValue);
        public float GetFloatExtra(string name, float defaultValue) => get(name, defaultValue);
        public double GetDoubleExtra(string name, double defaultValue) => get(name, defaultValue);
        public byte[] GetByteArrayExtra(string name) => get<byte[]>(name, null);
        public Bundle GetBundleExtra(string name) => get<Bundle>(name, null);
        public Java.Lang.Object GetParcelableExtra(string name) => get<Java.Lang.Object>(name, null);
        public IList<IParcelable> GetParcelableArrayListExtra(string name) => get<IList<IParcelable>>(name, null);
        public IList<string> GetStringArrayListExtra(string name) => get<IList<string>>(name, null);

        public override string ToString() =>
            "Intent { " + string.Join(" ", new[] { Action == null ? null : "act=" + Action, Data == null ? null : "dat=" + Data,
                Type == null ? null : "typ=" + Type, Component == null ? null : "cmp=" + Component.ClassName, mExtras == null ? null : "extras=" + mExtras }
                .Where(s => s != null)) + " }";
    }

    public partial class ContentValues : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> mValues = new Dictionary<string, object>();
        public ContentValues() { }
        public ContentValues(int size) { }
        public ContentValues(ContentValues from) { foreach (var kv in from.mValues) mValues[kv.Key] = kv.Value; }
        public int Size() => mValues.Count;
        public void Clear() => mValues.Clear();
        public bool ContainsKey(string key) => mValues.ContainsKey(key);
        public void Remove(string key) => mValues.Remove(key);
        public ICollection<string> KeySet() => mValues.Keys.ToList();
        public object Get(string key) => mValues.TryGetValue(key, out var v) ? v : null;
        public string GetAsString(string key) => Get(key)?.ToString();
        public void Put(string key, string value) => mValues[key] = value;
        public void Put(string key, int value) => mValues[key] = value;
        public void Put(string key, long value) => mValues[key] = value;
        public void Put(string key, bool value) => mValues[key] = value;
        public void Put(string key, float value) => mValues[key] = value;
        public void Put(string key, double value) => mValues[key] = value;
        public void Put(string key, byte[] value) => mValues[key] = value;
    }

    public partial class ContentResolver : Java.Lang.Object
    {
        static string pathOf(Android.Net.Uri uri) => uri?.Path;

        /// <summary>
        /// Android's media store returns a content URI. Here an empty file is written under the app
        /// data folder's external/&lt;relative path or last URI segment&gt; directory, and a file
        /// URI to it is returned. Without a display name, the file gets a random name plus an
        /// extension taken from the MIME type.
        /// </summary>
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            string dir = values?.GetAsString(Android.Provider.MediaStore.MediaColumns.RelativePath) ?? url?.LastPathSegment ?? "media";
            string name = values?.GetAsString(Android.Provider.MediaStore.MediaColumns.DisplayName) ?? Guid.NewGuid().ToString("N");
            string mime = values?.GetAsString(Android.Provider.MediaStore.MediaColumns.MimeType);
            if (mime != null && !Path.HasExtension(name)) name += "." + (mime == "image/jpeg" ? "jpg" : mime.Substring(mime.IndexOf('/') + 1));
            string folder = Android.App.Application.DataFolder(Path.Combine("external", dir)).AbsolutePath;
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, Array.Empty<byte>());
            return Android.Net.Uri.FromFile(new Java.IO.File(path));
        }

        /// <summary>
        /// Nothing is written. The result is 1 only when the file behind the URI exists, and the
        /// where clause and its arguments are ignored.
        /// </summary>
        public int Update(Android.Net.Uri uri, ContentValues values, string where, string[] selectionArgs) => File.Exists(pathOf(uri)) ? 1 : 0;

        /// <summary>
        /// The where clause and its arguments are ignored, so this deletes just the file behind the
        /// URI.
        /// </summary>
        public int Delete(Android.Net.Uri url, string where, string[] selectionArgs)
        {
            string path = pathOf(url);
            if (!File.Exists(path)) return 0;
            File.Delete(path);
            return 1;
        }

        /// <summary>
        /// The selection and sort order are ignored. A non-null URI gives one row, with every
        /// requested column set to the URI's path.
        /// </summary>
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var cursor = new MatrixCursor(projection ?? new[] { Android.Provider.MediaStore.MediaColumns.Data });
            if (uri != null) cursor.AddRow(cursor.ColumnNames.Select(c => (object)pathOf(uri)).ToArray());
            return cursor;
        }

        public Stream OpenOutputStream(Android.Net.Uri uri) => new FileStream(pathOf(uri), FileMode.Create, FileAccess.Write);
        public Stream OpenInputStream(Android.Net.Uri uri) => new FileStream(pathOf(uri), FileMode.Open, FileAccess.Read);
        public ParcelFileDescriptor OpenFileDescriptor(Android.Net.Uri uri, string mode) => new ParcelFileDescriptor(pathOf(uri), mode);
    }

    public interface IDialogInterface : IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnDismissListener : IJavaObject
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnCancelListener : IJavaObject
    {
        void OnCancel(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnClickListener : IJavaObject
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public enum DialogButtonType { Negative = -2, Neutral = -3, Positive = -1 }

    public partial class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Mcc = 0x1, Mnc = 0x2, Locale = 0x4, Touchscreen = 0x8, Keyboard = 0x10, KeyboardHidden = 0x20, Navigation = 0x40,
        Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800,
        Density = 0x1000, LayoutDirection = 0x2000, FontScale = 0x40000000
    }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, FullSensor = 10 }

    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum PackageInfoFlags { None = 0, Activities = 1, MetaData = 128, Permissions = 4096 }

    public partial class PackageInfo : Java.Lang.Object, IParcelable
    {
        public string PackageName;
        public string VersionName;
        public int VersionCode;
        public long LongVersionCode => VersionCode;
    }

    public partial class PackageManager : Java.Lang.Object
    {
        static readonly System.Xml.Linq.XNamespace sAndroid = "http://schemas.android.com/apk/res/android";
        static readonly Lazy<System.Xml.Linq.XElement> sManifest = new Lazy<System.Xml.Linq.XElement>(() =>
        {
            string path = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            return File.Exists(path) ? System.Xml.Linq.XDocument.Load(path).Root : new System.Xml.Linq.XElement("manifest");
        });
        /// <summary>
        /// Any package name is accepted, and the version is read from the AndroidManifest.xml next
        /// to the program; with no manifest, the name is null and the code is 0. Android throws for
        /// a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            new PackageInfo { PackageName = packageName, VersionName = (string)sManifest.Value.Attribute(sAndroid + "versionName"), VersionCode = (int?)sManifest.Value.Attribute(sAndroid + "versionCode") ?? 0 };
        /// <summary>
        /// A permission counts as granted whenever the manifest declares it. Android also requires
        /// a runtime grant for dangerous permissions.
        /// </summary>
        public Permission CheckPermission(string permName, string packageName)
        {
            bool declared = sManifest.Value.Elements("uses-permission").Any(e => (string)e.Attribute(sAndroid + "name") == permName);
            return declared ? Permission.Granted : Permission.Denied;
        }
    }
}
