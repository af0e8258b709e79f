using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRADatePicker : DatePicker
    {
        public SOLRITRADatePicker()
        {
            // "d" is the standard short date format, so dates follow the current culture's short
            // pattern.
            Format = "d";
        }
    }
}
