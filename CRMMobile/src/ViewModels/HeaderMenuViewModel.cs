/*
 * Backs a header menu with bindable name and email properties and a logout command. Logout asks
 * for confirmation, then resets the shared MainViewModel's sales item template and token and makes
 * the login page the application's root page.
 */
using CRMMobile.CRMMobileApi;
using CRMMobile.Views;
using GalaSoft.MvvmLight.Command;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    public class HeaderMenuViewModel : BaseViewModel
    {
        private string fullName;
        private string email;

        public string FullName
        {
            get { return this.fullName; }
            set { this.SetValue(ref this.fullName, value, "FullName"); }
        }

        public string Email
        {
            get { return this.email; }
            set { this.SetValue(ref this.email, value, "Email"); }
        }
        public HeaderMenuViewModel()
        {

        }
        public ICommand LogoutCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand, so bindings receive a fresh
                // instance on every access.
                return new RelayCommand(Logout);
            }
        }

        private async void Logout()
        {
            var answer = await Application.Current.MainPage.DisplayAlert(
               "Aviso",
               "¿Realmente quieres cerrar la sesión?",
               "Aceptar",
               "Cancelar");

            // Choosing "Cancelar" makes DisplayAlert return false, so the token and template stay
            // untouched.
            if (!answer) return;

            var mainViewModel = MainViewModel.GetInstance();

            mainViewModel.SalesItemTemplate = new AddSalesItemTemplateInput();

            mainViewModel.Token = null;

            // Session state is cleared first, then the login page replaces the whole page stack.
            Application.Current.MainPage = new Views.LoginPage();
        }
    }
}
