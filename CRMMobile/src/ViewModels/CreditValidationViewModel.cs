/*
 * Runs a credit check for a customer by document number and keeps the result ready for starting a
 * sale. SearchCommand validates and normalizes the typed number, checks the connection, and calls
 * the CreditValidation endpoint with the bearer token held by the MainViewModel singleton. On
 * success it copies the returned customer into the displayed properties and into private ids.
 * StartShoppingCart later reads those ids and the stored customer to build the sales template on
 * MainViewModel and open the person page, so without a successful search first it opens nothing.
 * CleanCommand clears the displayed values.
 */
using System;
using System.Net;
using System.Net.Http.Headers;
using System.Windows.Input;
using CRMMobile.CRMMobileApi;
using CRMMobile.Helpers;
using CRMMobile.Helpers.ExtensionControl;
using CRMMobile.Models;
using CRMMobile.Services;
using CRMMobile.Views;
using CRMMobile.Views.PopupPage;
using GalaSoft.MvvmLight.Command;
using Plugin.Connectivity;
using Refit;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    /// <summary>
    /// Each bindable property stores its value through BaseViewModel's SetValue; the private ids
    /// below have no properties of their own.
    /// </summary>
    public class CreditValidationViewModel : BaseViewModel
    {
        #region Propiedades

        String _documentNumber;
        string _fullName;
        string _birthDate;
        /// <summary>
        /// Backing field of Genders; writing it directly bypasses the SetValue call made in the
        /// Genders setter.
        /// </summary>
        public string Gender;
        string _creditProfile;
        bool _sucess;
        /// <summary>
        /// Ids captured from the last successful search by GetMonthQuantityActivationByCust and
        /// read by StartShoppingCart to build the sales template.
        /// </summary>
        int personId;
        short creditScoreId;
        int addressId;
        short valueSegmentId;
        string valueSegment;
        /// <summary>
        /// Customer from the last successful search, with DocumentNumber overwritten by the typed
        /// text; null until a search succeeds, and passed to PersonInfoTabbedPage.
        /// </summary>
        private Customer _customer;
        public CreditValidationViewModel()
        {
        }
        public string ValueSegment
        {
            get { return valueSegment; }
            set
            {
                SetValue(ref valueSegment, value);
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

        public string BirthDate
        {
            get { return _birthDate; }
            set
            {
                SetValue(ref _birthDate, value);
            }
        }

        public String Genders
        {
            get { return Gender; }
            set
            {
                SetValue(ref Gender, value);
            }
        }

        public string CreditProfile
        {
            get { return _creditProfile; }
            set
            {
                SetValue(ref _creditProfile, value);
            }
        }

        /// <summary>
        /// Set to true only after a successful CreditValidation response; reset to false at the
        /// start of every search, on each failure path and by Clean.
        /// </summary>
        public bool Sucess
        {
            get { return _sucess; }
            set
            {
                SetValue(ref _sucess, value);
            }
        }
        #endregion

        #region Comandos

        /// <summary>
        /// Each read of the property builds a new RelayCommand around Search.
        /// </summary>
        public ICommand SearchCommand
        {
            get { return new RelayCommand(Search); }
        }
        private async void Search()
        {
            Sucess = false;

            if (string.IsNullOrEmpty(DocumentNumber) || string.IsNullOrWhiteSpace(DocumentNumber))
            {
                await Application.Current.MainPage.DisplayAlert("Aviso", "La cédula es incorrecta", "Aceptar");
                return;
            }
            // Dashes become spaces and RemoveWhiteSpaces is then applied, so the 11-character
            // minimum below is checked on the normalized value rather than on the typed text.
            var documentNumber = DocumentNumber.Replace('-', ' ').RemoveWhiteSpaces();

            if (documentNumber.Length < 11)
            {
                await Application.Current.MainPage.DisplayAlert("Aviso", "La cédula es incorrecta", "Aceptar");
                return;
            }
            // The loading popup is shown only after the input checks pass, so the early returns
            // above have nothing to dismiss; every later exit closes it.
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            ApiService apiService = new ApiService();
            var connection = await apiService.CheckConnection();
            if (!connection.IsSuccess)
            {
                await PopupNavigation.Instance.PopAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error de conexión ", connection.Message, "Aceptar");
                return;
            }
            var mainVM = MainViewModel.GetInstance();
            // The token comes from the MainViewModel singleton; its UserId is converted with
            // Convert.ToInt32 inside the try, so a non-numeric value ends in the general catch.
            var token = mainVM.Token;

            #region Busqueda en API REST si el cliente existe.

            ICRMMobileApi crmMobileClient;
            try
            {
                // The request always sends DocumentType 1, the id that CustomerViewModel labels
                // Cédula.
                crmMobileClient = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                // The call is awaited, so the UI stays responsive and failures arrive as the
                // thrown exception itself rather than wrapped in AggregateException.
                var customerCreditScoreResult =
                    await crmMobileClient.CreditValidation(
                        new CustomerSearchInput()
                        {
                            DocumentNumber = documentNumber,
                            DocumentType = 1,
                            UserID = Convert.ToInt32(token.UserId),
                            UserName = token.UserName,
                        },
                        "Bearer " + token.AccessToken);

                if (customerCreditScoreResult.Success)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);

                    Customer customer = customerCreditScoreResult.CustomerCreditValidation;

                    // Fills the view properties and private ids before Sucess becomes true, so
                    // everything is populated by the time success is reported.
                    GetMonthQuantityActivationByCust(customer);
                    Sucess = true;

                }
                else
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                    Sucess = false;
                    
                    await Application.Current.MainPage.DisplayAlert(
                        "Información",
                        customerCreditScoreResult.Message,
                        "Aceptar");
                }



                #endregion
            }
            catch (ApiException ex)
            {
                // This path handles an ApiException thrown unwrapped; a BadRequest shows the
                // server's message, any other status shows the exception's own message.
                Sucess = false;
                await PopupNavigation.Instance.PopAllAsync(true);
                if (ex.StatusCode == HttpStatusCode.BadRequest)
                {
                    var errorObj = await ex.GetContentAsAsync<CRMCreditValidationResponse>();
                    await Application.Current.MainPage.DisplayAlert("Información", errorObj.Message, "Aceptar");
                    return;
                }
                await Application.Current.MainPage.DisplayAlert("Error Api ", ex.Message, "Aceptar");
                return;
            }
            catch (Exception ex)
            {
                // Any failure other than ApiException is shown with its own message after the
                // loading popup closes.
                Sucess = false;
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Aceptar");
                return;
            }
        }

        public ICommand CleanCommand
        {
            get
            {
                return new RelayCommand(Clean);
            }
        }

        /// <summary>
        /// Clears only the displayed properties and Sucess; the ids and stored customer from the
        /// last search keep their values, and StartShoppingCart still reads them.
        /// </summary>
        private void Clean()
        {
            DocumentNumber = string.Empty;
            FullName = string.Empty;
            BirthDate = string.Empty;
            Genders = string.Empty;
            CreditProfile = string.Empty;
            Sucess = false;
        }

        public ICommand ShoppingCartCommand => new RelayCommand(StartShoppingCart);

        /// <summary>
        /// With a known address (addressId above 0), the user is asked to confirm, and a yes builds
        /// the sales template before the person page opens; a no does nothing. Without an address,
        /// the page opens directly and no template is built.
        /// </summary>
        private async void StartShoppingCart()
        {
            if (addressId > 0)
            { 
                if (await Application.Current.MainPage
                        .DisplayAlert("Información", "Desea iniciar el proceso de venta?", "si", "no"))
                {
                    var mainVm = MainViewModel.GetInstance();
                    // CurrencyId and NCFTypeId are fixed at 1. ValueSegmentId falls back to the
                    // token's segment when the customer's is 0, and the salesperson, service
                    // worker, location and user all come from the token.
                    mainVm.SalesItemTemplate = new AddSalesItemTemplateInput
                    {
                        PersonId = personId,
                        CreditScoreId = creditScoreId,
                        CurrencyId = 1,
                        AddressId = addressId,
                        NCFTypeId = 1,
                        ValueSegmentId = valueSegmentId == 0 ? mainVm.Token.ValueSegmentId: valueSegmentId,
                        SalesPersonWorker = mainVm.Token.PersonWorkerId,
                        CustServPersonWorker = mainVm.Token.PersonWorkerId,
                        SalesLocation = mainVm.Token.SalesLocationId,
                        UserId = Convert.ToInt32(mainVm.Token.UserId),
                        UserName = mainVm.Token.UserName
                    };
                    // Stores the resolved segment back; for example, a customer segment of 0 with
                    // a token segment of 4 leaves valueSegmentId at 4 for the next run.
                    valueSegmentId = mainVm.SalesItemTemplate.ValueSegmentId;

                    // _customer stays null until a search succeeds; while it is null, no page
                    // opens.
                    if (_customer != null)
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new PersonInfoTabbedPage(_customer));
                    }
                }
            }
            else
            {
                if (_customer != null)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new PersonInfoTabbedPage(_customer));
                }
            }
                
            
        }

        #endregion

        
        /// <summary>
        /// Copies the customer into the displayed properties and private ids, then picks
        /// CreditProfile by the customer's age in months: the credit score when CreateDate is unset
        /// or under six months, and the value segment description from six months on.
        /// </summary>
        private void GetMonthQuantityActivationByCust(Customer customer)
        {
            int monthQuantity = 0;

            FullName = customer.FirstName + " " + customer.LastName;
            BirthDate = customer.BirthDate.ToShortDateString();
            Genders = customer.Gender;
            creditScoreId = customer.CreditScoreId;
            personId = customer.PersonId;
            addressId = customer.AddressId;
            valueSegmentId= customer.ValueSegmentId;
            _customer = customer;
            // The stored customer's DocumentNumber is replaced with the number as typed, not with
            // the normalized value used for the search.
            _customer.DocumentNumber = DocumentNumber;
            ValueSegment = customer.ValueSegmentDescription;
            // An unset CreateDate (DateTime.MinValue) gives no age, so the credit score is used.
            if (customer.CreateDate == DateTime.MinValue)
            {
                CreditProfile = customer.CreditScore;
                return;
            }

            var monthQuantityDate = DateTime.Now.Subtract(customer.CreateDate);

            // Months are whole 30-day blocks: 200 days gives 6 and the segment description, while
            // 179 days gives 5 and the credit score.
            monthQuantity = monthQuantityDate.Days / 30;

            // A CreateDate in the future gives a negative count (for example, -45 days gives -1),
            // which is raised to 0; either way the count stays below 6.
            if (monthQuantity < 1) { 
                monthQuantity = 0;
            }

            if(monthQuantity < 6)
            {
                CreditProfile = customer.CreditScore;
            }
            else
            {
                CreditProfile = customer.ValueSegmentDescription;
            }
        }
    }
}
