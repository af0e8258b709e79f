// Stand-in for Android.App of Mono.Android: only the members CRMMobile.Droid and CyroTro.Droid use.
// The lifecycle (which callback runs when) is driven by Android.StandIn.DeviceHost, as Android's activity manager would.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.StandIn;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; } = ScreenOrientation.Unspecified;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
    }

    public class Activity : ContextWrapper
    {
        public virtual Intent Intent { get; set; }
        public Android.Views.Window Window { get; } = new Android.Views.Window();
        /// <summary>
        /// Only stored here; on Android, setting it asks the system to change the activity's
        /// orientation.
        /// </summary>
        public virtual ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        public string Title { get; set; }
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed { get; internal set; }
        public Application Application => DeviceHost.Application;

        /// <summary>Where the activity is in its lifecycle (device side).</summary>
        public ActivityState State { get; internal set; } = ActivityState.New;

        /// <summary>The view tree set by SetContentView (device side).</summary>
        public Android.Views.View ContentView { get; private set; }

        public void SetContentView(int layoutResID) => ContentView = DeviceHost.Inflate(this, layoutResID);
        public void SetContentView(Android.Views.View view) => ContentView = view;

        public T FindViewById<T>(int id) where T : Android.Views.View => (T)ContentView?.FindViewById(id);

        public virtual void Finish() => DeviceHost.Finish(this);
        public virtual void FinishAffinity() => DeviceHost.FinishAffinity();
        public void RunOnUiThread(Action action)
        {
            if (DeviceHost.MainLooper.IsCurrentThread) action(); else DeviceHost.MainLooper.Post(action);
        }

        protected virtual void OnCreate(Bundle savedInstanceState) => DeviceHost.Callbacks(c => c.OnActivityCreated(this, savedInstanceState));
        protected virtual void OnStart() => DeviceHost.Callbacks(c => c.OnActivityStarted(this));
        protected virtual void OnRestart() { }
        protected virtual void OnResume() => DeviceHost.Callbacks(c => c.OnActivityResumed(this));
        protected virtual void OnPause() => DeviceHost.Callbacks(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => DeviceHost.Callbacks(c => c.OnActivityStopped(this));
        protected virtual void OnDestroy() => DeviceHost.Callbacks(c => c.OnActivityDestroyed(this));
        protected virtual void OnNewIntent(Intent intent) { }

        /// <summary>The default back key: the activity finishes.</summary>
        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults) { }

        // Entry points for the device side (the callbacks above are protected, as on Android).
        internal void PerformCreate(Bundle b) => OnCreate(b);
        internal void PerformStart() => OnStart();
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
        internal void PerformNewIntent(Intent i) => OnNewIntent(i);
    }

    public enum ActivityState { New, Created, Started, Resumed, Paused, Stopped, Destroyed }

    public class Application : ContextWrapper
    {
        internal readonly List<IActivityLifecycleCallbacks> LifecycleCallbacks = new List<IActivityLifecycleCallbacks>();

        public Application() { }
        /// <summary>
        /// Both arguments are ignored here; in Xamarin.Android this constructor binds the object to
        /// an existing Java peer.
        /// </summary>
        public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        /// <summary>The application's context.</summary>
        public static global::Android.Content.Context Context => DeviceHost.Application;

        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (LifecycleCallbacks) LifecycleCallbacks.Add(callback);
        }

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (LifecycleCallbacks) LifecycleCallbacks.Remove(callback);
        }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    /// <summary>
    /// Not abstract here and has no OnBind, which Xamarin.Android's Service declares abstract.
    /// </summary>
    public class Service : ContextWrapper
    {
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
    }

    /// <summary>A dialog window over the activity; Show puts it on the device's screen.</summary>
    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context) => Context = context;
        public Context Context { get; }
        public bool IsShowing { get; private set; }
        public string TitleText { get; private set; }
        public void SetTitle(string title) => TitleText = title;

        public virtual void Show()
        {
            if (IsShowing) return;
            IsShowing = true;
            DeviceHost.ShowDialog(CreateDeviceDialog());
        }

        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            DeviceHost.CloseDialog(this);
        }

        internal virtual DeviceDialog CreateDeviceDialog() =>
            new DeviceDialog(this, "dialog", TitleText, null, new string[0], null, null, () => Dismiss());
    }

    public class AlertDialog : Dialog
    {
        readonly SortedDictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> buttons =
            new SortedDictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

        public AlertDialog(Context context) : base(context) { }
        public string Message { get; private set; }
        public void SetMessage(string message) => Message = message;

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => buttons[whichButton] = (text, handler);

        /// <summary>A button press: its handler gets the dialog as sender, then the dialog closes.</summary>
        public void PressButton(int which)
        {
            if (buttons.TryGetValue(which, out var b)) b.Handler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        internal virtual string Kind => "dialog";
        protected virtual string InputText => null;
        protected virtual void Input(string text) => throw new InvalidOperationException("this dialog takes no text");

        internal override DeviceDialog CreateDeviceDialog()
        {
            var order = new List<int>(buttons.Keys);   // Neutral, Negative, Positive: left to right on screen
            var texts = order.ConvertAll(k => buttons[k].Text);
            // Cancelling from the device presses the Negative button if one is set, running its
            // handler; on Android, cancelling a dialog does not invoke the negative button's
            // listener.
            return new DeviceDialog(this, Kind, TitleText, Message, texts,
                text => PressButton(order[texts.IndexOf(text)]),
                t => Input(t), () => { if (buttons.ContainsKey((int)DialogButtonType.Negative)) PressButton((int)DialogButtonType.Negative); else Dismiss(); },
                () => InputText);
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        readonly EventHandler<DateSetEventArgs> callBack;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            this.callBack = callBack;
            DatePicker = new Android.Widget.DatePicker(context);
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
            SetButton((int)DialogButtonType.Positive, context.Resources.GetString(Android.Resource.String.Ok),
                (s, e) => callBack?.Invoke(this, new DateSetEventArgs(DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth)));
            SetButton((int)DialogButtonType.Negative, context.Resources.GetString(Android.Resource.String.Cancel), null);
        }

        public Android.Widget.DatePicker DatePicker { get; }

        internal override string Kind => "date";
        protected override string InputText => DatePicker.DateTime.ToString("yyyy-MM-dd");

        /// <summary>The user turns the wheels to a date.</summary>
        protected override void Input(string text)
        {
            var date = ParseDate(text);
            DatePicker.UpdateDate(date.Year, date.Month - 1, date.Day);
        }

        /// <summary>A date as the user gives it to the device: yyyy-MM-dd or dd/MM/yyyy.</summary>
        public static DateTime ParseDate(string text) => DateTime.ParseExact(text.Trim(), new[] { "yyyy-MM-dd", "dd/MM/yyyy", "d/M/yyyy" },
            System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth)
            {
                Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth;
            }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    public enum NotificationImportance { Unspecified = -1000, None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id; Name = name; Importance = importance;
        }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        /// <summary>Creating a channel whose id exists keeps the existing channel's importance.</summary>
        public void CreateNotificationChannel(NotificationChannel channel) => DeviceHost.AddChannel(channel);
        public void Notify(int id, Notification notification) => DeviceHost.Notify(id, notification);
        public void Cancel(int id) => DeviceHost.CancelNotification(id);
    }

    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public int SmallIcon { get; internal set; }
        public int BadgeIconType { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x8000000,
        Immutable = 0x4000000, Mutable = 0x2000000,
    }

    /// <summary>
    /// An intent handed to the system to fire later. As on Android, asking again for an equal intent (same request
    /// code, component, action, data and type; extras do not count) gives back the existing one, with its old extras,
    /// unless UpdateCurrent or CancelCurrent is passed.
    /// </summary>
    public class PendingIntent : Java.Lang.Object
    {
        static readonly Dictionary<string, PendingIntent> existing = new Dictionary<string, PendingIntent>();

        PendingIntent(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            Context = context; RequestCode = requestCode; Intent = intent; Flags = flags;
        }

        public Context Context { get; }
        public int RequestCode { get; }
        public Intent Intent { get; private set; }
        public PendingIntentFlags Flags { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // Android also compares the intent's categories in this match; this key does not.
            var key = string.Join("|", requestCode, intent.Component?.FullName, intent.Action, intent.Data, intent.Type);
            lock (existing)
            {
                // With CancelCurrent, a new object replaces the stored one, but the old one can
                // still Send here; on Android, a cancelled PendingIntent throws CanceledException
                // when sent.
                if (existing.TryGetValue(key, out var found) && (flags & PendingIntentFlags.CancelCurrent) == 0)
                {
                    if ((flags & PendingIntentFlags.UpdateCurrent) != 0) found.Intent = intent;
                    return found;
                }
                if ((flags & PendingIntentFlags.NoCreate) != 0) return null;
                return existing[key] = new PendingIntent(context, requestCode, intent, flags);
            }
        }

        internal static void Reset() { lock (existing) existing.Clear(); }

        /// <summary>Fires the intent: the activity is started as from outside the app (a new task).</summary>
        public void Send() => DeviceHost.StartActivity(Context, Intent, fromOutside: true);
    }
}
