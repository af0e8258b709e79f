/*
 * Shows a tabbed shopping cart for one quote, retitles itself when the tab changes, and relays
 * "addDocumentPerson" messages to its amounts, item and quote view models. The handler gives all
 * three the message's document list, and clears their add-document flag when the list holds more
 * than one entry or the salesperson is Freelance.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CRMMobile.Models;
using CRMMobile.ViewModels;

namespace CRMMobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ShoppingCartTabbedPage : TabbedPage
	{
		#region Attributes
		private readonly ShoppingCartTabbedViewModel shoppingCartTabbedViewModel;
		#endregion
		#region Constructor
        public ShoppingCartTabbedPage(int quoteId)
        {
            InitializeComponent();

			BindingContext = shoppingCartTabbedViewModel = new ShoppingCartTabbedViewModel(quoteId);

			CurrentPageChanged += ShoppingCartTabbedPage_CurrentPageChanged;

			// The page is the subscriber, and the null source means a QuoteModel from any sender
			// is accepted; messages whose IsAddDocument is false are ignored.
			MessagingCenter.Subscribe<QuoteModel>(this, "addDocumentPerson", (value) =>
			{
				if (value.IsAddDocument)
				{

					if (value.AddDocument.Count > 1)
					{
						shoppingCartTabbedViewModel.ShoppingCartAmounts.IsAddDocument = false;
						shoppingCartTabbedViewModel.ShoppingCartItem.IsAddDocument = false;
						shoppingCartTabbedViewModel.ShoppingCartQuote.IsAddDocument = false;
					}

					if (MainViewModel.GetInstance().Token.SalesPersonWorkerTypeEnum.Equals("Freelance"))
					{
						shoppingCartTabbedViewModel.ShoppingCartAmounts.IsAddDocument = false;
						shoppingCartTabbedViewModel.ShoppingCartItem.IsAddDocument = false;
						shoppingCartTabbedViewModel.ShoppingCartQuote.IsAddDocument = false;
					}

					// This runs after the flag checks, so all three view models get the same list
					// reference even when adding was just disabled.
					shoppingCartTabbedViewModel.ShoppingCartAmounts.AddDocument = value.AddDocument;
					shoppingCartTabbedViewModel.ShoppingCartItem.AddDocument = value.AddDocument;
					shoppingCartTabbedViewModel.ShoppingCartQuote.AddDocument = value.AddDocument;

				}
			}, null);

        }
		#endregion
		#region Events
		private void ShoppingCartTabbedPage_CurrentPageChanged(object sender, EventArgs e)
		{
			var tabbedPage = (TabbedPage)sender;

			// For example, a tab titled "Items" gives the title "Carrito de compra Items".
			Title = $"Carrito de compra {tabbedPage.CurrentPage.Title}";
		}
		#endregion
	}
}
