using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Ícone de botão, a imagem vem do nome do arquivo em imgIconSource.
    /// </summary>
    public class SOLRITRAButtonIcon : Image
    {
        public string imgIconSource
        {
            get { return (Source as FileImageSource)?.File; }
            set { Source = value; }
        }
    }
}
