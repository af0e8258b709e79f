/*
 * Shows a map popup where the user picks a coverage point, either by searching a typed address or
 * by tapping the map. Each pick drops a single pin, runs the view model's CoordinateCommand with
 * the coordinates and stores them on its Latitude and Longitude. On opening, the map is centred on
 * the device position once the geolocation service reports it. Neither the back button nor a
 * background tap closes the popup.
 */
using CRMMobile.Helpers.ExtensionControl;
using CRMMobile.Services;
using CRMMobile.ViewModels;
using Plugin.Geolocator;
using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views.PopupPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CoveragePopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        private readonly GeoLocatorService geoLocatorService;
        private readonly CoverageValidationViewModel coverageValidationViewModel;

        public CoveragePopup()
        {
            InitializeComponent();
            geoLocatorService = new GeoLocatorService();
            // The same view model instance is the binding context and is used by the handlers, so
            // whatever they set on it reaches the bound controls.
            BindingContext = coverageValidationViewModel = new CoverageValidationViewModel();
            // Started without awaiting, so the popup appears before the location arrives and the
            // map moves later.
            MoveMapTocurrentPosition();
            CloseWhenBackgroundIsClicked = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, which keeps the popup open.
            return true;
        }

        private async void MoveMapTocurrentPosition()
        {
            await geoLocatorService.Getlocation();
            // A zero latitude or longitude is taken as no fix, so the map keeps its default view.
            if (geoLocatorService.Latitude != 0 && geoLocatorService.Longitude != 0)
            {
                var center = new Xamarin.Forms.GoogleMaps.Position(geoLocatorService.Latitude, geoLocatorService.Longitude);
                CoverageMap.MoveToRegion(MapSpan.FromCenterAndRadius(center, Distance.FromKilometers(0.5)), true);
                CoverageMap.UiSettings.MyLocationButtonEnabled = true;
            }
        }


        private async void Search_Clicked(object sender, EventArgs e)
        {
            // Disabled while the search runs and enabled again on empty input or no results; after
            // a successful search it stays false.
            coverageValidationViewModel.IsEnabled = false;
            string address = txtAddress.Text;
            if (string.IsNullOrEmpty(address))
            {
                coverageValidationViewModel.IsEnabled = true;
                await Application.Current.MainPage.DisplayAlert("Aviso", "Debe de escribir la dirección", "aceptar");
                return;
            }
            var CoverageLocationList = await geoLocatorService.GetPositionForAddressAsync(address);
            if (CoverageLocationList.Count() > 0)
            {
                // Pins are cleared on each pass, so with two matches the command runs twice but
                // only the second pin remains, and the map ends centred on it.
                foreach (var CoverageLocation in CoverageLocationList)
                {
                    CoverageMap.Pins.Clear();
                    var position = new Xamarin.Forms.GoogleMaps.Position(CoverageLocation.Latitude, CoverageLocation.Longitude);
                    CoverageMap.Pins.Add(
                            new Pin
                            {
                                Label = address,
                                Position = position,
                                IsVisible = true
                            });
                    coverageValidationViewModel.CoordinateCommand.Execute(new CoverageCoordinate
                    {
                        Latitude = CoverageLocation.Latitude,
                        Longitude = CoverageLocation.Longitude
                    });
                    coverageValidationViewModel.Latitude = CoverageLocation.Latitude;
                    coverageValidationViewModel.Longitude = CoverageLocation.Longitude;

                    CoverageMap.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromKilometers(0.5)), true);
                }
            }
            else
            {
                coverageValidationViewModel.IsEnabled = true;
            }
        }

        /// <summary>
        /// A tap replaces any pin with one at the tapped point; unlike search, it leaves IsEnabled
        /// unchanged.
        /// </summary>
        private void CoverageMap_MapClicked(object sender, MapClickedEventArgs e)
        {
            CoverageMap.Pins.Clear();
            CoverageMap.Pins.Add(
                        new Pin
                        {
                            Label = "Cobertura Cliente",
                            Position = new Xamarin.Forms.GoogleMaps.Position(e.Point.Latitude, e.Point.Longitude),
                            IsVisible = true
                        });
            coverageValidationViewModel.CoordinateCommand.Execute(new CoverageCoordinate
            {
                Latitude = e.Point.Latitude,
                Longitude = e.Point.Longitude
            });
            coverageValidationViewModel.Latitude = e.Point.Latitude;
            coverageValidationViewModel.Longitude = e.Point.Longitude;
        }
    }
}
