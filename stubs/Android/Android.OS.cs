// Stand-in for Mono.Android's Android.OS namespace (Bundle, Handler/Looper/Message, Build, Environment...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Runtime;

namespace Android.OS
{
    public interface IParcelable : IJavaObject { }

    public interface IBinder : IJavaObject { }

    public partial class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> mValues = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle b) { if (b != null) PutAll(b); }
        public Bundle(int capacity) { }
        public int Size() => mValues.Count;
        public bool IsEmpty => mValues.Count == 0;
        public bool ContainsKey(string key) => key != null && mValues.ContainsKey(key);
        public ICollection<string> KeySet() => mValues.Keys.ToList();
        public void Remove(string key) => mValues.Remove(key);
        public void Clear() => mValues.Clear();
        public void PutAll(Bundle b) { foreach (var kv in b.mValues) mValues[kv.Key] = kv.Value; }
        public object GetValue(string key) => key != null && mValues.TryGetValue(key, out var v) ? v : null;
        public void PutValue(string key, object value) => mValues[key] = value;
        T get<T>(string key, T def) => GetValue(key) is T t ? t : def;

        public void PutString(string key, string value) => mValues[key] = value;
        public string GetString(string key) => get<string>(key, null);
        public string GetString(string key, string defaultValue) => get(key, defaultValue);
        public void PutBoolean(string key, bool value) => mValues[key] = value;
        public bool GetBoolean(string key) => get(key, false);
        public bool GetBoolean(string key, bool defaultValue) => get(key, defaultValue);
        public void PutInt(string key, int value) => mValues[key] = value;
        public int GetInt(string key) => get(key, 0);
        public int GetInt(string key, int defaultValue) => get(key, defaultValue);
        public void PutLong(string key, long value) => mValues[key] = value;
        public long GetLong(string key) => get(key, 0L);
        public long GetLong(string key, long defaultValue) => get(key, defaultValue);
        public void PutFloat(string key, float value) => mValues[key] = value;
        public float GetFloat(string key) => get(key, 0f);
        public void PutDouble(string key, double value) => mValues[key] = value;
        public double GetDouble(string key) => get(key, 0d);
        public void PutStringArray(string key, string[] value) => mValues[key] = value;
        public string[] GetStringArray(string key) => get<string[]>(key, null);
        public void PutBooleanArray(string key, bool[] value) => mValues[key] = value;
        public bool[] GetBooleanArray(string key) => get<bool[]>(key, null);
        public void PutByteArray(string key, byte[] value) => mValues[key] = value;
        public byte[] GetByteArray(string key) => get<byte[]>(key, null);
        public void PutBundle(string key, Bundle value) => mValues[key] = value;
        public Bundle GetBundle(string key) => get<Bundle>(key, null);
        public void PutParcelable(string key, IParcelable value) => mValues[key] = value;
        public Java.Lang.Object GetParcelable(string key) => get<Java.Lang.Object>(key, null);
        public override string ToString() => "Bundle[{" + string.Join(", ", mValues.Select(kv => kv.Key + "=" + show(kv.Value))) + "}]";
        static string show(object v) => v is System.Collections.IEnumerable e && !(v is string) ? "[" + string.Join(", ", e.Cast<object>()) + "]" : v?.ToString();
    }

    public enum BuildVersionCodes
    {
        Base = 1, IceCreamSandwich = 14, JellyBean = 16, Kitkat = 19, Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25,
        O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31, SV2 = 32, Tiramisu = 33, UpsideDownCake = 34, CurDevelopment = 10000
    }

    public partial class Build : Java.Lang.Object
    {
        public static string Manufacturer { get; set; } = "DorriTor";
        public static string Model { get; set; } = "Host";
        public static string Product { get; set; } = "dorritor_host";
        public static string Brand { get; set; } = "DorriTor";
        public static string Device { get; set; } = "host";

        public partial class VERSION : Java.Lang.Object
        {
            /// <summary>
            /// Settable and API 33 by default, while on Android it is read-only and reports the
            /// device's level.
            /// </summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Tiramisu;
            public static string Release { get; set; } = "13";
            public static string Codename { get; set; } = "REL";
        }
    }

    public partial class Environment : Java.Lang.Object
    {
        public const string DirectoryMovies = "Movies";
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryDownloads = "Download";
        public const string DirectoryDcim = "DCIM";
        public const string DirectoryMusic = "Music";
        public const string MediaMounted = "mounted";
        /// <summary>
        /// Always mounted, whatever the host storage.
        /// </summary>
        public static string ExternalStorageState => MediaMounted;
        public static Java.IO.File ExternalStorageDirectory => Android.App.Application.DataFolder("external");
        public static Java.IO.File DataDirectory => Android.App.Application.DataFolder("data");
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => Android.App.Application.DataFolder(Path.Combine("external", type ?? ""));
    }

    public partial class StatFs : Java.Lang.Object
    {
        readonly string mPath;
        public StatFs(string path) { mPath = path; }
        DriveInfo drive() { try { return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(mPath)) ?? "/"); } catch { return null; } }
        /// <summary>
        /// Fixed at 4096 rather than the file system's block size, so the counts are the host
        /// drive's bytes ÷ 4096, e.g. 1 GiB free gives 262144 blocks.
        /// </summary>
        public long BlockSizeLong => 4096;
        public long AvailableBlocksLong => (drive()?.AvailableFreeSpace ?? 0) / BlockSizeLong;
        public long BlockCountLong => (drive()?.TotalSize ?? 0) / BlockSizeLong;
        public long FreeBlocksLong => (drive()?.TotalFreeSpace ?? 0) / BlockSizeLong;
    }

    public partial class ParcelFileDescriptor : Java.Lang.Object, IParcelable
    {
        public ParcelFileDescriptor(string path, string mode) { Path = path; Mode = mode; }
        public string Path { get; }
        public string Mode { get; }
        public Java.IO.FileDescriptor FileDescriptor => new Java.IO.FileDescriptor(Path);
        public bool IsClosed { get; private set; }
        public void Close() { IsClosed = true; }
    }

    public partial class VibrationEffect : Java.Lang.Object, IParcelable
    {
        public const int DefaultAmplitude = -1;
        public long Duration { get; private set; }
        public int Amplitude { get; private set; }
        public static VibrationEffect CreateOneShot(long milliseconds, int amplitude) => new VibrationEffect { Duration = milliseconds, Amplitude = amplitude };
    }

    public partial class Vibrator : Java.Lang.Object
    {
        /// <summary>
        /// Always true, and Vibrate only records the duration; nothing vibrates.
        /// </summary>
        public bool HasVibrator => true;
        public long LastDuration { get; private set; }
        public void Vibrate(long milliseconds) { LastDuration = milliseconds; }
        public void Vibrate(VibrationEffect vibe) { LastDuration = vibe?.Duration ?? 0; }
        public void Cancel() { }
    }

    public sealed partial class Message : Java.Lang.Object, IParcelable
    {
        public int What;
        public int Arg1;
        public int Arg2;
        public Java.Lang.Object Obj;
        public Handler Target { get; set; }
        public Bundle Data { get; set; } = new Bundle();
        public Message() { }
        /// <summary>
        /// Allocates a new message each time, while Android hands out pooled messages, and Recycle
        /// does nothing here.
        /// </summary>
        public static Message Obtain() => new Message();
        public static Message Obtain(Handler h) => new Message { Target = h };
        public static Message Obtain(Handler h, int what) => new Message { Target = h, What = what };
        public void SendToTarget() => Target?.SendMessage(this);
        public void Recycle() { }
    }

    public sealed partial class Looper : Java.Lang.Object
    {
        public static Action<Action> UiDispatcher = a => a();

        sealed class Entry { public Handler H; public Message M; public Action A; public DateTime When; }

        static readonly Looper sMain = new Looper(true);
        [ThreadStatic] static Looper sMy;
        readonly bool mIsMain;
        readonly List<Entry> mQueue = new List<Entry>();
        bool mQuit;

        Looper(bool isMain) { mIsMain = isMain; }

        public static Looper MainLooper => sMain;
        public static Looper MyLooper() => sMy;
        public Java.Lang.Thread Thread { get; private set; }
        public bool IsCurrentThread => sMy == this;

        public static void Prepare() { sMy ??= new Looper(false) { Thread = Java.Lang.Thread.CurrentThread() }; }
        public static void PrepareMainLooper() { sMain.Thread = Java.Lang.Thread.CurrentThread(); sMy = sMain; }

        public static void Loop()
        {
            var me = sMy;
            // Returns at once for the main looper, whose entries run through UiDispatcher instead,
            // while Android's loop blocks until quit.
            if (me == null || me.mIsMain) return;
            while (true)
            {
                Entry next;
                lock (me.mQueue)
                {
                    while (!me.mQuit && (me.mQueue.Count == 0 || me.mQueue[0].When > DateTime.UtcNow))
                    {
                        var wait = me.mQueue.Count == 0 ? Timeout.InfiniteTimeSpan : me.mQueue[0].When - DateTime.UtcNow;
                        Monitor.Wait(me.mQueue, wait < TimeSpan.Zero ? TimeSpan.Zero : wait);
                    }
                    if (me.mQuit) return;
                    next = me.mQueue[0];
                    me.mQueue.RemoveAt(0);
                }
                run(next);
            }
        }

        public void Quit() { lock (mQueue) { mQuit = true; mQueue.Clear(); Monitor.PulseAll(mQueue); } }
        /// <summary>
        /// Same as Quit here, so entries already due are dropped, while Android's QuitSafely still
        /// delivers those.
        /// </summary>
        public void QuitSafely() => Quit();

        static void run(Entry e)
        {
            if (e.A != null) e.A();
            else e.H?.DispatchMessage(e.M);
        }

        internal void Enqueue(Handler h, Message m, Action a, long delayMillis)
        {
            var e = new Entry { H = h, M = m, A = a, When = DateTime.UtcNow.AddMilliseconds(Math.Max(0, delayMillis)) };
            lock (mQueue)
            {
                if (mQuit) return;
                int i = mQueue.FindIndex(x => x.When > e.When);
                mQueue.Insert(i < 0 ? mQueue.Count : i, e);
                Monitor.PulseAll(mQueue);
            }
            if (!mIsMain) return;
            Action fire = () =>
            {
                lock (mQueue) { if (!mQueue.Remove(e)) return; }
                UiDispatcher(() => run(e));
            };
            // On the main looper, zero delay runs the entry through UiDispatcher right away, by
            // default inline before Post returns, where Android always queues it; a delay starts a
            // timer instead.
            if (delayMillis <= 0) fire();
            else System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(_ => fire());
        }

        internal void Remove(Handler h, Predicate<Message> match, Action a)
        {
            lock (mQueue) mQueue.RemoveAll(x => x.H == h && ((a != null && x.A == a) || (match != null && x.M != null && match(x.M))));
        }

        internal bool Has(Handler h, Predicate<Message> match)
        {
            lock (mQueue) return mQueue.Exists(x => x.H == h && x.M != null && match(x.M));
        }
    }

    public partial class Handler : Java.Lang.Object
    {
        public interface ICallback : IJavaObject
        {
            bool HandleMessage(Message msg);
        }

        readonly ICallback mCallback;
        readonly Action<Message> mHandler;

        /// <summary>
        /// Falls back to the main looper on a thread with no Looper, where Android's constructor
        /// throws.
        /// </summary>
        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper) { }
        public Handler(Looper looper) { Looper = looper ?? Looper.MainLooper; }
        public Handler(Looper looper, ICallback callback) : this(looper) { mCallback = callback; }
        public Handler(ICallback callback) : this() { mCallback = callback; }
        public Handler(Action<Message> handler) : this() { mHandler = handler; }
        protected Handler(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Looper = Looper.MainLooper; }

        public Looper Looper { get; }

        public bool Post(Action action) { Looper.Enqueue(this, null, action, 0); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Looper.Enqueue(this, null, action, delayMillis); return true; }
        public void RemoveCallbacks(Action action) => Looper.Remove(this, null, action);
        /// <summary>
        /// Posted actions carry no Message, so they survive even a null token, while Android's null
        /// token removes all callbacks and messages.
        /// </summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) => Looper.Remove(this, m => token == null || m.Obj == token, null);

        public Message ObtainMessage() => Message.Obtain(this);
        public Message ObtainMessage(int what) => Message.Obtain(this, what);
        public Message ObtainMessage(int what, Java.Lang.Object obj) => new Message { Target = this, What = what, Obj = obj };
        public Message ObtainMessage(int what, int arg1, int arg2) => new Message { Target = this, What = what, Arg1 = arg1, Arg2 = arg2 };

        public bool SendMessage(Message msg) => SendMessageDelayed(msg, 0);
        public bool SendMessageDelayed(Message msg, long delayMillis) { msg.Target = this; Looper.Enqueue(this, msg, null, delayMillis); return true; }
        public bool SendEmptyMessage(int what) => SendMessage(ObtainMessage(what));
        public bool SendEmptyMessageDelayed(int what, long delayMillis) => SendMessageDelayed(ObtainMessage(what), delayMillis);
        public void RemoveMessages(int what) => Looper.Remove(this, m => m.What == what, null);
        public bool HasMessages(int what) => Looper.Has(this, m => m.What == what);

        public virtual void DispatchMessage(Message msg)
        {
            if (mCallback != null && mCallback.HandleMessage(msg)) return;
            if (mHandler != null) mHandler(msg);
            else HandleMessage(msg);
        }

        public virtual void HandleMessage(Message msg) { }
    }

    public partial class HandlerThread : Java.Lang.Thread
    {
        readonly ManualResetEventSlim mReady = new ManualResetEventSlim();
        Looper mLooper;

        public HandlerThread(string name) : base(name) { }
        public HandlerThread(string name, int priority) : base(name) { }
        protected HandlerThread(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Waits until Run has prepared the looper, forever if the thread never starts, while
        /// Android returns null for a thread that is not alive.
        /// </summary>
        public Looper Looper { get { mReady.Wait(); return mLooper; } }

        protected virtual void OnLooperPrepared() { }

        public override void Run()
        {
            Looper.Prepare();
            mLooper = Looper.MyLooper();
            mReady.Set();
            OnLooperPrepared();
            Looper.Loop();
        }

        public bool Quit() { mLooper?.Quit(); return mLooper != null; }
        public bool QuitSafely() => Quit();
    }
}
