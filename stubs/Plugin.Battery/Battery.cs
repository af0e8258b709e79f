// Stand-in for the Xam.Plugin.Battery package: only the members CyroTro.Xamarin calls.
// It reads the battery the device side sets in Xamarin.Essentials.StandIn.DeviceState.
using System;
using Plugin.Battery.Abstractions;
using Xamarin.Essentials.StandIn;

namespace Plugin.Battery.Abstractions
{
    public enum BatteryStatus { Charging, Discharging, Full, NotCharging, Unknown }

    public enum PowerSource { Battery, Ac, Usb, Wireless, Other }

    public interface IBattery
    {
        int RemainingChargePercent { get; }
        BatteryStatus Status { get; }
        PowerSource PowerSource { get; }
    }
}

namespace Plugin.Battery
{
    public static class CrossBattery
    {
        public static IBattery Current { get; } = new DeviceBattery();

        sealed class DeviceBattery : IBattery
        {
            public int RemainingChargePercent => Math.Clamp(DeviceState.BatteryPercent, 0, 100);

            /// <summary>
            /// Status comes only from the plug flag and the percent, so it is never NotCharging or
            /// Unknown; the plugin reads the platform's own charging state.
            /// </summary>
            public BatteryStatus Status => !DeviceState.BatteryPlugged ? BatteryStatus.Discharging
                : RemainingChargePercent >= 100 ? BatteryStatus.Full : BatteryStatus.Charging;

            public PowerSource PowerSource => DeviceState.BatteryPlugged ? PowerSource.Ac : PowerSource.Battery;
        }
    }
}
