// Stand-in for the Android system around the app (activity manager, notification manager, toasts, dialogs, logcat):
// the device side of the Mono.Android stand-in. The app does not import this namespace; the host (AndroidHost) and
// tests drive the device through it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Xamarin.Essentials.StandIn;

namespace Android.StandIn
{
    /// <summary>A dialog on the device's screen: a Forms alert, action sheet or prompt, or a native dialog.</summary>
    public sealed class DeviceDialog
    {
        readonly Action<string> choose, input;
        readonly Action cancel;
        readonly Func<string> inputText;

        public DeviceDialog(object owner, string kind, string title, string message, IReadOnlyList<string> buttons,
            Action<string> choose, Action<string> input, Action cancel, Func<string> inputText = null)
        {
            Owner = owner; Kind = kind; Title = title; Message = message;
            Buttons = buttons.Where(b => b != null).ToList();
            this.choose = choose; this.input = input; this.cancel = cancel; this.inputText = inputText;
        }

        public object Owner { get; }
        public string Kind { get; }
        public string Title { get; }
        public string Message { get; }
        public IReadOnlyList<string> Buttons { get; }
        public bool TakesText => input != null;
        public string Text => inputText?.Invoke();

        /// <summary>Presses a button (on the UI thread).</summary>
        public void Choose(string button) => DeviceHost.MainLooper.Invoke(() => choose?.Invoke(button));
        /// <summary>Types into the dialog's field.</summary>
        public void Input(string text) => DeviceHost.MainLooper.Invoke(() => input?.Invoke(text));
        /// <summary>The back key or a touch outside.</summary>
        public void Cancel() => DeviceHost.MainLooper.Invoke(() => cancel?.Invoke());
    }

    public sealed class PostedNotification
    {
        internal PostedNotification(int id, Notification n) { Id = id; Notification = n; }
        public int Id { get; }
        public Notification Notification { get; internal set; }
        public DateTime Time { get; } = DateTime.Now;
    }

    public sealed class ToastRecord
    {
        internal ToastRecord(string text, bool isLong) { Text = text; Long = isLong; }
        public string Text { get; }
        public bool Long { get; }
        public DateTime Time { get; } = DateTime.Now;
        public long Sequence { get; internal set; }
    }

    /// <summary>The Android system of the device: one app, one task, its activities, notifications, toasts and dialogs.</summary>
    public static class DeviceHost
    {
        static readonly object gate = new object();
        static readonly List<Activity> stack = new List<Activity>();
        static readonly List<DeviceDialog> dialogs = new List<DeviceDialog>();
        static readonly List<PostedNotification> notifications = new List<PostedNotification>();
        static readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        static readonly List<ToastRecord> toasts = new List<ToastRecord>();
        static readonly List<Intent> externalIntents = new List<Intent>();
        static readonly List<string> logcat = new List<string>();
        static readonly List<string> sounds = new List<string>();
        static readonly List<Exception> crashes = new List<Exception>();
        static readonly HashSet<string> providers = new HashSet<string>(StringComparer.Ordinal);
        static readonly HashSet<string> loadedAssemblies = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static long toastSeq;
        static Looper looper;

        /// <summary>The UI thread (made on first use or by Boot).</summary>
        public static Looper MainLooper
        {
            get
            {
                lock (gate)
                {
                    // An exception escaping the UI thread is recorded in Crashes and logged. On
                    // Android it would end the app's process.
                    if (looper == null) { looper = new Looper(); looper.Crashed += OnCrash; }
                    return looper;
                }
            }
        }

        public static Assembly AppAssembly { get; private set; }
        public static Android.App.Application Application { get; private set; } = new Android.App.Application();
        public static AppResources AppResources { get; private set; } = new AppResources(null, null);
        public static string ResourcesDir { get; private set; }
        public static string AssetsDir { get; private set; } = "Assets";
        public static string Locale { get; set; } = "pt_BR";
        public static bool NotificationsEnabled { get; set; } = true;

        public static string PackageName => DeviceState.PackageName;
        public static string AppLabel => DeviceState.AppName;

        /// <summary>The device folder (Xamarin.Essentials' FileSystem.AppDataDirectory: CRM_DEVICE_DIR).</summary>
        public static string DataDir => Xamarin.Essentials.FileSystem.AppDataDirectory;
        /// <summary>Shared storage ("sdcard"), inside the device folder.</summary>
        public static string ExternalStorageDir => Path.Combine(DataDir, "sdcard");

