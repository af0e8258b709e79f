// Stand-in for the Xamarin.Essentials package: the device side that the host and tests drive.
// Not part of the real package; nothing in the app imports this namespace.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Essentials.StandIn
{
    public static class DeviceState
    {
        static readonly object gate = new object();
        static readonly List<string> dialed = new List<string>();
        static readonly List<TimeSpan> vibrations = new List<TimeSpan>();
        static readonly Dictionary<string, Location> places = new Dictionary<string, Location>(StringComparer.OrdinalIgnoreCase);

        public static NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;
        public static string AppName { get; set; } = "CRM Mobile";
        public static string PackageName { get; set; } = "br.com.crmmobile";
        public static string AppVersion { get; set; } = "1.0";
        public static string AppBuild { get; set; } = "1";
        public static string Platform { get; set; } = "Android";
        public static Version OsVersion { get; set; } = new Version(10, 0);
        public static string Model { get; set; } = "Android device";
        public static string ClipboardText { get; internal set; }

        /// <summary>Battery seen by Plugin.Battery: charge 0-100 and whether a charger is plugged in.</summary>
        public static int BatteryPercent { get; set; } = 100;
        public static bool BatteryPlugged { get; set; }

        /// <summary>The GPS fix seen by Plugin.Geolocator; null means no location.</summary>
        public static Location GpsFix { get; set; }

        /// <summary>Turns the network on (Internet) or off (None).</summary>
        public static void SetNetwork(bool on) => SetNetwork(on ? NetworkAccess.Internet : NetworkAccess.None);

        /// <summary>Raises Connectivity.ConnectivityChanged, on the calling thread, when the access changes.</summary>
        public static void SetNetwork(NetworkAccess access)
        {
            if (access == NetworkAccess) return;
            NetworkAccess = access;
            Connectivity.RaiseChanged(access);
        }

        public static IReadOnlyList<string> DialedNumbers { get { lock (gate) return dialed.ToList(); } }

        internal static void RecordDial(string number) { lock (gate) dialed.Add(number); }

        public static IReadOnlyList<TimeSpan> Vibrations { get { lock (gate) return vibrations.ToList(); } }

        internal static void RecordVibration(TimeSpan duration) { lock (gate) vibrations.Add(duration); }

        /// <summary>Teaches the device's geocoder an address.</summary>
        public static void AddPlace(string address, double latitude, double longitude)
        {
            lock (gate) places[address.Trim()] = new Location(latitude, longitude);
        }

        internal static IEnumerable<Location> FindPlaces(string address)
        {
            lock (gate)
                return places.TryGetValue(address.Trim(), out var l)
                    ? new[] { new Location(l.Latitude, l.Longitude) }
                    : Array.Empty<Location>();
        }

        /// <summary>Back to the defaults (no event is raised).</summary>
        public static void Reset()
        {
            lock (gate) { dialed.Clear(); vibrations.Clear(); places.Clear(); }
            NetworkAccess = NetworkAccess.Internet;
            AppName = "CRM Mobile"; PackageName = "br.com.crmmobile"; AppVersion = "1.0"; AppBuild = "1";
            Platform = "Android"; OsVersion = new Version(10, 0); Model = "Android device"; ClipboardText = null;
            BatteryPercent = 100; BatteryPlugged = false; GpsFix = null;
        }
    }
}
