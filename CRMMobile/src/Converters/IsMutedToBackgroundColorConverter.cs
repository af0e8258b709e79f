/*
 * Converts a bool muted flag to a background colour: true gives gray, false gives green, and any
 * non-bool value, including null, gives null. ConvertBack throws, so bind one way only.
 */
using System;

using Xamarin.Forms;

namespace CRMMobile.Converters
{
    class IsMutedToBackgroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                var muted = (bool)value;
                return muted ? Color.Gray : Color.Green;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
