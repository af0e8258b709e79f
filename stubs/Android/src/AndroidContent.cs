// Stand-in for Android.Content (+ .PM, .Res) of Mono.Android: only the members CRMMobile.Droid and CyroTro.Droid use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.StandIn;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string TelephonyService = "phone";
        public const string VibratorService = "vibrator";

        public virtual string PackageName => DeviceHost.PackageName;
        public virtual PM.PackageManager PackageManager => new PM.PackageManager();
        public virtual Res.Resources Resources => Res.Resources.System;
        public virtual Res.AssetManager Assets => new Res.AssetManager();
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        public virtual Context ApplicationContext => DeviceHost.Application;

        public virtual Java.IO.File FilesDir => Dir(DeviceHost.DataDir);

        /// <summary>The app's folder on shared storage (Android/data/&lt;package&gt;/files/&lt;type&gt;), inside the device folder.</summary>
        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            var root = Path.Combine(DeviceHost.ExternalStorageDir, "Android", "data", PackageName, "files");
            return Dir(string.IsNullOrEmpty(type) ? root : Path.Combine(root, type));
        }

        static Java.IO.File Dir(string path) { Directory.CreateDirectory(path); return new Java.IO.File(path); }

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case NotificationService: return new Android.App.NotificationManager();
                case TelephonyService: return new Android.Telephony.TelephonyManager();
                default: return null;
            }
        }

        public virtual void StartActivity(Intent intent) => DeviceHost.StartActivity(this, intent);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
    }

    public class ContextWrapper : Context { }

    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        GrantWriteUriPermission = 0x2,
        NoHistory = 0x40000000,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        ClearTop = 0x4000000,
        ClearTask = 0x8000,
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;
        public int Which { get; }
    }

    public class Intent : Java.Lang.Object, Android.OS.IParcelable
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent() { }
        public Intent(string action) => Action = action;
        public Intent(Context packageContext, Type type) => Component = type;

        /// <summary>The activity (or service) class this explicit intent names; null for an implicit intent.</summary>
        public Type Component { get; set; }
        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Android.OS.Bundle Extras { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetType(string type) { Type = type; Data = null; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; Type = null; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        /// <summary>Replaces every flag set before.</summary>
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, Android.OS.IParcelable value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);

        Intent Put(string name, object value)
        {
            (Extras ??= new Android.OS.Bundle()).Put(name, value);
            return this;
        }

        public string GetStringExtra(string name) => Extras?.GetString(name);

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            if (title != null) chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (Component != null) parts.Add("cmp=" + Component.Name);
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (Flags != 0) parts.Add("flg=0x" + ((int)Flags).ToString("x"));
            if (Extras != null) parts.Add("extras={" + string.Join(", ", Extras.KeySet().Select(k => k + "=" + Extras.Get(k))) + "}");
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    [Flags]
    public enum ConfigChanges
    {
        Mcc = 0x1, Mnc = 0x2, Locale = 0x4, Touchscreen = 0x8, Keyboard = 0x10, KeyboardHidden = 0x20, Navigation = 0x40,
        Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800,
    }

    public enum Permission { Denied = -1, Granted = 0 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5 }

    [Flags]
    public enum PackageInfoFlags { Activities = 0x1, MetaData = 0x80 }

    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != DeviceHost.PackageName)
                throw new Java.Lang.RuntimeException("PackageManager.NameNotFoundException: " + packageName);
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = Xamarin.Essentials.StandIn.DeviceState.AppVersion,
                ApplicationInfo = new ApplicationInfo { PackageName = packageName },
            };
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public ApplicationInfo ApplicationInfo { get; set; }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        /// <summary>The manifest's android:label of the application.</summary>
        public string LoadLabel(PackageManager pm) => DeviceHost.AppLabel;
    }
}

namespace Android.Content.Res
{
    /// <summary>The text colours of a view; here one colour for every state.</summary>
    public class ColorStateList : Java.Lang.Object
    {
        internal ColorStateList(Android.Graphics.Color color) { Color = color; }

        internal Android.Graphics.Color Color { get; }
    }

    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources System = new Resources();

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        /// <summary>The id of the app's resource of that type ("id", "layout", ...) and name; 0 when there is none.</summary>
        public int GetIdentifier(string name, string defType, string defPackage) =>
            DeviceHost.AppResources.Value(char.ToUpperInvariant(defType[0]) + defType.Substring(1), name) ?? 0;

        /// <summary>Framework strings (Android.Resource.String) and the app's strings (values/strings.xml).</summary>
        public string GetString(int id)
        {
            switch (id)
            {
                case Android.Resource.String.Ok: return "OK";
                case Android.Resource.String.Cancel: return "Cancelar";
            }
            return DeviceHost.AppResources.GetString(id)
                ?? throw new Java.Lang.RuntimeException("Resources.NotFoundException: String resource ID #0x" + id.ToString("x"));
        }
    }

    /// <summary>The app's assets (the Assets folder beside the app).</summary>
    public class AssetManager : Java.Lang.Object
    {
        public AssetFileDescriptor OpenFd(string fileName)
        {
            var path = Path.Combine(DeviceHost.AssetsDir, fileName);
            if (!File.Exists(path)) throw new Java.IO.FileNotFoundException(fileName);
            return new AssetFileDescriptor(new Java.IO.FileDescriptor(path), 0, new FileInfo(path).Length);
        }

        public Stream Open(string fileName)
        {
            var path = Path.Combine(DeviceHost.AssetsDir, fileName);
            if (!File.Exists(path)) throw new Java.IO.FileNotFoundException(fileName);
            return File.OpenRead(path);
        }
    }

    public class AssetFileDescriptor : Java.Lang.Object
    {
        public AssetFileDescriptor(Java.IO.FileDescriptor fd, long startOffset, long length)
        {
            FileDescriptor = fd; StartOffset = startOffset; Length = length;
        }
        public Java.IO.FileDescriptor FileDescriptor { get; }
        public long StartOffset { get; }
        public long Length { get; }
    }
}
