using Xamarin.Forms.Xaml;

namespace CyroTro.Xamarin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class SOLRITRALoginPage : SOLRITRAContentPage
    {
        /// <summary>
        /// Each new instance replaces SOLRITRAApplication.loginPage, so the latest one constructed wins.
        /// </summary>
        public SOLRITRALoginPage()
        {
            SOLRITRAApplication.loginPage = this;
        }
    }
}
