/*
 * Coordinates the cart's three tabs for one quote: it owns the amounts, items and quote view
 * models, loads the whole cart view once and hands each its part. It also listens on
 * MessagingCenter, refreshing the amounts when a summary is published and running confirmation
 * when a QuoteConfirmInput is published. The static ApplyConfirmationQuote is the confirmation
 * gate that ShoppingCartQuoteViewModel calls. It reads the delivery option and the serial-item
 * list shared on MainViewModel, and after a final confirmation it resets them for the next quote.
 */
using CRMMobile.CRMMobileApi;
using CRMMobile.Helpers;
using CRMMobile.Models;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Permissions;
using Refit;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    public class ShoppingCartTabbedViewModel : BaseViewModel
    {
        public ShoppingCartAmountsViewModel ShoppingCartAmounts { get; set; } = new ShoppingCartAmountsViewModel();
        public ShoppingCartItemViewModel ShoppingCartItem { get; set; } = new ShoppingCartItemViewModel();
        /// <summary>
        /// Field initializers run before the constructor body, so this child has already selected a
        /// delivery option and sent it to the API before LoadQuote starts.
        /// </summary>
        public ShoppingCartQuoteViewModel ShoppingCartQuote { get; set; } = new ShoppingCartQuoteViewModel();

        public ShoppingCartTabbedViewModel(int quoteId)
        {
            // LoadQuote is async void, so the constructor returns and the subscriptions below are
            // in place before the cart data arrives.
            LoadQuote(quoteId);
            // A null source accepts the message from any sender, and the handler is registered
            // against this instance.
            MessagingCenter.Subscribe<CartViewSalesItemQuoteSummary>(this, "ShoppingCartRefechAmount", (value) =>
            {
                ShoppingCartAmounts.LoadSummary(value);
            }, null);
            MessagingCenter.Subscribe<QuoteConfirmInput>(this, "ConfirmQuote", (value) =>
            {
                ApplyConfirmationQuote(value);
            }, null);
        }

        private async void LoadQuote(int quoteId)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await Application.Current.MainPage.DisplayAlert("Conexión",
                                                                "Por favor de verificar su Conexión a internet.",
                                                                "Aceptar");
                return;
            }
            MainViewModel main = MainViewModel.GetInstance();
            try
            {

                ICRMMobileApi apiCRMMobile = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                CRMGetCartViewQuoteResponse response = await apiCRMMobile.GetCartViewSummaryAll(quoteId, "Bearer " + main.Token.AccessToken);
                if (response.Success)
                {
                    // Becomes true when any detail is a subscription main or main-group item. It
                    // is then pushed to all three tabs, so the quote tab's confirm opens the
                    // document page.
                    bool isDocumentCheck = false;

                    response.QuoteDetails.ForEach(x =>
                    {
                        // Item types compare case-insensitively. Subscription main, main-group and
                        // recharge items are made visible, and a DeviceSerial item only when it is
                        // its own parent (QSIParentId equal to QSIId). Every other item keeps the
                        // IsVisible value the response carried. A null type throws, and the
                        // general catch turns that into an alert and a page pop.
                        if (x.SalesItem.SetSalesItemTypeEnum.Equals("SubscriptionMain", StringComparison.InvariantCultureIgnoreCase) ||
                            x.SalesItem.SetSalesItemTypeEnum.Equals("SubscriptionMainGroup", StringComparison.InvariantCultureIgnoreCase))
                        {
                            x.IsVisible = true;
                            isDocumentCheck = true;
                        }

                        if (x.SalesItem.SetSalesItemTypeEnum.Equals("Recharge", StringComparison.InvariantCultureIgnoreCase))
                        {
                            x.IsVisible = true;
                        }

                        if (x.SalesItem.SetSalesItemTypeEnum.Equals("DeviceSerial", StringComparison.InvariantCultureIgnoreCase)
                            && x.QSIParentId == x.QSIId)
                        {
                            x.IsVisible = true;
                        }
                    });

                    ShoppingCartItem.CartViewSalesItemQuotes = new ObservableCollection<CartViewSalesItemQuote>(response.QuoteDetails);
                    // The same list is kept on MainViewModel so that ApplyConfirmationQuote can
                    // check it for serial numbers.
                    main.CartViewSalesItemQuoteVerifySerialItemList = response.QuoteDetails;
                    ShoppingCartAmounts.LoadSummary(response.QuoteSummary);
                    ShoppingCartQuote.LoadInfoSummary(response.QuoteInfoResume);

                    ShoppingCartItem.IsAddDocument = isDocumentCheck;
                    ShoppingCartAmounts.IsAddDocument = isDocumentCheck;
                    ShoppingCartQuote.IsAddDocument = isDocumentCheck;
                }

                else
                {
                    // A false Success shows the server message and leaves the tabs unfilled.
                    await Application.Current.MainPage.DisplayAlert("Información", response.Message, "Aceptar");
                }
            }
            catch (AggregateException exepcion)
            {
                // Only a BadRequest as the first inner exception shows the body's message;
                // anything else here ends silently.
                if (exepcion.InnerExceptions[0] is Refit.ApiException ex)
                {
                    if (ex.StatusCode == HttpStatusCode.BadRequest)
                    {

                        CRMGetCartViewQuoteResponse errorResult = await ex.GetContentAsAsync<CRMGetCartViewQuoteResponse>();
                        await Application.Current.MainPage.DisplayAlert("Información",
                                                                       errorResult.Message,
                                                                       "Aceptar");
                    }
                }

            }
            catch (Refit.ApiException apiException)
            {
                // A server error shows the exception text and, unlike the general catch below,
                // leaves the page open.
                if (apiException.StatusCode == HttpStatusCode.InternalServerError)
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api ",
                                                                 apiException.Message,
                                                                 "Aceptar");
                    return;
                }

                // The alert text comes from the JSON body's Message, or from the exception text when the body has none.
                CRMBaseResponse userErrorData = null;
                try
                {
                    // Null content becomes an empty string, which deserializes to null, and a body
                    // that is not JSON is ignored. Both cases fall back to the exception text.
                    userErrorData = JsonConvert.DeserializeObject<CRMBaseResponse>(apiException.Content ?? string.Empty);
                }
                catch (JsonException)
                {
                }

                await Application.Current.MainPage.DisplayAlert("Error Api ",
                                                                userErrorData?.Message ?? apiException.Message,
                                                                "Aceptar");

            }
            catch (Exception ex)
            {
                // Unexpected failures, for example a missing token, show an alert and pop the cart
                // page.
                await Application.Current.MainPage.DisplayAlert("Error Api LoadQuoteDetails",
                                                               ex.Message,
                                                               "Aceptar");
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Checks run in a fixed order. First a delivery option other than empty or "Na" must be
        /// chosen, and serial-number items restrict the delivery choice. Then the user confirms,
        /// connectivity is checked, and only a shared QuoteId above 0 reaches
        /// UserData.QuoteConfirm. The delivery and serial checks come before the confirmation
        /// dialog, so their alerts appear without the user being asked first.
        /// </summary>
        public async static void ApplyConfirmationQuote(QuoteConfirmInput quoteConfirmInput)
        {
            MainViewModel main = MainViewModel.GetInstance();
            if (string.IsNullOrEmpty(main.DeliveryOptionEnum) || main.DeliveryOptionEnum.Equals("Na"))
            {
                await Application.Current.MainPage.DisplayAlert("Aviso", "Debe de seleccionar un metodo de entrega", "Aceptar");
                return;
            }

            if (main.CartViewSalesItemQuoteVerifySerialItemList.Count > 0)
            {
                List<CartViewSalesItemQuote> serialNumberList;
                serialNumberList =  main.CartViewSalesItemQuoteVerifySerialItemList.Where(s => s.SerialNumber != null).ToList();
                if (serialNumberList.Count > 0)
                {
                    // Example: if one stored item has a SerialNumber and the option is "Default",
                    // the warning shows and nothing is confirmed. Options other than these three
                    // and "Na" pass.
                    if (main.DeliveryOptionEnum.Equals("Default") || main.DeliveryOptionEnum.Equals("Entrega_Delivery") || main.DeliveryOptionEnum.Equals("Entrega_Cobro_Delivery"))
                    {
                        await Application.Current.MainPage.DisplayAlert("Advertencia", "No puede elegir esta forma de entrega. Ya ingresaste seriales", "Aceptar");
                        return;
                    }
                }            
            }
        
            bool answerApplyConfirmationQuote = await Application.Current.MainPage.DisplayAlert("Confirmación",
                                                                                                "Seguro de confirmar la cotización?",
                                                                                                "si", "no");
            if (answerApplyConfirmationQuote)
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión",
                                                                    "Por favor de verificar su Conexión a internet.",
                                                                    "Aceptar");
                    return;
                }
                              
                // The check uses the shared template's QuoteId, while the request sends the
                // caller's input unchanged, including its own QuoteId.
                if (main.SalesItemTemplate.QuoteId > 0)
                {
                    CRMQuoteConfirmResponse result = await UserData.QuoteConfirm(quoteConfirmInput);

                    if (result.Success)
                    {
                        await Application.Current.MainPage.DisplayAlert("Confirmación",
                                                                        result.Message,
                                                                        "Aceptar");

                        // A final confirmation returns to the root, clears the template, delivery
                        // option and serial list so the next quote starts empty, and closes any
                        // popups. A warning only closes popups.
                        if (result.IsWarning == false)
                        {
                            await Application.Current.MainPage.Navigation.PopToRootAsync();
                            main.SalesItemTemplate = new AddSalesItemTemplateInput();
                            main.DeliveryOptionEnum = string.Empty;
                            main.CartViewSalesItemQuoteVerifySerialItemList = new System.Collections.Generic.List<CartViewSalesItemQuote>();
                            if(PopupNavigation.Instance.PopupStack.Count() > 0)
                            {
                                await PopupNavigation.Instance.PopAllAsync();
                            }
                        }
                        else
                        {
                            if (PopupNavigation.Instance.PopupStack.Count() > 0)
                            {
                                await PopupNavigation.Instance.PopAllAsync();
                            }
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Aviso", result.Message, "aceptar");
                    }
                }
            }
        }
    }
}
