/*
 * Turns a color into #RRGGBBAA text by scaling each 0–1 channel to 0–255 and truncating, so a
 * channel of 0.5 becomes 127, written 7F.
 */
using Xamarin.Forms;

namespace CRMMobile.Helpers.ExtensionControl
{
    public static class ColorExtension
    {
        public static string GetHexString(this Color color)
        {
            var red = (int)(color.R * 255);
            var green = (int)(color.G * 255);
            var blue = (int)(color.B * 255);
            var alpha = (int)(color.A * 255);
            var hex = $"#{red:X2}{green:X2}{blue:X2}{alpha:X2}";

            return hex;
        }
    }
}
