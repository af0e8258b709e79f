/*
 * Shows a Xamarin.Forms page whose controls bind to an EditPersonViewModel it creates itself; the
 * customer constructor then copies that customer's identifier and document fields into the view
 * model.
 */
using CRMMobile.Models;
using CRMMobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditPersonPage : ContentPage
    {
        private readonly EditPersonViewModel editPersonViewModel;
        public EditPersonPage()
        {
            InitializeComponent();
            // The chained assignment makes the field and BindingContext one instance, so later
            // writes through the field reach the bound controls.
            BindingContext = editPersonViewModel = new EditPersonViewModel();
        }
           
        public EditPersonPage(Customer customer)
        {
            InitializeComponent();
            BindingContext = editPersonViewModel = new EditPersonViewModel();
            // Runs after the binding is set; a null customer throws here.
            LoadCustomer(customer);
        }

        private void LoadCustomer(Customer customer)
        {
            editPersonViewModel.PersonId      = customer.PersonId;
            editPersonViewModel.FullName       = customer.FirstName;
            editPersonViewModel.DocumentNumber = customer.DocumentNumber;
            editPersonViewModel.DocumentType   = customer.DocumentType;
 
        }
    }
}
