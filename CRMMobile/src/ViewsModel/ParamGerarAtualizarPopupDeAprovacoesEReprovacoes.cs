using CRMMobile.Enums;
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.ViewsModel
{
    /// <summary>
    /// Property bag with no logic of its own. It groups a purpose value, a success message, a
    /// context, the tickets to process, a single ticket, step-forward data, a popup context, a
    /// removal flag, a same-step flag and a task index with its total.
    /// </summary>
    public class ParamGerarAtualizarPopupDeAprovacoesEReprovacoes
    {
        public CRMFinalidadeAprovacao Finalidade { get; set; }

        public string mensagemSucesso { get; set; }

        public ContextCrmMobile parContext { get; set; }

        public List<AtendimentoBaseModel> ListProcessar { get; set; }

        public bool canRemove { get; set; }

        public CRMContextPopUpAprovarReprovar contextoPopUp { get; set; }

        public AtendimentoBaseModel atendimento { get; set; }

        public TicketStepForwardParamModel parAvanco { get; set; }

        public bool MesmaEtapa { get; set; }
        public int IndexTarefa { get; set; }
        public int TotalTarefas { get; set; }
    }
}
