/*
 * Shows a popup for one group's sales item detail records, bound to a new ItemAddViewModel. Its
 * button opens a barcode reader popup, and any "ScarnBarCode" string message writes the scanned
 * value into the serial box.
 */
using CRMMobile.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using CRMMobile.Models;

namespace CRMMobile.Views.PopupPage
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SIGAChildPopup : Rg.Plugins.Popup.Pages.PopupPage
	{

		#region FIELDS
		private readonly ItemAddViewModel itemAddViewModel;
		#endregion

		#region CTOR
		public SIGAChildPopup(string groupName, List<SalesItemSigaDetail> salesItemSigaDetails)
		{
			InitializeComponent();
			BindingContext = itemAddViewModel = new ItemAddViewModel();

			itemAddViewModel.GroupName = groupName;
			// Copies the list into an ObservableCollection, so later changes to the caller's list
			// are not seen. A null list throws.
			itemAddViewModel.SalesItemSigaDetails =  new ObservableCollection<SalesItemSigaDetail>(salesItemSigaDetails);
			// The handler runs for every string message under this name, whoever sends it.
			MessagingCenter.Subscribe<string>(this, "ScarnBarCode", value =>
			 {
				 txtSerial.Text = value;
			 });
		}


		private async void Button_Clicked(object sender, EventArgs e)
		{
			await PopupNavigation.Instance.PushAsync(new BarCodeReaderPage(), true);
		}
		#endregion

	}
}
