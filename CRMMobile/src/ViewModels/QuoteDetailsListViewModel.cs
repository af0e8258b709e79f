/*
 * Loads and lists one person's quotes from the CRM API. When the user picks a quote and confirms,
 * it puts its QuoteId into the shared sales-item template and opens the sales-item page. The
 * constructor starts loading without awaiting it, so the object initializer that sets PersonId,
 * CreditScoreId and ValueSegmentId runs while the request may still be pending.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using CRMMobile.CRMMobileApi;
using CRMMobile.Helpers;
using CRMMobile.Models;
using CRMMobile.Services;
using CRMMobile.Views;
using CRMMobile.Views.PopupPage;
using GalaSoft.MvvmLight.Command;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    public class QuoteDetailsListViewModel : BaseViewModel
    {
        #region Atributos
        ObservableCollection<QuoteDetails> quoteDetails;
        short creditScoreId;
        int personId;
        short valueSegmentId;
        #endregion
        #region getter/setter
        /// <summary>
        /// Stays null until a successful response holds at least one quote.
        /// </summary>
        public ObservableCollection<QuoteDetails> QuoteDetails { get => quoteDetails; set => SetValue(ref quoteDetails, value); }
        public short CreditScoreId { get => creditScoreId; set => SetValue(ref creditScoreId, value); }
        public int PersonId { get => personId; set => SetValue(ref personId, value); }
        public short ValueSegmentId { get => valueSegmentId; set => SetValue(ref valueSegmentId, value); }
        #endregion


        #region Init Module
        public QuoteDetailsListViewModel(int personId)
        {
            LoadQuoteDetailsByPersonId(personId);

        }
        #endregion

        #region Command
        /// <summary>
        /// The Command lambda starts QuoteDetailsItem without awaiting it.
        /// </summary>
        public ICommand SelectItemCommand
        {
            get
            {
                return new Command(item =>
                {
                    QuoteDetailsItem(item);
                });
            }
        }

        /// <summary>
        /// Treats item as a QuoteDetails; answering "si" sets QuoteId on the template built by
        /// QueryPersonViewModel.LoadCustomer.
        /// </summary>
        async Task QuoteDetailsItem(object item)
        {
            var quoteDetail = item as Models.QuoteDetails;

            if (await Application.Current.MainPage.DisplayAlert("Aviso",
                string.Format("Desea cargar la cotización número {0}?", quoteDetail.QuoteId),
                "si",
                "no"))
            {
                MainViewModel.GetInstance().SalesItemTemplate.QuoteId = quoteDetail.QuoteId;

                // Uses the property values set after construction, not the constructor's argument.
                await Application.Current.MainPage.Navigation.PushAsync(new Views.SalesItemPage(CreditScoreId, PersonId, ValueSegmentId));
            }
        }
        #endregion

        #region Methods
        async Task LoadQuoteDetailsByPersonId(int personId)
        {
            // Checked before any popup is pushed, so this early return has no popup to dismiss.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                return;
            }
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            UserInfo token = MainViewModel.GetInstance().Token;
            try
            {
                var refitData = Refit.RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                // Sends the shared access token as a Bearer header, so the login must have
                // completed first.
                CRMQuoteDetailsResponse QuoteDetailsResult = await refitData.QuoteDetailsList(new QuoteConfirmInput
                {
                    PersonId = personId
                }, "Bearer " + token.AccessToken);

                if (QuoteDetailsResult.Success)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    // A successful but empty list leaves QuoteDetails unchanged and shows nothing.
                    if (QuoteDetailsResult.QuoteDetailsList.Count > 0)
                    {
                        QuoteDetails = new ObservableCollection<QuoteDetails>(QuoteDetailsResult.QuoteDetailsList);
                        return;
                    }
                }
                else
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    return;
                }
            }
            catch (Refit.ApiException exApi)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                // A 400 body is read for the server's message; other API statuses show the
                // exception text.
                if (exApi.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var refitApi = await exApi.GetContentAsAsync<CRMQuoteDetailsResponse>();
                    await Application.Current.MainPage.DisplayAlert("Información", refitApi.Message, "Aceptar");
                    return;
                }
                await Application.Current.MainPage.DisplayAlert("Error Api ", exApi.Message, "Aceptar");
                return;
            }
            catch (Exception ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error Api ", ex.Message, "Aceptar");
                // Only on an unexpected error is the current page also popped, which returns to
                // the previous screen.
                await Application.Current.MainPage.Navigation.PopAsync();
                return;
            }
        }
        #endregion
    }
}
