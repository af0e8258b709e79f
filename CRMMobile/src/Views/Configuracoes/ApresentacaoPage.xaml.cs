/*
 * Offers three routes: scanning a QR code, configuring manually, or reading about QR codes. A scan
 * with text is saved as WsPath in the parameters held by the shared paramsManager. The user is
 * then told it succeeded, and the app restarts on a new login page.
 */
using CRMMobile.Resx;
using CyroTro.Xamarin;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views.Configuracoes
{
  public partial class ApresentacaoPage : SOLRITRAContentPage
  {
    ParamsManager paramsManager = new ParamsManager();

    public ApresentacaoPage()
    {
      InitializeComponent();
      labelAppName.Text = ((AppCRMMobile)SOLRITRAApplication.GetInstance()).GetApplicationNameLineBreak();
    }

    async void BtnQrCode_ClickedAsync(object sender, EventArgs e)
    {
      var page = new ConfigQRCodePage(paramsManager);
      // Subscribing before opening lets the scan result come back to this page.
      page.OnScanResult += ConfigQRCodePage_OnScanResult;
      await page.OpenPage(Navigation);
    }

    async void btnSemQrCode_Tapped(object sender, EventArgs e)
    {
      await AppCRMMobile.OpenPageSingleAsync(new ConfiguracaoInicialPage(), Navigation);
    }

    async void SobreQRCode_Tapped(object sender, EventArgs e)
    {
      await AppCRMMobile.OpenPageSingleAsync(new AboutQrCodePage(), Navigation);
    }

    private async void ConfigQRCodePage_OnScanResult(SOLRITRAScannerResult result)
    {
      try
      {
        // A null or empty scan is ignored, so nothing is saved and the user stays on this page.
        if (!string.IsNullOrEmpty(result.Text))
        {
          var p = paramsManager.GetParams();
          p.WsPath = result.Text;
          paramsManager.Save(p);

          await SOLRITRAApplication.ShowMessageSucess(AppResource.CrmMsgEndAtualizado);

          var loginPage = new CRMMobile.LoginPage();
          // Setting MainPage instead of pushing makes the login page the new root, leaving the
          // configuration pages out of the back stack.
          Application.Current.MainPage = new SOLRITRANavigationPage(loginPage);
        }
      }
      catch (Exception ex)
      {
        await SOLRITRAApplication.ShowMessageError(ex.Message);
      }
    }
  }
}
