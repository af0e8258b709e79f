/*
 * Looks up an existing customer by document type and number and exposes the match for display. The
 * constructor fills the three document types and selects the first; DocumentTypeIndex keeps the
 * selection in step with a picker index. SearchCommand checks the input and internet access, then
 * calls the CustomerSearch endpoint with the MainViewModel token. On success it copies the
 * customer into the bound properties and the private person id. DocumentCommand then opens the
 * documents page for that person, and CleanCommand resets the search state.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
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
    public class CustomerViewModel : BaseViewModel
    {
        #region Properties

        String _documentNumber;
        bool _isCustomer;
        string _fullName;
        int _customerId;
        string _personType;
        string _state;
        ObservableCollection<DocumentType> documentTypes;
        DocumentType documentTypeSelect;
        int documentTypeIndex;
        string documentTypeDescription;
        /// <summary>
        /// Set only by a successful search and read by Document; 0 means no customer has been found
        /// yet, and Clean leaves it unchanged.
        /// </summary>
        int _personId;
        public CustomerViewModel()
        {
            DocumentTypes = new ObservableCollection<DocumentType>
            {
                new DocumentType() {DocumentTypeId=1,Description="Cédula"},
                new DocumentType() {DocumentTypeId=2,Description="Pasaporte"},
                new DocumentType() {DocumentTypeId=3,Description="RNC"}
            };
            // documentTypeIndex is still 0 here, so the first entry, Cédula, starts selected.
            DocumentTypeSelect = DocumentTypes[documentTypeIndex];
        }
        #region Propiedades

        public bool IsCustomer
        {
            get { return _isCustomer; }
            set
            {
                SetValue(ref _isCustomer, value);
            }
        }

        public String DocumentNumber
        {
            get
            {
                return this._documentNumber;
            }

            set
            {
                SetValue(ref _documentNumber, value);
            }
        }

        public string FullName
        {
            get { return _fullName; }
            set
            {
                SetValue(ref _fullName, value);
            }
        }

        public int CustomerId
        {
            get { return _customerId; }
            set
            {
                SetValue(ref _customerId, value);
            }
        }

        public string PersonType
        {
            get { return _personType; }
            set
            {
                SetValue(ref _personType, value);
            }
        }

        public string State
        {
            get { return _state; }
            set
            {
                SetValue(ref _state, value);
            }
        }

        public ObservableCollection<DocumentType> DocumentTypes
        {
            get => documentTypes;
            set
            {
                SetValue(ref documentTypes, value);
            }

        }

        public DocumentType DocumentTypeSelect 
        {
            get => documentTypeSelect;
            set
            {
                SetValue(ref documentTypeSelect, value);
            }

        }

        /// <summary>
        /// Setting a new index replaces DocumentTypeSelect with the entry at that position, and an
        /// unchanged value is ignored; an index outside 0 to 2 makes the list indexer throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int DocumentTypeIndex
        {
            get
            {
                return documentTypeIndex;
            }

            set
            {
                if (documentTypeIndex != value)
                {
                    SetValue(ref documentTypeIndex, value);
                    DocumentTypeSelect = DocumentTypes[documentTypeIndex];
                }
            }
        }

        /// <summary>
        /// Filled from the selection at the moment a search succeeds, so it keeps naming the type
        /// that was searched even if the picker changes afterwards.
        /// </summary>
        public string DocumentTypeDescription
        {
            get { return documentTypeDescription; }
            set
            {
                SetValue(ref documentTypeDescription, value);
            }
        }
        #endregion

        #region Commands

        public ICommand DocumentCommand => new RelayCommand(Document);

        /// <summary>
        /// Opens the documents page only once a search has found a person; otherwise the command
        /// does nothing.
        /// </summary>
        private async void Document()
        {
            if (_personId>0)
                await Application.Current.MainPage.Navigation.PushAsync(new DocumentPage(_personId));
            
        }


        public ICommand SearchCommand => new RelayCommand(SearchCustomer);

        /// <summary>
        /// Unlike the credit search, this checks connectivity with Xamarin.Essentials before the
        /// loading popup appears, and it sets no minimum length on the number.
        /// </summary>
        private async void SearchCustomer()
        {
            // Cleared first, so an earlier match is not reported while the new search runs or
            // after it fails.
            IsCustomer = false;
            if (string.IsNullOrEmpty(DocumentNumber) || string.IsNullOrWhiteSpace(DocumentNumber))
            {
                await Application.Current.MainPage.DisplayAlert("Alerta", "Numero de documento incorrecto.", "Aceptar");
                return;
            }

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await Application.Current.MainPage.DisplayAlert("Conexión", "Por favor de verificar su Conexión a internet.", "Aceptar");
                return;
            }
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            // Normalized the same way as the credit search: dashes become spaces, and
            // RemoveWhiteSpaces is then applied.
            var documentNumber = DocumentNumber.Replace('-', ' ').RemoveWhiteSpaces();
            
            var mainVM = MainViewModel.GetInstance();
            var token = mainVM.Token;

            #region Busqueda en API REST si el cliente existe.

            ICRMMobileApi crmMobileClient;
            try
            {
                // DocumentType sends the id of the current selection, for example 2 for Pasaporte
                // or 3 for RNC.
                crmMobileClient = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                // Failures surface as ApiException or other exceptions, which are handled below.
                var customerCreditScoreResult =
                    await crmMobileClient.CustomerSearch(
                        new CustomerSearchInput()
                        {
                            DocumentNumber = documentNumber,
                            DocumentType = DocumentTypeSelect.DocumentTypeId,
                            UserID = Convert.ToInt32(token.UserId),
                            UserName = token.UserName,
                        },
                        "Bearer " + token.AccessToken);

                if (customerCreditScoreResult.Success)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    IsCustomer = true;
                    // The response's Customers member holds a single Customer, whose fields become
                    // the displayed details; storing its PersonId enables DocumentCommand.
                    Customer customer = customerCreditScoreResult.Customers;

                    FullName = customer.FirstName + " " + customer.LastName;
                    CustomerId = customer.CustomerId;
                    PersonType = customer.PersonTypeDescription;
                    _personId = customer.PersonId;
                    State = customer.Status;
                    DocumentTypeDescription = DocumentTypeSelect.Description;

                }
                else
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    await Application.Current.MainPage.DisplayAlert(
                        "Información",
                        customerCreditScoreResult.Message,
                        "Aceptar");
                }

                #endregion
            }
            catch (ApiException ex)
            {
                // Each catch closes the loading popup before alerting. A BadRequest shows the
                // server Message, read as CRMCustomerSearchResponse; any other failure shows the
                // exception message.
                await PopupNavigation.Instance.PopAllAsync(true);
                if (ex.StatusCode == HttpStatusCode.BadRequest)
                {
                    var badRequestObj = await ex.GetContentAsAsync<CRMCustomerSearchResponse>();
                    await Application.Current.MainPage.DisplayAlert("Información", badRequestObj.Message, "Aceptar");
                    return;
                }
                await Application.Current.MainPage.DisplayAlert("Error Api ", ex.Message, "Aceptar");
                return;
            }
            catch (Exception ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        public ICommand CleanCommand => new RelayCommand(Clean);

        /// <summary>
        /// Resets only IsCustomer and the typed number; FullName, CustomerId, the document type
        /// selection and _personId keep their last values.
        /// </summary>
        private void Clean()
        {
            IsCustomer = false;
            DocumentNumber = string.Empty;
        }
        #endregion
        #endregion
    }
}
