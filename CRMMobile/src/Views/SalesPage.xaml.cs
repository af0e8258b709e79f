/*
 * Code-behind for the sales page: it builds its view model as the binding context and swaps the
 * input mask on the document number field whenever the selected document type changes. The mask
 * follows the selected type's description, and other descriptions leave the field unmasked. A
 * helper opens the sales item page when the shared main view model holds a template whose quote id
 * is positive.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CRMMobile.ViewModels;
using CRMMobile.Models;
using CRMMobile.Helpers.Behavior;

namespace CRMMobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SalesPage : ContentPage
	{
        private readonly SalesViewModel salesViewModel;

        public SalesPage ()
		{
			InitializeComponent();
            BindingContext = salesViewModel = new SalesViewModel();
            // Subscribed after InitializeComponent, because the picker exists only once the XAML
            // has loaded.
            documentType.SelectedIndexChanged += DocumentType_SelectedIndexChanged;
        }

        private void DocumentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedDocumentType = documentType.SelectedItem as DocumentType;

            txtDocumentNumber.Text = string.Empty;
            // Clear the old number and drop the first behavior, so the previous type's mask
            // doesn't stack with the new one.
            if (txtDocumentNumber.Behaviors.Count > 0)
            {
                txtDocumentNumber.Behaviors.RemoveAt(0);
            }
            // No selection yields null, which matches no case and leaves the field unmasked.
            switch (selectedDocumentType?.Description)
            {
                case "Cédula":
                    txtDocumentNumber.Behaviors.Add(new MaskedBehavior{ Mask = "XXX-XXXXXXX-X"});
                    break;
                case "RNC":
                    txtDocumentNumber.Behaviors.Add(new MaskedBehavior { Mask = "XXX-XXXXX-X" });
                    break;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private async void VerifySalesItemTemplate()
        {
            var mainVM = MainViewModel.GetInstance();

            // Checking for null first keeps the QuoteId read from throwing when no template is
            // held.
            if (mainVM.SalesItemTemplate != null && mainVM.SalesItemTemplate.QuoteId > 0)
            {
                await Navigation.PushAsync(new SalesItemPage(mainVM.SalesItemTemplate.CreditScoreId, mainVM.SalesItemTemplate.PersonId, mainVM.SalesItemTemplate.ValueSegmentId));
            }
        }
    }
}
