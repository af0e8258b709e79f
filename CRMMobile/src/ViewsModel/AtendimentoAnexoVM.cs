/*
 * View model for the attachments of one ticket, identified by company, location and ticket ids.
 * LoadItemsCommand fetches a page of attachment records from the construction-projects API and
 * appends it to ItemsAnexo, advancing LastPage. ReadItemCommand downloads the attachment named by
 * AttachmentId, saves it on the device and leaves its path in ItemFilePath. Both commands share
 * IsBusy, block the calling thread until their request ends, and discard any exception.
 */
using CRMMobile.Models;
using CRMMobile.Services;
using CyroTro.Xamarin;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CRMMobile.ViewsModel
{
    public class AtendimentoAnexoVM : BaseViewModel
    {
        private readonly CyroTro.Xamarin.IServices.IFileManager fileManager = SOLRITRADependencyService.Get<CyroTro.Xamarin.IServices.IFileManager>();
        public int CompanyId { get; set; }
        public int LocationId { get; set; }
        public int TicketId { get; set; }

        private ObservableCollectionFast<AtendimentoArquivoAnexoModel> _itemsAnexo;
        public ObservableCollectionFast<AtendimentoArquivoAnexoModel> ItemsAnexo
        {
            get => _itemsAnexo;
            set
            {
                _itemsAnexo = value;
                OnPropertyChanged(nameof(ItemsAnexo));
            }
        }

        /// <summary>
        /// Must be set before ReadItemCommand runs; when it is empty, the request goes to the
        /// collection URL.
        /// </summary>
        public string AttachmentId { get; set; }

        /// <summary>
        /// Read after ReadItemCommand returns; it stays unchanged when the command was skipped or
        /// failed.
        /// </summary>
        public String ItemFilePath { get; private set; }

        /// <summary>
        /// 1 means the next load starts a fresh list; -1 marks that the server reported no further
        /// page.
        /// </summary>
        public int LastPage { get; set; } = 1;

        public String Order { get; set; } = String.Empty;

        public Command LoadItemsCommand { get; set; }

        public Command ReadItemCommand { get; set; }

        public AtendimentoAnexoVM(int companyId, int locationId, int ticketId) 
        {
            this.CompanyId = companyId;
            this.LocationId = locationId;
            this.TicketId = ticketId;
            this.ItemsAnexo = new ObservableCollectionFast<AtendimentoArquivoAnexoModel>();
            this.LoadItemsCommand = new Command(() => ExecuteLoadItemsCommand());
            this.ReadItemCommand = new Command(() => ExecuteReadItemCommand());
        }

        void ExecuteLoadItemsCommand()
        {
            // A second run while one is in flight, including a ReadItemCommand, is ignored.
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                Task.Run(async () =>
                {
                    // The clear and the new items are both posted to the main thread in that
                    // order, so a first page replaces the old list.
                    if (LastPage == 1)
                        Device.BeginInvokeOnMainThread(() => ItemsAnexo.Clear());

                    AtendimentoArquivoAnexoResult request = await GetAttachmentsAsync(Order);
                    if (!request.hasNext)
                        LastPage = -1;
                    else
                        LastPage += 1;

                    // AddRange runs on the main thread so its change events are raised there.
                    Device.BeginInvokeOnMainThread(() => ItemsAnexo.AddRange(request.items));
                }).Wait();
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        void ExecuteReadItemCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                Task.Run(async () =>
                {
                    //Obtem os dados do arquivo e salva o arquivo no device
                    ItemFilePath = await GetFilePathAttachmentAsync();
                }).Wait();
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }            
        }

        async Task<String> GetFilePathAttachmentAsync()
        {
            var url = "API/construction-projects/v1/ticketAttachments" + (!String.IsNullOrEmpty(AttachmentId) ? "/" + AttachmentId : String.Empty);

            var apiServiceParams = APICRMService.SetApiServiceParams(
                filter: "Expand=File",
                order: String.Empty,
                url: url
            );

            var apiCs = new APICRMService();
            var apiServiceReturn = await apiCs.CRMApiServiceAccess(apiServiceParams);

            var itemServer = AtendimentoArquivoAnexoModel.Deserialize(apiServiceReturn.Message);

            string result = String.Empty;

            if (itemServer != null)
            {
                // The name is built as AttendantCode-FileCode-FileName, then made valid for the
                // file system.
                var nameFile = NomeArquivoLocal($"{itemServer.AttendantCode}-{itemServer.FileCode}-{itemServer.FileName}");
                // Only the first entry of File is saved; a null File passes null as the contents.
                result = fileManager.SaveFile(itemServer.File?[0].Archive, nameFile).filePath;
            }
            // Empty when the server returned no item.
            return result;
        }

        async Task<AtendimentoArquivoAnexoResult> GetAttachmentsAsync(string order)
        {
            var url = "API/construction-projects/v1/ticketAttachments";

            var apiServiceParams = APICRMService.SetApiServiceParams(
                filter: string.Empty,
                order: $"{FiltroAtendimento()}&{order}",
                url: url
            );

            var apiCs = new APICRMService();
            var apiServiceReturn = await apiCs.CRMApiServiceAccess(apiServiceParams);

            return AtendimentoArquivoAnexoResult.Deserialize(apiServiceReturn.Message);
        }

        /// <summary>
        /// Sent as the order argument: CompanyId 1, LocationId 2 and TicketId 3 with an empty Order
        /// give "CompanyId=1&amp;TicketId=3&amp;LocationId=2&amp;Expand=Request&amp;".
        /// </summary>
        string FiltroAtendimento() => $"CompanyId={CompanyId}&TicketId={TicketId}&LocationId={LocationId}&Expand=Request";

        private static string NomeArquivoLocal(string nome)
        {
            // Every character the platform forbids in file names becomes '_', so "1-2-a/b.pdf"
            // becomes "1-2-a_b.pdf".
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                nome = nome.Replace(c, '_');
            return nome;
        }
    }
}