        /// <summary>Starts the device for an app: reads its manifest and resources (beside the assembly), creates the
        /// application object and runs its OnCreate. Launch() then starts the launcher activity.</summary>
        public static void Boot(Assembly app)
        {
            Shutdown();
            AppAssembly = app ?? throw new ArgumentNullException(nameof(app));
            // On Android the app's personal folder (Environment.SpecialFolder.Personal) is its files folder, which is also
            // Xamarin.Essentials' AppDataDirectory: here the device folder. .NET reads it from $HOME and the XDG user dirs.
            var data = DataDir;
            var config = Path.Combine(data, ".config");
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(config, "user-dirs.dirs"), $"XDG_DOCUMENTS_DIR=\"{data}\"\n");
            Environment.SetEnvironmentVariable("HOME", data);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            var dir = Path.GetDirectoryName(app.Location);
            ResourcesDir = Path.Combine(dir, "Resources");
            AssetsDir = Path.Combine(dir, "Assets");
            var strings = ReadStrings(Path.Combine(ResourcesDir, "values", "strings.xml"));
            AppResources = new AppResources(app, strings);
            ReadManifest(Path.Combine(dir, "AndroidManifest.xml"), strings);
            LoadAppAssemblies();
            MainLooper.Invoke(() =>
            {
                var appType = app.GetTypes().FirstOrDefault(t => typeof(Android.App.Application).IsAssignableFrom(t) && !t.IsAbstract);
                Application = appType == null ? new Android.App.Application()
                    : (Android.App.Application)Activator.CreateInstance(appType, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                Application.OnCreate();
            });
        }

