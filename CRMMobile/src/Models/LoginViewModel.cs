/*
 * Login view model that signs in through ILoginManagerCrm and, on success, posts application
 * start-up and user notification registration to the main thread. It also clears the navigation
 * stack down to LoginPage before opening ApresentacaoPage.
 */
using CRMMobile.IServices;
using CRMMobile.Models;
using CRMMobile.Resx;
using CRMMobile.Services;
using CRMMobile.Views.Configuracoes;
using CyroTro.Xamarin;
using CyroTro.Xamarin.Services;
using CyroTro.Models.Api;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CRMMobile.Models
{
    public class LoginViewModel : SOLRITRALoginViewModel
    {
        private bool _LoginAutomatico;
        public bool LoginAutomatico
        {
            get
            {
                return _LoginAutomatico;
            }
            set
            {
                _LoginAutomatico = value;
                OnPropertyChanged("LoginAutomatico");
            }
        }
        /// <summary>
        /// Resolved by the field initializer when the view model is constructed.
        /// </summary>
        private ILoginManagerCrm appLoginManager = SOLRITRADependencyService.Get<ILoginManagerCrm>();
        private INavigation Navigation;

        public LoginViewModel(Xamarin.Forms.INavigation navigation)
        {
            NomeAplicativo = SOLRITRAApplication.GetInstance().GetApplicationName();
            Navigation = navigation;
        }

        protected override async Task<ApiTokenModel> OnLoginClicked(bool loginOffline)
        {
            ApiTokenModel token = new ApiTokenModel();
            SOLRITRALoginResult result;
            result = await this.appLoginManager.Login(new SOLRITRALoginParams
            {
                User = Login,
                Password = Senha
            });

            // Any status other than LoginOk fails the token and passes the manager's message
            // through; only RequestSuccess and ErrorMesssage are set on the returned token.
            if (result.Status != SOLRITRALoginStatusEnum.LoginOk)
            {
                token.RequestSuccess = false;
                token.ErrorMesssage = result.Message;
            }
            else
            {
                token.RequestSuccess = true;

                // This start-up call and the notification registration below are posted to the
                // main thread rather than run inline, in that order.
                Device.BeginInvokeOnMainThread(() =>
                {
                    SOLRITRAApplication.GetInstance().OnStartApplication();
                });

                SendeUserApplication();
            }

            return token;
        }

        private void SendeUserApplication()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Any exception from the registration is swallowed, so a failed registration does
                // not affect the completed login.
                try
                {
                    SOLRITRADependencyService.Get<ILoginManager>().CreateUserApplicationNotification();
                }
                catch
                {

                }
            });
        }

        private bool ValidaSenhaOffline(string login, string senha, SOLRITRAUserConfigModel config)
        {
            SOLRITRACriptografia criptografia = new SOLRITRACriptografia();

            // Encrypts the typed password with SOLRITRACriptografia and compares it with the
            // stored encrypted value; the login comparison is case-sensitive.
            if (config.SenhaCriptografada == criptografia.Encrypt(senha) && config.Login == login)
            {
                return true;
            }
            return false;
        }

        protected override async void OnConfigurate_ClickedAsync()
        {
            // Removes every page but LoginPage; walking from the end means removing an entry never
            // shifts a page not yet visited.
            for (int i = Navigation.NavigationStack.Count - 1; i >= 0; i--)
            {
                if (!(Navigation.NavigationStack[i] is LoginPage))
                {
                    Navigation.RemovePage(Navigation.NavigationStack[i]);
                }
            }
            // Runs only after the stack has been reduced to LoginPage.
            await AppCRMMobile.OpenPageSingleAsync(new ApresentacaoPage(), Navigation);
        }
    }
}
