using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Navegação das páginas do aplicativo a partir da página raiz.
    /// </summary>
    public class SOLRITRANavigationPage : NavigationPage
    {
        public SOLRITRANavigationPage(Page root) : base(root)
        {
        }
    }
}
