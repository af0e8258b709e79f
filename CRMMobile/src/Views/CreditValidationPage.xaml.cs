/*
 * Builds the page from its compiled XAML and binds it to a single CreditValidationViewModel that
 * it creates itself, running that view model's CleanCommand whenever the page disappears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CRMMobile.ViewModels;
using SuaveControls.Views;

namespace CRMMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditValidationPage : ContentPage
    {
        private readonly CreditValidationViewModel creditValidationViewModel;
        public CreditValidationPage()
        {
            InitializeComponent();

            BindingContext = creditValidationViewModel = new CreditValidationViewModel();
        }

        protected override void OnDisappearing()
        {
            // This runs each time the page disappears. The view model is created only in the
            // constructor, so the same instance is cleaned and reused if the page is shown again.
            creditValidationViewModel.CleanCommand.Execute(null);
            base.OnDisappearing();
        }
    }
}
