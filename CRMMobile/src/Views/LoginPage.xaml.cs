using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CRMMobile.ViewModels;

namespace CRMMobile.Views
{
    /// <summary>
    /// Sign-in page of the sales version. It shows the LoginPageViewModel kept on MainViewModel,
    /// so credentials remembered by App are already filled in.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            BindingContext = MainViewModel.GetInstance().Login;
        }
    }
}
