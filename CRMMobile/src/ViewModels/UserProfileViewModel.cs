/*
 * Holds the employee profile fields shown on screen, each raised through SetValue so bindings
 * update. Nothing here fills them, so they stay null until set from outside. Two commands create a
 * new RelayCommand on each read: one pushes the profile configuration page, and the other opens
 * the device dialer with a fixed number.
 */
using System;
using System.Windows.Input;
using CRMMobile.Views;
using GalaSoft.MvvmLight.Command;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    public class UserProfileViewModel:BaseViewModel
    {
        private string employeeCode;
        private string fullName;
        private string email;
        private string supervisorName;

        public UserProfileViewModel()
        {
        }

        public string FullName
        {
            get => fullName; set => SetValue(ref fullName, value);
        }

        public string Email
        {
            get => email; set => SetValue(ref email, value);
        }

        public string EmployeeCode
        {
            get => employeeCode; set => SetValue(ref employeeCode, value);
        }
        public string SupervisorName
        {
            get => supervisorName; set => SetValue(ref supervisorName, value);
        }

        public ICommand UserProfileConfigurationCommand
        {
            get
            {
                return new RelayCommand(UserProfileConfiguration);
            }
        }

        private async void UserProfileConfiguration()
        {
            await Application.Current.MainPage.Navigation.PushAsync(new UserProfileConfigurationPage());
        }

        public ICommand ContactCommand
        {
            get
            {
                return new RelayCommand(Contact);
            }
        }

        private async void Contact()
        {
            try
            {
                // PhoneDialer.Open throws on devices that cannot place calls or for a number it
                // rejects; any exception from it becomes an alert instead of escaping the command.
                PhoneDialer.Open("555-010-0100");
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("Aviso",
                                                               "Numero de telefono incorrecto",
                                                               "Aceptar");
            }

        }

    }
}
