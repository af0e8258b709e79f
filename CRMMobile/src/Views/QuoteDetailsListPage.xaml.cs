/*
 * Code-behind for a Xamarin.Forms page whose constructor only loads its XAML-compiled layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuoteDetailsListPage : ContentPage {
        
        public QuoteDetailsListPage() {
            // Builds the controls declared in the XAML; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
