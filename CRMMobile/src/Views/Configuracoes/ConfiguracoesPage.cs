/*
 * Settings screen for the stored web service address: on construction it reads the saved address
 * and, when there is one, shows it as text and as a QR code. Scanning a code replaces the address,
 * saves it and resets the app to the login page. Other buttons open manual setup and an
 * explanatory page, and tapping the code copies the address.
 */
using System;
using CRMMobile.Resx;
using CyroTro.Xamarin;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;

namespace CRMMobile.Views.Configuracoes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfiguracoesPage : SOLRITRAContentPage
    {
        readonly ParamsManager paramsManager = new ParamsManager();

        public ConfiguracoesPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it uses the stackQrCode, labelUrlQrCode and
            // imageQrCode controls created there.
            SetQrCode();
        }

        async void BtnQrCode_ClickedAsync(object sender, EventArgs e)
        {
            ConfigQRCodePage configQr = new ConfigQRCodePage(paramsManager);
            configQr.OnScanResult += ConfigQRCodePage_OnScanResult;
            await configQr.OpenPage(this.Navigation);
        }

        async void ConfigQRCodePage_OnScanResult(SOLRITRAScannerResult result)
        {
            try
            {
                // An empty scan leaves the saved address unchanged and the user on this page.
                if (!string.IsNullOrEmpty(result.Text))
                {
                    ParametrosAplicacao p = paramsManager.GetParams();
                    p.WsPath = result.Text;
                    paramsManager.Save(p);
                    await SOLRITRAApplication.ShowMessageSucess(AppResource.CrmMsgEndAtualizado);

                    var paginaDestino = new CRMMobile.LoginPage();
                    // Replacing MainPage drops the current navigation stack, so login starts fresh
                    // with the new address.
                    Application.Current.MainPage = new SOLRITRANavigationPage(paginaDestino);

                }
            }
            catch (Exception ex)
            {
                await SOLRITRAApplication.ShowMessageError(ex.Message);
            }
        }

        async void BtnConfigManual_Clicked(object sender, EventArgs e)
        {
            await AppCRMMobile.OpenPageSingleAsync(new ConfiguracaoInicialPage(), this.Navigation);
        }

        async void SobreQRCode_Tapped(object sender, EventArgs e)
        {
            await AppCRMMobile.OpenPageSingleAsync(new AboutQrCodePage(), this.Navigation);
        }

        void SetQrCode()
        {
            string url = paramsManager.GetParams().WsPath;
            // Hidden first so the block stays hidden when no address is stored.
            this.stackQrCode.IsVisible = false;
            if (string.IsNullOrEmpty(url))
                return;

            this.labelUrlQrCode.Text = url;
            DrawCode(url);
            this.stackQrCode.IsVisible = true;
        }

        void DrawCode(string msgConn)
        {
            var qr = SOLRITRADependencyService.Get<CRMMobile.IServices.IBarcodeService>();
            // Renders a 400 by 400 QR image, and the lambda below hands back this same stream each
            // time it runs.
            var stream = qr.ConvertImageStream(msgConn, BarcodeFormat.QR_CODE, 400, 400, 2);
            this.imageQrCode.Source = ImageSource.FromStream(() => stream);
        }

        private void qrCode_Tapped(object sender, EventArgs e)
        {
            Xamarin.Essentials.Clipboard.SetTextAsync(this.labelUrlQrCode.Text);

            // The confirmation alert appears on iOS and on Android versions other than 7.0.
            if ((Device.RuntimePlatform == "iOS")
                || (Device.RuntimePlatform == "Android" && Xamarin.Essentials.DeviceInfo.Version != Version.Parse("7.0")))
            {
                DisplayAlert(AppResource.CrmLabelUrl, AppResource.CrmLabelUrlCopiada, AppResource.CrmLabelOk);
            }
        }
    }
}
