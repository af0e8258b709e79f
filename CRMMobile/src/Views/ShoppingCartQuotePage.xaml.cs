/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace CRMMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShoppingCartQuotePage : ContentPage
    {
        public ShoppingCartQuotePage()
        {
            // Builds the XAML-declared content; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
