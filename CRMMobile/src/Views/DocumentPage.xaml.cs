/*
 * Code-behind that builds a DocumentViewmodel, with or without a person id, as the page's binding
 * context, and closes any open popups when the page leaves view.
 */
using CRMMobile.ViewModels;
using Rg.Plugins.Popup.Services;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace CRMMobile.Views{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentPage:ContentPage{
        DocumentViewmodel documentViewmodel;

        public DocumentPage() {
            InitializeComponent();
            BindingContext = this.documentViewmodel = new DocumentViewmodel();
        }

        public DocumentPage(int personId) {
            InitializeComponent();
            BindingContext = this.documentViewmodel = new DocumentViewmodel(personId);
        }

        protected async override void OnDisappearing() {
            // This clears the popup stack so that popups opened over this page do not stay on
            // screen after the page disappears.
            if (PopupNavigation.Instance.PopupStack.Count() > 0) {
                await PopupNavigation.Instance.PopAllAsync();
            }

            base.OnDisappearing();
        }
    }
}
