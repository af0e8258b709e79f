// Stand-in for the shared part of the Plugin.Permissions package: only the members CRMMobile calls.
// The device's user answers every request with "allow"; what was granted is remembered for the process.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Unknown, Camera, Location, LocationAlways, LocationWhenInUse, Storage }

    public enum PermissionStatus { Denied, Granted, Unknown }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new DevicePermissions();

        sealed class DevicePermissions : IPermissions
        {
            readonly HashSet<Permission> granted = new HashSet<Permission>();

            public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
            {
                lock (granted)
                    return Task.FromResult(granted.Contains(permission) ? PermissionStatus.Granted : PermissionStatus.Denied);
            }

            /// <summary>
            /// Every requested permission is granted and remembered without any prompt, unlike the
            /// plugin, which asks the user through the platform.
            /// </summary>
            public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
            {
                var result = new Dictionary<Permission, PermissionStatus>();
                lock (granted)
                    foreach (var p in permissions)
                    {
                        granted.Add(p);
                        result[p] = PermissionStatus.Granted;
                    }
                return Task.FromResult(result);
            }
        }
    }
}
