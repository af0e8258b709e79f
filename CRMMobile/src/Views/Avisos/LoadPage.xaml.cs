/*
 * Shows a popup holding a status text, which can be opened modally and then closed alone or
 * together with every open modal, with an optional callback.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyroTro.Xamarin;

namespace CRMMobile.Views.Avisos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadPage : SOLRITRAPagePopUp
    {
        public LoadPage(string statusDescription)
        {
            InitializeComponent();

            // labelStatus is created from the XAML, so this must come after InitializeComponent.
            labelStatus.Text = statusDescription;            
        }

        public void AbrePopupLoad()
        {
            try
            {
                this.OpenInModal();                
            }
            catch (Exception e)
            {
            }
        }

        public void FecharPopupLoad(bool closeAll = true, Action callback = null)
        {
            try
            {
                // Set before closing so the callback is in place when the page disappears; null
                // clears any earlier one.
                this.OnDisappearingCallback = callback;

                // closeAll defaults to true, so a caller closing only this popup must pass false.
                if (closeAll)
                    this.CloseAllModal();
                else
                    this.CloseModal();
            }
            catch
            {
            }
        }
    }
}
