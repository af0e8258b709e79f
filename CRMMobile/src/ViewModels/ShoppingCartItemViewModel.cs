/*
 * Lists the line items of the current quote, lets the user remove some of them, and confirms or
 * clears the quote. LoadQuoteDetails fetches the items and summary for the QuoteId in
 * MainViewModel.GetInstance().SalesItemTemplate, sets IsVisible on certain item types, replaces
 * CartViewSalesItemQuotes and broadcasts the summary through MessagingCenter. Selecting an item
 * runs QuoteDeleteSalesItem. For eligible types it asks first and then calls QuoteDeleteQSI, whose
 * success reloads the details and so broadcasts fresh amounts. Confirmation has the same routes as
 * the amounts view model: the document page, the static ShoppingCartTabbedViewModel path, or
 * UserData.QuoteConfirm.
 */
using CRMMobile.CRMMobileApi;
using CRMMobile.Helpers;
using CRMMobile.Models;
using CRMMobile.Views;
using CRMMobile.Views.PopupPage;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using Refit;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    /// <summary>
    /// Quote id, user and token are read from the MainViewModel instance on each call. The view
    /// model itself keeps only the item list, the selected item and the document settings.
    /// </summary>
    public class ShoppingCartItemViewModel : BaseViewModel
    {
        #region Propiedades
        /// <summary>
        /// Replaced with a new collection on each successful load rather than edited in place.
        /// </summary>
        private ObservableCollection<CartViewSalesItemQuote> cartViewSalesItemQuotes;
        /// <summary>
        /// When true, QuoteConfirm opens AddDocumentPage instead of sending a confirmation.
        /// </summary>
        public bool IsAddDocument { get; set; }
        public List<string> AddDocument { get; set; } = new List<string>();
        public ObservableCollection<CartViewSalesItemQuote> CartViewSalesItemQuotes
        {
            set { SetValue(ref cartViewSalesItemQuotes, value); }
            get { return cartViewSalesItemQuotes; }
        }
        private CartViewSalesItemQuote cartViewSalesItemQuoteSelect;
        /// <summary>
        /// Deletion takes its item from SelectItemCommand's parameter, not from this property.
        /// </summary>
        public CartViewSalesItemQuote CartViewSalesItemQuote
        {
            set { SetValue(ref cartViewSalesItemQuoteSelect, value); }
            get { return cartViewSalesItemQuoteSelect; }
        }

        #endregion


        public ShoppingCartItemViewModel()
        {
        }

        #region Metodos

        #region Commands
        public ICommand QuoteConfirmCommand
        {
            get
            {
                // Each get builds a new RelayCommand around QuoteConfirm.
                return new RelayCommand(QuoteConfirm);
            }
        }
        private async void QuoteConfirm()
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            if (IsAddDocument)
            {
                // The quote's PersonId and true are passed to AddDocumentPage; no confirmation is
                // sent on this path.
                await Application.Current.MainPage.Navigation.PushAsync(new AddDocumentPage(mainViewModel.SalesItemTemplate.PersonId, true));
            }
            else
            {
                int quoteId = mainViewModel.SalesItemTemplate.QuoteId;
                // The input goes through SendResult to the static
                // ShoppingCartTabbedViewModel.ApplyConfirmationQuote.
                SendResult(new QuoteConfirmInput
                {
                    QuoteId = quoteId,
                    UserId = Convert.ToInt32(mainViewModel.Token.UserId),
                    UserName = mainViewModel.Token.UserName,
                    AddDocument = AddDocument,
                    PersonWorkerId = mainViewModel.Token.PersonWorkerId
                });
            }
        }
        public ICommand CleanQuoteCommand
        {
            get
            {
                return new RelayCommand(CleanQuote);
            }
        }
        private async void CleanQuote()
        {
            // Only on "si" is the template reset and the stack popped to root.
            if (await Application.Current.MainPage.DisplayAlert("Aviso", "Desea limpiar la cotización", "si", "no"))
            {
                MainViewModel.GetInstance().SalesItemTemplate = new AddSalesItemTemplateInput();
                await Application.Current.MainPage.Navigation.PopToRootAsync();
            }
        }
        /// <summary>
        /// The bound view passes the tapped item as the command parameter. A new Command is built
        /// on every get.
        /// </summary>
        public ICommand SelectItemCommand => new Command((item) =>
        {
            QuoteDeleteSalesItem(item);
        });

        /// <summary>
        /// Only SubscriptionMain, Recharge, and a DeviceSerial whose QSIParentId equals its own
        /// QSIId may be deleted; other items are ignored without a message. The parameter must be a
        /// CartViewSalesItemQuote with a non-null SalesItem, because the type string is read
        /// straight off it.
        /// </summary>
        private async void QuoteDeleteSalesItem(object item)
        {
            var quoteSalesItem = item as CartViewSalesItemQuote;
            // The first two tests use CurrentCultureIgnoreCase and the device test uses
            // InvariantCultureIgnoreCase. For example, a "deviceserial" item with QSIId 12 and
            // QSIParentId 12 qualifies, while one with QSIId 13 and parent 12 does not.
            if (quoteSalesItem.SalesItem.SetSalesItemTypeEnum.Equals("SubscriptionMain", StringComparison.CurrentCultureIgnoreCase)
                || quoteSalesItem.SalesItem.SetSalesItemTypeEnum.Equals("Recharge", StringComparison.CurrentCultureIgnoreCase)
                || (quoteSalesItem.SalesItem.SetSalesItemTypeEnum.Equals("DeviceSerial", StringComparison.InvariantCultureIgnoreCase) && quoteSalesItem.QSIParentId == quoteSalesItem.QSIId))
            {
                if (await Application.Current.MainPage.DisplayAlert("Aviso", "Seguro de eliminar este item?", "si", "no"))
                {
                    QuoteDeleteQSI(quoteSalesItem.QSIId);
                }
            }
        }

        #endregion


        #region MetodosPublicos
        /// <summary>
        /// Loads the items and the summary in one call, then flags, binds and broadcasts them in
        /// that order. Any failure leaves the previous list and amounts in place.
        /// </summary>
        private async void LoadQuoteDetails()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                return;
            }
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            try
            {
                int quoteId = mainViewModel.SalesItemTemplate.QuoteId;
                // A new Refit client for ConfigurationApp.UrlBase is created on each call.
                var apiService = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                CRMGetCartViewQuoteResponse quoteResult = await apiService.GetCartViewSummaryDetailQuote(quoteId,
                                                                $"Bearer {mainViewModel.Token.AccessToken}");
                if (quoteResult.Success)
                {
                    // Sets IsVisible to true for SubscriptionMain, SubscriptionMainGroup, Recharge
                    // and top-level DeviceSerial items, meaning those whose parent id equals their
                    // own id. Nothing here sets it to false, so other items keep the value they
                    // were deserialized with. SubscriptionMainGroup is flagged here but is not
                    // among the types QuoteDeleteSalesItem accepts.
                    quoteResult.QuoteDetails.ForEach(x =>
                    {
                        if (x.SalesItem.SetSalesItemTypeEnum.Equals("SubscriptionMain", StringComparison.InvariantCultureIgnoreCase) ||
                              x.SalesItem.SetSalesItemTypeEnum.Equals("SubscriptionMainGroup", StringComparison.InvariantCultureIgnoreCase) ||
                              x.SalesItem.SetSalesItemTypeEnum.Equals("Recharge", StringComparison.InvariantCultureIgnoreCase))
                        {
                            x.IsVisible = true;
                        }
                        if(x.SalesItem.SetSalesItemTypeEnum.Equals("DeviceSerial", StringComparison.InvariantCultureIgnoreCase) && x.QSIParentId == x.QSIId)
                        {
                            x.IsVisible = true;
                        }
                    });
                    // The collection is built after flagging so the new list already carries the
                    // flags.
                    CartViewSalesItemQuotes = new ObservableCollection<CartViewSalesItemQuote>(quoteResult.QuoteDetails);
                    // The amounts are broadcast only after a successful load.
                    SendRefechAmount(quoteResult.QuoteSummary);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Información", quoteResult.Message, "Aceptar");
                }
                return;
            }
            catch (AggregateException ex)
            {
                // Only the first inner exception is examined. A 400 ApiException has its body
                // shown, and any other inner exception ends the method without an alert.
                var ExceptionApi = ex.InnerExceptions[0] as ApiException;
                if (ExceptionApi != null &&
                    ExceptionApi.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var errorContent = await ExceptionApi.GetContentAsAsync<CRMGetCartViewQuoteResponse>();
                    await Application.Current.MainPage.DisplayAlert("Información", errorContent.Message, "Aceptar");
                }
            }
            catch (ApiException exApi)
            {
                // A 500 shows the exception's own message without reading the body. Other statuses
                // try to parse a Message from the JSON body; any parse error is swallowed and
                // exApi.Message is shown instead.
                if (exApi.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api ", exApi.Message, "Aceptar");
                }
                else
                {
                    CRMGetCartViewQuoteResponse dataError = null;
                    try { dataError = JsonConvert.DeserializeObject<CRMGetCartViewQuoteResponse>(exApi.Content); } catch (Exception) { }
                    await Application.Current.MainPage.DisplayAlert("Error Api ", dataError?.Message ?? exApi.Message, "Aceptar");
                }
            }
            catch (Exception ex)
            {
                // Other exceptions are shown, and then the current page is popped.
                await Application.Current.MainPage.DisplayAlert("Error Api LoadQuoteDetails", ex.Message, "Aceptar");
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }
        /// <summary>
        /// Shows LoadingPopup while the delete request for one QSIId runs. Every path here that
        /// shows an alert first closes all popups with PopAllAsync, so the loading popup is gone
        /// before the alert appears.
        /// </summary>
        private async void QuoteDeleteQSI(int quoteSalesItemId)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            try
            {
                int quoteId = mainViewModel.SalesItemTemplate.QuoteId;
                var apiService = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                var CRMDataInput = new QuoteDeleteQSIParentInputDto()
                {
                    UserId = Convert.ToInt32(mainViewModel.Token.UserId),
                    UserName = mainViewModel.Token.UserName,
                    PersonWorkerId = mainViewModel.Token.PersonWorkerId,
                    QSIId = quoteSalesItemId
                };
                CRMQuoteDeleteQSIParentResponse quoteDeleteQSIPResult = await apiService.QuoteDeleteQSIParent(CRMDataInput, $"Bearer {mainViewModel.Token.AccessToken}");
                if (quoteDeleteQSIPResult.Success)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    // LoadQuoteDetails is async void and is not awaited, so the reload and its
                    // amount broadcast run while the following alert is on screen.
                    LoadQuoteDetails();
                    await Application.Current.MainPage.DisplayAlert("Información", quoteDeleteQSIPResult.Message, "Aceptar");
                    return;
                }
                // When Success is false, the popups close and the server's message is shown; the
                // list stays as it was.
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Información", quoteDeleteQSIPResult.Message, "Aceptar");
                return;
                }
            catch (AggregateException ex)
            {
                var ExceptionApi = ex.InnerExceptions[0] as ApiException;
                if (ExceptionApi != null &&
                    ExceptionApi.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    // For a 400 ApiException the popups close before the body's Message is read
                    // and shown.
                    await PopupNavigation.Instance.PopAllAsync(true);
                    var errorContent = await ExceptionApi.GetContentAsAsync<CRMQuoteDeleteQSIParentResponse>();
                    await Application.Current.MainPage.DisplayAlert("Información", errorContent.Message, "Aceptar");
                }
            }
            catch (ApiException exApi)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                CRMQuoteDeleteQSIParentResponse dataError = null;
                // Refit's GetContentAsAsync reads the body. If that throws, dataError stays null
                // and exApi.Message is shown.
                try { dataError = await exApi.GetContentAsAsync<CRMQuoteDeleteQSIParentResponse>(); } catch (Exception) { }
                await Application.Current.MainPage.DisplayAlert("Error Api ", dataError?.Message ?? exApi.Message, "Aceptar");
            }
            catch (Exception ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error Api ", ex.Message, "Aceptar");
                // Unexpected errors also pop the current page after the alert.
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// The summary itself is sent as the message sender under "ShoppingCartRefechAmount". A
        /// subscriber must use CartViewSalesItemQuoteSummary as the sender type and that exact name
        /// to receive it.
        /// </summary>
        private void SendRefechAmount(CartViewSalesItemQuoteSummary cartViewSalesItemQuote)
        {
            MessagingCenter.Send(cartViewSalesItemQuote, "ShoppingCartRefechAmount");
        }

        /// <summary>
        /// Asks first, then checks connectivity, and requires a QuoteId above zero before calling
        /// UserData.QuoteConfirm. The input built here carries only QuoteId, UserId, UserName and
        /// AddDocument.
        /// </summary>
        private async void ApplyConfirmationQuote()
        {
            if (await Application.Current.MainPage.DisplayAlert("Confirmación", "Seguro de confirmar la cotización?", "si", "no"))
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                    return;
                }
                MainViewModel mainViewModel = MainViewModel.GetInstance();
                int quoteId = mainViewModel.SalesItemTemplate.QuoteId;
                if (quoteId > 0)
                {
                    var resulData = await UserData.QuoteConfirm(new QuoteConfirmInput()
                    {
                        QuoteId = quoteId,
                        UserId = Convert.ToInt32(mainViewModel.Token.UserId),
                        UserName = mainViewModel.Token.UserName,
                        AddDocument = AddDocument
                    });
                    if (resulData.Success)
                    {
                        await Application.Current.MainPage.DisplayAlert("Confirmación", resulData.Message, "Aceptar");
                        // A success without a warning returns to the root page, closes any popups
                        // and resets the template. A warning only closes the popups and keeps the
                        // quote.
                        if (!resulData.IsWarning)
                        {
                            await Application.Current.MainPage.Navigation.PopToRootAsync(true);
                            if (PopupNavigation.Instance.PopupStack.Count() > 0)
                            {
                                await PopupNavigation.Instance.PopAllAsync(true);
                            }
                            mainViewModel.SalesItemTemplate = new AddSalesItemTemplateInput();
                        }
                        else
                        {
                            await PopupNavigation.Instance.PopAllAsync(true);
                        }

                    }
                    else
                    {
                        // A failed confirmation shows the server's message and changes nothing.
                        await Application.Current.MainPage.DisplayAlert("Aviso", resulData.Message, "aceptar");
                    }

                }
            }
        }
        #endregion

        /// <summary>
        /// Forwards to the static method on ShoppingCartTabbedViewModel, which handles the
        /// confirmation input.
        /// </summary>
        private void SendResult(QuoteConfirmInput quoteConfirmInput)
        {
            ShoppingCartTabbedViewModel.ApplyConfirmationQuote(quoteConfirmInput);
        }
        #endregion  
    }
}
