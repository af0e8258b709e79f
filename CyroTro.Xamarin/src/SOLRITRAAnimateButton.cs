using System.Threading.Tasks;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Animação de toque: o controle diminui e volta ao tamanho. IsAnimate é controlado por quem
    /// chama, para ignorar toques durante a animação.
    /// </summary>
    public static class SOLRITRAAnimateButton
    {
        public static bool IsAnimate { get; set; }

        public static async Task Execute<T>(T view) where T : VisualElement
        {
            await view.ScaleTo(0.9, 50, Easing.Linear);
            await view.ScaleTo(1, 50, Easing.Linear);
        }
    }
}
