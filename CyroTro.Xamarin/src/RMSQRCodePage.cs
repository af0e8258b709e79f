/*
 * Configures a barcode scanner page to run in portrait and recognise QR codes alone, and supplies
 * an overlay with empty top and bottom text whose flash button is shown only when the scanner view
 * reports a torch.
 */
using ZXing;
using ZXing.Mobile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyroTro.Xamarin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public  class RMSQRCodePage : SOLRITRABarCodePage
    {


        public RMSQRCodePage() : base()
        {
            screenOrientation = SOLRITRAScreenOrientation.Portrait;

            // Clearing first drops any formats the base page configured, so only QR codes are
            // decoded.
            scannerView.Options.PossibleFormats.Clear();
            scannerView.Options.PossibleFormats.Add(ZXing.BarcodeFormat.QR_CODE);

          

        }

        protected override SOLRITRABarCodeOverlay CreateOverlay()
        {
            return new RMSQRCodeOverlay
            {
                TopText = "",
                BottomText = "",

                ShowFlashButton = scannerView.HasTorch
                
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }


    }
}
