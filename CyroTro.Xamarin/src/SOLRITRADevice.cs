/*
 * Static helpers: screen size in scaled layout units from Xamarin.Forms, and vibration and device
 * details from Xamarin.Essentials.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Informações e recursos do aparelho: tela em unidades de layout, vibração e versão.
    /// </summary>
    public static class SOLRITRADevice
    {
        public static double GetScreenWidth()
        {
            return Device.Info.ScaledScreenSize.Width;
        }

        public static double GetScreenHeight()
        {
            return Device.Info.ScaledScreenSize.Height;
        }

        public static void Vibrate(int milliseconds)
        {
            // Vibration.Vibrate takes a TimeSpan, so the millisecond count is converted first.
            Vibration.Vibrate(TimeSpan.FromMilliseconds(milliseconds));
        }

        /// <summary>
        /// Returns a named tuple, so callers read .Platform, .Version and .Model; Version is the
        /// same text that GetPlatformVersion returns.
        /// </summary>
        public static (DevicePlatform Platform, string Version, string Model) GetDeviceInfo()
        {
            return (DeviceInfo.Platform, DeviceInfo.VersionString, DeviceInfo.Model);
        }

        public static string GetPlatformVersion()
        {
            return DeviceInfo.VersionString;
        }
    }
}
