// The phone the app runs on (part of the Android stand-in's host): it starts the app's launcher activity, takes the
// user's commands (type, tap, enter, pull, back, network, notifications, push, open-notification, scan) and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Android.StandIn;
using Xamarin.Essentials.StandIn;
using Xamarin.Forms;

namespace AndroidHost
{
    public sealed class AndroidDevice : IDisposable
    {
        public const string DefaultApp = "CRMMobile.Droid";
        static int httpInFlight;
        static IDisposable httpListener;

        readonly Assembly app;
        long toastMark;
        int intentMark, crashMark, vibrationMark, soundMark;
        long timerMark;
        string clipboardMark;
        readonly List<string> notes = new List<string>();

        /// <param name="app">The app's assembly (default: CRMMobile.Droid).</param>
        /// <param name="deviceDir">The device folder (default: CRM_DEVICE_DIR, else a new temporary folder).</param>
        public AndroidDevice(Assembly app = null, string deviceDir = null)
        {
            this.app = app ?? Assembly.Load(DefaultApp);
            if (!string.IsNullOrEmpty(deviceDir))
            {
                Directory.CreateDirectory(deviceDir);
                Environment.SetEnvironmentVariable("CRM_DEVICE_DIR", Path.GetFullPath(deviceDir));
            }
            ListenToHttp();
        }

        /// <summary>How long a command waits at most for the app to settle.</summary>
        public TimeSpan SettleTimeout { get; set; } = TimeSpan.FromSeconds(15);

        /// <summary>How long the screen must stay the same (UI thread idle, no HTTP request open) to count as settled.</summary>
        public TimeSpan StableFor { get; set; } = TimeSpan.FromMilliseconds(400);

        /// <summary>The same, when the command started timers (a Task.Delay, say) that the UI thread does not see.</summary>
        public TimeSpan StableForWithTimers { get; set; } = TimeSpan.FromMilliseconds(1500);

        /// <summary>How long `scan` holds the picture in front of the camera at most.</summary>
        public TimeSpan ScanFor { get; set; } = TimeSpan.FromSeconds(5);

        public string DeviceDir => DeviceHost.DataDir;

        /// <summary>Switches the phone on and taps the app's icon; returns the first screen of the app after its launcher.</summary>
        public string Start()
        {
            Mark();
            DeviceHost.Boot(app);
            DeviceHost.Launch();
            return LauncherScreen() + WaitForApp();
        }

        /// <summary>The launcher's own screen (a splash) as it first shows, when it is not the app's Forms activity.</summary>
        string LauncherScreen()
        {
            for (var until = DateTime.UtcNow.AddSeconds(3); DateTime.UtcNow < until; Thread.Sleep(20))
            {
                var current = DeviceHost.CurrentActivity;
                if (current is Xamarin.Forms.Platform.Android.FormsAppCompatActivity) return "";
                if (current != null && current.GetType() == DeviceHost.LauncherActivity && current.ContentView != null)
                    return Read().Text;
            }
            return "";
        }

        /// <summary>Waits while the launcher (splash) is up: until a Forms activity shows its app, another activity
        /// shows, the app crashes or nothing is shown for two seconds; then until the screen settles.</summary>
        string WaitForApp()
        {
            var launcher = DeviceHost.LauncherActivity;
            var begin = DateTime.UtcNow;
            int crashes = DeviceHost.Crashes.Count;
            while (DateTime.UtcNow - begin < TimeSpan.FromSeconds(30) && DeviceHost.Crashes.Count == crashes)
            {
                var current = DeviceHost.CurrentActivity;
                if (current is Xamarin.Forms.Platform.Android.FormsAppCompatActivity f ? f.Screen != null
                    : current != null ? current.GetType() != launcher : DateTime.UtcNow - begin > TimeSpan.FromSeconds(2))
                    break;
                Thread.Sleep(50);
            }
            return Settle();
        }

