using CRMMobile.Enums;
using CRMMobile.Helpers;
using CRMMobile.Models;
using CRMMobile.Resx;
using CRMMobile.Services.Manager;
using CRMMobile.Views.Processos.AvancoEtapa;
using CyroTro.Xamarin;
using CyroTro.Xamarin.IServices;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CRMMobile.Services.Processos.AvancoEtapa
{
    public class AvancoEtapaProcess : IAvancoEtapaProcess
    {
        int IndexTarefa { get; set; } = 1;
        int TotalTarefas { get; set; } = 1;
        bool MesmaEtapa { get; set; } = true;
        private readonly ContextCrmMobile ParContext;

        public AvancoEtapaProcess(ContextCrmMobile parContext)
        {
            ParContext = parContext;
        }

        public AvancoEtapaProcess(ContextCrmMobile parContext, bool mesmaEtapa, int indexTarefa, int totalTarefas)
        {
            ParContext = parContext;
            MesmaEtapa = mesmaEtapa;
            IndexTarefa = indexTarefa;
            TotalTarefas = totalTarefas;
        }

        /// <summary>
        /// Obtém os parâmetros para avançar a etapa ou tarefa conforme a finalidade, junto com a mensagem de sucesso.
        /// </summary>
        /// <param name="finalidade">Enum que informa se será um serviço de aprovar, reprovar ou apenas avançar.</param>
        /// <param name="ticket">TicketBase do CRM</param>
        public async Task<ResultParamGetAvancoEtapa> GetParametrosAvancoEtapaAsync(CRMFinalidadeAprovacao finalidade, TicketBase ticket)
        {
            ResultParamGetAvancoEtapa res = new ResultParamGetAvancoEtapa();

            switch (finalidade)
            {
                case CRMFinalidadeAprovacao.Aprovar:
                    res.ParAvanco = await AvancoEtapaClass.GetParamsAvancoEtapaAprovacaoModelAsync(ticket.CompanyId, ticket.LocationId, ticket.TicketId, ParContext);
                    res.mensagemSucesso = AppResource.CrmAprovado;
                    break;
                case CRMFinalidadeAprovacao.Reprovar:
                    res.ParAvanco = await AvancoEtapaClass.GetParamsAvancoEtapaReprovacaoModelAsync(ticket.CompanyId, ticket.LocationId, ticket.TicketId, ParContext);
                    res.mensagemSucesso = AppResource.CrmRejeitado;
                    break;
                default:
                    res.ParAvanco = await AvancoEtapaClass.GetParamsAvancoEtapaModelAsync(ticket.CompanyId, ticket.LocationId, ticket.TicketId, ParContext);
                    if (res.ParAvanco.ConnectionStatus == ConnectionStatusEnum.OK)
                        res.mensagemSucesso = AppResource.CrmProcessoFinalizado;
                    else
                        res.mensagemSucesso = "CONNECTION_FAILURE";
                    break;
            }

            return res;
        }

        /// <summary>
        /// Avança a tarefa de um serviço que não possui etapas
        /// </summary>
        /// <param name="parContext">Contexto do metodo</param>
        /// <param name="itemTicket">Serviço que será avançado a tarefa</param>
        public async Task AvancaTarefaSemEtapa(ContextCrmMobile parContext, AtendimentoBaseModel itemTicket)
        {
            await AvancoEtapaClass.ProcessaAvancoEtapaAsync(itemTicket.CompanyId, itemTicket.LocationId, itemTicket.TicketId, parContext);
        }

        /// <summary>
        /// Envia para o serviço os dados de um serviço que será avançado
        /// </summary>
        /// <param name="parAvancoAtend">Dados necessários para avançar a etapa</param>
        /// <param name="body">Dados que serão salvos no serviço no status de avanço</param>
        public async Task ProcessaAvanco(ParamGetDadosDeAvanco parAvancoAtend, TicketStepForwardBodyModel body)
        {
            await AvancoEtapaClass.ProcessaAvancoEtapaAsync(parAvancoAtend.atend.CompanyId, parAvancoAtend.atend.LocationId, parAvancoAtend.atend.TicketId, SOLRITRAContextManager<ContextCrmMobile>.CurrentContext, body);
        }

        public async Task<AtendimentoBaseModel> GetAtendimentoAsync(AtendimentoBaseModel itemTicket)
        {
            return await AtendimentoBaseModel.GetTicketTaskNameAsync(itemTicket.CompanyId, itemTicket.LocationId, itemTicket.TicketId);
        }

        /// <summary>
        /// Reúne os dados para avançar a etapa de um serviço
        /// </summary>
        /// <param name="param">Dados do serviço a ser avançado, assim como escolhas feitas pelo usuário</param>
        public TicketStepForwardBodyModel GetDadosDeAvanco(ParamGetDadosDeAvanco param)
        {
            StringBuilder ActionsTask = SetActionsTask(param.flowActionStepChoices);

            TicketStepForwardBodyModel body = new TicketStepForwardBodyModel()
            {
                CompanyId = param.atend.CompanyId,
                LocationId = param.atend.LocationId,
                TicketId = param.atend.TicketId,
                NextStepCode = param.flowStepChoice.NextStepCode,
                CauseCode = param?.causeChoice?.CauseCode,
                Origin = "A",
                FlowsStepCode = param.flowStepChoice.FlowStepId,
                IsNewCustomerContact = false,
                StepSolution = param.solution,
                CompanyAttendantCode = param.atend.CompanyIdAttendantSelectedByUser,
                AttendantCode = param.atend.AttendantCodeSelectedByUser
            };

            if (!string.IsNullOrEmpty(ActionsTask.ToString()))
                body.ActionsTask = ActionsTask.ToString().Split('|');

            return body;
        }

        /// <summary>
        /// Concatena e prepara as tarefas selecionadas para serem enviadas ao servidor onde será efetuado o avanço
        /// </summary>
        /// <param name="flowActionStepChoices">Dados das tarefas da etapa</param>
        private StringBuilder SetActionsTask(ActionFlowStep[] flowActionStepChoices)
        {
            StringBuilder ActionsTask = new StringBuilder();

            string caracterSeparacao = string.Empty;

            if (flowActionStepChoices != null)
            {
                foreach (ActionFlowStep item in flowActionStepChoices)
                {
                    if (item.Selected || item.Required)
                    {
                        ActionsTask.Append(caracterSeparacao).Append(item.Description);
                        caracterSeparacao = "|";
                    }
                }
            }
            return ActionsTask;
        }
    }
}
