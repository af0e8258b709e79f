/*
 * Lists the attachments of one ticket, builds the view model from the ticket's company, location
 * and ticket ids, and binds the list to its ItemsAnexo collection. Each picker choice maps to an
 * order query string. Changing the choice clears the list, resets LastPage to 1 and reloads on a
 * background task. When the last row appears, the next page is loaded while LastPage stays
 * positive. Tapping a row asks the view model for a local file path and opens it through a
 * platform service.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRMMobile.ViewsModel;
using CRMMobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using CRMMobile.Resx;
using CyroTro.Xamarin;
using CyroTro.Xamarin.IServices;
using CRMMobile.IServices;

namespace CRMMobile.Views
{
    public partial class AtendimentoAnexosPage : SOLRITRAContentPage
    {
        AtendimentoAnexoVM vmAnexo;
        /// <summary>
        /// The minus prefix asks for descending order, so the default is newest first.
        /// </summary>
        private const string filterOrderUp = "order=-CreatedDate";
        private string OrderFilter { get; set; } = filterOrderUp;

        public AtendimentoAnexosPage(AtendimentoBaseModel tarefa)
        {
            InicializePage(tarefa);
            // The handler is attached before SelectedItem is set below, so setting the initial
            // choice raises SelectedIndexChanged and triggers the first load.
            this.pickerOrder.SelectedIndexChanged += SOLRITRAComboOrder_SelectedIndexChanged;
            this.pickerOrder.ItemsSource = new List<string>
            { AppResource.CrmAtendimentoMaisRecentes, AppResource.CrmAtendimentoMaisAntigos,
                AppResource.CrmAtendimentoTamanho, AppResource.CrmAtendimentoAlfabetico };
            this.pickerOrder.SelectedItem = AppResource.CrmAtendimentoMaisRecentes;
        }

        private void SOLRITRAComboOrder_SelectedIndexChanged(object sender, EventArgs e)
        {
            var item = (Controls.CustomLinkedPicker)sender;

            // A choice that matches none of the four texts keeps the previous OrderFilter but
            // still reloads.
            if (((string)item.SelectedItem) == AppResource.CrmAtendimentoMaisRecentes)
            {
                OrderFilter = filterOrderUp;
            } else if (((string)item.SelectedItem) == AppResource.CrmAtendimentoMaisAntigos)
            {
                OrderFilter = "order=CreatedDate";
            }
            else if (((string)item.SelectedItem) == AppResource.CrmAtendimentoTamanho)
            {
                OrderFilter = "order=-FileSize";
            }
            else if (((string)item.SelectedItem) == AppResource.CrmAtendimentoAlfabetico)
            {
                OrderFilter = "order=FileName";
            }

            // Reordering starts again from page 1 with an empty list, so rows in the old order are
            // never mixed with the new ones.
            vmAnexo.ItemsAnexo.Clear();
            vmAnexo.LastPage = 1;
            // This runs off the UI thread, which is why GetAttachments sets IsRefreshing through
            // BeginInvokeOnMainThread.
            Task.Run(() => { GetAttachments(); });
        }

        private void InicializePage(AtendimentoBaseModel tarefa)
        {
            // This must run first, because pickerOrder and ListaAnexo exist only after
            // InitializeComponent.
            InitializeComponent();

            if (Device.RuntimePlatform == Device.iOS)
            {
                this.On<iOS>().SetUseSafeArea(true);
            }

            vmAnexo = new AtendimentoAnexoVM(tarefa.CompanyId, tarefa.LocationId, tarefa.TicketId);

            this.labelQdteArquivos.Text = tarefa.LabelCountFileAttachments;
            this.labelDescricaoQdteArquivos.Text = " " + tarefa.LabelFileDescription;

            this.ListaAnexo.BindingContext = this;
            this.ListaAnexo.ItemsSource = vmAnexo.ItemsAnexo;
            this.ListaAnexo.ItemTapped += this.ListaAnexo_ItemTapped;
            this.ListaAnexo.ItemAppearing += this.ListaAnexo_ItemAppearing;

        }

        private void ListaAnexo_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Skips while a load is shown as running, and when the list is empty, which also keeps
            // the last-index lookup below in range.
            if (this.ListaAnexo.IsRefreshing || vmAnexo.ItemsAnexo.Count == 0) { return; }

            // Only the appearance of the final row loads the next page, which gives infinite
            // scrolling.
            if (e.Item == vmAnexo.ItemsAnexo[vmAnexo.ItemsAnexo.Count - 1])
            {
                // A LastPage of zero or less means no further page is requested.
                if (vmAnexo.LastPage > 0)
                {
                    this.ListaAnexo.IsRefreshing = true;
                    GetAttachments();
                    this.ListaAnexo.IsRefreshing = false;
                }
            }
        }

        private void ListaAnexo_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            AtendimentoArquivoAnexoModel selectedItem = (AtendimentoArquivoAnexoModel)e.Item;
            // The view model finds the attachment by this id as a string. ItemFilePath is read
            // right after ReadItemCommand executes.
            vmAnexo.AttachmentId = selectedItem.id.ToString();
            vmAnexo.ReadItemCommand.Execute(null);

            var resultPathName = vmAnexo.ItemFilePath;

            // Android opens the file with the generic file manager, and every other platform shows
            // it as a PDF. A null or empty path opens nothing.
            if (Device.RuntimePlatform == Device.Android)
            {
                if (!string.IsNullOrEmpty(resultPathName))
                {
                    SOLRITRADependencyService.Get<IFileManager>().OpenFile(resultPathName);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(resultPathName))
                {
                    SOLRITRADependencyService.Get<IFileService>().ShowPdfFile(resultPathName);
                }
            }
        }

        private void GetAttachments()
        {
            // The flag is set on the main thread because this method is also called from Task.Run.
            Device.BeginInvokeOnMainThread(() => { this.ListaAnexo.IsRefreshing = true; });

            // The current order is copied to the view model on every load, so paging keeps the
            // chosen order.
            vmAnexo.Order = OrderFilter;
            vmAnexo.LoadItemsCommand.Execute(null);

            Device.BeginInvokeOnMainThread(() => { this.ListaAnexo.IsRefreshing = false; });
        }

        private void OnRefresh(object sender, EventArgs e)
        {
            var listView = (CyroTro.Xamarin.SOLRITRAListView)sender;
            listView.IsRefreshing = true;

            // Pull-to-refresh restarts paging at page 1, but this handler does not clear
            // ItemsAnexo itself.
            vmAnexo.LastPage = 1;
            GetAttachments();

            listView.IsRefreshing = false;
        }

        private void ArrowDown_Tapped(object sender, EventArgs e)
        {
            // Focusing the picker opens its choice list, so the arrow acts as the picker's button.
            this.pickerOrder.Focus();
        }
    }
}
