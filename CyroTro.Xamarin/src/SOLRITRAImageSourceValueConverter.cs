using System;
using System.Globalization;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Turns a URL string or Uri into a cached image source for binding.
    /// </summary>
    public class SOLRITRAImageSourceValueConverter : IValueConverter
    {
        public object Convert(object value, 
                              Type targetType,
                              object parameter, 
                              System.Globalization.CultureInfo culture)
        {
            // 1000 hours is about 41.7 days.
            var res = new UriImageSource
            {
                CachingEnabled = true,
                CacheValidity = new TimeSpan(1000, 0, 0) // cache for 1000 hours 
            };

            // A string that is not an absolute URI yields a source with no Uri. Other value
            // types yield a source with no Uri.
            if (value is string url && Uri.TryCreate(url, UriKind.Absolute, out var parsed))
                res.Uri = parsed;
            if (value is Uri uri)
                res.Uri = uri;

            return res;
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
