/*
 * Declares the asynchronous operations for advancing a ticket step: getting the advance parameters
 * for an approval purpose, reloading a ticket item, and building and submitting a step-forward
 * body.
 */
using CRMMobile.Enums;
using CRMMobile.Models;
using System.Threading.Tasks;

namespace CRMMobile.Services.Processos.AvancoEtapa
{
    public interface IAvancoEtapaProcess
    {
        Task<ResultParamGetAvancoEtapa> GetParametrosAvancoEtapaAsync(CRMFinalidadeAprovacao finalidade, TicketBase ticket);

        Task AvancaTarefaSemEtapa( ContextCrmMobile parContext, AtendimentoBaseModel itemTicket );

        Task<AtendimentoBaseModel> GetAtendimentoAsync(AtendimentoBaseModel itemTicket);

        Task ProcessaAvanco(ParamGetDadosDeAvanco parAvancoAtend, TicketStepForwardBodyModel body);
        /// <summary>
        /// Synchronous; it returns the same body type that ProcessaAvanco takes along with
        /// ParamGetDadosDeAvanco.
        /// </summary>
        TicketStepForwardBodyModel GetDadosDeAvanco(ParamGetDadosDeAvanco param);
    }
}
