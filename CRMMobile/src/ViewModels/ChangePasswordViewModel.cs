/*
 * Checks the entered fields locally in a fixed order, stopping at the first failure, then checks
 * connectivity and sends the change to the API, showing the server's message either way. Only a
 * successful answer clears the three password fields and leaves the page. It leaves in one of two
 * ways, chosen by the flag given to the constructor.
 */
using System;
using System.Net;
using System.Windows.Input;
using CRMMobile.CRMMobileApi;
using CRMMobile.Helpers;
using CRMMobile.Services;
using CRMMobile.Views.PopupPage;
using GalaSoft.MvvmLight.Command;
using Refit;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    /// <summary>
    /// View model of the change-password page kept on MainViewModel. After an expired-password
    /// sign-in the page is the whole screen and success returns to the login page; from the
    /// profile settings it was pushed, and success pops it.
    /// </summary>
    public class ChangePasswordViewModel : BaseViewModel
    {
        #region Propiedades
        /// <summary>
        /// Fixed at construction; decides only how a successful change leaves the page.
        /// </summary>
        private readonly bool isExpiredPassword;
        string userName;
        string oldPassword;
        string newPassword;
        string confirmPassword;

        public ChangePasswordViewModel(string userName, bool isExpiredPassword)
        {
            UserName = userName;
            this.isExpiredPassword = isExpiredPassword;
        }

        public string UserName
        {
            get { return userName; }
            set { SetValue(ref userName, value); }
        }

        public string OldPassword
        {
            get { return oldPassword; }
            set { SetValue(ref oldPassword, value); }
        }

        public string NewPassword
        {
            get { return newPassword; }
            set { SetValue(ref newPassword, value); }
        }

        public string ConfirmPassword
        {
            get { return confirmPassword; }
            set { SetValue(ref confirmPassword, value); }
        }
        #endregion

        #region Comandos
        public ICommand ChangePasswordCommand => new RelayCommand(ChangePassword);

        /// <summary>
        /// Checks the fields, then sends user name, old and new password (the call carries no
        /// bearer token). The loading popup is closed on every path that leaves after it opened.
        /// </summary>
        private async void ChangePassword()
        {
            // The checks run in order and the first one that fails is the only alert shown. For
            // example, a new password "abc" with the confirmation "abd" reaches the second check
            // and stops there.
            if (string.IsNullOrWhiteSpace(UserName) || string.IsNullOrWhiteSpace(OldPassword))
            {
                await Application.Current.MainPage.DisplayAlert("Alerta", "Usuario o contraseña actual incorrecta, favor de verificar", "Aceptar");
                return;
            }
            // An empty or whitespace new password is rejected here even when the confirmation
            // matches it.
            if (string.IsNullOrWhiteSpace(NewPassword) || NewPassword != ConfirmPassword)
            {
                await Application.Current.MainPage.DisplayAlert("Alerta", "La nueva contraseña y su confirmación no coinciden", "Aceptar");
                return;
            }
            // String equality is ordinal and case-sensitive, so "Abc" as the new password for
            // "abc" passes this check.
            if (NewPassword == OldPassword)
            {
                await Application.Current.MainPage.DisplayAlert("Alerta", "La nueva contraseña debe ser distinta de la actual", "Aceptar");
                return;
            }

            // From here on, every exit path closes the loading popup before it shows any alert.
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            var connection = await new ApiService().CheckConnection();
            if (!connection.IsSuccess)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error de conexión ", connection.Message, "Aceptar");
                return;
            }

            try
            {
                var crmMobileClient = RestService.For<ICRMMobileApi>(ConfigurationApp.UrlBase);
                var result = await crmMobileClient.ChagePassword(new UserChangePasswordInput
                {
                    UserName = UserName,
                    OldPassword = OldPassword,
                    NewPassword = NewPassword
                });
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Información", result.Message, "Aceptar");
                // A rejected change keeps all the fields, so the user can correct them and retry.
                if (!result.Success) return;

                // The chained assignment sets ConfirmPassword, then NewPassword, then OldPassword
                // to the same empty string, and each one raises its own change notification.
                OldPassword = NewPassword = ConfirmPassword = string.Empty;
                if (isExpiredPassword)
                {
                    // Replacing MainPage drops the whole navigation stack, so back cannot return
                    // to the expired-password screen and the user signs in again.
                    Application.Current.MainPage = new NavigationPage(new Views.LoginPage());
                }
                else
                {
                    // Pops only this page, returning to the page it was pushed from.
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
            }
            catch (ApiException ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                if (ex.StatusCode == HttpStatusCode.BadRequest)
                {
                    // A 400 response body is read as CRMUserChangePasswordResponse; the
                    // exception's message is shown when the body is empty.
                    var errorObj = await ex.GetContentAsAsync<CRMUserChangePasswordResponse>();
                    await Application.Current.MainPage.DisplayAlert("Información", errorObj?.Message ?? ex.Message, "Aceptar");
                    return;
                }
                await Application.Current.MainPage.DisplayAlert("Error Api ", ex.Message, "Aceptar");
            }
            catch (Exception ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                await Application.Current.MainPage.DisplayAlert("Error Api ", ex.Message, "Aceptar");
            }
        }
        #endregion
    }
}
