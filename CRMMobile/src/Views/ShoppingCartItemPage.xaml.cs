using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShoppingCartItemPage : ContentPage
    {
        /// <summary>
        /// No BindingContext is set here: the tabbed cart gives this tab its ShoppingCartItem view
        /// model.
        /// </summary>
        public ShoppingCartItemPage()
        {
            InitializeComponent();
        }
    }
}
