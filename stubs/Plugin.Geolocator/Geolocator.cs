// Stand-in for the Xam.Plugin.Geolocator package: only the members CRMMobile and CyroTro.Xamarin call.
// The GPS fix is the one the device side sets (Xamarin.Essentials.StandIn.DeviceState.GpsFix); none by default.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;
using Xamarin.Essentials.StandIn;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public double Accuracy { get; set; }
    }

    public enum GeolocationError { PositionUnavailable, Unauthorized }

    public class GeolocationException : Exception
    {
        public GeolocationException(GeolocationError error) : base("A geolocation error occured: " + error) => Error = error;
        public GeolocationError Error { get; }
    }

    public interface IGeolocator
    {
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        double DesiredAccuracy { get; set; }
        bool SupportsHeading { get; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new DeviceGeolocator();

        sealed class DeviceGeolocator : IGeolocator
        {
            public bool IsGeolocationAvailable => DeviceState.GpsFix != null;
            public bool IsGeolocationEnabled => DeviceState.GpsFix != null;
            public double DesiredAccuracy { get; set; } = 100;
            public bool SupportsHeading => false;

            /// <summary>
            /// Returns at once and ignores timeout and includeHeading, unlike the plugin, which
            /// waits up to the timeout for a fix; a missing fix throws before any task is returned,
            /// and a missing accuracy becomes DesiredAccuracy.
            /// </summary>
            public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
            {
                token?.ThrowIfCancellationRequested();
                var fix = DeviceState.GpsFix;
                if (fix == null)
                    throw new GeolocationException(GeolocationError.PositionUnavailable);
                return Task.FromResult(new Position
                {
                    Latitude = fix.Latitude,
                    Longitude = fix.Longitude,
                    Altitude = fix.Altitude ?? 0,
                    Accuracy = fix.Accuracy ?? DesiredAccuracy
                });
            }
        }
    }
}
