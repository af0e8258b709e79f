/*
 * Builds a compiled XAML page and hides the back button in its navigation bar.
 */
using CRMMobile.Resx;
using CyroTro.Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views.Avisos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectionFailurePage : SOLRITRAContentPage
    {
        public ConnectionFailurePage()
        {
            InitializeComponent();
            // This hides only the bar's back button; hardware back presses are not handled here.
            NavigationPage.SetHasBackButton(this, false);
        }
    }
}
