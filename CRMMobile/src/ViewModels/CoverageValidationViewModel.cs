/*
 * The user opens a map popup and picks a point, which arrives through CoordinateCommand.
 * ValidateCoverage posts the point, sets a flag on it for each coverage kind reported with
 * coverage, and turns four of those flags into ok or close images. The point is kept only after a
 * successful answer. MapValideCommand then sends the kept point through MessagingCenter and closes
 * the popup. IsEnabled is false for as long as a request is running.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Input;
using CRMMobile.CRMMobileApi;
using CRMMobile.Helpers;
using CRMMobile.Models;
using CRMMobile.Services;
using CRMMobile.Views.PopupPage;
using GalaSoft.MvvmLight.Command;
using Refit;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    /// <summary>
    /// View model of the coverage map: the chosen point, the coverage the server reports there
    /// (one image per kind: ok.png or close.png) and the hand-over of that point to the sale.
    /// </summary>
    public class CoverageValidationViewModel : BaseViewModel
    {
        #region Propiedades
        /// <summary>
        /// Starts true, so the search can run before any validation.
        /// </summary>
        private bool isEnabled = true;
        private double latitude;
        private double longitude;
        private ImageSource imageValidateLTE;
        private ImageSource imageValidateGPON;
        private ImageSource imageValidateConditional;
        private ImageSource imageValidateProhibited;
        /// <summary>
        /// The last point validated; null until the server has answered for a point.
        /// </summary>
        private CoverageCoordinate coverageCoordinate;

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

        public ImageSource ImageValidateLTE
        {
            get { return imageValidateLTE; }
            set { SetValue(ref imageValidateLTE, value); }
        }

        public ImageSource ImageValidateGPON
        {
            get { return imageValidateGPON; }
            set { SetValue(ref imageValidateGPON, value); }
        }

        public ImageSource ImageValidateConditional
        {
            get { return imageValidateConditional; }
            set { SetValue(ref imageValidateConditional, value); }
        }

        public ImageSource ImageValidateProhibited
        {
            get { return imageValidateProhibited; }
            set { SetValue(ref imageValidateProhibited, value); }
        }
        #endregion

        #region Comandos
        public ICommand OpenMapPoPupCommand => new RelayCommand(OpenMapPoPup);

        private async void OpenMapPoPup()
        {
            // Opens the map popup; the point picked there comes back through CoordinateCommand.
            await PopupNavigation.Instance.PushAsync(new CoveragePopup(), true);
        }

        /// <summary>
        /// Takes the point the user picked (map tap or address search) and asks the server which
        /// coverage it has. The search button stays disabled until the answer arrives.
        /// </summary>
        public ICommand CoordinateCommand => new RelayCommand<CoverageCoordinate>(ValidateCoverage);

        private async void ValidateCoverage(CoverageCoordinate coordinate)
        {
            // The finally block sets this back to true on every path, including the early returns
            // and the caught exceptions.
            IsEnabled = false;
            // Cleared first, so while a request runs, or after it fails, MapValide cannot hand
            // over an earlier point.
            coverageCoordinate = null;
            try
            {
                var connection = await new ApiService().CheckConnection();
                if (!connection.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("Error de conexión ", connection.Message, "Aceptar");
                    return;
                }

                var crmMobileClient = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                // The double-to-decimal casts throw OverflowException on NaN or infinity, which
                // the general catch reports.
                var result = await crmMobileClient.CoverageValidation(new ValidateCoverageInput
                {
                    Latitude = (decimal)coordinate.Latitude,
                    Longitude = (decimal)coordinate.Longitude,
                    MapType = ValidationMapType.Na
                }, "Bearer " + MainViewModel.GetInstance().Token.AccessToken);

                // On failure the images of the previous point stay on screen, while
                // coverageCoordinate stays null.
                if (!result.Success)
                {
                    await Application.Current.MainPage.DisplayAlert("Información", result.Message, "Aceptar");
                    return;
                }

                // Only the kinds the server reports with HasCoverage count; the rest stay false.
                foreach (var validation in result.ValidationsList ?? new List<CoverageValidation>())
                {
                    // A flag is only ever set to true here, never back to false.
                    if (!validation.HasCoverage) continue;
                    switch (validation.MapType)
                    {
                        // IsCoverageInternet gets no image below, but it travels with the point to
                        // the receiver.
                        case EnServiceMapType.CoverageInternet: coordinate.IsCoverageInternet = true; break;
                        case EnServiceMapType.Conditional: coordinate.IsConditional = true; break;
                        case EnServiceMapType.Prohibited: coordinate.IsProhibited = true; break;
                        case EnServiceMapType.LTE: coordinate.IsLTE = true; break;
                        case EnServiceMapType.GPON: coordinate.IsGPON = true; break;
                    }
                }
                // For example, a list where only LTE has coverage gives ok.png for LTE and
                // close.png for GPON, conditional and prohibited.
                ImageValidateLTE = CoverageImage(coordinate.IsLTE);
                ImageValidateGPON = CoverageImage(coordinate.IsGPON);
                ImageValidateConditional = CoverageImage(coordinate.IsConditional);
                ImageValidateProhibited = CoverageImage(coordinate.IsProhibited);
                // The point is stored only on success, after its flags and images are set.
                coverageCoordinate = coordinate;
            }
            catch (ApiException ex)
            {
                // A 400 response body is read as CRMCoverageValidationResponse; the exception's
                // message is used when the body is empty.
                if (ex.StatusCode == HttpStatusCode.BadRequest)
                {
                    var errorObj = await ex.GetContentAsAsync<CRMCoverageValidationResponse>();
                    await Application.Current.MainPage.DisplayAlert("Información", errorObj?.Message ?? ex.Message, "Aceptar");
                    return;
                }
                await Application.Current.MainPage.DisplayAlert("Error Api ", ex.Message, "Aceptar");
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error Api ", ex.Message, "Aceptar");
            }
            finally
            {
                IsEnabled = true;
            }
        }

        /// <summary>
        /// Hands the validated point to whoever listens (the add-item page) and closes the map.
        /// </summary>
        public ICommand MapValideCommand => new RelayCommand(MapValide);

        private async void MapValide()
        {
            // Null when no point has been validated yet, or when the last validation failed or is
            // still running.
            if (coverageCoordinate == null)
            {
                await Application.Current.MainPage.DisplayAlert("Aviso", "Debe de seleccionar un punto en el mapa", "Aceptar");
                return;
            }
            // The coordinate object itself is sent, with its coverage flags, under the
            // "PopUpDataCoverage" message name.
            MessagingCenter.Send(coverageCoordinate, "PopUpDataCoverage");
            // Closes the top popup and leaves the page beneath it in place.
            await PopupNavigation.Instance.PopAsync(true);
        }
        #endregion

        private static ImageSource CoverageImage(bool hasCoverage)
        {
            // The string converts implicitly to a file ImageSource.
            return hasCoverage ? "ok.png" : "close.png";
        }
    }
}
