/*
 * Code-behind for a compiled-XAML Xamarin.Forms page; the constructor only loads the
 * markup-defined content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace CRMMobile.Views{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerPhoneNumberPage:ContentPage{
        public CustomerPhoneNumberPage(){
            InitializeComponent();
        }
    }
}
