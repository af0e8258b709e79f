/*
 * Shows one customer's details as display strings and starts the sales flow for that customer.
 * LoadCustomer turns the Customer fields into formatted properties and also writes a new
 * sales-item template into the shared MainViewModel, mixing customer data with the logged-in
 * worker's data from its Token. The edit command rebuilds a minimal Customer from the shown
 * values, and the sales command needs a known address before it opens the sales-item page.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
using CRMMobile.Models;
using CRMMobile.Views;
using Xamarin.Essentials;
using CRMMobile.Services;
using CRMMobile.Helpers;
using Rg.Plugins.Popup.Services;
using CRMMobile.Views.PopupPage;
using CRMMobile.CRMMobileApi;

namespace CRMMobile.ViewModels
{
    public class QueryPersonViewModel : BaseViewModel
    {
        #region Members
        private string personId;
        private string customerId;
        private string personType;
        private string birthDate;
        private string gender;
        private short creditScoreId;
        private string creditScore;
        private string valueSegment;
        private short valueSegmentId;
        private string createDate;
        private string phone;
        private string email;
        private int addressid;
        private string address;
        string fullName;
        string documentNumber;
        Byte documentType;
        #endregion
        #region Init Module
        /// <summary>
        /// Leaves every property at its default and loads nothing.
        /// </summary>
        public QueryPersonViewModel()
        {

            
        }
        public QueryPersonViewModel(Customer customer)
        {
            // A null customer leaves the view model empty, as the parameterless constructor does.
            if (customer != null)
            {
                LoadCustomer(customer);
            }
        }
        #endregion
        #region Getter/Setter

        /// <summary>
        /// Kept as a string for display; the commands parse it back with Convert.ToInt32.
        /// </summary>
        public string PersonID { get => personId; set => SetValue(ref personId, value); }
        public string CustomerID { get => customerId; set => SetValue(ref customerId, value); }
        public string PersonType { get => personType; set => SetValue(ref personType, value); }
        public string BirthDate { get => birthDate; set => SetValue(ref birthDate, value); }
        public string Gender { get => gender; set => SetValue(ref gender, value); }
        public string CreditScore { get => creditScore; set => SetValue(ref creditScore, value); }
        public short CreditScoreId { get => creditScoreId; set => SetValue(ref creditScoreId, value); }
        public string ValueSegment { get => valueSegment; set => SetValue(ref valueSegment, value); }
        public string CreateDate { get => createDate; set => SetValue(ref createDate, value); }
        public string Phone { get => phone; set => SetValue(ref phone, value); }
        public string Email { get => email; set => SetValue(ref email, value); }
        public int AddressId { get => addressid; set => SetValue(ref addressid, value); }
        public string Address { get => address; set => SetValue(ref address, value); }
        public string FullName { get => fullName; set => SetValue(ref fullName, value); }
        public string DocumentNumber { get => documentNumber; set => SetValue(ref documentNumber, value); }
        public short ValueSegmentId { get => valueSegmentId; set => SetValue(ref valueSegmentId, value); }
        #endregion
        #region Commands
        public ICommand EditCommand
        {
            get { return new RelayCommand(Edit); }
        }
        /// <summary>
        /// Passes only the id, the full name (as FirstName) and the document number to the edit
        /// page.
        /// </summary>
        private async void Edit()
        {
            Customer customer = new Customer
            { PersonId = Convert.ToInt32(PersonID),
                FirstName = FullName,
                DocumentNumber = DocumentNumber,
                
            };
            await Application.Current.MainPage.Navigation.PushAsync(new Views.EditPersonPage(customer));
        }
        public ICommand SalesItemCommand
        {
            get { return new RelayCommand(SalesItem); }
        }
        private async void SalesItem()
        {
            // An AddressId of zero or less means no address is recorded, so the sale does not
            // start.
            if (AddressId <=0)
            {
                await Application.Current.MainPage.DisplayAlert("Aviso", "Por favor ingrese la dirección", "aceptar");
                return;
            }
            
            await Application.Current.MainPage.Navigation.PushAsync(new Views.SalesItemPage(CreditScoreId, Convert.ToInt32(PersonID), ValueSegmentId));
            
        }
        #endregion

        #region Method
        /// <summary>
        /// Needs MainViewModel.Token to be set, because the template reads the worker and user
        /// fields from it.
        /// </summary>
        public void LoadCustomer(Customer customer)
        {
            MainViewModel maindata = MainViewModel.GetInstance();
            PersonID = customer.PersonId.ToString();
            CustomerID = customer.CustomerId.ToString();
            PersonType = customer.PersonTypeDescription;
            // Formatted as day, month, year, in that order.
            BirthDate = customer.BirthDate.ToString("dd/MM/yyyy");
            Gender = customer.Gender;
            CreditScoreId = customer.CreditScoreId;
            CreditScore = customer.CreditScore;
            ValueSegmentId = customer.ValueSegmentId;
            ValueSegment = customer.ValueSegmentDescription;
            // Set to today's date from the device clock, not to a customer field.
            CreateDate = DateTime.Now.ToShortDateString();
            // The number fills the pattern digit by digit from the right: 8095551234 becomes
            // (809)555-1234.
            Phone = string.Format("{0:(###)###-####}", Convert.ToInt64(customer.PhoneNumber));
            Email = customer.EmailDescription;
            AddressId = customer.AddressId;
            Address = customer.AddressDescription;
            FullName = string.Concat(customer.FirstName, " ", customer.LastName);
            DocumentNumber = customer.DocumentNumber;
            documentType = customer.DocumentType;

            // Replaces any earlier template; CurrencyId and NCFTypeId are always 1, a
            // ValueSegmentId of 0 falls back to the logged-in worker's segment, and the worker and
            // user fields come from the token.
            maindata.SalesItemTemplate = new AddSalesItemTemplateInput
            {

                PersonId = customer.PersonId,
                CreditScoreId = customer.CreditScoreId,
                CurrencyId = 1,
                AddressId = customer.AddressId,
                NCFTypeId = 1,
                ValueSegmentId = customer.ValueSegmentId == 0 ? maindata.Token.ValueSegmentId :  customer.ValueSegmentId,
                SalesPersonWorker = maindata.Token.PersonWorkerId,
                CustServPersonWorker = maindata.Token.PersonWorkerId,
                SalesLocation = maindata.Token.SalesLocationId,
                UserId = Convert.ToInt32(maindata.Token.UserId),
                UserName = maindata.Token.UserName
            };
        }

        #endregion
    }
}