        /// <summary>The screen now (activity, page, its elements, popups, dialogs), plus what happened since the last command.</summary>
        public string Screen()
        {
            var (text, _) = Read();
            var sb = new StringBuilder(text);
            foreach (var t in DeviceHost.Toasts.Where(t => t.Sequence > toastMark)) sb.Append("toast: ").Append(t.Text).Append('\n');
            foreach (var i in DeviceHost.ExternalIntents.Skip(intentMark)) sb.Append("sent to another app: ").Append(Describe(i)).Append('\n');
            foreach (var v in DeviceState.Vibrations.Skip(vibrationMark)) sb.Append("vibration: ").Append((int)v.TotalMilliseconds).Append(" ms\n");
            foreach (var s in DeviceHost.Sounds.Skip(soundMark)) sb.Append("sound: ").Append(s).Append('\n');
            if (DeviceState.ClipboardText != clipboardMark) sb.Append("clipboard: ").Append(DeviceState.ClipboardText).Append('\n');
            foreach (var c in DeviceHost.Crashes.Skip(crashMark)) sb.Append("crash: ").Append(c.GetType().Name).Append(": ").Append(c.Message).Append('\n');
            foreach (var n in notes) sb.Append("> ").Append(n).Append('\n');
            return sb.ToString();
        }

        static string Describe(Android.Content.Intent intent)
        {
            if (intent.Action == Android.Content.Intent.ActionChooser && intent.Extras?.Get(Android.Content.Intent.ExtraIntent) is Android.Content.Intent inner)
                return $"chooser \"{intent.Extras.GetString(Android.Content.Intent.ExtraTitle)}\" for {inner}";
            return intent.ToString();
        }

        /// <summary>Everything a command can reach on the screen now.</summary>
        public IReadOnlyList<Target> Targets() => Read().Targets;

        (string Text, List<Target> Targets) Read() => DeviceHost.MainLooper.Invoke(() => ScreenReader.Read());

        void Mark()
        {
            toastMark = DeviceHost.Toasts.Select(t => t.Sequence).DefaultIfEmpty(0).Max();
            intentMark = DeviceHost.ExternalIntents.Count;
            crashMark = DeviceHost.Crashes.Count;
            vibrationMark = DeviceState.Vibrations.Count;
            soundMark = DeviceHost.Sounds.Count;
            timerMark = Timer.ActiveCount;
            clipboardMark = DeviceState.ClipboardText;
            notes.Clear();
        }

        /// <summary>Waits until the UI thread is idle, no HTTP request is open and the screen stays the same for StableFor.</summary>
        public string Settle(TimeSpan? timeout = null)
        {
            var deadline = DateTime.UtcNow + (timeout ?? SettleTimeout);
            string last = null;
            var since = DateTime.UtcNow;
            var timers = Timer.ActiveCount;
            while (DateTime.UtcNow < deadline)
            {
                if (!DeviceHost.MainLooper.IsIdle(20) || Volatile.Read(ref httpInFlight) > 0)
                {
                    last = null;
                    Thread.Sleep(20);
                    continue;
                }
                var s = Screen();
                var count = Timer.ActiveCount;
                var fired = count < timers; // a timer that has just fired counts as work that has started
                timers = count;
                // so does a post to the UI thread that is due within the longer window (Device.StartTimer)
                var window = timers > timerMark || !DeviceHost.MainLooper.IsIdle((long)StableForWithTimers.TotalMilliseconds) ? StableForWithTimers : StableFor;
                if (s != last || fired) { last = s; since = DateTime.UtcNow; }
                else if (DateTime.UtcNow - since >= window) return s;
                Thread.Sleep(50);
            }
            return Screen();
        }

        /// <summary>Waits until the screen shows the text; false on timeout.</summary>
        public bool WaitFor(string text, TimeSpan timeout)
        {
            var deadline = DateTime.UtcNow + timeout;
            while (DateTime.UtcNow < deadline)
            {
                if (Screen().Contains(text)) return true;
                Thread.Sleep(50);
            }
            return Screen().Contains(text);
        }

        // ---- commands ----

        public string Type(string target, string text)
        {
            Mark();
            var t = Find(target, typing: true);
            Run(() => t.Type(text));
            return Settle();
        }

        public string Tap(string target)
        {
            Mark();
            if (string.Equals(target.Trim(), "outside", StringComparison.OrdinalIgnoreCase) && TapOutside()) return Settle();
            var t = Find(target, typing: false);
            Run(() => t.Tap());
            return Settle();
        }

        /// <summary>Pulls the list down (pull-to-refresh): the list refreshes as its user's finger asks.</summary>
        public string Pull(string target)
        {
            Mark();
            var list = Targets().LastOrDefault(t => t.Element is ListView && t.Keys.Any(k => string.Equals(k, target.Trim(), StringComparison.OrdinalIgnoreCase)))?.Element as ListView
                ?? throw new InvalidOperationException($"no list called \"{target}\" is on the screen");
            Run(() => ((IListViewController)list).SendRefreshing());
            return Settle();
        }

