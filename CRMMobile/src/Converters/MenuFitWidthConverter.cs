/*
 * One-way converter that subtracts a numeric parameter from a bound double; ConvertBack throws.
 */
using System;
using Xamarin.Forms;

namespace CRMMobile.Converters
{
    public class MenuFitWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Needs a boxed double and a non-null parameter, which is parsed in the current
            // culture: value 360 with parameter "40" gives 320.
            return (double)value - double.Parse(parameter.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
