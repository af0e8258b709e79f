/*
 * Camera barcode scanner shown as a popup: scanning starts on construction, and the first result
 * stops it, hides the view and overlay, broadcasts the decoded text and closes the popup. The
 * button closes it without sending anything.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace CRMMobile.Views.PopupPage
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BarCodeReaderPage : Rg.Plugins.Popup.Pages.PopupPage
	{
		public BarCodeReaderPage ()
		{
			InitializeComponent ();
			BarcodeScanView.Options.DelayBetweenAnalyzingFrames = 5;
            BarcodeScanView.Options.DelayBetweenContinuousScans = 5;

			BarcodeScanView.AutoFocus();

			BarcodeScanView.IsVisible = true;
			BarcodeScanView.IsScanning = true;
			scanOverlay.IsVisible = true;
		}

		void BarcodeScanView_OnScanResult(Result result)
		{
			BarcodeScanView.IsScanning = false;
            // UI changes and popup navigation are moved to the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                BarcodeScanView.IsVisible = false;
				scanOverlay.IsVisible = false;
				SendResultBarCode(result.Text);
            });
		}

		async void Button_Clicked(object sender, EventArgs e)
         {
			 await PopupNavigation.Instance.PopAsync();
		 }

		private async void SendResultBarCode(string result)
		{
			// The string itself is the sender, so subscribers must register for string senders
			// under this exact key.
			MessagingCenter.Send(result, "ScarnBarCode");
			await PopupNavigation.Instance.PopAsync();
		}
	}
}
