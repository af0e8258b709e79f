/*
 * Loads a ticket's discussion entries from the CRM API one page at a time and keeps them in a
 * bindable collection ordered oldest first, with a date label on the first entry of each day. The
 * constructors store the company, location and ticket ids, create the empty collection and create
 * LoadItemsCommand. Each run of the command calls GetDiscusionsModelAsync, which builds the
 * request from GetParameters and the current LastPage, and then merges the returned page into
 * ItemsDiscussao. LastPage is the paging cursor that the command and the request share. IsBusy,
 * from the base class, stops two loads from running at the same time.
 */
using CRMMobile.Consts;
using CRMMobile.Models;
using CRMMobile.Services;
using CyroTro.Xamarin.IServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CRMMobile.ViewsModel
{
    /// <summary>
    /// CRM Discussao do atendimento
    /// </summary>
    public class AtendimentoDiscussaoVM : BaseViewModel
    {

        #region [Properties]
        /// <summary>
        /// Page size sent to the API; it is 15 unless the four-argument constructor sets another
        /// value.
        /// </summary>
        public int LengthPage { get; private set; } = 15;

        /// <summary>
        /// Paging cursor: 1 makes the next load clear the list and start over, and higher values
        /// ask for later pages. -1 is stored once the server reports no next page, and nothing in
        /// this class sets it back to 1.
        /// </summary>
        public int LastPage { get; set; } = 1;
        /// <summary>
        /// Id da empresa
        /// </summary>
        public int CompanyId { get; set; }

        /// <summary>
        /// Id do local
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Id do atendimento
        /// </summary>
        public int TicketId { get; set; }

        /// <summary>
        /// Lista de Discussões
        /// </summary>
        public ObservableCollectionFast<AtendimentoDiscussaoModel> ItemsDiscussao { get; set; }


        /// <summary>
        /// Campo a retornar
        /// </summary>
        public string FieldsReturn { get; set; }

        //Commands        
        public Command LoadItemsCommand { get; set; }

        public bool HasDiscussion => ItemsDiscussao.Any();

        #endregion [Properties]

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="locationId"></param>
        /// <param name="ticketId"></param>
        /// <param name="lengthPage"></param>
        public AtendimentoDiscussaoVM(int companyId, int locationId, int ticketId, int lengthPage)
        {
            LengthPage = lengthPage;
            InicializeParams(companyId, locationId, ticketId);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="locationId"></param>
        /// <param name="ticketId"></param>
        public AtendimentoDiscussaoVM(int companyId, int locationId, int ticketId)
        {
            InicializeParams(companyId, locationId, ticketId);
        }

        /// <summary>
        /// Metodo que faz a inicialização do View Model
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="locationId"></param>
        /// <param name="ticketId"></param>
        private void InicializeParams(int companyId, int locationId, int ticketId)
        {
            CompanyId = companyId;
            LocationId = locationId;
            TicketId = ticketId;

            ItemsDiscussao = new ObservableCollectionFast<AtendimentoDiscussaoModel>();

            LoadItemsCommand = new Command(() => ExecuteLoadItemsCommand());
        }

        void ExecuteLoadItemsCommand()
        {
            // While one load is running, further executions of the command return at once; they
            // are not queued.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // On page 1 the bound list is emptied before the fetch, so the merge below starts
                // from nothing and does not keep entries from an earlier load.
                if (LastPage == 1)
                    Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(() => ItemsDiscussao.Clear()).Wait();

                // The fetch, the cursor update and the merge run on a worker thread; Result blocks
                // until the combined list is ready.
                var listaOrdenada = Task.Run(async () =>
                {
                    var dados = await GetDiscusionsModelAsync();

                    if (!dados.hasNext)
                        LastPage = -1;
                    else
                        LastPage++;

                    // Copies the existing entries and appends the new page, then sorts everything
                    // by CreateDate ascending, even though the request asks the server for newest
                    // first.
                    var listaOrderBy = ItemsDiscussao.ToList();
                    listaOrderBy.AddRange(dados.items);

                    listaOrderBy = listaOrderBy.OrderBy(x => x.CreateDate).ToList();

                    return listaOrderBy;
                }).Result;

                // The bound list changes on the main thread, waited for so the grouping below
                // reads the new items.
                Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(() =>
                {
                    ItemsDiscussao.Clear();
                    ItemsDiscussao.AddRange(listaOrdenada);
                }).Wait();

                if (ItemsDiscussao.Any())
                {
                    // Groups entries by calendar day, with days in ascending order; inside each
                    // group the entries keep the list's ascending order, so element 0 is the
                    // earliest entry of that day.
                    var itensGroup = ItemsDiscussao.GroupBy(x => x.CreateDate.Date).OrderBy(i => i.Key);
                    var quantidadeDeGrupo = itensGroup.Count();
                    for (int i = 0; i < quantidadeDeGrupo; i++)
                    {
                        itensGroup.ElementAt(i).ForEach((x) =>
                        {
                            // Every label in the group is cleared first and only the first entry
                            // gets the short date, so each day has exactly one header. For
                            // example, entries at 10:00 and 15:00 on one day and 09:00 on the next
                            // get labels on the 10:00 and 09:00 entries.
                            x.StrDateGroupDiscussion = string.Empty;
                        });

                        itensGroup.ElementAt(i).ElementAt(0).StrDateGroupDiscussion = itensGroup.ElementAt(i).ElementAt(0).CreateDate.ToShortDateString();
                    }
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }

        //BuscarItems
        private async Task<AtendimentoDiscussaoResult> GetDiscusionsModelAsync()
        {
            // The three ids go into a single path segment, separated by '|'.
            var urlPathApi = string
                .Format("API/construction-projects/v1/tickets/{0}|{1}|{2}/discussionDetails",
                    CompanyId, LocationId, TicketId);

            var parametros = GetParameters();

            var parmsApi =
                APICRMService.SetApiServiceParams(null, parametros, urlPathApi, LastPage);

            parmsApi.ParamsQuery.PageSize = LengthPage;

            APICRMService srv = new APICRMService();
            var resultApi = await srv.CRMApiServiceAccess(parmsApi);

            return AtendimentoDiscussaoResult.Deserialize(resultApi.Message);
        }


        //Parametros do API
        private string GetParameters()
        {
            // Always asks for newest first; with FieldsReturn "a,b" the result is
            // "order=-CreateDate&fields=a,b", and a null or empty FieldsReturn leaves only the
            // order.
            string queryString = "order=-CreateDate";

            if (!string.IsNullOrEmpty(FieldsReturn))
                queryString += "&fields=" + FieldsReturn;

            return queryString;
        }
    }
}
