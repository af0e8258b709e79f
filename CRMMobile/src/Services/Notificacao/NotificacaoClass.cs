/*
 * Chooses image file names for notification selection, read and hide icons, using the "@3x"
 * variants on iOS and the plain names elsewhere.
 */
using Xamarin.Forms;

namespace CRMMobile.Services.Notificacao
{
    public static class NotificacaoClass
    {
        /// <summary>
        /// 0 means no selection and 1 a single selection; any other value, including negatives,
        /// gives the select-all image.
        /// </summary>
        public static string GetImageSelect(int opcao)
        {
            switch (opcao)
            {
                case 0:
                    return Device.RuntimePlatform == Device.iOS ? "sem_selecao@3x.png" : "sem_selecao.png"; 
                case 1:
                    return Device.RuntimePlatform == Device.iOS ? "selecionado@3x.png" : "selecionado.png"; 
                default:
                    return Device.RuntimePlatform == Device.iOS ? "selecionado_todos@3x.png" : "selecionado_todos.png"; 
            }
        }

        /// <summary>
        /// The active image is used when enable is true and the disabled one otherwise.
        /// </summary>
        public static string GetImageRead(bool enable)
        {
            if (!enable)
                return Device.RuntimePlatform == Device.iOS ? "check_disable@3x.png" : "check_disable.png";
            else
                return Device.RuntimePlatform == Device.iOS ? "check_active@3x.png" : "check_active.png";
        }

        /// <summary>
        /// The normal delete image is used when enable is true and the inactive one otherwise.
        /// </summary>
        public static string GetImageHidden(bool enable)
        {
            if (!enable)
                return Device.RuntimePlatform == Device.iOS ? "delete_inactive@3x.png" : "delete_inactive.png";
            else
                return Device.RuntimePlatform == Device.iOS ? "delete@3x.png" : "delete.png";
        }
    }
}
