/*
 * Converts decimals to and from text using the invariant culture, and accepts a comma as the
 * decimal separator on input.
 */
using System;
using System.Globalization;

namespace CyroTro.Xamarin
{
    public class SOLRITRADecimal
    {
        public static bool TryParse(string text, out decimal value)
        {
            // Every comma becomes a dot, so "1,5" parses as 1.5, but "1.234,5" becomes "1.234.5"
            // and fails. Only a decimal point and a leading sign are allowed, so spaces and
            // thousands separators also fail.
            text = text.Replace(',', '.');

            NumberStyles styles = NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign;
            return decimal.TryParse(text, styles, NumberFormatInfo.InvariantInfo, out value);
        }

        public static decimal Parse(string text)
        {
            text = text.Replace(',', '.');

            decimal result;
            if (TryParse(text, out result))
            {
                return result;
            }
            // Reached only after TryParse has failed. decimal.Parse with its default number style
            // accepts surrounding spaces and thousands separators, and throws FormatException when
            // the text is still not a number.
            return decimal.Parse(text, NumberFormatInfo.InvariantInfo);
        }


        public static string GetString(decimal value)
        {
            return Convert.ToString(value, NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Builds a fixed pattern: digits 2 gives "0.00", so 3.456 prints as 3.46, and zero or
        /// negative digits round to a whole number. Unlike GetString, this uses the current
        /// culture, so the separator may be a comma.
        /// </summary>
        public static string GetStringByFormat(decimal value, int digits)
        {
            string format = "0";
            if (digits > 0)
            {
                format += "." + new string('0', digits);
            }

            return value.ToString(format);

        }


    }
}
