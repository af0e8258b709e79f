/*
 * A time picker whose constructor fixes the display to 24-hour hours and minutes.
 */
using CyroTro.Xamarin.Controls;
using Xamarin.Forms;

namespace CyroTro.Xamarin.Controls
{
    public class SOLRITRATimePicker : TimePicker
    {
        public SOLRITRATimePicker()
        {
            this.Format = "HH:mm";
        }
    }
}
