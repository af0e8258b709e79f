/*
 * Holds state that the view models share: the logged-in user's token and claims, lookup lists, and
 * the customer and sales-item template of the current sale. GetInstance returns the most recently
 * constructed MainViewModel and creates one when none exists; that constructor also builds the
 * LoginPageViewModel.
 */
using System.Collections.Generic;
using CRMMobile.CRMMobileApi;
using CRMMobile.Helpers;
using CRMMobile.Models;

namespace CRMMobile.ViewModels
{
    public class MainViewModel:BaseViewModel
    {
        #region Instance
      /// <summary>
      /// Assigned on every constructor call, so constructing another MainViewModel replaces the
      /// shared instance.
      /// </summary>
      static MainViewModel instance;
        #endregion

        #region Properties
        //LOGIN
        public LoginPageViewModel Login { get; set; }
        public ChangePasswordViewModel ChangePassword { get; set; }
        public UserProfileViewModel UserProfile { get; set; }
        /// <summary>
        /// Null until Login stores the token; QueryPersonViewModel.LoadCustomer and the quote list
        /// read it.
        /// </summary>
        public UserInfo Token { get; set; }
        public List<Descriptor> Descriptor { get; set; } = new List<Descriptor>();
        public List<PersonType> PersonTypes { get; set; } = new List<PersonType>();
        public List<Models.AddressType> AddressTypes { get; set; } = new List<Models.AddressType>();
        public List<Province> Provinces { get; set; } = new List<Province>();
        public List<Models.BillingAccountSegment> BillingAccountSegments { get; set; } = new List<BillingAccountSegment>();
        public List<Models.BillingType> BillingTypes { get; set; } = new List<BillingType>();
        public List<Models.ItemType> ItemTypes { get; set; } = new List<ItemType>();
        public ConfigurationApp Configuration { get; set; }
        
        //SalesItem
        public AddSalesItemTemplateInput SalesItemTemplate { get; set; }
        public List<CartViewSalesItemQuote> CartViewSalesItemQuoteVerifySerialItemList { get; set; } = new List<CartViewSalesItemQuote>();
        public Customer Customer { get; set; }
        public List<Models.QuoteDeliveryOptions> QuoteDeliveryOptions { get; set; } = new List<QuoteDeliveryOptions>();
        public List<Municipality> Municipalities { get; set; } = new List<Municipality>();
        public string DeliveryOptionEnum { get; set; }

        #endregion


        #region Constructor

        /// <summary>
        /// The lists set here replace the ones from the property initializers with new empty lists.
        /// </summary>
        public MainViewModel()
        {
            instance = this;
            Login = new LoginPageViewModel();
            Configuration = new ConfigurationApp();
            Descriptor = new List<Descriptor>();
            Provinces = new List<Province>();
            Municipalities = new List<Municipality>();
            BillingTypes = new List<BillingType>();
            ItemTypes = new List<ItemType>();
        }
        #endregion


        #region Metodos
        public static MainViewModel GetInstance()
        {
            if (instance == null)
            {
                return new MainViewModel();
            }

            return instance;
        }
        #endregion

    }
}
