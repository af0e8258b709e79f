/*
 * Converts decimals for display and back. Convert formats either a string that parses as a decimal
 * or a boxed decimal through SOLRITRADecimal.GetString. Any other value, including null or empty
 * text, comes back unchanged.
 */
using System;
using System.Text;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Formats decimals for display through SOLRITRADecimal and parses edited text back into a decimal.
    /// </summary>
    public class SOLRITRADecimalStringConverter : IValueConverter
    {
        public object Convert(object value, 
                              Type targetType,
                              object parameter, 
                              System.Globalization.CultureInfo culture)
        {
            if (!string.IsNullOrEmpty(value?.ToString()))
            {
                decimal decimalValue;
                // This uses the default TryParse overload, which follows the current culture and
                // not the culture argument.
                if (value is string && decimal.TryParse(value.ToString(), out decimalValue))
                    return SOLRITRADecimal.GetString(decimalValue);
                if (value is decimal decVal)
                    return SOLRITRADecimal.GetString(decVal);
            }
            return value;
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
                // The comma is turned into a dot only to test the last character. Text ending in
                // either separator, such as "12,", is returned as typed, so parsing does not drop
                // the separator mid-edit. Note that the original string, not s, is what gets
                // parsed.
                var s = ((string)value).Replace(',', '.');
                if (s.Length > 0 && s[s.Length - 1] != '.')
                {
                    if (SOLRITRADecimal.TryParse(value as string, out decimal result))
                        return result;
                    return value;
                }
            }
            return value;
        }
    }
}