        /// <summary>The keyboard's action key (Done, Search...) on the field that has the focus: the keyboard closes and
        /// the field raises Completed.</summary>
        public string Enter()
        {
            Mark();
            Run(() =>
            {
                var screen = (DeviceHost.CurrentActivity as Xamarin.Forms.Platform.Android.FormsAppCompatActivity)?.Screen;
                if (!(screen?.Focused is Entry entry)) throw new InvalidOperationException("no text field has the focus");
                screen.ClearFocus();
                entry.SendCompleted();
            });
            return Settle();
        }

        /// <summary>The back key.</summary>
        public string Back()
        {
            Mark();
            DeviceHost.Back();
            return Settle();
        }

        /// <summary>Turns the network off or on (Xamarin.Essentials' connectivity; the change is raised on the UI thread).</summary>
        public string Network(bool on)
        {
            Mark();
            Run(() => DeviceState.SetNetwork(on));
            return Settle();
        }

        /// <summary>Turns the app's notifications off or on in the system settings (NotificationManagerCompat.AreNotificationsEnabled).</summary>
        public string Notifications(bool on)
        {
            Mark();
            DeviceHost.NotificationsEnabled = on;
            return Settle();
        }

        /// <summary>A Firebase message arrives: its data (a JSON object) goes to the app's FirebaseMessagingService.</summary>
        public string Push(string json)
        {
            Mark();
            var data = new Dictionary<string, string>();
            using (var doc = JsonDocument.Parse(json))
                foreach (var p in doc.RootElement.EnumerateObject())
                    data[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
            var type = app.GetTypes().FirstOrDefault(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract)
                ?? throw new InvalidOperationException("the app has no FirebaseMessagingService");
            // Firebase delivers messages on a worker thread.
            var task = Task.Run(() =>
            {
                var service = DeviceHost.CreateService<Firebase.Messaging.FirebaseMessagingService>(type);
                service.OnMessageReceived(new Firebase.Messaging.RemoteMessage(data));
            });
            try { task.Wait(SettleTimeout); }
            catch (AggregateException e) { DeviceHost.ReportCrash(e.InnerException); }
            return Settle();
        }

        /// <summary>The user taps the app's icon on the home screen: the app's task comes back, or the launcher starts again.</summary>
        public string Launch()
        {
            Mark();
            DeviceHost.Launch();
            return WaitForApp();
        }

        /// <summary>Taps notification number N of the shade (1 = oldest).</summary>
        public string OpenNotification(int number)
        {
            Mark();
            DeviceHost.OpenNotification(number);
            return Settle();
        }

        /// <summary>Holds the PNG in front of the camera: the scanner on screen gets the frame.</summary>
        public string Scan(string pngFile)
        {
            Mark();
            var gray = PngDecoder.ReadLuminance(pngFile, out int w, out int h);
            var scanner = DeviceHost.MainLooper.Invoke(() =>
                (DeviceHost.CurrentActivity as Xamarin.Forms.Platform.Android.FormsAppCompatActivity)?.Screen?.ShownPages
                    .SelectMany(p => p.Descendants()).OfType<ZXing.Net.Mobile.Forms.ZXingScannerView>().LastOrDefault(v => v.IsVisible))
                ?? throw new InvalidOperationException("no camera scanner is on the screen");
            // The code is held in front of the camera: frames keep coming (off the UI thread, as the camera delivers
            // them) until the scanner reads one or ScanFor passes.
            ZXing.Result result = null;
            var until = DateTime.UtcNow + ScanFor;
            while (result == null && DateTime.UtcNow < until)
            {
                result = Task.Run(() => scanner.ProcessFrame(gray, w, h)).Result;
                if (result == null) Thread.Sleep(scanner.Options?.DelayBetweenAnalyzingFrames ?? 150);
            }
            notes.Add(result == null ? "scan: no code read" : $"scan: {result.BarcodeFormat} \"{result.Text}\"");
            return Settle();
        }

        /// <summary>Runs one command line: type TARGET TEXT | tap TARGET | enter | pull LIST | back | network off|on | notifications off|on | push JSON |
        /// open-notification N | scan PNGFILE | screen. TARGET may be quoted.</summary>
        public string Execute(string line)
        {
            line = line.Trim();
            var space = line.IndexOf(' ');
            var command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "type":
                {
                    var (target, text) = SplitTarget(rest);
                    return Type(target, text);
                }
                case "tap": return Tap(Unquote(rest));
                case "pull": return Pull(Unquote(rest));
                case "enter": return Enter();
                case "back": return Back();
                case "network":
                    if (rest == "on" || rest == "off") return Network(rest == "on");
                    throw new ArgumentException("network on|off");
                case "notifications":
                    if (rest == "on" || rest == "off") return Notifications(rest == "on");
                    throw new ArgumentException("notifications on|off");
                case "push": return Push(rest);
                case "open-notification": return OpenNotification(int.Parse(rest));
                case "scan": return Scan(Unquote(rest));
                case "launch": return Launch();
                case "screen": case "": return Screen();
                default: throw new ArgumentException("unknown command: " + command);
            }
        }