        /// <summary>The activity marked [Activity(MainLauncher = true)].</summary>
        public static Type LauncherActivity => AppAssembly?.GetTypes().FirstOrDefault(t =>
            typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        /// <summary>The user taps the app's icon: the launcher activity starts in a new task (or the task comes back).</summary>
        public static void Launch()
        {
            var type = LauncherActivity ?? throw new InvalidOperationException("no activity has MainLauncher = true");
            lock (gate)
                if (stack.Any(a => !a.IsFinishing))
                {
                    var top = stack.Last(a => !a.IsFinishing);
                    MainLooper.Post(() => BringToFront(top));
                    return;
                }
            var intent = new Intent("android.intent.action.MAIN") { Component = type }.AddFlags(ActivityFlags.NewTask);
            StartActivity(Application, intent, fromOutside: true);
        }

        /// <summary>Ends the app: every activity is destroyed, the UI thread stops and the device's records are cleared.</summary>
        public static void Shutdown()
        {
            Looper old;
            lock (gate) old = looper;
            if (old != null)
            {
                try
                {
                    old.Invoke(() =>
                    {
                        foreach (var a in stack.ToList().AsEnumerable().Reverse()) Destroy(a);
                        Application?.OnTerminate();
                    }, 10000);
                }
                catch (Exception) { }
                old.Quit();
            }
            lock (gate)
            {
                looper = null;
                stack.Clear(); dialogs.Clear(); notifications.Clear(); channels.Clear(); toasts.Clear(); externalIntents.Clear();
                logcat.Clear(); sounds.Clear(); crashes.Clear(); providers.Clear();
            }
            PendingIntent.Reset();
            Plugin.CurrentActivity.CrossCurrentActivity.Reset();
            Application = new Android.App.Application();
        }

        // ---- activities ----

        public static IReadOnlyList<Activity> Activities { get { lock (gate) return stack.ToList(); } }

        /// <summary>The activity on top of the task (null when the app shows nothing).</summary>
        public static Activity CurrentActivity { get { lock (gate) return stack.LastOrDefault(a => !a.IsFinishing); } }

        internal static void Callbacks(Action<Android.App.Application.IActivityLifecycleCallbacks> call)
        {
            List<Android.App.Application.IActivityLifecycleCallbacks> list;
            lock (Application.LifecycleCallbacks) list = Application.LifecycleCallbacks.ToList();
            foreach (var c in list) call(c);
        }

        /// <summary>Context.StartActivity: an explicit intent starts (or brings back) one of the app's activities on the
        /// UI thread, as the activity manager does; an implicit one goes to another app (recorded).</summary>
        public static void StartActivity(Context from, Intent intent, bool fromOutside = false)
        {
            if (intent == null) throw new ArgumentNullException(nameof(intent));
            if (!fromOutside && !(from is Activity) && (intent.Flags & ActivityFlags.NewTask) == 0)
                throw new Java.Lang.RuntimeException("AndroidRuntimeException: Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            MainLooper.Post(() => DoStart(intent));
        }

        static void DoStart(Intent intent)
        {
            var type = intent.Component;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                RecordExternalIntent(intent);
                return;
            }
            var attr = type.GetCustomAttribute<ActivityAttribute>();
            var mode = attr?.LaunchMode ?? Android.Content.PM.LaunchMode.Multiple;
            List<Activity> live;
            lock (gate) live = stack.Where(a => !a.IsFinishing).ToList();
            var top = live.LastOrDefault();
            Activity existing = null;
            // SingleInstance is handled like SingleTask, inside the single task kept here. Android
            // gives a singleInstance activity a task of its own.
            if (mode == Android.Content.PM.LaunchMode.SingleTask || mode == Android.Content.PM.LaunchMode.SingleInstance
                || (intent.Flags & ActivityFlags.ClearTop) != 0)
                existing = live.LastOrDefault(a => a.GetType() == type);
            else if ((mode == Android.Content.PM.LaunchMode.SingleTop || (intent.Flags & ActivityFlags.SingleTop) != 0) && top?.GetType() == type)
                existing = top;

            if (existing != null)
            {
                foreach (var above in live.SkipWhile(a => a != existing).Skip(1).Reverse()) Destroy(above);
                bool reuse = mode != Android.Content.PM.LaunchMode.Multiple || (intent.Flags & ActivityFlags.SingleTop) != 0;
                if (reuse)
                {
                    if (existing.State == ActivityState.Resumed) { existing.State = ActivityState.Paused; existing.PerformPause(); }
                    existing.PerformNewIntent(intent);
                    BringToFront(existing);
                    return;
                }
                Destroy(existing);
            }

            Activity[] covered;
            lock (gate) covered = stack.Where(a => a.State == ActivityState.Resumed).ToArray();
            foreach (var a in covered) { a.State = ActivityState.Paused; a.PerformPause(); }

            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            lock (gate) stack.Add(activity);
            activity.State = ActivityState.Created;
            activity.PerformCreate(null);
            if (!activity.IsFinishing)
            {
                activity.State = ActivityState.Started; activity.PerformStart();
                activity.State = ActivityState.Resumed; activity.PerformResume();
            }

            Activity[] hidden;
            lock (gate) hidden = stack.Where(a => a != activity && (a.State == ActivityState.Paused || a.State == ActivityState.Started)).ToArray();
            foreach (var a in hidden)
            {
                if (a.IsFinishing || a.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Destroy(a);
                else { a.State = ActivityState.Stopped; a.PerformStop(); }
            }
            if (activity.IsFinishing) DoFinish(activity);
        }

        static void BringToFront(Activity a)
        {
            if (a.State == ActivityState.Stopped)
            {
                a.PerformRestart();
                a.State = ActivityState.Started; a.PerformStart();
            }
            if (a.State != ActivityState.Resumed) { a.State = ActivityState.Resumed; a.PerformResume(); }
        }

        /// <summary>Activity.Finish: the activity leaves (on the UI thread); the one below comes back.</summary>
        internal static void Finish(Activity a)
        {
            if (a.IsFinishing) return;
            a.IsFinishing = true;
            MainLooper.Post(() => DoFinish(a));
        }

        static void DoFinish(Activity a)
        {
            if (a.State == ActivityState.Destroyed) return;
            bool wasShown = a.State == ActivityState.Resumed;
            if (wasShown) { a.State = ActivityState.Paused; a.PerformPause(); }
            Activity below;
            lock (gate) below = stack.LastOrDefault(x => x != a && !x.IsFinishing);
            if (wasShown && below != null) BringToFront(below);
            Destroy(a);
        }

        /// <summary>Activity.FinishAffinity: every activity of the task finishes.</summary>
        public static void FinishAffinity()
        {
            Activity[] all;
            lock (gate) all = stack.ToArray();
            // Every activity of the stack finishes, top first, whatever its affinity. Android's
            // finishAffinity finishes the calling activity and those below it with the same
            // affinity.
            foreach (var a in all.Reverse()) Finish(a);
        }

        static void Destroy(Activity a)
        {
            if (a.State == ActivityState.Destroyed) return;
            a.IsFinishing = true;
            if (a.State == ActivityState.Resumed) { a.State = ActivityState.Paused; a.PerformPause(); }
            if (a.State == ActivityState.Paused || a.State == ActivityState.Started || a.State == ActivityState.Created)
            {
                a.State = ActivityState.Stopped; a.PerformStop();
            }
            a.State = ActivityState.Destroyed;
            a.IsDestroyed = true;
            lock (gate) stack.Remove(a);
            lock (gate) dialogs.RemoveAll(d => d.Owner is Dialog dlg && dlg.Context == a);
            a.PerformDestroy();
        }

        /// <summary>The back key: closes the dialog on top, else goes to the top activity's OnBackPressed.</summary>
        public static void Back()
        {
            MainLooper.Invoke(() =>
            {
                DeviceDialog dialog;
                lock (gate) dialog = dialogs.LastOrDefault();
                if (dialog != null) { dialog.Cancel(); return; }
                CurrentActivity?.OnBackPressed();
            });
        }

        /// <summary>Makes a service of the app (a Firebase service, for example) as the system does: constructed, then OnCreate.</summary>
        public static T CreateService<T>(Type type) where T : Service
        {
            var service = (T)Activator.CreateInstance(type);
            service.OnCreate();
            return service;
        }

        // ---- dialogs, toasts, notifications ----

        public static IReadOnlyList<DeviceDialog> Dialogs { get { lock (gate) return dialogs.ToList(); } }

        public static void ShowDialog(DeviceDialog dialog) { lock (gate) dialogs.Add(dialog); }

        public static void CloseDialog(object owner) { lock (gate) dialogs.RemoveAll(d => d.Owner == owner); }

        public static IReadOnlyList<ToastRecord> Toasts { get { lock (gate) return toasts.ToList(); } }

        internal static void ShowToast(string text, bool isLong)
        {
            lock (gate) toasts.Add(new ToastRecord(text, isLong) { Sequence = ++toastSeq });
        }

        public static IReadOnlyList<NotificationChannel> Channels { get { lock (gate) return channels.Values.ToList(); } }

        internal static void AddChannel(NotificationChannel channel)
        {
            lock (gate) if (!channels.ContainsKey(channel.Id)) channels[channel.Id] = channel;
        }

        /// <summary>Notifications in the shade, oldest first.</summary>
        public static IReadOnlyList<PostedNotification> Notifications { get { lock (gate) return notifications.ToList(); } }

        /// <summary>Posts a notification (replacing one with the same id); from Android 8 one whose channel was never
        /// created is dropped, as is every one while notifications are off.</summary>
        internal static void Notify(int id, Notification n)
        {
            if (!NotificationsEnabled) return;
            lock (gate)
            {
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O && (n.ChannelId == null || !channels.ContainsKey(n.ChannelId)))
                {
                    WriteLog('E', "NotificationService", "No Channel found for pkg=" + PackageName + ", channelId=" + n.ChannelId);
                    return;
                }
                var found = notifications.FirstOrDefault(p => p.Id == id);
                if (found != null) found.Notification = n;
                else notifications.Add(new PostedNotification(id, n));
            }
        }

        internal static void CancelNotification(int id) { lock (gate) notifications.RemoveAll(p => p.Id == id); }

        /// <summary>The user taps notification number <paramref name="number"/> (1 = oldest in the shade): its intent fires,
        /// and an auto-cancel notification goes away.</summary>
        public static void OpenNotification(int number)
        {
            PostedNotification p;
            lock (gate)
            {
                if (number < 1 || number > notifications.Count) throw new ArgumentOutOfRangeException(nameof(number), "no notification " + number);
                p = notifications[number - 1];
                if (p.Notification.AutoCancel) notifications.Remove(p);
            }
            p.Notification.ContentIntent?.Send();
        }

        /// <summary>Intents the app sent to other apps (share, view, settings), oldest first.</summary>
        public static IReadOnlyList<Intent> ExternalIntents { get { lock (gate) return externalIntents.ToList(); } }

        internal static void RecordExternalIntent(Intent intent) { lock (gate) externalIntents.Add(intent); }

        public static IReadOnlyList<string> Sounds { get { lock (gate) return sounds.ToList(); } }
        internal static void RecordSound(string name) { lock (gate) sounds.Add(name); }

        public static IReadOnlyList<TimeSpan> Vibrations => DeviceState.Vibrations;

        public static IReadOnlyList<string> Logcat { get { lock (gate) return logcat.ToList(); } }

        internal static int WriteLog(char level, string tag, string message)
        {
            var line = $"{DateTime.Now:HH:mm:ss.fff} {level} {tag}: {message}";
            lock (gate)
            {
                logcat.Add(line);
                if (logcat.Count > 5000) logcat.RemoveRange(0, 1000);
            }
            if (Environment.GetEnvironmentVariable("CRM_LOGCAT") == "1") Console.Error.WriteLine(line);
            return line.Length;
        }

        /// <summary>A writer whose lines go to logcat (where an app's Console output goes on Android).</summary>
        public static TextWriter LogcatWriter(string tag = "mono-stdout") => new LogcatTextWriter(tag);

        sealed class LogcatTextWriter : TextWriter
        {
            readonly string tag;
            readonly System.Text.StringBuilder line = new System.Text.StringBuilder();
            public LogcatTextWriter(string tag) => this.tag = tag;
            public override System.Text.Encoding Encoding => System.Text.Encoding.UTF8;

            public override void Write(char value)
            {
                lock (line)
                {
                    if (value == '\n') { WriteLog('I', tag, line.ToString().TrimEnd('\r')); line.Clear(); }
                    else line.Append(value);
                }
            }
        }

        /// <summary>Exceptions that escaped to the UI thread (the app would have crashed).</summary>
        public static IReadOnlyList<Exception> Crashes { get { lock (gate) return crashes.ToList(); } }

        /// <summary>An exception that escaped the app on another thread (the app would have crashed).</summary>
        public static void ReportCrash(Exception e) => OnCrash(e);

        static void OnCrash(Exception e)
        {
            lock (gate) crashes.Add(e);
            WriteLog('E', "AndroidRuntime", "FATAL EXCEPTION: main\n" + e);
        }

        // ---- per-device identity ----

        /// <summary>The Firebase registration token of this device (one per device folder).</summary>
        public static string FirebaseToken => DeviceValue("firebase-token", () => Random(11) + ":APA91b" + Random(134));

        /// <summary>ANDROID_ID of this device (one per device folder).</summary>
        public static string AndroidId => DeviceValue("android-id", () => Guid.NewGuid().ToString("N").Substring(0, 16));

        static string DeviceValue(string file, Func<string> make)
        {
            lock (gate)
            {
                var path = Path.Combine(DataDir, file);
                if (File.Exists(path)) return File.ReadAllText(path).Trim();
                var value = make();
                File.WriteAllText(path, value);
                return value;
            }
        }

        static string Random(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-_";
            var bytes = System.Security.Cryptography.RandomNumberGenerator.GetBytes(length);
            return new string(bytes.Select(b => chars[b % chars.Length]).ToArray());
        }

        // ---- manifest, resources, assemblies ----

        public static bool HasProvider(string authority) { lock (gate) return providers.Count == 0 || providers.Contains(authority); }

        static void ReadManifest(string path, IReadOnlyDictionary<string, string> strings)
        {
            if (!File.Exists(path)) return;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var doc = XDocument.Load(path);
            var root = doc.Root;
            var package = (string)root.Attribute("package");
            if (!string.IsNullOrEmpty(package)) DeviceState.PackageName = package;
            var version = (string)root.Attribute(android + "versionName");
            if (!string.IsNullOrEmpty(version)) DeviceState.AppVersion = version;
            var code = (string)root.Attribute(android + "versionCode");
            if (!string.IsNullOrEmpty(code)) DeviceState.AppBuild = code;
            var label = (string)root.Element("application")?.Attribute(android + "label");
            if (label != null) DeviceState.AppName = ResolveString(label, strings);
            lock (gate)
                foreach (var p in doc.Descendants("provider"))
                    foreach (var a in ((string)p.Attribute(android + "authorities") ?? "").Split(';'))
                        if (a.Length > 0) providers.Add(a.Replace("${applicationId}", DeviceState.PackageName));
        }

        internal static string ResolveString(string value, IReadOnlyDictionary<string, string> strings)
        {
            if (value != null && value.StartsWith("@string/") && strings != null && strings.TryGetValue(value.Substring(8), out var s)) return s;
            return value;
        }

        static Dictionary<string, string> ReadStrings(string path)
        {
            var result = new Dictionary<string, string>();
            if (File.Exists(path))
                foreach (var e in XDocument.Load(path).Root.Elements("string"))
                    result[(string)e.Attribute("name")] = e.Value;
            return result;
        }

        /// <summary>Activity.SetContentView(layout): builds the view tree from Resources/layout/&lt;name&gt;.xml.</summary>
        internal static Android.Views.View Inflate(Activity activity, int layoutId)
        {
            var name = AppResources.Name("Layout", layoutId)
                ?? throw new Java.Lang.RuntimeException("Resources.NotFoundException: Resource ID #0x" + layoutId.ToString("x"));
            var file = ResourcesDir == null ? null : Directory.EnumerateFiles(Path.Combine(ResourcesDir, "layout"))
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
            if (file == null) throw new Java.Lang.RuntimeException("Resources.NotFoundException: layout/" + name);
            return Build(activity, XDocument.Load(file).Root);
        }

        static Android.Views.View Build(Context context, XElement e)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            Android.Views.View view;
            switch (e.Name.LocalName)
            {
                case "TextView": view = new Android.Widget.TextView(context); break;
                case "Button": view = new Android.Widget.Button(context); break;
                case "EditText": view = new Android.Widget.EditText(context); break;
                case "ImageView": view = new Android.Widget.ImageView(context); break;
                case "LinearLayout": view = new Android.Widget.LinearLayout(context); break;
                case "FrameLayout": view = new Android.Widget.FrameLayout(context); break;
                case "androidx.appcompat.widget.Toolbar": view = new AndroidX.AppCompat.Widget.Toolbar(context); break;
                // Any tag not listed becomes a plain ViewGroup or View, so custom view classes are
                // never constructed. Android inflates the named class and throws InflateException
                // when it cannot find it.
                default: view = e.HasElements ? new Android.Views.ViewGroup(context) : new Android.Views.View(context); break;
            }
            var id = (string)e.Attribute(android + "id");
            if (id != null) view.Id = AppResources.Value("Id", id.Substring(id.IndexOf('/') + 1)) ?? -1;
            if (view is Android.Widget.TextView tv)
                tv.Text = ResolveString((string)e.Attribute(android + "text") ?? "", AppResources.Strings);
            // Only "gone" is read; "invisible" leaves the view Visible, where Android makes it
            // Invisible. Attributes such as layout_width and layout_height are not read either, so
            // LayoutParameters stays null.
            if ((string)e.Attribute(android + "visibility") == "gone") view.Visibility = Android.Views.ViewStates.Gone;
            if (view is Android.Views.ViewGroup group)
                foreach (var child in e.Elements()) group.AddView(Build(context, child));
            return view;
        }

