/*
 * Reads battery charge, status and power source from the cross-platform battery plugin. It turns
 * charge and status into display text using the library's localized labels.
 */
using Plugin.Battery.Abstractions;
using CyroTro.Xamarin.Resx;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRABattery
    {
        public static int GetBatteryEnergy()
        {
            return Plugin.Battery.CrossBattery.Current.RemainingChargePercent;
        }

        public static string GetBatteryEnergyDescription()
        {
            decimal percentEnergy = GetBatteryEnergy();
            // The percentage is divided into a fraction because the p format multiplies by 100.
            // For example, 85 becomes 0.85 and prints as 85 percent, with the decimals and symbol
            // placement set by the current culture.
            return $"{percentEnergy / 100M:p}";
        }

        public static BatteryStatus GetBatteryStatus()
        {
            return Plugin.Battery.CrossBattery.Current.Status;
        }

        public static string GetBatteryStatusDescription()
        {

            switch (GetBatteryStatus())
            {
                case BatteryStatus.Charging:
                    return LibResource.LabelBatteryStatusCharging;
                case BatteryStatus.Discharging:
                    return LibResource.LabelBatteryStatusDischarging;
                case BatteryStatus.Full:
                    return LibResource.LabelBatteryStatusFull;
                case BatteryStatus.NotCharging:
                    return LibResource.LabelBatteryStatusNotCharging;
                // Unknown and any status not listed here fall back to the unknown label.
                case BatteryStatus.Unknown:
                default:
                    return LibResource.LabelBatteryStatusUnknown;
            }
        }

        /// <summary>
        /// Passes the plugin's value through unchanged.
        /// </summary>
        public static PowerSource GetPowerSource()
        {
            return Plugin.Battery.CrossBattery.Current.PowerSource;
        }
    }
}