        static (string Target, string Text) SplitTarget(string rest)
        {
            if (rest.StartsWith("\""))
            {
                int end = rest.IndexOf('"', 1);
                if (end < 0) throw new ArgumentException("unclosed quote");
                return (rest.Substring(1, end - 1), rest.Substring(end + 1).TrimStart());
            }
            int sp = rest.IndexOf(' ');
            return sp < 0 ? (rest, "") : (rest.Substring(0, sp), rest.Substring(sp + 1));
        }

        static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;

        void Run(Action action) => DeviceHost.MainLooper.Invoke(action);

        /// <summary>The target for a command: the top layer (dialog, else popup, else page) is searched first; an exact
        /// key (x:Name, AutomationId, text, placeholder) wins over a key that only contains the words.</summary>
        Target Find(string key, bool typing)
        {
            key = key.Trim();
            var all = Targets();
            if (all.Count == 0) throw new InvalidOperationException("nothing is on the screen");
            // Only the top layer takes touches: a dialog, else the top popup, else an open flyout, else the page.
            int top = all.Max(t => t.Layer);
            var reachable = all.Where(t => t.Layer == top).ToList();
            bool Usable(Target t) => typing ? t.Typeable : t.Tappable;
            foreach (var match in new Func<string, bool>[]
            {
                k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase),
                k => k.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0,
            })
            {
                var found = reachable.Where(t => t.Keys.Any(match)).ToList();
                var usable = found.Where(Usable).OrderByDescending(t => t.Layer).FirstOrDefault();
                if (usable != null) return usable;
                if (found.Count > 0)
                    throw new InvalidOperationException($"\"{key}\" ({found[0].Kind}) cannot be {(typing ? "typed into" : "tapped")}");
            }
            if (typing && reachable.FirstOrDefault(t => t.Typeable && t.Layer >= 100) is Target field) return field;
            if (top >= 100 && all.Any(t => t.Layer < 100 && t.Keys.Any(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase))))
                throw new InvalidOperationException($"a dialog covers \"{key}\"");
            throw new InvalidOperationException($"nothing called \"{key}\" is on the screen");
        }

        /// <summary>A touch outside the top popup (Rg.Plugins.Popup), which closes when the popup allows it, or outside an
        /// open flyout, which closes.</summary>
        bool TapOutside()
        {
            return DeviceHost.MainLooper.Invoke(() =>
            {
                var screen = (DeviceHost.CurrentActivity as Xamarin.Forms.Platform.Android.FormsAppCompatActivity)?.Screen;
                var popup = screen?.ModalStack.LastOrDefault();
                if (popup != null && FormsScreen.IsPopup(popup))
                {
                    popup.GetType().GetMethod("SendBackgroundClick")?.Invoke(popup, null);
                    return true;
                }
                var flyout = screen?.ShownPages.OfType<FlyoutPage>().FirstOrDefault(f => f.IsPresented);
                if (flyout == null) return false;
                flyout.IsPresented = false;
                return true;
            });
        }

        static void ListenToHttp()
        {
            lock (typeof(AndroidDevice))
            {
                if (httpListener != null) return;
                httpListener = DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
                {
                    if (listener.Name != "HttpHandlerDiagnosticListener") return;
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(kv =>
                    {
                        if (kv.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref httpInFlight);
                        else if (kv.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref httpInFlight);
                    }), (name, a, b) => true);
                }));
            }
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) => this.next = next;
            public void OnCompleted() { }
            public void OnError(Exception error) { }
            public void OnNext(T value) => next(value);
        }

        public void Dispose() => DeviceHost.Shutdown();
    }
}
