using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Página principal com menu (Master) e conteúdo (Detail).
    /// </summary>
    public class SOLRITRAMasterDetailPage : MasterDetailPage
    {
    }
}
