using CRMMobile.Services;
using CyroTro.Xamarin;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static CRMMobile.Services.AuthenticationService;

namespace CRMMobile
{
    public partial class ConfiguracaoInicialPage : SOLRITRAContentPage
    {
        ParamsManager paramsManager = new ParamsManager();

        public const string url = "https://videos.example/configuracao-inicial";

        public ConfiguracaoInicialPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Only an empty field is filled, so text the user typed survives the page appearing
            // again.
            if (String.IsNullOrEmpty(this.txtEnderecoURL.Text))
            {
                string wsPath = String.Empty;

                try
                {
                    wsPath = paramsManager.GetParams().WsPath;
                }
                catch
                {
                    //Ignorar Erro
                }

                if (!String.IsNullOrEmpty(wsPath))
                    this.txtEnderecoURL.Text = wsPath;
                else
                    this.txtEnderecoURL.Text = "http://";
                this.txtEnderecoURL.Focus();
            }
        }

        private async void btnSalvarConfiguracao_Clicked(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(this.txtEnderecoURL.Text))
            {
                await SOLRITRAApplication.ShowMessageError(Resx.AppResource.CrmMsgInformeEndereco);
                return;
            }

            if (!SOLRITRAConnection.IsConnected())
            {
                await SOLRITRAApplication.ShowMessageError(Resx.AppResource.MessageSemConexaoInternet);
                return;
            }

            // Not awaited: the handler returns at once while the blocking service check runs off
            // the UI thread. ValidateService reports its outcome through the main-thread calls it
            // posts.
            Task.Run(() =>
            {
                return ValidateService();
            });
        }

        private LoginReturn ValidateService()
        {
            AuthenticationService authenticationService = new AuthenticationService();
            LoginReturn rest = null;

            Device.BeginInvokeOnMainThread(() =>
            {
                frameWait.IsVisible = true;
            });

            // Blocking call on the background thread. ServiceExists saves the address as WsPath
            // when the server answers.
            rest = authenticationService.ServiceExists(this.txtEnderecoURL.Text);

            Device.BeginInvokeOnMainThread(() =>
            {
                frameWait.IsVisible = false;
            });

            // Queued after the call that hides the indicator, so the overlay is gone before any
            // error dialog or navigation.
            Device.BeginInvokeOnMainThread(() =>
            {
                AbrirProximaTela(rest);
            });

            return rest;
        }

        private async void AbrirProximaTela(LoginReturn rest) 
        {
            // A null result also reaches the else branch and opens the login page; only an
            // explicit failure shows its message.
            if (rest != null && !rest.Success)
            {
                await SOLRITRAApplication.ShowMessageError(rest.Message);
            }
            else
            {
                // Walking from the end means removing an entry never shifts a page not yet visited,
                // so no page is skipped. The last entry is this page, the one shown, which stays
                // under the login page.
                for (int i = Navigation.NavigationStack.Count - 2; i >= 0; i--)
                {
                    // Existing LoginPage entries are kept; every other page below the top is
                    // removed.
                    if ((!(Navigation.NavigationStack[i] is LoginPage)))
                        Navigation.RemovePage(Navigation.NavigationStack.ElementAt(i));
                }              
                
                await Navigation.PushAsync(new LoginPage());
            }
        }

        private async void Linked_Tapped(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri(url));
        }
    }
}
