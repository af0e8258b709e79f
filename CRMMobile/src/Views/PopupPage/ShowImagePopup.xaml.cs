/*
 * Shows an image in a popup whose binding context is a new DocumentViewmodel, and the image passed
 * in is stored in that viewmodel's ImageSourceFileRecord.
 */
using CRMMobile.ViewModels;
using CRMMobile.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views.PopupPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowImagePopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        private readonly DocumentViewmodel documentViewmodel;

        public ShowImagePopup()
        {
            InitializeComponent();
            BindingContext = documentViewmodel = new DocumentViewmodel();
        }

        public ShowImagePopup(ImageSource imageSource)
        {
            InitializeComponent();
            BindingContext = documentViewmodel = new DocumentViewmodel();
            // This is set after BindingContext is assigned, and the parameterless constructor
            // never sets it.
            documentViewmodel.ImageSourceFileRecord = imageSource;
        }
    }
}
