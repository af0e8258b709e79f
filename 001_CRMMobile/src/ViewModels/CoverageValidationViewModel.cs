using System.Windows.Input;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    /// <summary>
    /// View model of the coverage map: the chosen point and its coverage.
    /// </summary>
    public class CoverageValidationViewModel : BaseViewModel
    {
        private bool isEnabled = true;
        private double latitude;
        private double longitude;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { SetValue(ref isEnabled, value); }
        }

        public double Latitude
        {
            get { return latitude; }
            set { SetValue(ref latitude, value); }
        }

        public double Longitude
        {
            get { return longitude; }
            set { SetValue(ref longitude, value); }
        }

        public ICommand CoordinateCommand { get; } = new Command<CoverageCoordinate>(coordinate => { });
    }
}
