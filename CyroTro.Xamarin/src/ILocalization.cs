/*
 * A contract for reading the current CultureInfo and setting the locale from one.
 */
using System.Globalization;

namespace CyroTro.Xamarin
{
    public interface ILocalization
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
    }
}
