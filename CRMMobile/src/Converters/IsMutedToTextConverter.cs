/*
 * Maps a bool muted flag to a fixed English label: true gives MOVE TO UNMUTE, false gives MOVE TO
 * MUTE, and non-bool gives null. The strings are literals, not resources, so they stay
 * untranslated.
 */
using System;

using Xamarin.Forms;

namespace CRMMobile.Converters
{
    class IsMutedToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                var muted = (bool)value;
                return muted ? "MOVE TO UNMUTE" : "MOVE TO MUTE";
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
