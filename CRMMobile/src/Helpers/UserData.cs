using CRMMobile.CRMMobileApi;
using CRMMobile.ViewModels;
using CRMMobile.Views.PopupPage;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRMMobile.Helpers
{
    /// <summary>
    /// Fills the shared MainViewModel with the reference lists used across the app. Creating an
    /// instance starts every load, so nothing else has to be called.
    /// </summary>
    public class UserData
    {
        /// <summary>
        /// No loader is awaited here, so this constructor returns before any request finishes. The
        /// loads run at the same time, finish in any order, and each sets its own MainViewModel
        /// property when its response arrives. Code must not expect those lists to be filled right
        /// after construction. MainViewModel.Token must already be set when this runs.
        /// </summary>
        public UserData()
        {
            LoadDecriptorSingenton(); 
            LoadPersonTypes();
            LoadAddressTypes();
            LoadProvinces();
            LoadBillingAccountSegments();
            LoadBillingTypes();
            LoadItemTypes();
            GetMunicipalityBySalesLocationId();
            LoadQuoteDeliveryOptionsByPersonWorker();
        }

        private async void LoadDecriptorSingenton()
        {
            try
            {
                // Every loader repeats this check. Being offline at construction therefore shows
                // one alert per loader, and each matching list on MainViewModel keeps its previous
                // value.
                if(Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }

                var main = MainViewModel.GetInstance();
                var loadDecriptorResponse = await Refit.RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase).LoadDescriptor("Bearer " + main.Token.AccessToken);

                if (loadDecriptorResponse.Success)
                {
                    // Replaces the whole list. The Freelance flags below change this same list
                    // instance.
                    main.Descriptor = loadDecriptorResponse.DescriptorList;

                    // This is an exact, case-sensitive comparison on the worker type text. For any
                    // other worker type, IsRequired stays as the server sent it.
                    if (main.Token.SalesPersonWorkerTypeEnum.Equals("Freelance"))
                    {
                        //Validacion de UI.
                        main.Descriptor.ForEach(x =>
                        {
                            // Matched on the exact display text, accent included. For Freelance
                            // workers this makes "Cédula" the only required descriptor and clears
                            // the flag on every other one.
                            if (x.Description.Equals("Cédula"))
                            {
                                x.IsRequired = true;
                            }
                            else
                            {
                                x.IsRequired = false;
                            }
                        });
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Información", loadDecriptorResponse.Message, "Aceptar");
                }
            }
            catch (Refit.ApiException apiException)
            {
                var errorMessageApiDecriptor = await apiException.GetContentAsAsync<CRMAddressTypeResponse>();
                await Application.Current.MainPage.DisplayAlert("Error Api LoadAddressTypes", errorMessageApiDecriptor.Message, "Aceptar");
            }
            catch (Exception)
            {
            }
        }

        private async void LoadPersonTypes()
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }

                var main = MainViewModel.GetInstance();
                var loadPersonTypesResponse = await Refit.RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase).LoadPersonTypes("Bearer " + main.Token.AccessToken);

                if (loadPersonTypesResponse.Success)
                {
                    main.PersonTypes = loadPersonTypesResponse.PersonTypes;                    
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Información", loadPersonTypesResponse.Message, "Aceptar");
                }            
            }
            catch (AggregateException ex)
            {
                // Only the first inner exception is examined. A 400 response carries a body in the
                // same response shape, so its Message is shown; any other cause shows the
                // aggregate's own message.
                var apiException = ex.InnerExceptions[0] as Refit.ApiException;
                if (apiException != null && apiException.StatusCode == HttpStatusCode.BadRequest)
                {
                    var errorMessage = await apiException.GetContentAsAsync<CRMLoadPersonTypesResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadPersonTypes", errorMessage.Message, "Aceptar");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadPersonTypes", ex.Message, "Aceptar");
                }
            }
            catch (Refit.ApiException apiException)
            {
                var errorMessage = await apiException.GetContentAsAsync<CRMLoadPersonTypesResponse>();
                await Application.Current.MainPage.DisplayAlert("Error Api LoadPersonTypes", apiException.Message, "Aceptar");
            }
        }

        private async void LoadAddressTypes()
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }

                var main = MainViewModel.GetInstance();
                var loadAddressTypesResponse = await Refit.RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase).LoadAddressTypes("Bearer " + main.Token.AccessToken);

                if (loadAddressTypesResponse.Success)
                {
                    main.AddressTypes = loadAddressTypesResponse.AddressTypes;                    
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Información", loadAddressTypesResponse.Message, "Aceptar");
                }         
            }
            catch (AggregateException ex)
            {
                var apiException = ex.InnerExceptions[0] as Refit.ApiException;
                if (apiException != null && apiException.StatusCode == HttpStatusCode.BadRequest)
                {
                    var errorMessage = await apiException.GetContentAsAsync<CRMAddressTypeResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadAddressTypes", errorMessage.Message, "Aceptar");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadAddressTypes", ex.Message, "Aceptar");
                }
            }
            catch (Refit.ApiException apiException)
            {
                var errorMessage = await apiException.GetContentAsAsync<CRMAddressTypeResponse>();
                await Application.Current.MainPage.DisplayAlert("Error Api LoadAddressTypes", apiException.Message, "Aceptar");
            }
        }

        private async void LoadBillingAccountSegments()
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }

                var main = MainViewModel.GetInstance();
                var loadBillingAccountSegmentsResponse = await Refit.RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase).BillingAccountSegment("Bearer " + main.Token.AccessToken);

                if (loadBillingAccountSegmentsResponse.Success)
                {
                    main.BillingAccountSegments = loadBillingAccountSegmentsResponse.BillingAccountSegments;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Información", loadBillingAccountSegmentsResponse.Message, "Aceptar");
                }
            }
            catch (AggregateException ex)
            {
                var apiException = ex.InnerExceptions[0] as Refit.ApiException;
                if (apiException != null && apiException.StatusCode == HttpStatusCode.BadRequest)
                {
                    var errorMessage = await apiException.GetContentAsAsync<CRMBillingAccountSegmentResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadBillingAccountSegments", errorMessage.Message, "Aceptar");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadBillingAccountSegments", ex.Message, "Aceptar");
                }
            }
            catch (Refit.ApiException apiException)
            {
                var errorMessage = await apiException.GetContentAsAsync<CRMBillingAccountSegmentResponse>();
                await Application.Current.MainPage.DisplayAlert("Error Api LoadBillingAccountSegments", apiException.Message, "Aceptar");
            }       
        }

        private async void LoadBillingTypes()
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }

                var main = MainViewModel.GetInstance();
                var loadBillingTypesResponse = await Refit.RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase).BillingTypes("Bearer " + main.Token.AccessToken);

                if (loadBillingTypesResponse.Success)
                {
                    main.BillingTypes = loadBillingTypesResponse.BillingTypes;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Información", loadBillingTypesResponse.Message, "Aceptar");
                }
            }
            catch (AggregateException ex)
            {
                var apiException = ex.InnerExceptions[0] as Refit.ApiException;
                if (apiException != null && apiException.StatusCode == HttpStatusCode.BadRequest)
                {
                    var errorMessage = await apiException.GetContentAsAsync<CRMBillingTypeResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadBillingTypes", errorMessage.Message, "Aceptar");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadBillingTypes", ex.Message, "Aceptar");
                }
            }
            catch (Refit.ApiException apiException)
            {
                var errorMessage = await apiException.GetContentAsAsync<CRMBillingTypeResponse>();
                await Application.Current.MainPage.DisplayAlert("Error Api LoadBillingTypes", apiException.Message, "Aceptar");
            }
        }

        //Tipo de Articulo.
        private async void LoadItemTypes()
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }

                var main = MainViewModel.GetInstance();
                var loadItemTypesResponse = await Refit.RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase).ItemTypes("Bearer " + main.Token.AccessToken);

                if (loadItemTypesResponse.Success)
                {
                    main.ItemTypes = loadItemTypesResponse.SalesItemTypes;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Información", loadItemTypesResponse.Message, "Aceptar");
                }
            }
            catch (AggregateException ex)
            {
                var apiException = ex.InnerExceptions[0] as Refit.ApiException;
                if (apiException != null && apiException.StatusCode == HttpStatusCode.BadRequest)
                {
                    var errorMessage = await apiException.GetContentAsAsync<CRMItemTypeResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadItemTypes", errorMessage.Message, "Aceptar");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadItemTypes", ex.Message, "Aceptar");
                }
            }
            catch (Refit.ApiException apiException)
            {
                var errorMessage = await apiException.GetContentAsAsync<CRMItemTypeResponse>();
                await Application.Current.MainPage.DisplayAlert("Error Api LoadItemTypes", apiException.Message, "Aceptar");
            }
        }

        //Buscar Municipalidad por id de la sucursal.
        private async void GetMunicipalityBySalesLocationId()
        {
            try
            {
                var main = MainViewModel.GetInstance();

                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }
                // Convert.ToInt32 throws when UserId cannot be converted to an integer. That
                // exception lands in the general catch below and is shown as an alert.
                MunicipalityInput municipalityInput = new MunicipalityInput()
                {
                    SalesLocationId = main.Token.SalesLocationId,
                    UserId = Convert.ToInt32(main.Token.UserId)
                };
                var infoClientsResponse = await Refit.RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase).MunicipalityBySalesLocationId(municipalityInput, "Bearer " + main.Token.AccessToken);

                if (infoClientsResponse.Success)
                {
                    main.Municipalities = infoClientsResponse.Municipalities;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Información", infoClientsResponse.Message, "Aceptar");
                }
            }
            catch (AggregateException ex)
            {
                var apiException = ex.InnerExceptions[0] as Refit.ApiException;
                if (apiException != null && apiException.StatusCode == HttpStatusCode.BadRequest)
                {
                    var errorMessage = await apiException.GetContentAsAsync<CRMMunicipalityResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api GetMunicipalityBySalesLocationId", errorMessage.Message, "Aceptar");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api GetMunicipalityBySalesLocationId", ex.Message, "Aceptar");
                }
            }
            catch (Refit.ApiException apiException)
            {
                // A 500 response body is not read; only the exception message is shown. Other
                // statuses are expected to carry a CRMMunicipalityResponse body with a readable
                // Message.
                if (apiException.StatusCode == HttpStatusCode.InternalServerError)
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api GetMunicipalityBySalesLocationId", apiException.Message, "Aceptar");
                }
                else
                {
                    var errorMessage = await apiException.GetContentAsAsync<CRMMunicipalityResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api GetMunicipalityBySalesLocationId", errorMessage.Message, "Aceptar");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error Api GetMunicipalityBySalesLocationId", ex.Message, "Aceptar");
            }
        }


        /// <summary>
        /// Loaded per signed-in worker through Token.PersonWorkerId, not per sales location.
        /// </summary>
        private async void LoadQuoteDeliveryOptionsByPersonWorker()
        {
            try
            {
                var main = MainViewModel.GetInstance();

                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }

                var responseQOTypeByPerson = await Refit.RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase).QuoteDeliveryOptions(main.Token.PersonWorkerId, "Bearer " + main.Token.AccessToken);

                // When Success is false, nothing is shown and QuoteDeliveryOptions keeps its
                // previous value.
                if (responseQOTypeByPerson.Success)
                {
                    // A warning response is shown to the user and leaves the existing options
                    // untouched.
                    if (responseQOTypeByPerson.IsWarning == false)
                    {

                        // A fresh list is built on each load, so the "Seleccione" placeholder
                        // appears exactly once and always at index 0. Pickers bound to the list
                        // get this no-choice entry first, marked by EnumName "Na".
                        main.QuoteDeliveryOptions = new List<Models.QuoteDeliveryOptions>() {
                        new Models.QuoteDeliveryOptions()
                    {
                            Description = "Seleccione",
                            EnumName = "Na"
                        }
                    };
                        // Server options follow the placeholder in the server's order. A null
                        // server list makes AddRange throw ArgumentNullException, which the
                        // general catch reports. By then the list already holds only the
                        // placeholder.
                        main.QuoteDeliveryOptions.AddRange(responseQOTypeByPerson.QuoteDeliveryOptions);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Información", responseQOTypeByPerson.Message, "Aceptar");
                        return;
                    }
                }
            }
            catch (AggregateException ex)
            {
                var apiException = ex.InnerExceptions[0] as Refit.ApiException;
                if (apiException != null && apiException.StatusCode == HttpStatusCode.BadRequest)
                {
                    var errorMessage = await apiException.GetContentAsAsync<CRMQuoteDeliveryOptionsResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadQuoteDeliveryOptionsByPersonWorker", errorMessage.Message, "Aceptar");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadQuoteDeliveryOptionsByPersonWorker", ex.Message, "Aceptar");
                }
            }
            catch (Refit.ApiException apiException)
            {
                if (apiException.StatusCode == HttpStatusCode.InternalServerError)
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadQuoteDeliveryOptionsByPersonWorker", apiException.Message, "Aceptar");
                }
                else
                {
                    var errorMessage = await apiException.GetContentAsAsync<CRMQuoteDeliveryOptionsResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadQuoteDeliveryOptionsByPersonWorker", errorMessage.Message, "Aceptar");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error Api LoadQuoteDeliveryOptionsByPersonWorker", ex.Message, "Aceptar");
            }
        }

        /// <summary>
        /// This loader is public, unlike the others, so it can be called again to refresh
        /// provinces. Each successful call replaces main.Provinces. It returns a task, so a caller
        /// can wait for the provinces.
        /// </summary>
        public async Task LoadProvinces()
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }

                var main = MainViewModel.GetInstance();
                var loadProvincesResponse = await Refit.RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase).LoadProvinces("Bearer " + main.Token.AccessToken);

                if (loadProvincesResponse.Success)
                {
                    main.Provinces = loadProvincesResponse.Provinces;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Información", loadProvincesResponse.Message, "Aceptar");
                }
            }
            catch (AggregateException ex)
            {
                var apiException = ex.InnerExceptions[0] as Refit.ApiException;
                if (apiException != null && apiException.StatusCode == HttpStatusCode.BadRequest)
                {
                    var errorMessage = await apiException.GetContentAsAsync<CRMProvinceResponse>();
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadProvinces", errorMessage.Message, "Aceptar");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api LoadProvinces", ex.Message, "Aceptar");
                }
            }
            catch (Refit.ApiException apiException)
            {
                var errorMessage = await apiException.GetContentAsAsync<CRMProvinceResponse>();
                await Application.Current.MainPage.DisplayAlert("Error Api LoadProvinces", apiException.Message, "Aceptar");
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// Network, API and general failures come back as a CRMQuoteConfirmResponse with Success
        /// false and a Message instead of as exceptions. The exception is a non-500 error body that
        /// cannot be read. After a successful call and after the offline return, the loading popup
        /// is left open, and the caller must dismiss it.
        /// </summary>
        public static async Task<CRMQuoteConfirmResponse> QuoteConfirm(QuoteConfirmInput quoteConfirmInput)
        {
            try
            {
                ///Operacion cara con muchos datos por eso se muestra bloqueo de pantalla para evitar 
                ///el cliente mandar a repetir la operación.
                await PopupNavigation.Instance.PushAsync(new LoadingPopup());

                // This check runs after the popup is pushed. The offline alert therefore appears
                // over the loading popup, and the popup stays open after the return.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return new CRMQuoteConfirmResponse()
                    {
                        Success = false,
                        Message = "Por favor de verificar su Conexión a internet."
                    };
                }

                var main = MainViewModel.GetInstance();
                return await Refit.RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase).QuoteConfirm(quoteConfirmInput, "Bearer " + main.Token.AccessToken);                
            }
            catch (AggregateException aggre)
            {
                // Only the first inner exception decides the result.
                Exception exceptionAgg = aggre.InnerExceptions[0];

                ///Validar si la excepción es del tipo Api.
                var apiException = exceptionAgg as Refit.ApiException;

                if (apiException != null)
                {
                    // The popup is closed only for API errors. Any other inner exception returns
                    // with the popup still open.
                    await PopupNavigation.Instance.PopAllAsync(true);

                    if (apiException.StatusCode == HttpStatusCode.BadRequest)
                    {
                        // The server's 400 body is returned as it is, so Success and Message come
                        // straight from the API.
                        var messageError = await apiException.GetContentAsAsync<CRMQuoteConfirmResponse>();                        
                        return messageError;
                    }

                }

                return new CRMQuoteConfirmResponse()
                {
                    Success = false,
                    Message = aggre.Message
                };
            }
            catch (Refit.ApiException apiException)
            {
                // PopAllAsync empties the whole popup stack, not just the loading popup.
                await PopupNavigation.Instance.PopAllAsync(true);

                // A 500 body is not read; the caller gets Refit's exception message instead.
                if (apiException.StatusCode == HttpStatusCode.InternalServerError)
                {
                    return new CRMQuoteConfirmResponse()
                    {
                        Success = false,
                        Message = apiException.Message
                    };
                }
                else
                {
                    // If this body cannot be deserialized, the new exception is not caught by the
                    // following catch clause, and the returned task faults.
                    var messageError = await apiException.GetContentAsAsync<CRMQuoteConfirmResponse>();
                    return messageError;
                }
            }
            catch (Exception ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                return new CRMQuoteConfirmResponse()
                {
                    Success = false,
                    Message = ex.Message
                };
            }
        }

    }
}
