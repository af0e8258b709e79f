using CRMMobile.Controls;
using CRMMobile.Enums;
using CRMMobile.Models;
using CRMMobile.Resx;
using CRMMobile.Services;
using CRMMobile.ViewsModel;
using CRMMobile.Views.Avisos;
using CRMMobile.Views.Tarefas;
using CyroTro.Xamarin;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views.Processos.AvancoEtapa
{
    public partial class AtendimentoAvancoEtapaPage : SOLRITRAPagePopUp
    {
        public bool ControlElementsFrame { get; set; } = false;
        private bool MesmaEtapa { get; set; }
        public bool AvancoAgrupado { get; set; } = false;
        private CrmMultiplesFieldsTicketViewModel model { get; set; }
        public List<AtendimentoBaseModel> pListaProcessar { get; set; } = new List<AtendimentoBaseModel>();
        private TicketStepForwardParamModel TicketParam { get; set; }
        private ObservableCollection<ActionFlowStep> ActionsList;

        const int VELOCIDADE_ANIMACAO_FRAME_RESUMO = 350;
        const int ALTURA_MINIMA_FRAME = 1;
        public string _titlePopUpTarefa = string.Empty;
        public int IndexTarefa { get; set; } = 1;
        int TotalTarefas { get; set; } = 1;
        public AtendimentoBasePageViewModel ViewModelAtendimentoBase { get; set; }

        public string TitlePopUpTarefa
        {
            get
            {
                return _titlePopUpTarefa;
            }
            set
            {
                _titlePopUpTarefa = value;
                NotifyPropertyChanged(nameof(TitlePopUpTarefa));
            }
        }

        bool _aprovarreprovarenable, _ProximoEnable, _AprovarReprovarRequiredParamEnable;

        public bool AprovarReprovarEnable
        {
            get
            {
                return _aprovarreprovarenable;
            }
            set
            {
                _aprovarreprovarenable = value;
                NotifyPropertyChanged(nameof(AprovarReprovarEnable));
                NotifyPropertyChanged(nameof(BackGroundAprovarReprovar));
            }
        }

        public bool ProximoEnable
        {
            get
            {
                return _ProximoEnable;
            }
            set
            {
                _ProximoEnable = value;
                NotifyPropertyChanged(nameof(BackGroundAprovarProximo));
                NotifyPropertyChanged(nameof(ProximoEnable));
            }
        }

        public bool AprovarReprovarRequiredParamEnable
        {
            get
            {
                return _AprovarReprovarRequiredParamEnable;
            }
            set
            {
                _aprovarreprovarenable = value;
            }
        }

        private ObservableCollectionFast<FlowsStep> _flowsSteps = new ObservableCollectionFast<FlowsStep>();
        public ObservableCollectionFast<FlowsStep> PickerConditionValues
        {
            get
            {
                return _flowsSteps;
            }
            set
            {
                _flowsSteps = value;
                NotifyPropertyChanged(nameof(PickerConditionValues));
            }
        }

        private ObservableCollectionFast<GroupAttendant> _attendantsGroup = new ObservableCollectionFast<GroupAttendant>();
        public ObservableCollectionFast<GroupAttendant> PickerAttendantsGroupValues
        {
            get
            {
                return _attendantsGroup;
            }
            set
            {
                _attendantsGroup = value;
                NotifyPropertyChanged(nameof(PickerAttendantsGroupValues));
            }
        }

        private ObservableCollectionFast<Cause> _causeSteps = new ObservableCollectionFast<Cause>();
        public ObservableCollectionFast<Cause> PickerMotivoValues
        {
            get
            {
                return _causeSteps;
            }
            set
            {
                _causeSteps = value;
                NotifyPropertyChanged(nameof(PickerMotivoValues));
            }
        }
        CRMMobile.Enums.CRMFinalidadeAprovacao Finalidade { get; set; }

        bool _actionsvisible;
        public bool ActionsVisible
        {
            get { return _actionsvisible; }
            set
            {
                _actionsvisible = value;
                NotifyPropertyChanged(nameof(ActionsVisible));
            }
        }

        bool _indicatorVisible;
        public bool IndicatorVisible
        {
            get { return _indicatorVisible; }
            set
            {
                _indicatorVisible = value;
                NotifyPropertyChanged(nameof(IndicatorVisible));
            }
        }

        public AtendimentoBaseModel _atendimento;
        public AtendimentoBaseModel Atendimento
        {
            get
            {
                return _atendimento;
            }
            set
            {
                _atendimento = value;
                NotifyPropertyChanged(nameof(Atendimento));
            }
        }
        CRMMobile.Views.Avisos.LoadPage loadPopup = new CRMMobile.Views.Avisos.LoadPage(CRMMobile.Resx.AppResource.CrmLabelProcessando);

        public AtendimentoAvancoEtapaPage(AtendimentoBaseModel atendimento, TicketStepForwardParamModel ticketParam, List<AtendimentoBaseModel> pListaAtuar, CRMMobile.Enums.CRMFinalidadeAprovacao pFinalidade, bool mesmaEtapa, int indexTarefa, int totalTarefas, AtendimentoBasePageViewModel viewModelAtendimentoBase, CrmMultiplesFieldsTicketViewModel modelParams)
        {
            Finalidade = pFinalidade;
            InitializeComponent();
            ViewModelAtendimentoBase = viewModelAtendimentoBase;
            MesmaEtapa = mesmaEtapa;
            IndexTarefa = indexTarefa;
            TicketParam = ticketParam;
            TotalTarefas = totalTarefas;
            // When all tickets share one step the frame controls are off; with different steps
            // each ticket gets its own pass.
            ControlElementsFrame = !mesmaEtapa;
            ProximoEnable = false;
            this.model = modelParams;
            // The constructor reads modelParams right away, so callers must never pass null; its
            // TicketId starts as this ticket's id.
            this.model.TicketId = atendimento.TicketId;
            // This runs before any picker has a value, so when the model has more information to
            // collect the page opens with only the "next" button shown and approve/reject
            // disabled.
            VisaoAprovarOuAvancar();
            if (MesmaEtapa)
            {
                LayoutFrameTarefaUnica();
            }
            else
            {
                LayoutFrameVariasTarefas();
            }

            ConstruirAvancoEtapaPage(pListaAtuar, pFinalidade);

            LoadingTarefas(atendimento, ticketParam);

            // These message keys are plain strings, so any sender has to use exactly the same text
            // for the load popup to open or close.
            MessagingCenter.Subscribe<string>(this, "OpenLoadPagePopAvan", resultErrors =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    loadPopup?.AbrePopupLoad();
                });
            });

            MessagingCenter.Subscribe<string>(this, "CloseLoadPagePopAvan", resultErrors =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    loadPopup?.FecharPopupLoad(true, null);
                });
            });

            // The payload is a number in string form: "1" turns the approve/reject button on and
            // any other number turns it off. A payload that is not a number makes Convert throw.
            MessagingCenter.Subscribe<string>(this, "EnabledDisabledAprovReprov", (status) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    SetAproReprovStatus(Convert.ToInt32(status) == 1);
                });
            });
        }

        private void ConstruirAvancoEtapaPage(List<AtendimentoBaseModel> ListaProcessar, CRMFinalidadeAprovacao pFinalidade)
        {
            pListaProcessar = ListaProcessar;
            Finalidade = pFinalidade;
        }

        private void CreateBindingContexts()
        {
            pickerCondition.BindingContext = this;
            pickerMotivo.BindingContext = this;
            myLayout.BindingContext = this;
            labelTitle.BindingContext = this;

            pickerCondition.ItemDisplayBinding = new Binding("FlowStepDescription");
            pickerCondition.SelectedIndexChanged += PickerCondition_SelectedIndexChanged;

            pickerMotivo.ItemDisplayBinding = new Binding("Description");
            pickerMotivo.SelectedIndexChanged += PickerMotivo_SelectedIndexChanged;

            pickerAttendantGroup.BindingContext = this;

            pickerAttendantGroup.ItemDisplayBinding = new Binding("AttendantName");
        }

        public void LoadingTarefas(AtendimentoBaseModel atendimento, TicketStepForwardParamModel ticketParam)
        {
            ActionsList = new ObservableCollection<ActionFlowStep>();
            Atendimento = atendimento;
            entMotivoRejeicao.Text = string.Empty;


            // One ticket gets a plain approve or reject title. Several tickets get a counter: with
            // different steps it shows the position, such as 2 of 5, and with the same step only
            // the total.
            TitlePopUpTarefa = (TotalTarefas == 1 ? GerarTitlePopUpUnicaTarefa() : GerarTitlePopUpVariasTarefas());
            pickerCondition.IsEnabled = true;
            pickerMotivo.IsEnabled = true;
            // Both lists are emptied before they are filled so that loading the next ticket does
            // not stack its options on top of the last ticket's.
            PickerConditionValues.Clear();
            // A missing step list leaves the picker empty.
            PickerConditionValues.AddRange(ticketParam.flowsStepList ?? new FlowsStep[0]);
            PickerMotivoValues.Clear();
            PickerMotivoValues.AddRange(ticketParam.causesList);

            // Grouped mode needs two things: every ticket is at the same step and there is exactly
            // one way forward. It decides whether the required fields are saved once or for each
            // matching ticket.
            AvancoAgrupado = MesmaEtapa && ticketParam.flowsStepList?.Length == 1;

            collectionAction.ItemsSource = ActionsList;

            // The bindings and handlers are attached only after the sources are filled. The
            // single-option check below then raises the picker events with the handlers in place.
            CreateBindingContexts();
            ValidarOpcaoUnicaPickers();
        }

        private void ValidarOpcaoUnicaPickers()
        {
            // When there is only one next step, it is picked for the user and the picker is
            // locked. Its default reason is then preselected.
            if (PickerConditionValues.Count() == 1)
            {
                pickerCondition.SelectedIndex = 0;
                pickerCondition.IsEnabled = false;
                pickerMotivo.SelectedIndex = GetIndexMotivoRepassePadrao(PickerConditionValues.FirstOrDefault().DefaultCausaCode);
            }
        }

        public string GerarTitlePopUpUnicaTarefa()
        {
            if (Finalidade == CRMFinalidadeAprovacao.Reprovar)
            {
                return CRMMobile.Resx.AppResource.CrmLabelReprovacao;
            }

            return CRMMobile.Resx.AppResource.CrmLabelAprovacao;
        }

        public string GerarTitlePopUpVariasTarefas()
        {
            if (Finalidade == CRMFinalidadeAprovacao.Reprovar)
            {
                if (!MesmaEtapa)
                {
                    return string.Format(CRMMobile.Resx.AppResource.CrmLabelReprovacoesEtapaDiferente, IndexTarefa, TotalTarefas);
                }
                else
                {
                    return string.Format(CRMMobile.Resx.AppResource.CrmLabelReprovacoesMesmaEtapa, TotalTarefas);
                }
            }
            else
            {
                if (!MesmaEtapa)
                {
                    return string.Format(CRMMobile.Resx.AppResource.CrmLabelAprovacoesEtapaDiferente, IndexTarefa, TotalTarefas);
                }
                else
                {
                    return string.Format(CRMMobile.Resx.AppResource.CrmLabelAprovacoesMesmaEtapa, TotalTarefas);
                }
            }
        }

        private int GetIndexMotivoRepassePadrao(int pCodigoMotivoRepasse)
        {
            // A code that is not in the reason list, or an empty list, gives -1, which leaves the
            // picker without a selection.
            int index = -1;
            foreach (var item in pickerMotivo.ItemsSource)
            {
                index++;
                if ((item as Cause).CauseCode == pCodigoMotivoRepasse)
                {
                    return index;
                }
            }

            return -1;
        }

        private void LayoutFrameVariasTarefas()
        {
            SetBounds();
        }

        private void LayoutFrameTarefaUnica()
        {
            SetBounds();
        }

        private void SetBounds()
        {
            // The top 20% is a see-through area, the drag bar sits just above 18%, and the form
            // fills the bottom 80%. The bar is 70 by 5 units, not a proportion.
            AbsoluteLayout.SetLayoutBounds(GhostFrame, new Rectangle(0, 0, 1, 0.2));
            AbsoluteLayout.SetLayoutBounds(BarraDeslize, new Rectangle(0.5, .18, 70, 5));
            AbsoluteLayout.SetLayoutBounds(FrameAprovarReprovarPopUp, new Rectangle(1, 1, 1, .8));
        }

        private void PickerMotivo_SelectedIndexChanged(object sender, EventArgs e)
        {
            HabilitarSalvar();
        }

        private void HabilitarSalvar()
        {
            // Approve/reject and "next" use the same rule: a step and a reason must both be
            // selected.
            this.AprovarReprovarEnable = ((pickerCondition.SelectedIndex >= 0) && (pickerMotivo.SelectedIndex >= 0));
            this.ProximoEnable = ((pickerCondition.SelectedIndex >= 0) && (pickerMotivo.SelectedIndex >= 0));
            if (pickerCondition.SelectedItem != null)
                model.NextStep = ((Models.FlowsStep)pickerCondition.SelectedItem).NextStepCode.ToString();

            // Runs again because turning on AprovarReprovarEnable above must be overridden when
            // there is still information to collect.
            VisaoAprovarOuAvancar();
        }

        private void PickerCondition_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            var fsChoice = (FlowsStep)picker.SelectedItem;
            if (fsChoice != null)
            {
                SetActions(fsChoice);
                // Changing the step also resets the reason to that step's default reason, which
                // replaces whatever the user picked before.
                SetMotivoDefault(fsChoice.DefaultCausaCode);
                SetAttendantsGroup(fsChoice);
            }

            HabilitarSalvar();
        }

        private void SetAttendantsGroup(FlowsStep fsChoice)
        {
            // The attendant picker is shown only when the step has a list of attendants. Otherwise
            // it is hidden and emptied so no old choice gets sent.
            if (fsChoice.GroupAttendantsList != null && fsChoice.GroupAttendantsList.Length > 0)
            {
                labelPickerAttendantGroup.IsVisible = true;
                frameAttendantGroup.IsVisible = true;
                PickerAttendantsGroupValues.Clear();
                PickerAttendantsGroupValues.AddRange(fsChoice.GroupAttendantsList);
            }
            else
            {
                labelPickerAttendantGroup.IsVisible = false;
                frameAttendantGroup.IsVisible = false;
                PickerAttendantsGroupValues.Clear();
            }
        }

        private void SetMotivoDefault(int motivoDefault)
        {
            var cause = PickerMotivoValues.FirstOrDefault(p => p.CauseCode == motivoDefault);
            // A code of zero or less, or one not in the list, keeps the current reason.
            if (cause != null && cause.CauseCode > 0)
            {
                pickerMotivo.SelectedItem = cause;
            }
        }

        private void SetActions(FlowsStep fsChoice)
        {
            ActionsList.Clear();
            foreach (var item in fsChoice.actionsList)
            {
                // Required actions start out checked. Optional ones start out unchecked no matter
                // how they were left on an earlier choice.
                item.Selected = item.Required;
                ActionsList.Add(item);
            }

            ActionsVisible = fsChoice.actionsList.Length > 0;
        }

        private async void BtnAprovarReprovar_Clicked(object sender, EventArgs e)
        {
            // The button is turned off before anything else to block a second tap while the save
            // runs. Here it is turned back on only by the EnabledDisabledAprovReprov message.
            SetAproReprovStatus(false);
            if (pickerCondition.SelectedItem == null || pickerMotivo.SelectedItem == null)
                return;

            var observacao = entMotivoRejeicao.Text;
            var fsChoice = (FlowsStep)pickerCondition.SelectedItem;
            var causeChoice = (Cause)pickerMotivo.SelectedItem;

            ViewModelAtendimentoBase.ListaProcessar = pListaProcessar;

            bool sucess = true;
            // With no model there are no required fields to save, so the decision goes straight
            // on.
            if (model != null)
            {
                sucess = await SaveParamsRequiredNext();
            }

            if (sucess)
            {
                // The attendant is written to the ticket only when the user picked one. Otherwise
                // the ticket keeps any earlier values.
                if (pickerAttendantGroup.SelectedItem != null)
                {
                    Atendimento.CompanyIdAttendantSelectedByUser = ((GroupAttendant)pickerAttendantGroup.SelectedItem).AttendantCompanyId;
                    Atendimento.AttendantCodeSelectedByUser = ((GroupAttendant)pickerAttendantGroup.SelectedItem).AttendantCode;
                }


                await ViewModelAtendimentoBase.AprovReprovPopupPageTask(MesmaEtapa, Finalidade, fsChoice, observacao, causeChoice, Atendimento, ActionsList.ToList());

                // Moves the model to the first ticket still in the list, so the next pass asks for
                // that ticket's fields.
                if (pListaProcessar != null && pListaProcessar.Count > 0) model.TicketId = pListaProcessar[0].TicketId;
            }

            // Brings back the approval fields whether or not the save worked.
            StackCamposParametros.IsVisible = false;
            StackCamposAprovacao.IsVisible = true;
        }

        private async Task<bool> SaveParamsRequiredNext()
        {
            bool sucess = true;
            try
            {
                #region params
                // A single ticket or a non-grouped pass saves the collected fields once for the
                // current ticket.
                if (!AvancoAgrupado)
                {
                    sucess = await new AtendimentoParametrosResult().SalvaValoresPrametrosAsync(SOLRITRAContextManager<ContextCrmMobile>.CurrentContext, model.itensStep.ToArray());
                }
                else
                {
                    // Each save is awaited before the result is read, and one failed save makes the
                    // whole result false.
                    foreach (var item in pListaProcessar.FindAll(x => x.TicketId == model.TicketId))
                    {
                        sucess &= await new AtendimentoParametrosResult().SalvaValoresPrametrosAsync(SOLRITRAContextManager<ContextCrmMobile>.CurrentContext, model.itensStep.ToArray());
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // An exception shows its own message first, and the finally block below then also
                // shows the generic save-failure message.
                sucess = false;

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await SOLRITRAApplication.ShowMessageError(ex.Message);
                });
            }
            finally
            {
                // Any false result, whether it came back from the save or from an exception, shows
                // the generic failure message.
                if (!sucess)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await SOLRITRAApplication.ShowMessageError(AppResource.MessageFailSaveRequiredParam);
                    });
                }
            }
            return sucess;
        }


        private void SetAproReprovStatus(bool status)
        {
            btnAprovarReprovar.IsEnabled = status;
        }


        private void BarraDeslize_Tapped(object sender, EventArgs e)
        {
            FecharDeslizarFrameAprovarReprovar();
        }

        private void BarraDeslize_Swiped(object sender, EventArgs e)
        {
            FecharDeslizarFrameAprovarReprovar();
        }

        private void BarraDeslize_Swiped(object sender, SwipedEventArgs e)
        {
            FecharDeslizarFrameAprovarReprovar();
        }

        public void FecharDeslizarFrameAprovarReprovar()
        {
            DeslizarFiltroParaBaixo();
            FecharFrameAprovarReprovar();
        }

        public void FecharFrameAprovarReprovar()
        {
            CloseAllModal(Navigation);
        }

        private void DeslizarFiltroParaBaixo()
        {
            // The target rectangle starts at the bottom edge of the screen, is as wide as the
            // screen and is 1 unit tall, so the frame and bar slide down out of sight.
            Rectangle Rec = new Rectangle(0, SOLRITRADevice.GetScreenHeight(), SOLRITRADevice.GetScreenWidth(), ALTURA_MINIMA_FRAME);
            FrameAprovarReprovarPopUp.LayoutTo(Rec, VELOCIDADE_ANIMACAO_FRAME_RESUMO, Easing.Linear);
            BarraDeslize.LayoutTo(Rec, VELOCIDADE_ANIMACAO_FRAME_RESUMO, Easing.Linear);
        }

        protected override void OnAppearing()
        {
            entMotivoRejeicao.Keyboard = Keyboard.Text;
        }

        private void ShowPickerMotivo_Tapped(object sender, EventArgs e)
        {
            // Focus is called on the main thread so the native picker opens from a tap on the
            // frame around it.
            Device.BeginInvokeOnMainThread(() => { pickerMotivo.Focus(); });
        }

        private void ShowPickerCondition_Tapped(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => { pickerCondition.Focus(); });
        }

        private void ShowPickerAttendantGroup_Tapped(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => { pickerAttendantGroup.Focus(); });
        }


        private async void btnProximoAvancarParametros_Clicked(object sender, EventArgs e)
        {
            // The loading popup stays up until the finally block closes it, even if fetching the
            // fields fails.
            loadPopup?.AbrePopupLoad();
            try
            {
                StackCamposAprovacao.IsVisible = false;
                List<AtendimentoParametrosModel> listParametrosAtend = new List<AtendimentoParametrosModel>();
                if (!AvancoAgrupado)
                {
                    // The fetch runs on a worker thread so the UI does not freeze. The
                    // "FieldValueISEMPTY" filter asks only for fields that have no value yet.
                    var resultParametros = await Task.Run(async () => await new AtendimentoParametrosResult().GetParamsTicket(Atendimento.CompanyId, Atendimento.LocationId, Atendimento.TicketId, "FieldValueISEMPTY"));
                    listParametrosAtend.AddRange(resultParametros.items);
                }
                else
                {
                    foreach (var item in listParametrosAtend)
                    {
                        var resultParametros = await Task.Run(async () => await new AtendimentoParametrosResult().GetParamsTicket(Atendimento.CompanyId, Atendimento.LocationId, Atendimento.TicketId, "FieldValueISEMPTY"));
                        listParametrosAtend.AddRange(resultParametros.items);
                    }
                }

                // This cast needs a selected step. The button that leads here is on only when a
                // step and a reason are selected.
                model.NextStep = ((Models.FlowsStep)pickerCondition.SelectedItem).NextStepCode.ToString();
                ParamsFieldsCompAtendPage paramsPage = new ParamsFieldsCompAtendPage(model, this.Navigation);

                // Only the form's content is put in this frame; the page itself is never pushed
                // onto the navigation stack.
                FrameCamposParametros.Content = paramsPage.Content;

                SetHeightRequestStackCamposParametros();

                StackCamposParametros.IsVisible = true;

                // Approve/reject turns on only after the form reports that no information is left
                // to collect.
                paramsPage.model.OnEnabledSave += Model_OnEnabledSave;
            }
            catch
            {
                // The fields could not be fetched: the approval fields come back and approve/reject
                // stays hidden, so the step cannot go forward without them.
                StackCamposAprovacao.IsVisible = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await SOLRITRAApplication.ShowMessageError(AppResource.MessageBuscarTarefaErro);
                });
                return;
            }
            finally
            {
                loadPopup.FecharPopupLoad(false, null);
            }

            // The buttons are swapped once the fields are shown, so approve/reject is shown from
            // here on.
            btnAprovarReprovar.IsVisible = true;
            btnProximoAvancarParametros.IsVisible = false;

        }

        private void SetHeightRequestStackCamposParametros()
        {
            // The fields area gets the frame's height minus the button, the actions list, the
            // title and 25 units of margin. For example, 600 - (50 + 100 + 40 + 25) = 385. These
            // are the heights at the time of the call.
            StackCamposParametros.HeightRequest = (FrameAprovarReprovarPopUp.Height - (btnAprovarReprovar.HeightRequest + collectionAction.Height + labelTitle.Height + 25));
        }

        private void Model_OnEnabledSave(object sender, CrmMultiplesFieldsTicketViewModel.EnabledSaveArgs e)
        {
            // While the model still has information to collect, approve/reject stays off.
            AprovarReprovarEnable = !model.HasAdditionalInformation;
        }

        private void VisaoAprovarOuAvancar()
        {
            // Exactly one of the two buttons is visible at a time. "Next" shows while there are
            // still fields to fill, and approve/reject shows when there are none.
            btnAprovarReprovar.IsVisible = !model.HasAdditionalInformation;
            btnProximoAvancarParametros.IsVisible = model.HasAdditionalInformation;

            if (model.HasAdditionalInformation)
                AprovarReprovarEnable = false;
        }

        public string LabelAprovarReprovar
        {
            get
            {
                if (Finalidade == CRMFinalidadeAprovacao.Aprovar)
                    return AppResource.CrmLabelAprovar;
                else
                    return AppResource.CrmLabelReprovar;

            }
            set { LabelAprovarReprovar = value; }
        }


        public Color BackGroundAprovarReprovar
        {
            get
            {
                // Green for approve and red for reject, but only when the action is enabled. When
                // it is off the button is grey.
                if (AprovarReprovarEnable)
                {
                    if (Finalidade == CRMFinalidadeAprovacao.Aprovar)
                        return Color.FromRgb(0, 178, 142);
                    else
                        return Color.FromRgb(198, 72, 64);
                }
                else
                {
                    return Color.FromHex("#6d7278");
                }
            }
            set
            {
                BackGroundAprovarReprovar = value;
            }
        }

        public Color BackGroundAprovarProximo
        {
            get
            {
                // The blue for "next" follows AprovarReprovarEnable, not ProximoEnable, even
                // though the ProximoEnable setter is what raises this property's change.
                if (AprovarReprovarEnable)
                {
                    return Color.FromHex("#0C9ABE");
                }
                else
                {
                    return Color.FromHex("#6d7278");
                }
            }
            set
            {
                BackGroundAprovarProximo = value;
            }
        }

        public string ImageButtonAprovarReprovar
        {
            get
            {
                if (Finalidade == CRMFinalidadeAprovacao.Aprovar)
                    return "ok.png";
                else
                    return "close.png";
            }
            set { ImageButtonAprovarReprovar = value; }
        }
    }
}
