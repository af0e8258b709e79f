/*
 * Presents the money totals of the current quote and drives its confirmation or clearing. The
 * figures arrive in one of two ways: LoadSummary copies a summary object it is given, and
 * LoadSummaryQuote fetches one over the REST API for the QuoteId held in
 * MainViewModel.GetInstance().SalesItemTemplate. Both copy the headline amounts and pick the
 * per-tax and per-payment-type values out of lists by name. Confirmation also has two routes:
 * QuoteConfirmCommand either opens the document page or hands a QuoteConfirmInput to
 * ShoppingCartTabbedViewModel, while ApplyConfirmationQuote calls UserData.QuoteConfirm itself.
 * Quote id, user and token are read from that MainViewModel instance at call time, not stored
 * here.
 */
using CRMMobile.CRMMobileApi;
using CRMMobile.Helpers;
using CRMMobile.Models;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using Refit;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    /// <summary>
    /// Each amount pairs a private field with a property whose setter passes through the base
    /// class's SetValue. The values start at zero until LoadSummary or LoadSummaryQuote assigns
    /// them.
    /// </summary>
    public class ShoppingCartAmountsViewModel : BaseViewModel
    {
        #region Propiedades
        private decimal total;
        /// <summary>
        /// When true, QuoteConfirm opens AddDocumentPage instead of sending a confirmation. This
        /// class only reads the flag, so whoever creates the view model decides it.
        /// </summary>
        public bool IsAddDocument { get; set; }
        /// <summary>
        /// Passed as-is into every QuoteConfirmInput built here. It starts as an empty list.
        /// </summary>
        public List<string> AddDocument { get; set; } = new List<string>();
        public decimal Total
        {
            set { SetValue(ref total, value); }
            get { return total; }
        }
        private decimal subTotal;
        public decimal SubTotal
        {
            set { SetValue(ref subTotal, value); }
            get { return subTotal; }
        }

        private decimal discounts;
        public decimal Discounts
        {
            set { SetValue(ref discounts, value); }
            get { return discounts; }
        }
        private decimal taxes;
        public decimal Taxes
        {
            set { SetValue(ref taxes, value); }
            get { return taxes; }
        }
        private decimal grandTotal;
        public decimal GrandTotal
        {
            set { SetValue(ref grandTotal, value); }
            get { return grandTotal; }
        }
        /// <summary>
        /// CDT, ITBIS and ISC hold the TaxCalculated of the matching TaxSummaryDetailed entry.
        /// Credit and Cash hold the Total of the matching PaymentTypesOverview entry. Each falls
        /// back to zero when no entry matches.
        /// </summary>
        private decimal cDT;
        public decimal CDT
        {
            set { SetValue(ref cDT, value); }
            get { return cDT; }
        }
        private decimal iTBIS;
        public decimal ITBIS
        {
            set { SetValue(ref iTBIS, value); }
            get { return iTBIS; }
        }
        private decimal iSC;
        public decimal ISC
        {
            set { SetValue(ref iSC, value); }
            get { return iSC; }
        }
        private decimal credit;
        public decimal Credit
        {
            set { SetValue(ref credit, value); }
            get { return credit; }
        }
        private decimal cash;
        public decimal Cash
        {
            set { SetValue(ref cash, value); }
            get { return cash; }
        }
        #endregion


        /// <summary>
        /// No amount is set here, so every property stays zero until one of the load methods runs.
        /// </summary>
        public ShoppingCartAmountsViewModel()
        {
            MainViewModel mainView = MainViewModel.GetInstance();
        }
        #region Metodos

        #region Commands
        /// <summary>
        /// Each get builds a new RelayCommand around QuoteConfirm; the command holds no state of
        /// its own.
        /// </summary>
        public ICommand QuoteConfirmCommand
        {
            get
            {
                return new RelayCommand(QuoteConfirm);
            }
        }
        /// <summary>
        /// async void so it can serve as a command handler; the command cannot await it or observe
        /// an exception raised after its first await.
        /// </summary>
        private async void QuoteConfirm()
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            if (IsAddDocument)
            {
                // The quote's PersonId and true are passed to AddDocumentPage; no confirmation is
                // sent on this path.
                await Application.Current.MainPage.Navigation.PushAsync(new Views.AddDocumentPage(mainViewModel.SalesItemTemplate.PersonId, true));
            }
            else
            {
                int quoteId = mainViewModel.SalesItemTemplate.QuoteId;
                // The input goes through SendResult to the static
                // ShoppingCartTabbedViewModel.ApplyConfirmationQuote, not to this class's own
                // ApplyConfirmationQuote.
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
            // Only on "si" is the template replaced with a fresh AddSalesItemTemplateInput and the
            // stack popped to root. On "no" the quote and the page stay as they are.
            if (await Application.Current.MainPage.DisplayAlert("Aviso", "Desea limpiar la cotización", "si", "no"))
            {
                MainViewModel.GetInstance().SalesItemTemplate = new AddSalesItemTemplateInput();
                await Application.Current.MainPage.Navigation.PopToRootAsync();
            }
        }
        #endregion
        #region MetodosPublicos

        /// <summary>
        /// Works from a summary already in hand and makes no network call.
        /// CartViewSalesItemQuoteSummary is the type ShoppingCartItemViewModel broadcasts under
        /// "ShoppingCartRefechAmount". The argument and both of its lists must be non-null, and
        /// each Abbreviation and PaymentTypeTitle must be non-null because Equals is called on
        /// them.
        /// </summary>
        public void LoadSummary(CartViewSalesItemQuoteSummary quoteResumenResult)
        {

            Total = quoteResumenResult.Total;
            SubTotal = quoteResumenResult.SubTotal;
            Discounts = quoteResumenResult.Discounts;
            Taxes = quoteResumenResult.Taxes;
            GrandTotal = quoteResumenResult.GrandTotal;
            // Only the first entry matching "cdt" in any case counts, so duplicates are ignored.
            // For example, entries {"ITBIS", 18.00} and {"Cdt", 2.00} give ITBIS 18.00, CDT 2.00
            // and ISC 0, since nothing matches "isc".
            var cDT = quoteResumenResult.TaxSummaryDetailed.Where(cdt => cdt.Abbreviation.Equals("cdt", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            CDT = (cDT == null ? decimal.Zero : cDT.TaxCalculated);
            var iTBIS = quoteResumenResult.TaxSummaryDetailed.Where(cdt => cdt.Abbreviation.Equals("itbis", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            ITBIS = (iTBIS == null ? decimal.Zero : iTBIS.TaxCalculated);
            var iSC = quoteResumenResult.TaxSummaryDetailed.Where(cdt => cdt.Abbreviation.Equals("isc", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            ISC = (iSC == null ? decimal.Zero : iSC.TaxCalculated);
            // The titles are compared with the accent in "crédito". Ignoring case does not ignore
            // accents, so "credito" does not match and Credit becomes zero.
            var credit = quoteResumenResult.PaymentTypesOverview.Where(c => c.PaymentTypeTitle.Equals("crédito", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            Credit = (credit == null ? decimal.Zero : credit.Total);
            var cash = quoteResumenResult.PaymentTypesOverview.Where(c => c.PaymentTypeTitle.Equals("efectivo", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            Cash = (cash == null ? decimal.Zero : cash.Total);
        }
        /// <summary>
        /// Fetches the summary for the template's QuoteId with the access token as a Bearer header,
        /// then applies it by the same rules as LoadSummary. No failure path assigns anything, so
        /// the earlier amounts remain on screen.
        /// </summary>
        public async void LoadSummaryQuote()
        {
            // Checked before anything else. Without internet access the method ends after the
            // alert and fetches nothing.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                return;
            }
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            try
            {
                int quoteId = mainViewModel.SalesItemTemplate.QuoteId;
                // A new Refit client for ConfigurationApp.UrlBase is created on every call.
                var apiService = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                // CartViewQuoteOperationInput.Summary selects the operation, and the generic
                // argument names the response type to deserialize.
                CRMGetCartViewQuoteSummaryResponse quoteResumenResult = await apiService.GetCartViewQuote<CRMGetCartViewQuoteSummaryResponse>(quoteId, CartViewQuoteOperationInput.Summary, $"Bearer {mainViewModel.Token.AccessToken}");
                // A response with Success false only shows its Message; the amounts are left
                // unchanged.
                if (quoteResumenResult.Success)
                {
                    Total = quoteResumenResult.Value.Total;
                    SubTotal = quoteResumenResult.Value.SubTotal;
                    Discounts = quoteResumenResult.Value.Discounts;
                    Taxes = quoteResumenResult.Value.Taxes;
                    GrandTotal = quoteResumenResult.Value.GrandTotal;
                    var cDT = quoteResumenResult.Value.TaxSummaryDetailed.Where(cdt => cdt.Abbreviation.Equals("cdt", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    CDT = (cDT == null ? decimal.Zero : cDT.TaxCalculated);
                    var iTBIS = quoteResumenResult.Value.TaxSummaryDetailed.Where(cdt => cdt.Abbreviation.Equals("itbis", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    ITBIS = (iTBIS == null ? decimal.Zero : iTBIS.TaxCalculated);
                    var iSC = quoteResumenResult.Value.TaxSummaryDetailed.Where(cdt => cdt.Abbreviation.Equals("isc", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    ISC = (iSC == null ? decimal.Zero : iSC.TaxCalculated);
                    var credit = quoteResumenResult.Value.PaymentTypesOverview.Where(c => c.PaymentTypeTitle.Equals("crédito", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    Credit = (credit == null ? decimal.Zero : credit.Total);
                    var cash = quoteResumenResult.Value.PaymentTypesOverview.Where(c => c.PaymentTypeTitle.Equals("efectivo", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    Cash = (cash == null ? decimal.Zero : cash.Total);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Información", quoteResumenResult.Message, "Aceptar");
                }
                return;
            }
            catch (AggregateException ex)
            {
                // Only the first inner exception is examined. A 400 ApiException has its body read
                // as the response type so its Message can be shown; any other inner exception ends
                // the method without an alert.
                var ExceptionApi = ex.InnerExceptions[0] as ApiException;
                if (ExceptionApi != null &&
                    ExceptionApi.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var errorContent = await ExceptionApi.GetContentAsAsync<CRMGetCartViewQuoteSummaryResponse>();
                    await Application.Current.MainPage.DisplayAlert("Información", errorContent.Message, "Aceptar");
                }
            }
            catch (ApiException exApi)
            {
                // Null content is turned into an empty string before parsing. If parsing fails,
                // dataError stays null and the alert falls back to exApi.Message.
                CRMBaseResponse dataError = null;
                try
                {
                    dataError = JsonConvert.DeserializeObject<CRMBaseResponse>(exApi.Content ?? string.Empty);
                }
                catch (JsonException)
                {
                }
                await Application.Current.MainPage.DisplayAlert("Error Api ", dataError?.Message ?? exApi.Message, "Aceptar");
            }
            catch (Exception ex)
            {
                // Any other exception is shown, and then the current page is popped, leaving the
                // amounts screen.
                await Application.Current.MainPage.DisplayAlert("Error Api LoadSummaryQuote", ex.Message, "Aceptar");
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Asks before checking connectivity, so "no" ends the method before any network check. A
        /// QuoteId of zero or below ends it silently with no call.
        /// </summary>
        public async void ApplyConfirmationQuote()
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
                    // Sends the confirmation through UserData.QuoteConfirm with the user fields
                    // from the token and this instance's AddDocument list.
                    var resulData = await UserData.QuoteConfirm(new QuoteConfirmInput()
                    {
                        QuoteId = quoteId,
                        UserId = Convert.ToInt32(mainViewModel.Token.UserId),
                        UserName = mainViewModel.Token.UserName,
                        PersonWorkerId = mainViewModel.Token.PersonWorkerId,
                        AddDocument = AddDocument
                    });
                    if (resulData.Success)
                    {
                        await Application.Current.MainPage.DisplayAlert("Confirmación", resulData.Message, "Aceptar");
                        // A success without a warning returns to the root page, closes any open
                        // popups and starts a fresh template. A warning only closes the popups, so
                        // the user stays put with the same quote.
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
        /// Forwards to the static method on ShoppingCartTabbedViewModel, which handles the input
        /// from there.
        /// </summary>
        private void SendResult(QuoteConfirmInput quoteConfirmInput)
        {
            ShoppingCartTabbedViewModel.ApplyConfirmationQuote(quoteConfirmInput);
        }
        #endregion  
    }
}
