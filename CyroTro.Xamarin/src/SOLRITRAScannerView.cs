/*
 * ZXing scanner view that fills and expands in both directions to take all the space its layout
 * offers.
 */
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRAScannerView : ZXingScannerView
    {
        public SOLRITRAScannerView()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
        }
    }
}
