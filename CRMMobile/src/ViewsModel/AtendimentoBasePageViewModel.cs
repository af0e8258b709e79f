using CRMMobile.Enums;
using CRMMobile.Models;
using CRMMobile.Resx;
using CRMMobile.Services.Processos.AvancoEtapa;
using CRMMobile.Views.Tarefas;
using CyroTro.Xamarin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CRMMobile.ViewsModel
{
    public class AtendimentoBasePageViewModel
    {
        public List<AtendimentoBaseModel> ListaProcessar { get; set; }
        private static bool _tapped = false;
        private static readonly object _tappedAprovReprov = new object();
        public bool IsRunningAprovReprov => _tapped;
        public bool IsEnabledAprov { get; set; }
        public bool IsEnabledReprov { get; set; }
        public bool PopupLoadOpen { get; set; }
        public ParamCriarAtualizarPaginaAvancoContexto PaginaAvancoContexto { get; set; }

        public Views.Processos.AvancoEtapa.AtendimentoAvancoEtapaPage PageAvanco { get; set; }

        public List<StepForwardResult> ListErrosPage = new List<StepForwardResult>();

        /// <summary>
        /// Contador de tarefas avançadas de forma unitária
        /// </summary>
        public int IndexTarefa { get; set; } = 1;

        #region "Métodos públicos"

        public AtendimentoBasePageViewModel(List<AtendimentoBaseModel> listaProcessar)
        {
            // AvancoProcess is always null inside a constructor, so the default process is always
            // created here. It can be replaced through the setter afterward.
            if (AvancoProcess == null)
            {
                AvancoProcess =
                    new AvancoEtapaProcess(SOLRITRAContextManager<ContextCrmMobile>.CurrentContext);
            }
            ListaProcessar = listaProcessar;
            IndexTarefa = 1;
        }

        public IAvancoEtapaProcess AvancoProcess { get; set; }

        /// <summary>
        /// _tapped is static, so the flag is shared by every instance of this view model. False
        /// means another run already holds it, and the caller must not go on.
        /// </summary>
        private bool TappedControlAprovReprov()
        {
            lock (_tappedAprovReprov)
            {
                if (_tapped)
                {
                    return false;
                }

                _tapped = true;
            }
            return true;
        }

        private void SetStatusBotoes(bool status)
        {
            if (status)
            {
                // Only enabling clears the shared tap flag and tells the screens to enable.
                // Disabling only sets the two properties.
                _tapped = false;
            }

            if (status)
            {
                MessagingCenter.Send(string.Empty, "EnabledAprovReprov");
            }

            IsEnabledAprov = status;
            IsEnabledReprov = status;
        }

        public async Task<ParamExibeErrorsInList> AprovReprov(CRMFinalidadeAprovacao finalidadeAprovReprov, List<AtendimentoBaseModel> lstItensProcessar, int indexTarefa)
        {
            ParamExibeErrorsInList ret = null;
            // A second tap while a run is going on leaves before the finally below, which would
            // end the first run's flag and report.
            if (!TappedControlAprovReprov())
                return ret;
            try
            {
                var taskName = string.Empty;
                // Zero or a negative index is treated as the first ticket.
                indexTarefa = indexTarefa > 0 ? indexTarefa : 1;
                SetStatusBotoes(false);

                var paramAprovReprov = LoadItensAprov(lstItensProcessar);

                OpenLoadPage();

                // Only a group that shares a step keeps the first TaskName as the reference. An
                // empty reference lets AvancaSemEtapa adopt the first refetched name instead.
                taskName = paramAprovReprov.MesmaEtapa ? paramAprovReprov.ItensProcessar.FirstOrDefault().TaskName : string.Empty;
                // Items without a TaskName get their task fetched first. This can also clear
                // MesmaEtapa and remove failed items from ItensProcessar, so the Any checks below
                // see the reduced list.
                taskName = await AvancaSemEtapa(finalidadeAprovReprov, paramAprovReprov, taskName);

                if (paramAprovReprov.ItensProcessar.Any())
                {
                    // Only the first item drives the parameter lookup. In the same-step case every
                    // item is then advanced with that step, and otherwise the popup handles one
                    // ticket at a time.
                    await AvancaEtapaTarefaAsync(finalidadeAprovReprov, SOLRITRAContextManager<ContextCrmMobile>.CurrentContext, paramAprovReprov.ItensProcessar, paramAprovReprov.MesmaEtapa, indexTarefa, paramAprovReprov.TotalTarefas, false, paramAprovReprov.ItensProcessar.FirstOrDefault());
                }

                if (paramAprovReprov.ItensProcessar.Any())
                {
                    MessagingCenter.Send(string.Empty, "AtualizaSelecionados");
                }
            }
            catch (Exception ex)
            {
                // The tickets still in the list were not advanced, so each is reported with the
                // failure rather than shown as a success.
                lstItensProcessar?.ForEach(atd => ListErrosPage.Add(CreateErrorAvancoItemResult(atd, ex.Message)));
            }
            finally
            {
                // This always runs, even after an exception, so the buttons are always re-enabled
                // and the errors are always reported.
                ret = FinalizaProcessoDeAvanco(finalidadeAprovReprov, ListErrosPage);
                // This clears the static flag a second time, after SetStatusBotoes(true) inside
                // FinalizaProcessoDeAvanco has already cleared it.
                _tapped = false;
            }
            return ret;
        }

        public ParamLoadItensAprov LoadItensAprov(List<AtendimentoBaseModel> lstItensProcessar)
        {
            var result = new ParamLoadItensAprov();
            try
            {
                result.ItensProcessar = lstItensProcessar;
                result.TotalTarefas = result.ItensProcessar.Count();

                // FirstOrDefault on an empty list gives null, and reading SameTask from it throws.
                // The empty catch then returns a result with no items, TotalTarefas 0 and
                // MesmaEtapa false.
                if (result.ItensProcessar.FirstOrDefault().SameTask.HasValue)
                {
                    result.MesmaEtapa = Convert.ToBoolean(result.ItensProcessar.FirstOrDefault().SameTask);
                }
                else
                {
                    // Every item is compared with the first by TaskCode and TicketWorkFlowCode
                    // after Convert.ToInt32. For example, codes "5"/"9" and 5/9 count as the same
                    // step.
                    result.MesmaEtapa = result.ItensProcessar.All(e => Convert.ToInt32(result.ItensProcessar.FirstOrDefault().TaskCode) == Convert.ToInt32(e.TaskCode) && Convert.ToInt32(result.ItensProcessar.FirstOrDefault().TicketWorkFlowCode) == Convert.ToInt32(e.TicketWorkFlowCode));
                    // The result is cached on every item as 0 or 1, so a later call takes the
                    // SameTask branch above and skips recomputing.
                    lstItensProcessar.ForEach(x => { x.SameTask = Convert.ToInt32(result.MesmaEtapa); });
                }
            }
            catch
            {

            }
            return result;
        }

        private void CloseLoadPage(Action callback)
        {
            PopupLoadOpen = false;
            // The message is sent from a thread-pool task, so subscribers must move to the UI
            // thread themselves. PopupLoadOpen changes right away, before the message is
            // delivered.
            Task.Run(() => MessagingCenter.Send(string.Empty, "CloseLoadPage", callback));
        }

        public void OpenLoadPage()
        {
            PopupLoadOpen = true;
            Task.Run(() => MessagingCenter.Send(string.Empty, "OpenLoadPage"));
        }

        private async Task<string> AvancaSemEtapa(CRMFinalidadeAprovacao pFinalidade, ParamLoadItensAprov parLoadAprov, string taskName)
        {
            if (parLoadAprov.ItensProcessar.Where(i => string.IsNullOrEmpty(i.TaskName)).Any())
            {
                var mesmaEtapa = parLoadAprov.MesmaEtapa;
                (_, mesmaEtapa, taskName) = await AvancaSemEtapa(pFinalidade, parLoadAprov.ItensProcessar, SOLRITRAContextManager<ContextCrmMobile>.CurrentContext, mesmaEtapa, taskName);
                parLoadAprov.MesmaEtapa = mesmaEtapa;
            }

            return taskName;
        }

        public async Task<int> AvancaEtapaTarefaAsync(
                                CRMFinalidadeAprovacao pFinalidade,
                                ContextCrmMobile parContext,
                                List<AtendimentoBaseModel> itensProcessar,
                                bool mesmaEtapa,
                                int indexTarefa,
                                int totalTarefas,
                                bool falhaAvanco,
                                AtendimentoBaseModel atendimento)
        {
            ResultParamGetAvancoEtapa re = null;
            var itemDisplayInitialInfo = new TicketBase
            {
                CompanyId = atendimento.CompanyId,
                LocationId = atendimento.LocationId,
                TicketId = atendimento.TicketId
            };
            try
            {
                ValidarAtendimento(atendimento, atendimento.TicketCode);

                re = await AvancoProcess.GetParametrosAvancoEtapaAsync(pFinalidade, itemDisplayInitialInfo);
            }
            catch (Exception ex)
            {
                var msgResult =
                    new StepForwardResult
                    {
                        CompanyId = itemDisplayInitialInfo.CompanyId,
                        LocationId = itemDisplayInitialInfo.LocationId,
                        TicketId = itemDisplayInitialInfo.TicketId,
                        ResultMessage = ex.Message,
                        HasProcessed = false
                    };
                ListErrosPage.Add(msgResult);
            }

            // re stays null when validation or the lookup threw, and that case already added an
            // error in the catch. This else branch then adds a second error for the same ticket.
            if (re != null)
            {
                var msg = re.mensagemSucesso;
                var paramCriarAtualizarPaginaAvancoContexto = new ParamCriarAtualizarPaginaAvancoContexto();
                paramCriarAtualizarPaginaAvancoContexto.Finalidade = pFinalidade;
                paramCriarAtualizarPaginaAvancoContexto.Atendimento = atendimento;
                paramCriarAtualizarPaginaAvancoContexto.IndexTarefa = indexTarefa;
                paramCriarAtualizarPaginaAvancoContexto.ListaProcessar = itensProcessar;
                paramCriarAtualizarPaginaAvancoContexto.MesmaEtapa = mesmaEtapa;
                paramCriarAtualizarPaginaAvancoContexto.ParAvanco = re.ParAvanco;
                paramCriarAtualizarPaginaAvancoContexto.TotalTarefas = totalTarefas;

                string taskName = string.Empty;
                var falha = true;

                var itensCount = new List<AtendimentoParametrosModel>();

                foreach (var itemTicket in itensProcessar)
                {
                    // The parameters of every ticket in the batch are merged, so the popup
                    // decision below covers the whole group and not just the first ticket.
                    var itemCount = await new AtendimentoParametrosResult().GetParamsTicket(
                        itemTicket.CompanyId,
                        itemTicket.LocationId,
                        itemTicket.TicketId,
                        "FieldValueISEMPTY");
                    if (itemCount.items != null && itemCount.items.Any())
                    {
                        itensCount.AddRange(itemCount.items);
                    }
                }


                var multiplesParams = new CrmMultiplesFieldsTicketViewModel(itensCount.ToArray(),
                    null);

                multiplesParams.TicketId = itemDisplayInitialInfo.TicketId;



                if (mesmaEtapa)
                {
                    // Advancing without the popup needs all of these: the group is one step, there
                    // is at most one next step, it is an approval, no extra field input is
                    // required, the only step lists no group attendants, and there are no step
                    // fields left to fill. A missing ParAvanco or step list counts as no step, and
                    // the tickets are then reported as having none below.
                    if ((re.ParAvanco?.flowsStepList?.Length ?? 0) <= 1 &&
                    pFinalidade != CRMFinalidadeAprovacao.Reprovar &&
                    !multiplesParams.HasAdditionalInformation &&
                    !PossuiAtendentesDoGrupoNoFluxo(re.ParAvanco) &&
                    !multiplesParams.itensInSetpAndNextStep.Any())
                    {
                        falha = false;
                        // Avança se for mesma etapa, fluxo com 1 etapa e não for reprovação
                        await ExecutaAvancaTarefasSemPopup(itensProcessar, pFinalidade, re.ParAvanco?.flowsStepList?.FirstOrDefault(), taskName, null, new List<ActionFlowStep>());
                    }
                }

                if (falha)
                {
                    // Setting the context here makes FinalizaProcessoDeAvanco hold back the final
                    // error list and refresh until the popup has processed the remaining tickets.
                    paramCriarAtualizarPaginaAvancoContexto.ModelParams = multiplesParams;
                    SendCriarAtualizarPaginaAvanco(paramCriarAtualizarPaginaAvancoContexto);
                }

            }
            else
            {
                var msgResult =
                    new StepForwardResult
                    {
                        CompanyId = itemDisplayInitialInfo.CompanyId,
                        LocationId = itemDisplayInitialInfo.LocationId,
                        TicketId = itemDisplayInitialInfo.TicketId,
                        ResultMessage = AppResource.CrmFailEtapaSemFluxo,
                        HasProcessed = false
                    };
                ListErrosPage.Add(msgResult);
            }

            return indexTarefa;
        }

        private bool PossuiAtendentesDoGrupoNoFluxo(TicketStepForwardParamModel pStepParam)
        {
            var possuiAtendentes = false;
            if (pStepParam != null)
            {
                // Attendants are checked only when there is exactly one step; with zero or several
                // steps this returns false.
                if (pStepParam.flowsStepList?.Length == 1)
                {
                    var hasAtendentes =
                        pStepParam.flowsStepList[0].GroupAttendantsList?.Length > 0;
                    if (hasAtendentes)
                    {
                        possuiAtendentes = true;
                    }
                }
            }
            return possuiAtendentes;
        }

        private void SendCriarAtualizarPaginaAvanco(ParamCriarAtualizarPaginaAvancoContexto param)
        {
            PaginaAvancoContexto = param;
            MessagingCenter.Send(param, "AbrirAtualizarPopupDeAvanco");
        }
        
        private void ValidarAtendimento(AtendimentoBaseModel atendimento, string ticketCode)
        {
            if (atendimento == null)
            {
                throw new Exception(string.Format(AppResource.CrmMsgTarefaNaoLocalizada, ticketCode));
            }
        }

        public async Task AprovReprovPopupPageTask(bool mesmaetapa, CRMFinalidadeAprovacao finalidade, FlowsStep flowsStep, string observacao, Cause causeStep, AtendimentoBaseModel atendimento, List<ActionFlowStep> listActionFlowStep)
        {
            StepForwardResult itemResult = null;

            try
            {
                // Manda bloquear o botão "Processar" da PopUp Aprovar/Reprovar
                MessagingCenter.Send("0", "EnabledDisabledAprovReprov");

                // Exibe PopUp de loading
                OpenLoadPage();

                // Continua processando avançando atendimento
                var ok = await AvancarAtendimentoPopUp(mesmaetapa, finalidade, atendimento, flowsStep, observacao, causeStep, listActionFlowStep);

                // ListaProcessar has already been reduced by AvancarAtendimentoPopUp. Tickets
                // remaining means the next popup is requested, and none remaining ends the run.
                if (ListaProcessar.Any())
                {
                    if (ok)
                    {
                        // Envia evento (param) para ModalSimplePopupAvancarEtapa carregar a próxima Tarefa
                        IndexTarefa++;
                        var paramNextPopup = new ParamNextPopupPage()
                        {
                            itensProcessar = ListaProcessar,
                            pFinalidade = finalidade,
                            strIndiceTarefaProcessada = IndexTarefa.ToString(),
                            Falha = false
                        };
                        MessagingCenter.Send(paramNextPopup, "NextPopupPage");
                    }
                    else
                    {
                        // itemResult is never assigned in this method, so the value added here is
                        // null.
                        ListErrosPage.Add(itemResult);
                        MessagingCenter.Send(
                            new ParamExibeErrorsInList() { pFinalidade = finalidade },
                            "ExibeErrorsInList");
                    }
                }
                else
                {
                    IndexTarefa = 1;
                    FinalizaProcessoDeAvanco(finalidade, ListErrosPage);
                }
            }
            catch
            {
                // On an exception the counter still moves forward, so the popup goes on to the
                // next ticket instead of stopping.
                IndexTarefa++;
                MessagingCenter.Send(IndexTarefa.ToString(), "NextPopupPage");
            }
            finally
            {
                // Mensagem que desbloqueia os botões da PopUp Aprovar/Reprovar
                MessagingCenter.Send("1", "EnabledDisabledAprovReprov");
            }
        }

        public async Task ExecutaAvancaTarefasSemPopup(
                                            List<AtendimentoBaseModel> itensProcessar,
                                            CRMFinalidadeAprovacao pFinalidade,
                                            FlowsStep flowsStep,
                                            string observacao,
                                            Cause causeStep,
                                            List<ActionFlowStep> listActionFlowStep)
        {
            for (var i = 0; i < itensProcessar.Count; i++)
            {
                try
                {
                    var par = new ParamAtualizaItemProcessado { TicketCode = itensProcessar[i].TicketCode };
                    if (ValidaAvancoEtapas(flowsStep, new TicketBase
                    { TicketId = itensProcessar[i].TicketId, CompanyId = itensProcessar[i].CompanyId, LocationId = itensProcessar[i].LocationId }))
                    {
                        // Approval with no text gets a default note. The parameter is overwritten,
                        // so every later ticket in the same loop gets the same default.
                        if (string.IsNullOrEmpty(observacao) && pFinalidade == CRMFinalidadeAprovacao.Aprovar)
                        {
                            observacao = AppResource.CrmMsgAprovadaAtravesAPP;
                        }
                        var par1 = new ParamGetDadosDeAvanco()
                        {
                            atend = itensProcessar[i],
                            flowStepChoice = flowsStep,
                            causeChoice = causeStep,
                            flowActionStepChoices = listActionFlowStep?.ToArray(),
                            solution = observacao
                        };
                        // A failure inside records its own error and returns false, so the loop
                        // goes on to the next ticket.
                        par.Processado = await AvancaAtendimentoSemPopup(pFinalidade, par1);
                    }
                    MessagingCenter.Send(par, "VerificarItemProcessado");
                }
                catch (Exception ex)
                {
                    var msgResult =
                        new StepForwardResult
                        {
                            CompanyId = itensProcessar[i].CompanyId,
                            LocationId = itensProcessar[i].LocationId,
                            TicketId = itensProcessar[i].TicketId,
                            ResultMessage = ex.Message,
                            HasProcessed = false
                        };
                    ListErrosPage.Add(msgResult);
                }
                finally
                {
                    // Each ticket is removed as soon as it is handled, whether it advanced, failed
                    // validation or threw, and i-- keeps the index on the element that shifted
                    // into its slot, so the loop always reads index 0 and ends when the list is
                    // empty. This empties the caller's list in place, which is ListaProcessar when
                    // called with mesmaEtapa true.
                    itensProcessar.Remove(itensProcessar[i]);
                    if (itensProcessar.Count == 0)
                    {
                        // A null PaginaAvancoContexto is what lets FinalizaProcessoDeAvanco clear
                        // the error list and send ExibeErrorsInList and RefreshAtendimentosPage,
                        // so it is reset only once no ticket is left.
                        PaginaAvancoContexto = null;
                    }
                    i--;
                }
            }
        }
        #endregion

        #region "Métodos Privados"

        public async Task<(bool ret, bool mesmaEtapa, string taskName)> AvancaSemEtapa(CRMFinalidadeAprovacao pFinalidade, List<AtendimentoBaseModel> itensProcessar, ContextCrmMobile parContext, bool mesmaEtapa, string taskName)
        {
            // ret starts false and is only ever set to false, so callers get false in every case;
            // the useful results are mesmaEtapa and taskName.
            var ret = false;

            var itensTarefasSemWorkflow = new List<AtendimentoBaseModel>();

            itensTarefasSemWorkflow = itensProcessar.Where(i => string.IsNullOrEmpty(i.TaskName)).ToList();

            if (itensTarefasSemWorkflow.Any())
            {
                foreach (var itemTicket in itensTarefasSemWorkflow)
                {
                    try
                    {
                        // Coleta o Código da tarefa e workflow para próximos processamentos
                        await AvancoProcess.AvancaTarefaSemEtapa(parContext, itemTicket);

                        var atendimento = await AvancoProcess.GetAtendimentoAsync(itemTicket);

                        ValidarAtendimento(atendimento, itemTicket.TicketCode);

                        // Corrige tarefa e workflow
                        var itemTicketOriginalRefetch = itensProcessar.First(i => i.CompanyId == itemTicket.CompanyId && i.LocationId == itemTicket.LocationId && i.TicketId == itemTicket.TicketId);
                        if (itemTicketOriginalRefetch != null)
                        {
                            itemTicketOriginalRefetch.TaskName = atendimento.TaskName;
                            itemTicketOriginalRefetch.TicketWorkFlowCode = atendimento.TicketWorkFlowCode;
                            itemTicketOriginalRefetch.TaskCode = atendimento.TaskCode;
                        }

                        // Encontrou a tarefa
                        if (mesmaEtapa)
                        {
                            if (string.IsNullOrEmpty(taskName))
                            {
                                taskName = atendimento.TaskName;
                            }
                            else if (!string.Equals(taskName, atendimento.TaskName))
                            {
                                mesmaEtapa = false;
                            }
                        }

                        // Não tem tarefa
                        if (string.IsNullOrEmpty(atendimento.TaskName))
                        {
                            var msgResult =
                                new StepForwardResult
                                {
                                    CompanyId = itemTicket.CompanyId,
                                    LocationId = itemTicket.LocationId,
                                    TicketId = itemTicket.TicketId,
                                    ResultMessage = AppResource.CrmFailAvanco,
                                    HasProcessed = false
                                };
                            ListErrosPage.Add(msgResult);
                            ret = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        var msgResult =
                            new StepForwardResult
                            {
                                CompanyId = itemTicket.CompanyId,
                                LocationId = itemTicket.LocationId,
                                TicketId = itemTicket.TicketId,
                                ResultMessage = ex.Message,
                                HasProcessed = false
                            };
                        ListErrosPage.Add(msgResult);
                        ret = false;
                    }

                    // This runs after every ticket of the outer loop, not once at the end, and it
                    // walks the whole error list each time. A ticket is removed only when an
                    // error's TicketCode equals the item's TicketCode; when nothing matches,
                    // FirstOrDefault yields null and Remove(null) removes nothing.
                    foreach (var er in ListErrosPage)
                    {
                        itensProcessar.Remove(itensProcessar.Where(item => string.Equals(item.TicketCode, er.TicketCode)).FirstOrDefault());
                    }
                }
            }
            return (ret, mesmaEtapa, taskName);
        }

        private async Task<bool> AvancarAtendimentoPopUp(bool pMesmaEtapa,
                                                         CRMFinalidadeAprovacao finalidade,
                                                         AtendimentoBaseModel Atendimento,
                                                         FlowsStep flowsStep,
                                                         string observacao,
                                                         Cause causeStep,
                                                         List<ActionFlowStep> listActionFlowStep)
        {
            // This always returns true; errors reach the screens only through ListErrosPage.
            var ret = true;

            if (!pMesmaEtapa)
            {
                await ExecutaAvancaTarefasSemPopup(new List<AtendimentoBaseModel>() { Atendimento }, finalidade, flowsStep, observacao, causeStep, listActionFlowStep);
                // Only the one ticket is in the temporary list, so it is removed from
                // ListaProcessar here.
                ListaProcessar.Remove(Atendimento);
            }
            else
            {
                await ExecutaAvancaTarefasSemPopup(ListaProcessar, finalidade, flowsStep, observacao, causeStep, listActionFlowStep);
            }

            return ret;
        }

        private ParamExibeErrorsInList FinalizaProcessoDeAvanco(CRMFinalidadeAprovacao pFinalidade, List<StepForwardResult> pListErrosPage)
        {
            var paramExibeErrorsInList = new ParamExibeErrorsInList();
            paramExibeErrorsInList.pFinalidade = pFinalidade;
            // Falha is taken before any clearing, and ListErrosPage gets its own copy, so the
            // returned result keeps the errors even after the shared list is cleared below.
            paramExibeErrorsInList.Falha = pListErrosPage.Any();
            paramExibeErrorsInList.ListErrosPage = pListErrosPage.ToList();

            if (PaginaAvancoContexto == null)
            {
                pListErrosPage.Clear();
                MessagingCenter.Send(paramExibeErrorsInList, "ExibeErrorsInList");

                MessagingCenter.Send(string.Empty, "RefreshAtendimentosPage");
            }

            SetStatusBotoes(true);
            MessagingCenter.Send(paramExibeErrorsInList, "AddAprovarReprovarVisible");

            return paramExibeErrorsInList;
        }

        private async Task<bool> AvancaAtendimentoSemPopup(CRMFinalidadeAprovacao pFinalidade,
                                                           ParamGetDadosDeAvanco parAvancoAtend)
        {
            var processado = true;
            try
            {
                var avanco = AvancoProcess.GetDadosDeAvanco(parAvancoAtend);

                await AvancoProcess.ProcessaAvanco(parAvancoAtend, avanco);
            }
            catch (Exception ex)
            {
                processado = false;

                // The loading popup is closed for every failed ticket, even while later tickets go
                // on processing.
                CloseLoadPage(null);

                ListErrosPage.Add(CreateErrorAvancoItemResult(parAvancoAtend.atend, ex.Message));
            }

            return processado;
        }

        private StepForwardResult CreateErrorAvancoItemResult(AtendimentoBaseModel atd, string msgErro)
        {
            return new StepForwardResult()
            {
                CompanyId = atd.CompanyId,
                LocationId = atd.LocationId,
                TicketId = atd.TicketId,
                HasProcessed = false,
                ResultMessage = msgErro
            };
        }

        /// <summary>
        /// A missing step is recorded as an error, and the ticket is skipped instead of throwing.
        /// </summary>
        private bool ValidaAvancoEtapas(FlowsStep flowsStep, TicketBase ticket)
        {
            if (flowsStep == null)
            {
                var erro = new StepForwardResult() { CompanyId = ticket.CompanyId, LocationId = ticket.LocationId, TicketId = ticket.TicketId, ResultMessage = AppResource.CrmFailEtapaSemFluxo, HasProcessed = false };
                ListErrosPage.Add(erro);
                return false;
            }
            return true;
        }

        #endregion
    }
}
