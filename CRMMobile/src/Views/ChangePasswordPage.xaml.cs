using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CRMMobile.ViewModels;

namespace CRMMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPage
    {
        /// <summary>
        /// From the profile settings: the signed-in user changes a password that still works.
        /// </summary>
        public ChangePasswordPage()
        {
            InitializeComponent();
            BindingContext = MainViewModel.GetInstance().ChangePassword =
                new ChangePasswordViewModel(MainViewModel.GetInstance().Token?.UserName, false);
        }

        /// <summary>
        /// From the sign-in, when the server reports the password as expired.
        /// </summary>
        public ChangePasswordPage(string userName)
        {
            InitializeComponent();
            BindingContext = MainViewModel.GetInstance().ChangePassword = new ChangePasswordViewModel(userName, true);
        }
    }
}
