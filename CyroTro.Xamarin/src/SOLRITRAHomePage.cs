using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyroTro.Xamarin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class SOLRITRAHomePage : SOLRITRAContentPage
    {
        /// <summary>
        /// Each new instance replaces SOLRITRAApplication.homePage, so the latest one constructed wins.
        /// </summary>
        public SOLRITRAHomePage()
        {
            SOLRITRAApplication.homePage = this;
        }
    }
}
