/*
 * Backs the quote summary tab of the shopping cart, showing the quote's header fields, a
 * delivery-option picker and confirm and clear commands. Shared state lives on the MainViewModel
 * singleton: it supplies the token, the quote template with its QuoteId and the delivery options,
 * and it receives the chosen DeliveryOptionEnum. Building the view model fills the picker and
 * selects its first entry, and that selection already sends the delivery choice to the API.
 * Confirming either opens the document page or hands a QuoteConfirmInput to
 * ShoppingCartTabbedViewModel.ApplyConfirmationQuote, which reads the stored delivery option.
 */
using CRMMobile.CRMMobileApi;
using CRMMobile.Helpers;
using CRMMobile.Models;
using CRMMobile.Views;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Refit;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    public class ShoppingCartQuoteViewModel : BaseViewModel
    {
        /// <summary>
        /// Sent unchanged in every confirmation input built here; this class never adds entries to
        /// it.
        /// </summary>
        public List<string> AddDocument { get; set; } = new List<string>();
        private int quoteId;
        private string currencyDescription;
        private string nCFTypeDescription;
        private string personTypeDescription;
        private string personCondition;
        private string segment;
        private string municipality;
        private string deliveriId;
        private ObservableCollection<DeliveryList> deliveryLists;
        private DeliveryList deliveryListSelected;
        /// <summary>
        /// The constructor's LoadDeliviryOption uses this while it is still 0, so the first
        /// delivery option is selected at first.
        /// </summary>
        private int deliveyListIndex;
        /// <summary>
        /// MainViewModel.QuoteDeliveryOptions must already hold at least one entry. An empty list
        /// makes DeliveryLists[0] throw ArgumentOutOfRangeException, and construction fails.
        /// </summary>
        public ShoppingCartQuoteViewModel()
        {
            LoadDeliviryOption();
        }

        public ObservableCollection<DeliveryList> DeliveryLists
        {
            get => deliveryLists; set => SetValue(ref deliveryLists, value);
        }
        public DeliveryList DeliveryListSelected
        {
            get => deliveryListSelected; set
            {
                // ShoppingCartTabbedViewModel.ApplyConfirmationQuote later checks the EnumName
                // stored on MainViewModel here. A null selection leaves the previous value in
                // place and sends nothing. SetQuoteDelivery is async void, so the setter returns
                // before the API call finishes.
                SetValue(ref deliveryListSelected, value);
                if (deliveryListSelected != null)
                {
                    MainViewModel.GetInstance().DeliveryOptionEnum = deliveryListSelected.EnumName;
                    SetQuoteDelivery();
                }           
            }
           
        }
        public int DeliveyListIndex
        {
            get => deliveyListIndex; set => SetValue(ref deliveyListIndex, value);
        }
        public string DeliveriId
        {
            get => deliveriId; set => SetValue(ref deliveriId, value);
        }
        /// <summary>
        /// ShoppingCartTabbedViewModel.LoadQuote sets this when the cart holds a subscription main
        /// item. When it is true, the confirm command opens the document page instead of
        /// confirming.
        /// </summary>
        public bool IsAddDocument { get; set; }
        public int QuoteId { get => quoteId; set => SetValue(ref quoteId, value); }
        public string CurrencyDescription { get => currencyDescription; set => SetValue(ref currencyDescription, value); }
        public string NCFTypeDescription { get => nCFTypeDescription; set => SetValue(ref nCFTypeDescription, value); }
        public string PersonTypeDescription { get => personTypeDescription; set => SetValue(ref personTypeDescription, value); }
        public string PersonCondition { get => personCondition; set => SetValue(ref personCondition, value); }
        public string Segment { get => segment; set => SetValue(ref segment, value); }
        public string Municipality { get => municipality; set => SetValue(ref municipality, value); }
        public ICommand QuoteConfirmCommand
        {
            get
            {
                // A new RelayCommand is created on every read, with no can-execute check.
                return new RelayCommand(QuoteConfirm);
            }
        }

        private async void QuoteConfirm()
        {
            MainViewModel main = MainViewModel.GetInstance();
            if (IsAddDocument)
            {              
                // The person id comes from the shared quote template, and the method returns here
                // without building any confirmation input.
                await Application.Current.MainPage.Navigation.PushAsync(new AddDocumentPage(main.SalesItemTemplate.PersonId, true));
                return;
            }
            int quoteId = main.SalesItemTemplate.QuoteId;
            // UserId goes through Convert.ToInt32, so a value that cannot convert throws before
            // anything is sent. PersonWorkerId is included here, unlike in ApplyConfirmationQuote
            // below.
            SendResult(new QuoteConfirmInput
            {
                QuoteId = quoteId,
                UserId = Convert.ToInt32(main.Token.UserId),
                UserName = main.Token.UserName,
                AddDocument = AddDocument,
                PersonWorkerId = main.Token.PersonWorkerId
             });
        }

        public ICommand CleanQuoteCommand
        {
            get
            {
                return new RelayCommand(CleanQuote);
            }
        }

        /// <summary>
        /// A yes answer replaces the shared template with a fresh AddSalesItemTemplateInput and
        /// pops back to the root page; a no answer changes nothing.
        /// </summary>
        private async void CleanQuote()
        {
            bool answerCleanQuote = await Application.Current.MainPage.DisplayAlert("Aviso",
                                                                                     "Desea limpiar la cotización",
                                                                                     "si", "no");
            if (answerCleanQuote)
            {
                MainViewModel.GetInstance().SalesItemTemplate = new AddSalesItemTemplateInput();
                await Application.Current.MainPage.Navigation.PopToRootAsync();
            }
        }

        /// <summary>
        /// Requests the quote summary for the shared QuoteId and copies it into the same fields
        /// LoadInfoSummary fills. Connectivity is checked first, and an offline device gets an
        /// alert without any request.
        /// </summary>
        private async void LoadQuote()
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
                int quoteId = main.SalesItemTemplate.QuoteId;
                // Each call builds a new Refit client, and the token goes in as an argument
                // already prefixed with Bearer.
                ICRMMobileApi apiCRMMobile = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                CRMQuoteInfoResumenResponse result = await apiCRMMobile.QuoteInfoResumen(new QuoteConfirmInput
                {
                    QuoteId = quoteId
                }, "Bearer " + main.Token.AccessToken);
                if (result.Success)
                {
                    this.QuoteId = result.QuoteInfoResume.QuoteId;
                    this.CurrencyDescription = result.QuoteInfoResume.CurrencyDescription;
                    this.NCFTypeDescription = result.QuoteInfoResume.NCFDescription;
                    this.PersonTypeDescription = result.QuoteInfoResume.PersonTypeDescription;
                    this.PersonCondition = result.QuoteInfoResume.Condition;
                    this.Segment = result.QuoteInfoResume.Segment;
                    this.Municipality = result.QuoteInfoResume.MunicipalityDescription;
                    return;
                }
                // When Success is false, the server's message is shown and the fields keep their
                // previous values.
                await Application.Current.MainPage.DisplayAlert("Información", result.Message, "Aceptar");
            }
            catch (AggregateException exepcion)
            {
                // Only the first inner exception is examined, and only a BadRequest shows the
                // body's message; any other case ends with no alert.
                if (exepcion.InnerExceptions[0] is Refit.ApiException ex)
                {
                    if (ex.StatusCode == HttpStatusCode.BadRequest)
                    {

                        CRMGetCartViewQuoteSummaryResponse errorResult = await ex.GetContentAsAsync<CRMGetCartViewQuoteSummaryResponse>();
                        await Application.Current.MainPage.DisplayAlert("Información",
                                                                       errorResult.Message,
                                                                       "Aceptar");
                    }
                }

            }
            catch (Refit.ApiException apiException)
            {
                // A server error shows the exception text and pops the current page, and any other
                // status does the same after reading the body.
                if (apiException.StatusCode == HttpStatusCode.InternalServerError)
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api ",
                                                                 apiException.Message,
                                                                 "Aceptar");
                    await Application.Current.MainPage.Navigation.PopAsync();
                    return;
                }

                CRMCreditValidationResponse userErrorData = await apiException.GetContentAsAsync<CRMCreditValidationResponse>();

                await Application.Current.MainPage.DisplayAlert("Error Api ",
                                                                apiException.Message,
                                                                "Aceptar");
                await Application.Current.MainPage.Navigation.PopAsync();

            }
            catch (Exception ex)
            {
                // Any other failure, such as a missing token or template, also pops the page after
                // the alert.
                await Application.Current.MainPage.DisplayAlert("Error Api LoadQuote",
                                                               ex.Message,
                                                               "Aceptar");
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }
        /// <summary>
        /// Asks first, then checks connectivity, then confirms through UserData.QuoteConfirm.
        /// Unlike the static version in ShoppingCartTabbedViewModel, it checks neither the delivery
        /// option nor serial numbers and sends no PersonWorkerId.
        /// </summary>
        private async void ApplyConfirmationQuote()
        {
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
                MainViewModel main = MainViewModel.GetInstance();
                int quoteId = main.SalesItemTemplate.QuoteId;
                // A QuoteId of 0 or less ends silently, with no request.
                if (quoteId > 0)
                {
                    CRMQuoteConfirmResponse result = await UserData.QuoteConfirm(new QuoteConfirmInput
                    {
                        QuoteId = quoteId,
                        UserId = Convert.ToInt32(main.Token.UserId),
                        UserName = main.Token.UserName,
                        AddDocument = AddDocument
                    });

                    if (result.Success)
                    {
                        await Application.Current.MainPage.DisplayAlert("Confirmación",
                                                                        result.Message,
                                                                        "Aceptar");

                        // A plain success returns to the root page, closes any popups and resets
                        // the shared template. A warning only closes popups and leaves the user on
                        // the cart.
                        if (result.IsWarning == false)
                        {
                            await Application.Current.MainPage.Navigation.PopToRootAsync();

                            if (PopupNavigation.Instance.PopupStack.Count() > 0)
                            {
                                await PopupNavigation.Instance.PopAllAsync();
                            }

                            main.SalesItemTemplate = new AddSalesItemTemplateInput();
                        }
                        else { await PopupNavigation.Instance.PopAllAsync(); }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Aviso", result.Message, "aceptar");
                    }
                }
            }
        }

        /// <summary>
        /// All confirm rules live in the static ShoppingCartTabbedViewModel.ApplyConfirmationQuote:
        /// the delivery and serial checks and the API call.
        /// </summary>
        private void SendResult(QuoteConfirmInput quoteConfirmInput)
        {
            ShoppingCartTabbedViewModel.ApplyConfirmationQuote(quoteConfirmInput);
        }

        /// <summary>
        /// Sends the selected delivery option for the shared QuoteId. Because the constructor
        /// selects the first option, this already runs while the view model is being built.
        /// </summary>
        private async void SetQuoteDelivery()
        {          
            MainViewModel main = MainViewModel.GetInstance();
            try
            {
                // The "Na" option is never sent, and ApplyConfirmationQuote also rejects it at
                // confirmation time.
                if (deliveryListSelected.EnumName.Equals("Na"))
                {
                    return;
                }
                int quoteId = main.SalesItemTemplate.QuoteId;
                ICRMMobileApi apiCRMMobile = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                var setQuoteDeliveryInput = new SetQuoteDeliveryInput
                {
                    QuoteId = quoteId,
                    UserId = Convert.ToInt32(main.Token.UserId),
                    UserName = main.Token.UserName,
                    DeliveryOption = DeliveryListSelected.EnumName
                };
                CRMQuoteDeliveryResponse result = await apiCRMMobile.SetQuoteDelivery(setQuoteDeliveryInput, "Bearer " + main.Token.AccessToken);                
                // On success with a warning, the message is shown and DeliveriId keeps its old
                // value; otherwise the new DeliveryId is stored as text. A false Success ends with
                // no alert.
                if (result.Success)
                {
                    if (result.IsWarning)
                    {
                        await Application.Current.MainPage.DisplayAlert("Advertencia", result.Message, "Aceptar");
                        return;
                    }
                    this.DeliveriId = result.DeliveryId.ToString();
                    return;
                }
            }
            catch (AggregateException exepcion)
            {
                if (exepcion.InnerExceptions[0] is Refit.ApiException ex)
                {
                    if (ex.StatusCode == HttpStatusCode.BadRequest)
                    {

                        CRMQuoteDeliveryResponse errorResult = await ex.GetContentAsAsync<CRMQuoteDeliveryResponse>();
                        await Application.Current.MainPage.DisplayAlert("Información",
                                                                       errorResult.Message,
                                                                       "Aceptar");
                    }
                }

            }
            catch (Refit.ApiException apiException)
            {
                if (apiException.StatusCode == HttpStatusCode.InternalServerError)
                {
                    await Application.Current.MainPage.DisplayAlert("Error Api ",
                                                                 apiException.Message,
                                                                 "Aceptar");
                    // Because this method runs from a picker selection, a server error here pops
                    // the page the picker sits on.
                    await Application.Current.MainPage.Navigation.PopAsync();
                    return;
                }

                CRMQuoteDeliveryResponse userErrorData = await apiException.GetContentAsAsync<CRMQuoteDeliveryResponse>();

                await Application.Current.MainPage.DisplayAlert("Error Api ",
                                                                apiException.Message,
                                                                "Aceptar");
                await Application.Current.MainPage.Navigation.PopAsync();

            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error Api LoadQuote",
                                                               ex.Message,
                                                               "Aceptar");
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        private void LoadDeliviryOption()
        {
            // Each shared delivery option becomes a DeliveryList, with its Description as
            // ShortName and its EnumName kept for the API.
            List<DeliveryList> listDelivery = new List<DeliveryList>();
            MainViewModel.GetInstance().QuoteDeliveryOptions.ForEach(c =>
            {
                listDelivery.Add(new DeliveryList
                {
                    ShortName = c.Description,
                    EnumName = c.EnumName
                });
            });
            DeliveryLists = new ObservableCollection<DeliveryList>(listDelivery);
            // Assigning through the property rather than the field runs the setter, so the
            // selection is stored on MainViewModel and sent to the API.
            DeliveryListSelected = DeliveryLists[deliveyListIndex];
        }

        /// <summary>
        /// Fills the header fields from a summary that ShoppingCartTabbedViewModel.LoadQuote
        /// already fetched, which avoids a second request. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public void LoadInfoSummary(QuoteInfoResume quoteResumenResult)
        {
            this.QuoteId = quoteResumenResult.QuoteId;
            this.CurrencyDescription = quoteResumenResult.CurrencyDescription;
            this.NCFTypeDescription = quoteResumenResult.NCFDescription;
            this.PersonTypeDescription = quoteResumenResult.PersonTypeDescription;
            this.PersonCondition = quoteResumenResult.Condition;
            this.Segment = quoteResumenResult.Segment;
            this.Municipality = quoteResumenResult.MunicipalityDescription;
        }
    }
}
