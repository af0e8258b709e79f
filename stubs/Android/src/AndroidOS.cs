// Stand-in for Android.OS, Android.Runtime, Android.Util, Android.Net, Android.Webkit, Android.Provider, Android.Telephony,
// Android.Media, Android.Animation and the framework's Android.Resource of Mono.Android: only the members
// CRMMobile.Droid and CyroTro.Droid use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.StandIn;

namespace Android
{
    /// <summary>Framework resource ids.</summary>
    public sealed class Resource
    {
        public sealed class String
        {
            public const int Cancel = 0x01040000;
            public const int Ok = 0x0104000a;
        }
    }
}

namespace Android.OS
{
    public interface IParcelable { }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public int Size() => values.Count;
        public ICollection<string> KeySet() => values.Keys.ToList();
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public object Get(string key) => values.TryGetValue(key, out var v) ? v : null;
        public string GetString(string key) => Get(key) as string;
        public void PutString(string key, string value) => values[key] = value;
        internal void Put(string key, object value) => values[key] = value;
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31, SV2 = 32,
        Tiramisu = 33, UpsideDownCake = 34,
    }

    /// <summary>The device's build fields: a phone running the OS version of Xamarin.Essentials.StandIn.DeviceState.</summary>
    public class Build
    {
        public static string Board => "goldfish_x86";
        public static string Brand => "google";
        public static string CpuAbi => "x86_64";
        public static string Device => "generic_x86_64";
        public static string Display => "QSR1.210802.001";
        public static string Host => "build-host";
        public static string Id => "QSR1.210802.001";
        public static string Manufacturer => "Google";
        public static string Model => Xamarin.Essentials.StandIn.DeviceState.Model;
        public static string Product => "sdk_gphone_x86_64";
        public static string Tags => "release-keys";
        public static string Type => "user";
        public static string User => "android-build";

        public class VERSION
        {
            public static string Release => Xamarin.Essentials.StandIn.DeviceState.OsVersion.Major.ToString();

            public static BuildVersionCodes SdkInt
            {
                get
                {
                    switch (Xamarin.Essentials.StandIn.DeviceState.OsVersion.Major)
                    {
                        case 8: return BuildVersionCodes.O;
                        case 9: return BuildVersionCodes.P;
                        case 10: return BuildVersionCodes.Q;
                        case 11: return BuildVersionCodes.R;
                        case 12: return BuildVersionCodes.S;
                        case 13: return BuildVersionCodes.Tiramisu;
                        // Major 8 always gives O, never OMr1, 12 never gives SV2, and every major
                        // below 8 gives N; on Android this is the device's own API level.
                        default: return Xamarin.Essentials.StandIn.DeviceState.OsVersion.Major > 13 ? BuildVersionCodes.UpsideDownCake : BuildVersionCodes.N;
                    }
                }
            }
        }
    }

    /// <summary>Posts to the UI thread's queue (every Handler here is made on the UI thread).</summary>
    public class Handler : Java.Lang.Object
    {
        public bool Post(Action action) { DeviceHost.MainLooper.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { DeviceHost.MainLooper.PostDelayed(action, delayMillis); return true; }
    }

    public class Environment
    {
        public static string DirectoryPictures => "Pictures";
        public static string DirectoryDownloads => "Download";
        public static string DirectoryDocuments => "Documents";

        /// <summary>The shared storage root ("sdcard"), a folder inside the device folder.</summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                System.IO.Directory.CreateDirectory(DeviceHost.ExternalStorageDir);
                return new Java.IO.File(DeviceHost.ExternalStorageDir);
            }
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }
}

namespace Android.Util
{
    /// <summary>Logcat: kept by the device (DeviceHost.Logcat).</summary>
    public static class Log
    {
        public static int Debug(string tag, string msg) => DeviceHost.WriteLog('D', tag, msg);
        public static int Error(string tag, string msg) => DeviceHost.WriteLog('E', tag, msg);
        public static int Info(string tag, string msg) => DeviceHost.WriteLog('I', tag, msg);
        public static int Warn(string tag, string msg) => DeviceHost.WriteLog('W', tag, msg);
        public static int Verbose(string tag, string msg) => DeviceHost.WriteLog('V', tag, msg);
    }

    /// <summary>A 1080x1920 phone at 420 dpi: 411x731 density-independent units.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2.625f;
        public int DensityDpi { get; set; } = 420;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float ScaledDensity { get; set; } = 2.625f;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string text;
        Uri(string text) => this.text = text;

        /// <summary>
        /// Any string is kept here, null included, and ToString gives it back unchanged; Android's
        /// Uri.parse throws on null.
        /// </summary>
        public static Uri Parse(string uriString) => new Uri(uriString);

        /// <summary>file:// plus the path, each segment percent-encoded.</summary>
        public static Uri FromFile(Java.IO.File file) =>
            new Uri("file://" + string.Join("/", file.AbsolutePath.Split('/').Select(System.Uri.EscapeDataString)));