        /// <summary>Loads the app's assemblies (those it references, beside it) so Xamarin.Forms finds their
        /// [assembly: Dependency] and [assembly: ExportRenderer] attributes.</summary>
        public static void LoadAppAssemblies()
        {
            var app = AppAssembly;
            if (app == null) return;
            var dir = Path.GetDirectoryName(app.Location);
            var queue = new Queue<Assembly>();
            lock (loadedAssemblies)
            {
                if (!loadedAssemblies.Add(app.GetName().Name + "|" + app.Location)) return;
                queue.Enqueue(app);
                while (queue.Count > 0)
                    foreach (var r in queue.Dequeue().GetReferencedAssemblies())
                    {
                        if (!File.Exists(Path.Combine(dir, r.Name + ".dll")) || !loadedAssemblies.Add(r.Name)) continue;
                        try { queue.Enqueue(Assembly.Load(r)); } catch (Exception) { }
                    }
            }
        }
    }

    /// <summary>The app's resource table: the ids of its Resource class (Resource.designer.cs) and its strings.xml.</summary>
    public sealed class AppResources
    {
        readonly Type resource;

        internal AppResources(Assembly app, IReadOnlyDictionary<string, string> strings)
        {
            resource = app?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            Strings = strings ?? new Dictionary<string, string>();
        }

        public IReadOnlyDictionary<string, string> Strings { get; }

        public int? Value(string kind, string name) =>
            resource?.GetNestedType(kind)?.GetField(name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as int?;

        public string Name(string kind, int id) => resource?.GetNestedType(kind)?.GetFields(BindingFlags.Public | BindingFlags.Static)
            .FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id)?.Name;

        public string GetString(int id)
        {
            var name = Name("String", id);
            return name != null && Strings.TryGetValue(name, out var s) ? s : null;
        }
    }
}
