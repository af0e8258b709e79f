using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Página principal com menu (Master) e conteúdo (Detail).
    /// </summary>
    public class SOLRITRAMasterDetailPage : MasterDetailPage
    {
        /// <summary>
        /// Starts with an empty detail, as Xamarin.Forms needs one before the page is shown; the
        /// application sets its own detail page.
        /// </summary>
        public SOLRITRAMasterDetailPage()
        {
            Detail = new ContentPage();
        }
    }
}
