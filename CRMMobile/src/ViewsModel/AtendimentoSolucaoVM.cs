using CRMMobile.Consts;
using CRMMobile.Models;
using CRMMobile.Services;
using CyroTro.Xamarin.IServices;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CRMMobile.ViewsModel
{
    /// <summary>
    /// CRM Atendimento de solução
    /// </summary>
    public class AtendimentoSolucaoVM : BaseViewModel
    {
        #region [Properties]
        /// <summary>
        /// Number of solutions asked per page; the four-argument constructor replaces it, otherwise
        /// it stays 15.
        /// </summary>
        public int LengthPage { get; private set; } = 15;

        /// <summary>
        /// Page number sent with the next request, starting at 1.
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
        /// Lista de Soluções
        /// </summary>
        public ObservableCollectionFast<AtendimentoSolucaoModel> ItemsSolucao { get; set; }

        /// <summary>
        /// Campo a retornar
        /// </summary>
        public string FieldsReturn { get; set; }

        /// <summary>
        /// This command is never assigned in this class, so it stays null unless set from outside.
        /// </summary>
        public Command LoadItemsCommand { get; set; }
        #endregion [Properties]

        /// <summary>
        /// Constructor do view model
        /// </summary>
        /// <param name="companyId">Id da empresa</param>
        /// <param name="locationId">Id do local</param>
        /// <param name="ticketId">Id do atendimento</param>
        /// <param name="lengthPage">Tamanho da página</param>
        public AtendimentoSolucaoVM(int companyId, int locationId, int ticketId, int lengthPage)
        {
            // Assigned before initialization so the first request uses the given page size.
            LengthPage = lengthPage;
            InicializeParams(companyId, locationId, ticketId);
        }

        /// <summary>
        /// Constructor do view model
        /// </summary>
        /// <param name="companyId">Id da empresa</param>
        /// <param name="locationId">Id do local</param>
        /// <param name="ticketId">Id do atendimento</param>
        public AtendimentoSolucaoVM(int companyId, int locationId, int ticketId)
        {
            InicializeParams(companyId, locationId, ticketId);
        }

        /// <summary>
        /// Metodo que inicializa os parametros
        /// </summary>
        /// <param name="companyId">Id da empresa</param>
        /// <param name="locationId">Id do local</param>
        /// <param name="ticketId">Id do atendimento</param>
        private void InicializeParams(int companyId, int locationId, int ticketId)
        {
            CompanyId = companyId;
            LocationId = locationId;
            TicketId = ticketId;
            // A single empty collection is created here, and bindings keep this instance.
            ItemsSolucao = new ObservableCollectionFast<AtendimentoSolucaoModel>();
        }

        /// <summary>
        /// Pesquisar as solucões pela api
        /// </summary>
        /// <returns>Lista de item</returns>
        private async Task<AtendimentoSolucaoResult> GetSolucaoModelAsync()
        {
            // The ticket key is the three ids joined by '|'.
            var urlPathApi = string
                .Format("API/construction-projects/v1/tickets/{0}|{1}|{2}/solutionDetails",
                    CompanyId, LocationId, TicketId);

            var parametros = GetParameters();

            var parmsApi =
                APICRMService.SetApiServiceParams(null, parametros, urlPathApi, LastPage);

            // Set after SetApiServiceParams so that it overrides the page size the parameters
            // carry.
            parmsApi.ParamsQuery.PageSize = LengthPage;

            APICRMService srv = new APICRMService();
            var resultApi = await srv.CRMApiServiceAccess(parmsApi);

            return AtendimentoSolucaoResult.Deserialize(resultApi.Message);
        }


        //Parametros do API
        private string GetParameters()
        {
            // Newest solutions first; FieldsReturn, when set, limits the fields returned.
            string queryString = "order=-CreateDate";

            if (!string.IsNullOrEmpty(FieldsReturn))
                queryString += "&fields=" + FieldsReturn;

            return queryString;
        }
    }
}
