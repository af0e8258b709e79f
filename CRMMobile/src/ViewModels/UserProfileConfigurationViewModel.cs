/*
 * Backs the profile settings screen with one command, which pushes a new ChangePasswordPage onto
 * the main page's navigation stack; the view model keeps no state of its own.
 */
using CRMMobile.Views;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    public class UserProfileConfigurationViewModel : BaseViewModel
    {
        public UserProfileConfigurationViewModel()
        {

        }

        public ICommand ChangePasswordCommand
        {
            get
            {
                return new RelayCommand(ChangePassword);
            }
        }

        private async void ChangePassword()
        {
            await Application.Current.MainPage.Navigation.PushAsync(new ChangePasswordPage());
        }
    }
}
