/*
 * Maps a bool muted flag to opacity: true gives 0.6, false gives 1, and other values give null;
 * ConvertBack throws.
 */
using System;

using Xamarin.Forms;

namespace CRMMobile.Converters
{
    class IsMutedToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                var muted = (bool)value;
                // The conditional widens the int 1 to double, so both branches return a boxed
                // double.
                return muted ? 0.6 : 1;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