        public static Uri FromParts(string scheme, string ssp, string fragment) =>
            new Uri(scheme + ":" + System.Uri.EscapeDataString(ssp ?? "") + (fragment == null ? "" : "#" + System.Uri.EscapeDataString(fragment)));

        public string Scheme => text.Contains(':') ? text.Substring(0, text.IndexOf(':')) : null;
        public string Path => System.Uri.TryCreate(text, UriKind.Absolute, out var u) ? System.Uri.UnescapeDataString(u.AbsolutePath) : null;
        public override string ToString() => text;
    }
}

namespace Android.Webkit
{
    public class MimeTypeMap : Java.Lang.Object
    {
        /// <summary>
        /// A fixed table: an extension that is not listed gives null here, where Android's map
        /// knows many more types.
        /// </summary>
        static readonly Dictionary<string, string> types = new Dictionary<string, string>
        {
            ["pdf"] = "application/pdf", ["zip"] = "application/zip", ["txt"] = "text/plain", ["csv"] = "text/comma-separated-values",
            ["html"] = "text/html", ["htm"] = "text/html", ["xml"] = "text/xml", ["json"] = "application/json",
            ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["png"] = "image/png", ["gif"] = "image/gif", ["bmp"] = "image/x-ms-bmp",
            ["webp"] = "image/webp", ["mp3"] = "audio/mpeg", ["wav"] = "audio/x-wav", ["mp4"] = "video/mp4", ["3gp"] = "video/3gpp",
            ["doc"] = "application/msword", ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ["xls"] = "application/vnd.ms-excel", ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            ["ppt"] = "application/vnd.ms-powerpoint", ["apk"] = "application/vnd.android.package-archive",
        };

        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        /// <summary>The extension of the URL's last path segment ("" when none or when the name has characters URLs escape).</summary>
        public static string GetFileExtensionFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return "";
            var cut = url.IndexOfAny(new[] { '#', '?' });
            if (cut >= 0) url = url.Substring(0, cut);
            var name = url.Substring(url.LastIndexOf('/') + 1);
            if (name.Length == 0 || !Regex.IsMatch(name, @"^[a-zA-Z_0-9\.\-\(\)\%]+$")) return "";
            var dot = name.LastIndexOf('.');
            return dot >= 0 ? name.Substring(dot + 1) : "";
        }

        public string GetMimeTypeFromExtension(string extension) =>
            !string.IsNullOrEmpty(extension) && types.TryGetValue(extension.ToLowerInvariant(), out var t) ? t : null;

        public string GetExtensionFromMimeType(string mimeType) => types.FirstOrDefault(p => p.Value == mimeType).Key;
    }
}

namespace Android.Provider
{
    public class Settings
    {
        public class Secure
        {
            /// <summary>
            /// GetString reads only this name; any other setting gives null here, where Android
            /// returns the stored value.
            /// </summary>
            public const string AndroidId = "android_id";

            /// <summary>ANDROID_ID: one per device folder.</summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name) =>
                name == AndroidId ? DeviceHost.AndroidId : null;
        }
    }
}

namespace Android.Telephony
{
    /// <summary>The device has no SIM: there is no IMEI to read.</summary>
    public class TelephonyManager : Java.Lang.Object
    {
        public string GetImei(int slotIndex) => null;
        public string DeviceId => null;
    }
}

namespace Android.Media
{
    /// <summary>Plays a sound file: the device notes what was played (DeviceHost.Sounds).</summary>
    public class MediaPlayer : Java.Lang.Object
    {
        string source;
        bool prepared;

        public event EventHandler Prepared;
        public event EventHandler Completion;

        public bool IsPlaying { get; private set; }

        public void SetDataSource(Java.IO.FileDescriptor fd, long offset, long length) => source = fd.Path;
        public void SetDataSource(string path) => source = path;

        public void Prepare()
        {
            if (source == null || !System.IO.File.Exists(source)) throw new Java.Lang.RuntimeException("IllegalStateException: no data source");
            prepared = true;
            DeviceHost.MainLooper.Post(() => Prepared?.Invoke(this, EventArgs.Empty));
        }

        public void Start()
        {
            if (!prepared) throw new Java.Lang.RuntimeException("IllegalStateException: not prepared");
            IsPlaying = true;
            DeviceHost.RecordSound(System.IO.Path.GetFileName(source));
            // Completion always comes 300 ms after Start, however long the sound is.
            DeviceHost.MainLooper.PostDelayed(() => { IsPlaying = false; Completion?.Invoke(this, EventArgs.Empty); }, 300);
        }

        public void Release() { prepared = false; IsPlaying = false; }
    }
}

namespace Android.Animation
{
    public class StateListAnimator : Java.Lang.Object { }
}
