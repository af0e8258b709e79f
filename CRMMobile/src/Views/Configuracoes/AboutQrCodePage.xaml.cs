/*
 * Page with no logic of its own beyond loading its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyroTro.Xamarin;

namespace CRMMobile.Views.Configuracoes
{
  public partial class AboutQrCodePage : SOLRITRAContentPage
  {
    public AboutQrCodePage()
    {
      InitializeComponent();
    }
  }
}
