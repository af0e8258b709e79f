/*
 * Shows a customer's details in tabs bound to a view model built from that customer, and reloads
 * the view model's person data whenever a Customer is sent with the "CustomerUpdateInfo" message.
 */
using CRMMobile.Models;
using CRMMobile.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonInfoTabbedPage : TabbedPage
    {
        private readonly PersonInfoTabbedViewModel personInfoTabbedViewModel;
        /// <summary>
        /// This constructor sets no BindingContext and subscribes to no messages.
        /// </summary>
        public PersonInfoTabbedPage()
        {
            InitializeComponent();
        }
        public PersonInfoTabbedPage(Customer customer)
        {
            InitializeComponent();

            BindingContext = personInfoTabbedViewModel = new PersonInfoTabbedViewModel(customer);

            MessagingCenter.Subscribe<Customer>(this, "CustomerUpdateInfo", (Customer value) => {
                // This refreshes the existing query view model in place, so the page's bindings
                // stay on the same object.
                personInfoTabbedViewModel.QueryPersonViewModel.LoadCustomer(value);
            });
        }
    }
}
