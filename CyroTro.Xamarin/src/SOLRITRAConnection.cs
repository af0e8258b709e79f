/*
 * Reports network state from two sources. Plugin.Connectivity supplies the connected flag,
 * connection types and bandwidths, while Xamarin.Essentials reports the level of network access.
 * Connection types are deduplicated and mapped, in order, to localized labels for display.
 */
using Plugin.Connectivity.Abstractions;
using CyroTro.Xamarin.Resx;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace CyroTro.Xamarin
{
    public class SOLRITRAConnection
    {
        public static bool IsConnected()
        {
            return Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
        }

        /// <summary>
        /// Local access also counts, so a network without confirmed internet still returns true;
        /// None and Unknown return false.
        /// </summary>
        public static bool ExisteConexaoInternet()
        {
            return (Connectivity.NetworkAccess == NetworkAccess.Internet) ||
                   (Connectivity.NetworkAccess == NetworkAccess.ConstrainedInternet) ||
                   (Connectivity.NetworkAccess == NetworkAccess.Local);
        }

        public static List<ConnectionType> GetConnectionTypes()
        {
            // Distinct drops repeated types so each appears once, in the order first seen.
            return Plugin.Connectivity.CrossConnectivity.Current.ConnectionTypes.Distinct().ToList();
        }

        /// <summary>
        /// Produces one label per distinct type, in the same order as GetConnectionTypes; an empty
        /// list gives an empty array.
        /// </summary>
        public static string[] GetConnectionTypesDescription()
        {
            List<ConnectionType> types = GetConnectionTypes();

            List<String> result = new List<String>();

            foreach (ConnectionType type in types)
            {
                result.Add(GetConnectionTypeDescription(type));
            }

            return result.ToArray();
        }

        public static string GetConnectionTypeDescription(ConnectionType connectionType)
        {
            switch (connectionType)
            {
                case ConnectionType.Cellular:
                    return LibResource.LabelConnectionTypeCellular;
                case ConnectionType.WiFi:
                    return LibResource.LabelConnectionTypeWifi;
                case ConnectionType.Desktop:
                    return LibResource.LabelConnectionTypeDesktop;
                case ConnectionType.Wimax:
                    return LibResource.LabelConnectionTypeWimax;
                // Other and any type not listed here share the same label.
                case ConnectionType.Other:
                default:
                    return LibResource.LabelConnectionTypeOther;
            }
        }

        /// <summary>
        /// Returns the plugin's values directly, without deduplication.
        /// </summary>
        public static IEnumerable<ulong> GetBandWidths()
        {
            return Plugin.Connectivity.CrossConnectivity.Current.Bandwidths;
        }
    }
}
