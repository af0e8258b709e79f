using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Botão padrão do framework.
    /// </summary>
    public class SOLRITRAButton : Button
    {
    }
}
