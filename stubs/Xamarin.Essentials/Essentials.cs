// Stand-in for the Xamarin.Essentials package: only the members CRMMobile and CyroTro.Xamarin call.
// The device's answers come from Xamarin.Essentials.StandIn.DeviceState.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Xamarin.Essentials.StandIn;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;
        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => DeviceState.NetworkAccess;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        internal static void RaiseChanged(NetworkAccess access) =>
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
    }

    public static class AppInfo
    {
        public static string Name => DeviceState.AppName;
        public static string PackageName => DeviceState.PackageName;
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => DeviceState.AppVersion;
        public static string CurrentBuild => DeviceState.AppBuild;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;
        DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform Create(string name) => new DevicePlatform(name);

        public bool Equals(DevicePlatform other) => string.Equals(name, other.name, StringComparison.Ordinal);
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name ?? string.Empty;
        public static bool operator ==(DevicePlatform a, DevicePlatform b) => a.Equals(b);
        public static bool operator !=(DevicePlatform a, DevicePlatform b) => !a.Equals(b);
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Create(DeviceState.Platform);
        public static Version Version => DeviceState.OsVersion;
        public static string VersionString => DeviceState.OsVersion.ToString();
        public static string Model => DeviceState.Model;
    }

    public static class Vibration
    {
        /// <summary>
        /// Unlike Xamarin.Essentials, nothing vibrates here: a non-negative duration is only
        /// appended to DeviceState.Vibrations.
        /// </summary>
        public static void Vibrate(TimeSpan duration)
        {
            if (duration < TimeSpan.Zero) throw new ArgumentOutOfRangeException(nameof(duration));
            DeviceState.RecordVibration(duration);
        }
    }

    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => Xamarin.Forms.Device.BeginInvokeOnMainThread(action);

        /// <summary>Runs the action at once on the main thread, or posts it there from any other.</summary>
        public static Task InvokeOnMainThreadAsync(Action action)
        {
            if (Xamarin.Forms.Device.IsInvokeRequired)
                return Xamarin.Forms.Device.InvokeOnMainThreadAsync(action);
            action();
            return Task.CompletedTask;
        }
    }

    public static class Clipboard
    {
        /// <summary>
        /// The text goes only to DeviceState.ClipboardText, not to a system clipboard as in
        /// Xamarin.Essentials.
        /// </summary>
        public static Task SetTextAsync(string text)
        {
            DeviceState.ClipboardText = text;
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        /// <summary>
        /// Instead of opening the phone's dialer as Xamarin.Essentials does, the number is appended
        /// to DeviceState.DialedNumbers.
        /// </summary>
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            DeviceState.RecordDial(number);
        }
    }

    public class Location
    {
        public Location() { }
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
        public double? Accuracy { get; set; }
    }

    public static class Geocoding
    {
        /// <summary>The device's geocoder knows the places DeviceState.AddPlace gave it; other addresses give no result.</summary>
        public static Task<IEnumerable<Location>> GetLocationsAsync(string address)
        {
            if (address == null)
                throw new ArgumentNullException(nameof(address));
            return Task.FromResult<IEnumerable<Location>>(DeviceState.FindPlaces(address).ToList());
        }
    }

    public static class FileSystem
    {
        static readonly object gate = new object();

        /// <summary>The device folder: CRM_DEVICE_DIR, or a new temporary folder that then becomes CRM_DEVICE_DIR.</summary>
        public static string AppDataDirectory
        {
            get
            {
                lock (gate)
                {
                    var dir = Environment.GetEnvironmentVariable("CRM_DEVICE_DIR");
                    if (string.IsNullOrEmpty(dir))
                    {
                        dir = Path.Combine(Path.GetTempPath(), "crm-device-" + Guid.NewGuid().ToString("N"));
                        // Xamarin.Essentials returns the app's private data folder. Here the first
                        // call picks a fresh temporary folder and stores it in the process
                        // environment, so later calls in the same process get the same folder.
                        Environment.SetEnvironmentVariable("CRM_DEVICE_DIR", dir);
                    }
                    Directory.CreateDirectory(dir);
                    return dir;
                }
            }
        }
    }

    /// <summary>Values kept in a JSON file in the device folder (the Android keystore is not modelled).</summary>
    public static class SecureStorage
    {
        static readonly object gate = new object();
        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "secure-storage.json");

        static Dictionary<string, string> Load() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
            : new Dictionary<string, string>();

        static void Save(Dictionary<string, string> values) => File.WriteAllText(FilePath, JsonSerializer.Serialize(values));

        public static Task<string> GetAsync(string key)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentNullException(nameof(key));
            lock (gate)
                return Task.FromResult(Load().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentNullException(nameof(key));
            if (value == null) throw new ArgumentNullException(nameof(value));
            lock (gate)
            {
                var values = Load();
                values[key] = value;
                Save(values);
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (gate)
            {
                var values = Load();
                if (!values.Remove(key)) return false;
                Save(values);
                return true;
            }
        }
    }
}
