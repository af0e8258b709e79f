/*
 * Creates its own view model and binds the header to it, then copies the user's full name and
 * supervisor name from the token held by the shared MainViewModel into it.
 */
using CRMMobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views.Headers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderMenu : ContentView
    {
        private readonly HeaderMenuViewModel _headerMenuViewModel;
        public HeaderMenu()
        {
            InitializeComponent();
            var user = MainViewModel.GetInstance().Token;
            // The same instance is stored and bound, so values set next reach the bound object.
            this.BindingContext = _headerMenuViewModel = new HeaderMenuViewModel();
            _headerMenuViewModel.FullName = user.FullName;
            _headerMenuViewModel.Email = user.SupervisorName;
        }
    }
}
