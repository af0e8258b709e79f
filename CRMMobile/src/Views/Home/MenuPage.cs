/*
 * Shows the master menu: GetItensMenu builds the items, and a tap either runs the item's Action or
 * navigates to its page type and then closes the master pane.
 */
using CyroTro.Xamarin;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using Xamarin.Forms.Xaml;
using CRMMobile.Views.Configuracoes;

namespace CRMMobile.Views.Home
{
	public partial class MenuPage : SOLRITRAMenuPage
    {
		public MenuPage(SOLRITRAMasterDetailPage masterDetailPage) : base(masterDetailPage)
        {
			InitializeComponent();

			// The menu binds to the shared current context rather than to its own model.
			BindingContext = SOLRITRAContextManager<ContextCrmMobile>.CurrentContext;

			ListViewMenu.ItemsSource = GetItensMenu();
			ListViewMenu.ItemTapped += ListViewMenu_ItemTappedAsync;

			// On Android, rows are allowed to size to their content.
			if (Device.RuntimePlatform == "Android")
			{
				ListViewMenu.HasUnevenRows = true;
				ListViewMenu.RowHeight = -1;
			}
		}

		protected override void OnAppearing()
		{
            base.OnAppearing();
            // Clearing the selection keeps the previously tapped item from staying highlighted
            // when the menu shows again.
            listViewMenu.SelectedItem = null;
		}

		private async void ListViewMenu_ItemTappedAsync(object sender, ItemTappedEventArgs e)
		{
			var item = (SOLRITRAMenuItem)e.Item;

			// Action takes precedence over Pagina. The log-off item sets only Action, and on this
			// path the master pane is left open.
			if (item.Action != null)
			{
			   item.Action.Invoke();
			}
		    else
			{
				await NavigateTo(item.Pagina);
				// Closes the master pane only after the navigation has been awaited.
				masterDetailPage.IsPresented = false;
			}
		}

		 void LogOff()
        {
            SOLRITRAApplication.GetInstance().OnLogOut();
        }

		/// <summary>
		/// The list order is the order the items appear in the menu.
		/// </summary>
		public override List<SOLRITRAMenuItem> GetItensMenu()
		{
			var listaMenu = new List<SOLRITRAMenuItem>
            {
				new SOLRITRAMenuItem
                {
					IconeSrc = "home_small.png",
					Titulo = CRMMobile.Resx.AppResource.CrmTitleTarefas,
					Pagina = typeof(AtendimentoBasePage)
                },
				new SOLRITRAMenuItem
                {
					IconeSrc = "configurar_small.png",
					Titulo = CRMMobile.Resx.AppResource.CrmLabelConfiguracoes,
                    Pagina = typeof(ConfiguracoesPage)
				},
				new SOLRITRAMenuItem
                {
					IconeSrc = "info.png",
					Titulo = CRMMobile.Resx.AppResource.CrmLabelSobre,
					Pagina = typeof(AboutAppPage)
                },
				new SOLRITRAMenuItem
                {
					IconeSrc = "btLogoff_small.png",
					Titulo = CRMMobile.Resx.AppResource.CrmLabelLogoff,
					Action = LogOff
                }
			};

			return listaMenu;
		}
    }
}
