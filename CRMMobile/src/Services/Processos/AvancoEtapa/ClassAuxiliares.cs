/*
 * Plain data holders passed through the ticket step-advance flow: results of loading advance
 * parameters, the batch to process, the user's choices for building the advance body, and
 * per-ticket processed flags.
 */
using CRMMobile.Models;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CRMMobile.Services.Processos.AvancoEtapa
{
    public class ResultPopupAvancoPage
    {
        public CRMMobile.Views.Processos.AvancoEtapa.AtendimentoAvancoEtapaPage PageAvanco { get; set; }

        public string Justification { get; set; }
    }
    public class ResultParamGetAvancoEtapa
    {
        /// <summary>
        /// Set to "CONNECTION_FAILURE" when loading the plain advance parameters fails.
        /// </summary>
        public string mensagemSucesso { get; set; }
        public TicketStepForwardParamModel ParAvanco { get; set; }
    }
    public class ParamLoadItensAprov
    {
        public List<AtendimentoBaseModel> ItensProcessar { get; set; }
        public int TotalTarefas { get; set; }
        public bool MesmaEtapa { get; set; }
    }
    public class ParamGetDadosDeAvanco
    {
        public AtendimentoBaseModel atend { get; set; }
        public FlowsStep flowStepChoice { get; set; }
        /// <summary>
        /// May be null; GetDadosDeAvanco then sends no cause code.
        /// </summary>
        public Cause causeChoice { get; set; }
        /// <summary>
        /// Only Selected or Required items are sent: their descriptions are joined with '|' and
        /// then split back into an array.
        /// </summary>
        public ActionFlowStep[] flowActionStepChoices { get; set; }

        public string solution { get; set; }
    }
    public class ParamAtualizaItemProcessado
    {
        public string TicketCode
        {
            get; set;
        }
        public bool Processado { get; set; }
    }
}
