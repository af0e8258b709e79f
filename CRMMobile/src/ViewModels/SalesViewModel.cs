/*
 * Looks up a customer by document type and number through the CRM API's credit validation call
 * and, when the lookup succeeds, opens the person's tabbed info page. The document type picker
 * holds three fixed entries built in the constructor, with the first one selected. SearchCommand
 * runs SearchCustomer, which checks the input and connectivity, shows a loading popup, normalizes
 * the number and sends it with the signed-in user's token from MainViewModel.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CRMMobile.CRMMobileApi;
using CRMMobile.Helpers;
using CRMMobile.Helpers.ExtensionControl;
using CRMMobile.Models;
using CRMMobile.Views;
using CRMMobile.Views.PopupPage;
using GalaSoft.MvvmLight.Command;
using Plugin.Connectivity;
using Refit;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    public class SalesViewModel : BaseViewModel
    {
        ObservableCollection<DocumentType> documentTypes;
        DocumentType documentTypeSelect;
        int documentTypeIndex;
        string documentTypeDescription;
        string documentNumber;

        public SalesViewModel()
        {
            this.DocumentTypes = new ObservableCollection<DocumentType>
                                        {
                                            new DocumentType { DocumentTypeId = 1, Description  = "Cédula"},
                                            new DocumentType { DocumentTypeId = 2, Description  = "Pasaporte"},
                                            new DocumentType { DocumentTypeId = 3, Description  = "RNC"}
                                        };
            // documentTypeIndex is still 0 here, so the first entry is selected. Because the index
            // setter checks for a change, a later assignment of 0 then does nothing.
            this.DocumentTypeSelect = this.DocumentTypes[this.documentTypeIndex];
        }

        public ObservableCollection<DocumentType> DocumentTypes
        {
            get { return this.documentTypes; }
            set { SetValue(ref this.documentTypes, value); }
        }
        public DocumentType DocumentTypeSelect
        {
            get { return this.documentTypeSelect; }
            set
            {               
                SetValue(ref this.documentTypeSelect, value);
            }
        }
        public int DocumentTypeIndex
        {
            get { return this.documentTypeIndex; }
            set
            {
                // Re-selects only on a real change. The index must be 0 to 2 to fit the fixed
                // list.
                if (this.documentTypeIndex != value)
                {
                    this.SetValue(ref this.documentTypeIndex, value);
                    this.DocumentTypeSelect = this.DocumentTypes[this.documentTypeIndex];
                }
            }
        }
        public string DocumentTypeDescription
        {
            get { return this.documentTypeDescription; }
            set { SetValue(ref this.documentTypeDescription, value); }
        }
        public string DocumentNumber
        {
            get { return this.documentNumber; }
            set { SetValue(ref this.documentNumber, value); }
        }

        #region COMMAND
        public ICommand SearchCommand
        {
            get { return new RelayCommand(SearchCustomer); }
        }

        /// <summary>
        /// Metodo para consultar la informacion del cliente
        /// </summary>
        async void SearchCustomer()
        {
            // A null, empty or whitespace-only number stops here, before any popup or request.
            if (string.IsNullOrEmpty(this.DocumentNumber) ||
                string.IsNullOrWhiteSpace(this.DocumentNumber))
            {
                await Application.Current.MainPage.DisplayAlert("Alerta", "Número de documento incorrecto.", "Aceptar");
                return;
            }

            // Unlike the sales item screen, a missing connection only shows an alert and keeps the
            // current page.
            if (Xamarin.Essentials.Connectivity.NetworkAccess !=
                NetworkAccess.Internet)
            {
                await App.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                return;
            }

            await PopupNavigation.Instance.PushAsync(new LoadingPopup());

            // Dashes become spaces before RemoveWhiteSpacesInput.RemoveWhiteSpaces runs. The API
            // receives this normalized form, while the result page later receives the number as
            // typed.
            var document = this.DocumentNumber.Replace('-', ' ');
            document = RemoveWhiteSpacesInput.RemoveWhiteSpaces(document);

            var instance = MainViewModel.GetInstance();

            try
            {
                var apiService = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                var request = new CustomerSearchInput
                {
                    DocumentNumber = document,
                    DocumentType = this.DocumentTypeSelect.DocumentTypeId,
                    UserID = System.Convert.ToInt32(instance.Token.UserId),
                    UserName = instance.Token.UserName
                };

                // Awaited, so failures arrive as the ApiException itself.
                CRMCreditValidationResponse customerCreditScoreResult = await apiService.CreditValidation(request, "Bearer " + instance.Token.AccessToken);

                if (customerCreditScoreResult.Success)
                {

                    await PopupNavigation.Instance.PopAllAsync();

                    // The returned record gets the number as typed, dashes included, plus the
                    // selected type id, before it is passed to PersonInfoTabbedPage.
                    customerCreditScoreResult.CustomerCreditValidation.DocumentNumber = this.DocumentNumber;
                    customerCreditScoreResult.CustomerCreditValidation.DocumentType = this.DocumentTypeSelect.DocumentTypeId;

                    await Application.Current.MainPage.Navigation.PushAsync(new PersonInfoTabbedPage(customerCreditScoreResult.CustomerCreditValidation));
                    // Cleared only after a successful navigation, so a failed search keeps the
                    // typed number in the field.
                    this.DocumentNumber = string.Empty;
                    return;
                }
                await PopupNavigation.Instance.PopAllAsync();
                await Application.Current.MainPage.DisplayAlert("Información", customerCreditScoreResult.Message, "Aceptar");
            }
            catch (Refit.ApiException exApi)
            {
                await PopupNavigation.Instance.PopAllAsync();
                // A 400 response carries a CRMCreditValidationResponse whose Message is shown.
                // Other statuses show the exception's message.
                if (exApi.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var customerCreditScoreResult = await exApi.GetContentAsAsync<CRMCreditValidationResponse>();
                    await Application.Current.MainPage.DisplayAlert("Información", customerCreditScoreResult.Message, "Aceptar");
                    return;
                }
                await Application.Current.MainPage.DisplayAlert("Información SearchCustomer ", exApi.Message, "Aceptar");
            }
            catch (System.Exception ex)
            {
                // Unexpected failures show their message and then pop the current page.
                await PopupNavigation.Instance.PopAllAsync();
                await Application.Current.MainPage.DisplayAlert("Información SearchCustomer ", ex.Message, "Aceptar");
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        #endregion
    }
}
