/*
 * Shows a Xamarin.Forms page bound to a new SalesItemViewModel. The constructor passes the credit
 * score, person and value segment ids to the view model. It then calls the view model's lookup
 * loaders, and calls SalesItemList last.
 */
using CRMMobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesItemPage : ContentPage
    {
        private readonly SalesItemViewModel salesItemViewModel;

        public SalesItemPage(short creditScoreId, int personId, short valueSegmentId)
        {
            InitializeComponent();

            // One instance serves as both binding source and field, so XAML bindings see
            // everything the calls below set.
            BindingContext = salesItemViewModel = new SalesItemViewModel();

            salesItemViewModel.CreditScoreId = creditScoreId;
            salesItemViewModel.PersonId = personId;
            salesItemViewModel.ValueSegmentId = valueSegmentId;

            salesItemViewModel.GetMunicipalityBySalesLocationId();
            salesItemViewModel.LoadBillingAccountSegments();
            salesItemViewModel.LoadBillingTypes();
            salesItemViewModel.LoadItemTypes();

            salesItemViewModel.SalesItemList();
        }
    }
}
