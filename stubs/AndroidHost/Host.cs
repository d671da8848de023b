// The host: plays Android's part for the app (application, activity stack, the single UI thread, the screen, input).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    public sealed class Host
    {
        const string LeanbackLauncher = "android.intent.category.LEANBACK_LAUNCHER";
        public const string FcmToken = "dorritor-host-fcm-token";

        readonly TextWriter mOut;
        readonly BlockingCollection<Action> mQueue = new BlockingCollection<Action>();
        readonly List<Activity> mStack = new List<Activity>();
        readonly Dictionary<Activity, (Activity Caller, int Code)> mResultTo = new Dictionary<Activity, (Activity, int)>();
        (Activity Caller, int Code)? mPendingPick;
        Firebase.Messaging.FirebaseMessagingService mMessaging;
        int mNotificationId;
        Thread mUiThread;
        long mRan;

        public Host(TextWriter output) { mOut = output; }

        public string DataDir { get; set; }
        public string MicFile { get; set; }
        public bool Television { get; set; }
        public Assembly App { get; } = Assembly.Load("DorriTor");
        public Application Application { get; private set; }
        public Activity Top { get { lock (mStack) return mStack.LastOrDefault(); } }
        public IReadOnlyList<Activity> Activities { get { lock (mStack) return mStack.ToList(); } }

        public void Launch(string activity = null, params string[] extras)
        {
            Application.DataRoot = DataDir ??= Path.Combine(Path.GetTempPath(), "dorritor-data");
            Directory.CreateDirectory(DataDir);
            Android.Media.AudioRecord.MicFile = MicFile;
            Looper.UiDispatcher = Post;
            View.PostHook = (a, delay) => new Handler(Looper.MainLooper).PostDelayed(a, delay);
            Context.ActivityStarter = (from, intent, code) => Post(() => StartActivity(from, intent, code));
            Activity.Finisher = a => Post(() => FinishActivity(a));
            mUiThread = new Thread(Loop) { IsBackground = true, Name = "main" };
            mUiThread.Start();
            Invoke(() =>
            {
                var type = App.GetTypes().Single(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
                var ctor = type.GetConstructor(new[] { typeof(IntPtr), typeof(JniHandleOwnership) });
                Application = (Application)(ctor != null ? ctor.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }) : Activator.CreateInstance(type));
                Notifications().CancelAll();
                ((UiModeManager)Application.GetSystemService(Context.UiModeService)).CurrentModeType = Television ? UiMode.TypeTelevision : UiMode.TypeNormal;
                Application.OnCreate();
                var service = App.GetTypes().FirstOrDefault(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t) && t.GetCustomAttribute<ServiceAttribute>() != null);
                if (service == null) return;
                mMessaging = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(service);
                mMessaging.OnCreate();
                string marker = Path.Combine(DataDir, "fcm-token");
                // The token is a fixed string, and OnNewToken is called only while the marker file
                // is missing from DataDir. Firebase Cloud Messaging instead issues a token of its
                // own and can refresh it later.
                if (!File.Exists(marker)) { File.WriteAllText(marker, FcmToken); mMessaging.OnNewToken(FcmToken); }
            });
            var launch = activity != null ? IntentFor(activity, extras) : LauncherIntent();
            Post(() => StartActivity(Application, launch, -1));
            Settle();
            mOut.Write(Screen());
        }

        Intent LauncherIntent()
        {
            var launch = new Intent(Intent.ActionMain).AddCategory(Television ? LeanbackLauncher : Intent.CategoryLauncher);
            var launcher = App.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttributes<IntentFilterAttribute>()
                .Any(f => f.Actions.Contains(Intent.ActionMain) && f.Categories != null && f.Categories.Contains(launch.Categories.First())));
            return launch.SetComponent(new ComponentName(Application, launcher ?? throw new InvalidOperationException("no launcher activity")));
        }

        public void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                mOut.WriteLine("> " + line);
                if (line == "quit") break;
                mOut.Write(Do(line));
            }
            Stop();
        }

        public void Stop()
        {
            mQueue.CompleteAdding();
            Looper.UiDispatcher = a => a();
            View.PostHook = null;
            Context.ActivityStarter = null;
            Activity.Finisher = null;
        }

        public string Do(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string Arg(int i) => words.Length > i ? words[i] : throw new ArgumentException("missing argument: " + line);
            try
            {
                switch (words[0])
                {
                    case "tap": Invoke(() => Tap(Find(Arg(1), words.Length > 2 ? int.Parse(Arg(2)) : 0))); break;
                    case "swipe": Invoke(() => Swipe(Find(Arg(1), words.Length > 3 ? int.Parse(Arg(3)) : 0), Arg(2))); break;
                    case "check": Invoke(() => ((CompoundButton)Find(Arg(1))).PerformClick()); break;
                    case "type":
                        string text = line.Length > line.IndexOf(Arg(1)) + Arg(1).Length ? line.Substring(line.IndexOf(Arg(1)) + Arg(1).Length + 1) : "";
                        Invoke(() =>
                        {
                            var found = Find(Arg(1));
                            if (found is DatePicker dp) { var d = DateTime.ParseExact(text, "yyyy-MM-dd", null); dp.UpdateDate(d.Year, d.Month - 1, d.Day); return; }
                            if (found is SeekBar bar) { bar.DragTo(int.Parse(text)); return; }
                            if (found is TimePicker tp) { var t = TimeSpan.ParseExact(text, "h\\:mm", null); tp.Hour = t.Hours; tp.Minute = t.Minutes; return; }
                            var v = (TextView)found; v.RequestFocus(); v.Text = text;
                        });
                        break;
                    case "item":
                    case "longitem":
                        Invoke(() =>
                        {
                            int n = int.Parse(Arg(2));
                            if (Find(Arg(1)) is AutoCompleteTextView ac) { if (ac.IsPopupShowing && n < ac.Adapter.Count) ac.OnItemClickListener?.OnItemClick(null, null, n, n); return; }
                            var list = (AdapterView)Find(Arg(1));
                            if (words[0] == "item") list.PerformItemClick(list.GetChildAt(n), n, list.GetItemIdAtPosition(n));
                            else list.PerformItemLongClick(list.GetChildAt(n), n, list.GetItemIdAtPosition(n));
                        });
                        break;
                    case "back": Invoke(Back); break;
                    case "start": Invoke(() => StartActivity((Context)Top ?? Application, IntentFor(Arg(1), words.Skip(2).ToArray()), -1)); break;
                    case "pick": Invoke(() => Pick(Arg(1))); break;
                    case "push":
                        var fields = System.Text.RegularExpressions.Regex.Matches(line.Substring(4), "([^\\s=]+)=(\"[^\"]*\"|\\S*)").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value.Trim('"'));
                        Invoke(() => Push(fields));
                        break;
                    case "notification": Invoke(() => TapNotification(int.Parse(Arg(1)))); break;
                    case "wait": Thread.Sleep(int.Parse(Arg(1))); break;
                    case "screen": break;
                    default: mOut.WriteLine("unknown command: " + words[0]); return "";
                }
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is InvalidCastException || e is FormatException)
            {
                mOut.WriteLine("! " + e.Message);
            }
            Settle();
            return Screen();
        }

        void Loop()
        {
            Looper.PrepareMainLooper();
            foreach (var action in mQueue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { mOut.WriteLine("FATAL EXCEPTION: main " + e); }
                Interlocked.Increment(ref mRan);
            }
        }

        void Post(Action action)
        {
            if (!mQueue.IsAddingCompleted) mQueue.Add(action);
        }

        void Invoke(Action action)
        {
            if (Thread.CurrentThread == mUiThread) { action(); return; }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
            done.Wait();
            if (error != null) throw error is TargetInvocationException t ? t.InnerException : error;
        }

        public void Settle()
        {
            for (int i = 0; i < 100; i++)
            {
                long before = Interlocked.Read(ref mRan);
                Invoke(() => { });
                Thread.Sleep(40);
                if (Interlocked.Read(ref mRan) == before + 1 && mQueue.Count == 0) return;
            }
        }

        Intent IntentFor(string activity, string[] extras)
        {
            var type = App.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>(false) != null
                && (string.Equals(t.Name, activity, StringComparison.OrdinalIgnoreCase) || string.Equals(t.FullName, activity, StringComparison.OrdinalIgnoreCase)))
                ?? throw new ArgumentException("no activity " + activity);
            var intent = new Intent(Application, type);
            foreach (var kv in extras.Select(e => e.Split('=', 2)))
            {
                if (int.TryParse(kv[1], out int i)) intent.PutExtra(kv[0], i);
                else if (bool.TryParse(kv[1], out bool b)) intent.PutExtra(kv[0], b);
                else intent.PutExtra(kv[0], kv[1]);
            }
            return intent;
        }

        void Push(Dictionary<string, string> fields)
        {
            if (mMessaging == null) throw new InvalidOperationException("the app has no FirebaseMessagingService");
            var data = new Bundle();
            foreach (var kv in fields) data.PutString(kv.Key, kv.Value);
            bool notification = fields.ContainsKey("title") || fields.ContainsKey("body");
            // Here the app counts as in the foreground whenever any activity is on the stack, even
            // a stopped one. Only with an empty stack is a title/body message turned into a
            // notification instead of reaching OnMessageReceived. FCM does this whenever the app
            // is in the background.
            if (!notification || Top != null)
            {
                mMessaging.OnMessageReceived(new Firebase.Messaging.RemoteMessage(data));
                return;
            }
            var intent = fields.TryGetValue("click_action", out string action) ? new Intent(action) : LauncherIntent();
            intent.PutExtras(data);
            var posted = new Notification { ContentIntent = PendingIntent.GetActivity(Application, 0, intent, PendingIntentFlags.Immutable), Flags = NotificationFlags.AutoCancel };
            posted.Extras.PutString(Notification.ExtraTitle, fields.GetValueOrDefault("title"));
            posted.Extras.PutString(Notification.ExtraText, fields.GetValueOrDefault("body"));
            Notifications().Notify(--mNotificationId, posted);
        }

        NotificationManager Notifications() => (NotificationManager)Application.GetSystemService(Context.NotificationService);

        List<KeyValuePair<int, Notification>> Posted() => Notifications().Active.OrderBy(kv => kv.Value.When).ToList();

        void TapNotification(int n)
        {
            var posted = Posted();
            if (n < 1 || n > posted.Count) throw new ArgumentException("no notification " + n);
            var (id, notification) = (posted[n - 1].Key, posted[n - 1].Value);
            if (notification.Flags.HasFlag(NotificationFlags.AutoCancel)) Notifications().Cancel(id);
            notification.ContentIntent?.Send();
        }

        void StartActivity(Context from, Intent intent, int requestCode)
        {
            // An implicit intent resolves to the first activity of this app whose filter has the
            // action and CATEGORY_DEFAULT. Intent data and MIME type are not matched and no
            // chooser is shown, unlike Android's resolver.
            if (intent.Component == null && intent.Action != null && App.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttributes<IntentFilterAttribute>()
                .Any(f => f.Actions.Contains(intent.Action) && f.Categories != null && f.Categories.Contains(Intent.CategoryDefault))) is Type match)
                intent.SetComponent(new ComponentName(Application, match));
            var type = intent.Component?.Type;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                // An intent no activity here can handle is only written to the output and returns
                // quietly. Android's startActivity throws ActivityNotFoundException when nothing
                // on the device resolves it.
                mOut.WriteLine("-> intent for another app: " + intent);
                if ((intent.Action == Intent.ActionPick || intent.Action == Intent.ActionGetContent) && from is Activity caller && requestCode >= 0)
                    mPendingPick = (caller, requestCode);
                return;
            }
            mOut.WriteLine("-> " + type.Name + (intent.Extras == null ? "" : " " + intent.Extras));
            var mode = type.GetCustomAttribute<ActivityAttribute>(false)?.LaunchMode ?? LaunchMode.Multiple;
            var prev = Top;
            var existing = Activities.LastOrDefault(a => a.GetType() == type);
            // SingleInstance is treated like SingleTask within the one shared stack. Android
            // starts a singleInstance activity in a task of its own.
            if (existing != null && (mode == LaunchMode.SingleTask || mode == LaunchMode.SingleInstance || (mode == LaunchMode.SingleTop && existing == prev)))
            {
                while (Top != existing) FinishActivity(Top);
                // When the reused activity is already on top, as with SingleTop, it gets the new
                // intent without being paused first. Android pauses a resumed activity before
                // onNewIntent and resumes it after.
                if (existing != prev) existing.PerformPause();
                existing.PerformNewIntent(intent);
                existing.PerformResume();
                return;
            }
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            if (requestCode >= 0 && from is Activity c) mResultTo[activity] = (c, requestCode);
            prev?.PerformPause();
            lock (mStack) mStack.Add(activity);
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            prev?.PerformStop();
        }

        void FinishActivity(Activity activity)
        {
            bool wasTop = activity == Top;
            lock (mStack) if (!mStack.Remove(activity)) return;
            if (wasTop) activity.PerformPause();
            if (mResultTo.Remove(activity, out var to) && Activities.Contains(to.Caller))
                to.Caller.PerformActivityResult(to.Code, activity.ResultCode, activity.ResultData);
            if (wasTop && Top is Activity next)
            {
                next.PerformRestart();
                next.PerformStart();
                next.PerformResume();
            }
            if (wasTop) activity.PerformStop();
            activity.PerformDestroy();
            lock (Dialog.Showing) Dialog.Showing.RemoveAll(d => d.Context == activity);
            if (Top == null) mOut.WriteLine("(no activity left: the app's task is closed)");
        }

        void Back()
        {
            var dialog = Dialogs().LastOrDefault();
            if (dialog != null) { dialog.OnBackPressed(); return; }
            var top = Top ?? throw new InvalidOperationException("no activity");
            top.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.Back));
            top.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, Keycode.Back));
        }

        void Pick(string file)
        {
            var pending = mPendingPick ?? throw new InvalidOperationException("nothing is waiting for a picked file");
            mPendingPick = null;
            var data = new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(file))));
            pending.Caller.PerformActivityResult(pending.Code, Result.Ok, data);
        }

        List<Dialog> Dialogs() { lock (Dialog.Showing) return Dialog.Showing.ToList(); }

        IEnumerable<View> Roots()
        {
            foreach (var d in Dialogs().AsEnumerable().Reverse()) yield return d.Window.DecorView;
            List<PopupWindow> popups;
            lock (PopupWindow.Showing) popups = PopupWindow.Showing.ToList();
            foreach (var p in popups) if (p.ContentView != null) yield return p.ContentView;
            if (Top is Activity top)
            {
                yield return top.Window.DecorView;
                if (top.ActionBar.CustomView != null) yield return top.ActionBar.CustomView;
            }
        }

        static void Tap(View v)
        {
            if (v.PerformClick()) return;
            v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, 100, 100));
            v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, 100, 100));
        }

        static void Swipe(View v, string direction)
        {
            var (dx, dy) = direction switch { "left" => (-300, 0), "right" => (300, 0), "up" => (0, -300), "down" => (0, 300), _ => throw new ArgumentException("swipe left|right|up|down") };
            v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, 400, 400));
            v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Move, 400 + dx / 2, 400 + dy / 2));
            v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, 400 + dx, 400 + dy));
        }

        View Find(string idName) => Find(idName, 0);

        View Find(string idName, int n)
        {
            int id = Resources.System.GetIdentifier(idName, "id", null);
            if (id == 0) throw new ArgumentException("no view id " + idName);
            // As a finger can: only a shown view (it and its parents visible), the N-th such in tree order.
            return Roots().SelectMany(r => All(r, id, true)).Where(f => f.shown).Skip(n).FirstOrDefault().view
                ?? throw new ArgumentException("no view " + idName + (n > 0 ? " #" + n : "") + " shown on the screen");
        }

        // Every view with the id, in tree order, and whether it is shown.
        static IEnumerable<(View view, bool shown)> All(View v, int id, bool shown)
        {
            shown &= v.Visibility == ViewStates.Visible;
            if (v.Id == id) yield return (v, shown);
            if (v is ViewGroup g)
                for (int i = 0; i < g.ChildCount; i++) foreach (var c in All(g.GetChildAt(i), id, shown)) yield return c;
        }

        public string Screen()
        {
            var sb = new StringBuilder();
            Invoke(() =>
            {
                var top = Top;
                sb.AppendLine("== " + (top == null ? "(no activity)" : top.GetType().Name + (string.IsNullOrEmpty(top.Title) ? "" : " \"" + top.Title + "\"")));
                if (top == null) return;
                if (top.ActionBar.CustomView != null && top.ActionBar.IsShowing) { sb.AppendLine("  [action bar]"); Tree(sb, top.ActionBar.CustomView, 2, null); }
                Children(sb, top.Window.DecorView);
                foreach (var d in Dialogs())
                {
                    sb.AppendLine("== dialog " + d.GetType().Name + (d.Title == null ? "" : " \"" + d.Title + "\""));
                    if (d is AlertDialog a)
                    {
                        if (a.Message != null) sb.AppendLine("  \"" + a.Message + "\"");
                    }
                    Children(sb, d.Window.DecorView);
                }
                lock (PopupWindow.Showing)
                    foreach (var p in PopupWindow.Showing) { sb.AppendLine("== popup"); if (p.ContentView != null) Tree(sb, p.ContentView, 1, null); }
            });
            var posted = Application == null ? new List<KeyValuePair<int, Notification>>() : Posted();
            if (posted.Count > 0) sb.AppendLine("== notifications");
            for (int i = 0; i < posted.Count; i++)
                sb.AppendLine($"  #{i + 1} \"{posted[i].Value.Extras.GetString(Notification.ExtraTitle)}\" \"{posted[i].Value.Extras.GetString(Notification.ExtraText)}\"");
            return sb.ToString();
        }

        static void Children(StringBuilder sb, View decor)
        {
            var g = (ViewGroup)decor;
            for (int i = 0; i < g.ChildCount; i++) Tree(sb, g.GetChildAt(i), 1, null);
        }

        static void Tree(StringBuilder sb, View v, int depth, int? row)
        {
            sb.Append(new string(' ', depth * 2));
            if (row != null) sb.Append('#').Append(row).Append(' ');
            sb.Append(v.GetType().Name);
            if (v.Id != -1) { try { sb.Append(' ').Append(Resources.System.GetResourceEntryName(v.Id)); } catch (Resources.NotFoundException) { } }
            if (v is CompoundButton cb) sb.Append(cb.Checked ? " [x]" : " [ ]");
            if (v is DatePicker dp) sb.Append($" {dp.Year:D4}-{dp.Month + 1:D2}-{dp.DayOfMonth:D2}");
            if (v is TimePicker tp) sb.Append($" {tp.Hour:D2}:{tp.Minute:D2}");
            if (v is ProgressBar pb && pb.Max > 0) sb.Append($" {pb.Progress}/{pb.Max}");
            if (v is ImageView iv && iv.ImageResource != 0) { try { sb.Append(" <").Append(Resources.System.GetResourceEntryName(iv.ImageResource)).Append('>'); } catch (Resources.NotFoundException) { } }
            if (v is TextView tv)
            {
                if (tv.Text.Length > 0) sb.Append(" \"").Append(tv.Text.Replace("\n", "\\n")).Append('"');
                else if (!string.IsNullOrEmpty(tv.Hint)) sb.Append(" (hint \"").Append(tv.Hint).Append("\")");
            }
            if (v is Android.Opengl.GLSurfaceView gl && gl.FramesDrawn > 0) sb.Append($" [frames {gl.FramesDrawn} {gl.PictureWidth}x{gl.PictureHeight}]");
            if (v is Android.Webkit.WebView web && web.Url != null) sb.Append(" <").Append(web.Url).Append(web.Title == null ? "> (page not found)" : "> \"" + web.Title + "\"");
            if (v.Visibility != ViewStates.Visible) sb.Append(" [").Append(v.Visibility.ToString().ToLowerInvariant()).Append(']');
            if (!v.Enabled) sb.Append(" [disabled]");
            sb.AppendLine();
            if (v is AutoCompleteTextView drop && drop.IsPopupShowing && drop.Adapter != null)
                for (int i = 0; i < drop.Adapter.Count; i++) Tree(sb, drop.Adapter.GetView(i, null, null), depth + 1, i);
            if (v.Visibility == ViewStates.Gone || v is not ViewGroup g) return;
            bool rows = v is AdapterView;
            for (int i = 0; i < g.ChildCount; i++) Tree(sb, g.GetChildAt(i), depth + 1, rows ? i : null);
        }
    }
}
