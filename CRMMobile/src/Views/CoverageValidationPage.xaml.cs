/*
 * Code-behind for a Xamarin.Forms page that builds its compiled XAML, creates a GeoLocatorService,
 * and binds the page to a new CoverageValidationViewModel.
 */
using CRMMobile.Services;
using CRMMobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace CRMMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CoverageValidationPage : ContentPage
    {
        private readonly GeoLocatorService geoLocatorService;
        private readonly CoverageValidationViewModel coverageValidationViewModel;

        public CoverageValidationPage()
        {
            InitializeComponent();

            this.geoLocatorService = new GeoLocatorService();

            // The chained assignment stores one view model instance in both the field and
            // BindingContext, so code-behind and XAML bindings share it.
            BindingContext = coverageValidationViewModel = new CoverageValidationViewModel();
        }
    }
}
