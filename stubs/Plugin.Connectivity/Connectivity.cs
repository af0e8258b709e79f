// Stand-in for the Xam.Plugin.Connectivity package: only the members CRMMobile and CyroTro.Xamarin call.
// It reads the same network state as the Xamarin.Essentials stand-in.
using System.Collections.Generic;
using Plugin.Connectivity.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Connectivity.Abstractions
{
    public enum ConnectionType { Cellular, WiFi, Desktop, Wimax, Other }

    public interface IConnectivity
    {
        bool IsConnected { get; }
        IEnumerable<ConnectionType> ConnectionTypes { get; }
        IEnumerable<ulong> Bandwidths { get; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new DeviceConnectivity();

        sealed class DeviceConnectivity : IConnectivity
        {
            public bool IsConnected =>
                Xamarin.Essentials.Connectivity.NetworkAccess != NetworkAccess.None &&
                Xamarin.Essentials.Connectivity.NetworkAccess != NetworkAccess.Unknown;

            // The device's one network is its Wi-Fi link.
            public IEnumerable<ConnectionType> ConnectionTypes =>
                IsConnected ? new[] { ConnectionType.WiFi } : new ConnectionType[0];

            // The device reports no link speed.
            public IEnumerable<ulong> Bandwidths => new ulong[0];
        }
    }
}
