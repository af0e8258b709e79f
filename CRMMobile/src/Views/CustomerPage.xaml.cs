/*
 * Backs a customer entry screen: the constructor makes a new view model the binding context and
 * subscribes to the document type picker. Each picker change clears the document number and swaps
 * the mask on that field. On disappearing, the view model's clean command runs before the base
 * handler.
 */
using CRMMobile.Helpers.Behavior;
using CRMMobile.Models;
using CRMMobile.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerPage : ContentPage
    {
        private readonly CustomerViewModel customerViewModel;

        public CustomerPage()
        {
            InitializeComponent();

            BindingContext = customerViewModel = new CustomerViewModel();

            documentType.SelectedIndexChanged += DocumentType_SelectedIndexChanged;
        }

        private void DocumentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            DocumentType selectedItem = documentType.SelectedItem as DocumentType;

            txtDocumentNumber.Text = string.Empty;
            // Only one mask is kept: the first behavior is dropped before a new one is added, so
            // switching from Cédula to RNC leaves just the RNC mask.
            if (txtDocumentNumber.Behaviors.Count > 0)
            {
                txtDocumentNumber.Behaviors.RemoveAt(0);
            }

            // A null selection or any other description leaves the field unmasked.
            switch (selectedItem?.Description)
            {
                case "Cédula":
                    txtDocumentNumber.Behaviors.Add(new MaskedBehavior
                    {
                        Mask = "XXX-XXXXXXX-X"
                    });
                    break;
                case "RNC":
                    txtDocumentNumber.Behaviors.Add(new MaskedBehavior
                    {
                        Mask = "XXX-XXXXX-X"
                    });
                    break;
                default:
                    break;
            }
        }

        protected override void OnDisappearing()
        {
            customerViewModel.CleanCommand.Execute(null);

            base.OnDisappearing();
        }
    }
}
