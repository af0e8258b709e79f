/*
 * Creates a new profile view model on each construction, stores it on MainViewModel, fills it from
 * the signed-in user's token when there is one, and binds the page to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CRMMobile.ViewModels;

namespace CRMMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserProfilePage : ContentPage
    {
        /// <summary>
        /// The profile shows the signed-in user's token data, as the menu header does.
        /// </summary>
        public UserProfilePage()
        {
            InitializeComponent();
            var user = MainViewModel.GetInstance().Token;
            // Replaces any profile view model kept from an earlier visit.
            var userProfileViewModel = MainViewModel.GetInstance().UserProfile = new UserProfileViewModel();
            // Without a token, the name, code and supervisor keep their default values.
            if (user != null)
            {
                userProfileViewModel.FullName = user.FullName;
                // The numeric worker id is shown as text.
                userProfileViewModel.EmployeeCode = user.PersonWorkerId.ToString();
                userProfileViewModel.SupervisorName = user.SupervisorName;
            }
            BindingContext = userProfileViewModel;
        }
    }
}
