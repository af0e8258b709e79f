/*
 * Builds the XAML layout and binds it to a new AddDocumentViewModel, created either with no
 * arguments or for a person id and shopping-card flag.
 */
using CRMMobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddDocumentPage : ContentPage
    {
        private readonly AddDocumentViewModel addDocumentViewModel;

        public AddDocumentPage()
        {
            InitializeComponent();
            BindingContext = this.addDocumentViewModel = new AddDocumentViewModel();
        }

        /// <summary>
        /// When a caller passes only a person id, isShoppingCard stays false and false reaches the
        /// view model.
        /// </summary>
        public AddDocumentPage(int personId, bool isShoppingCard = false)
        {
            InitializeComponent();
            BindingContext = this.addDocumentViewModel = new AddDocumentViewModel(personId, isShoppingCard);
        }
    }
}
