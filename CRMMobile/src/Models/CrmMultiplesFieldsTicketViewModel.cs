/*
 * Builds the pending-field list shown for a ticket and derives save-button and pending-count state
 * from it. The constructor keeps rows with no value that are required or carry next-step rules,
 * and merges rows with the same Name into one view model whose Tickets lists every ticket.
 * TicketId selects the ticket. itensRequiredInStep holds its required fields, and setting NextStep
 * builds itensStep. itensView, GetEnabledSave and HasAdditionalInformation prefer itensStep
 * whenever it contains that ticket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CRMMobile.Models
{
    public class CrmMultiplesFieldsTicketViewModel : BaseModel, IDisposable
    {
        private bool _hasAdditionalInformation;

        /// <summary>
        /// Recomputed on every read: without a NextStep it checks itensView through
        /// GetHasAdditionalInformation, otherwise GetHasItensNullValueNextStep.
        /// </summary>
        public bool HasAdditionalInformation
        {
            get
            {
                var previous = _hasAdditionalInformation;
                if (string.IsNullOrEmpty(NextStep))
                {
                    _hasAdditionalInformation = AtendimentoParametrosViewModel
                    .GetHasAdditionalInformation(itensView.ToArray(), TicketId);
                }
                else
                {
                    _hasAdditionalInformation = GetHasItensNullValueNextStep(TicketId);
                }
                // The getter raises change notifications itself when the value changes, so any
                // binding that reads it also refreshes HasAdditionalInformationInStep.
                if (previous != _hasAdditionalInformation)
                {
                    NotifyPropertyChanged(nameof(HasAdditionalInformation));
                    NotifyPropertyChanged(nameof(HasAdditionalInformationInStep));
                }

                return _hasAdditionalInformation;
            }
        }

        /// <summary>
        /// Sets TicketId as a side effect, then reports whether any required field shared by that
        /// ticket is still empty. The result goes into the same backing field that
        /// HasAdditionalInformation uses.
        /// </summary>
        public bool HasAdditionalInformationInStep(int ticketId)
        {
            this.TicketId = ticketId;
            _hasAdditionalInformation = itensRequiredInStep
                .Any(p => p.Tickets.Exists(x => x.TickedId == ticketId) && string.IsNullOrEmpty(p.FieldValue) && p.RequiredInStep);
            NotifyPropertyChanged(nameof(HasAdditionalInformationInStep));

            return _hasAdditionalInformation;
        }

        /// <summary>
        /// Matches fields of the ticket with no value that are required in the step or list
        /// NextStep among their ';'-separated codes. Codes are compared whole, so "A;B" matches
        /// NextStep "B", but "AB" does not match "A".
        /// </summary>
        private bool GetHasItensNullValueNextStep(int ticketId)
        {
            return itensStep.Any(par => par.TicketId == ticketId && string.IsNullOrEmpty(par.FieldValue) &&
            (par.RequiredInStep || par.NextStepsRequired.Split(';').Contains(NextStep)));
        }

        private string _NextStep = string.Empty;

        public string NextStep
        {
            get => _NextStep;
            // A non-empty step rebuilds itensStep from the current ticket's fields that are
            // required or list this step, using TicketId at that moment. The constructor sets
            // NextStep before the source list exists, so only a later assignment builds itensStep.
            // An empty value leaves the previous itensStep in place.
            set
            {
                _NextStep = value;
                if (!string.IsNullOrEmpty(value) && itensInSetpAndNextStep != null && itensRequiredInStep != null)
                {
                    itensStep = new ObservableCollectionFast<AtendimentoParametrosViewModel>(
                        (itensInSetpAndNextStep.Where(i => i.TicketId == TicketId && (i.RequiredInStep ||
                        (!string.IsNullOrEmpty(i.NextStepsRequired) && i.NextStepsRequired.Split(';').Contains(NextStep)))).ToArray()));
                }
            }
        }

        //Itens que avaliamos para novo objeto de view.
        //Se ele não existir, apenas é utilizado os itens required.
        public List<AtendimentoParametrosViewModel> itensInSetpAndNextStep { get; set; }

        public CrmMultiplesFieldsTicketViewModel(AtendimentoParametrosModel[] pItens, string nextStep = "")
        {
            NextStep = nextStep;
            var itensDistintos = pItens?.Where(i => string.IsNullOrEmpty(i.FieldValue) &&
            (i.RequiredInStep || !string.IsNullOrEmpty(i.NextStepsRequired))).ToArray();
            // For example, rows for one Name from tickets 10 and 11 become one view model with two
            // Tickets entries, whose metadata and TicketId come from the first row (ticket 10). A
            // null array leaves the list empty.
            var itensAceitos = itensDistintos?.GroupBy(item => item.Name);
            itensInSetpAndNextStep = new List<AtendimentoParametrosViewModel>();
            if (itensAceitos == null)
            {
                return;
            }
            itensAceitos.ForEach(param =>
            {
                var itemGroup = param.ToList().FirstOrDefault();
                var item = new AtendimentoParametrosViewModel
                {
                    Name = param.Key,
                    Description = itemGroup.Description,
                    DisplayOption = itemGroup.DisplayOption,
                    Application = itemGroup.Application,
                    NextStepsRequired = itemGroup.NextStepsRequired,
                    InvisibleInStep = itemGroup.InvisibleInStep,
                    ReadOnlyInStep = itemGroup.ReadOnlyInStep,
                    RequiredInPriorStep = itemGroup.RequiredInPriorStep,
                    RequiredInStep = itemGroup.RequiredInStep,
                    CompanySqlCode = itemGroup.CompanySqlCode,
                    SqlCode = itemGroup.SqlCode,
                    ShowInSearch = itemGroup.ShowInSearch,
                    TicketWorkFlowCode = itemGroup.TicketWorkFlowCode,
                    FieldType = itemGroup.FieldType,
                    FieldSize = itemGroup.FieldSize,
                    FieldOrigin = itemGroup.FieldOrigin,
                    FieldCode = itemGroup.FieldCode,
                    KeyFields = itemGroup.KeyFields,
                    LookupKeyFields = itemGroup.LookupKeyFields,
                    LookupField = itemGroup.LookupField,
                    LookupMainField = itemGroup.LookupMainField,
                    TicketId = itemGroup.TickedId,
                    CompanyField = itemGroup.CompanyField
                };
                item.Tickets = param.ToList().Select(i => new AtendimentoParamTicket()
                {
                    TickedId = i.TickedId,
                    CompanyId = i.CompanyId,
                    FieldValue = i.FieldValue,
                    LocationId = i.LocationId,
                    id = i.id
                }).ToList();
                itensInSetpAndNextStep.Add(item);
            });
        }

        /// <summary>
        /// Returns itensStep when it holds a field shared by the current ticket, otherwise the
        /// required-field list.
        /// </summary>
        public ObservableCollectionFast<AtendimentoParametrosViewModel> itensView
        {
            get
            {
                if (itensStep != null && itensStep.Any(x => x.Tickets.Exists(y => y.TickedId == TicketId)))
                {
                    return itensStep;
                }
                else
                {
                    return itensRequiredInStep;
                }
            }
        }

        private Func<AtendimentoParametrosViewModel, bool> ExistsTicket()
        {
            // TicketId is read when the predicate runs, not when it is created.
            return new Func<AtendimentoParametrosViewModel, bool>(x => x.Tickets.Exists(y => y.TickedId == TicketId));
        }

        private ObservableCollectionFast<AtendimentoParametrosViewModel> _itensRequiredInStep;

        public ObservableCollectionFast<AtendimentoParametrosViewModel> itensRequiredInStep
        {
            get
            {
                // Built on first read from the required fields whose TicketId equals the current
                // one, then cached. Later changes to TicketId or to the source list do not rebuild
                // it.
                return _itensRequiredInStep == null ? _itensRequiredInStep = new ObservableCollectionFast<AtendimentoParametrosViewModel>
                    (itensInSetpAndNextStep.Where(i => i.RequiredInStep && i.TicketId == TicketId).ToArray()) : _itensRequiredInStep;
            }
        }

        public ObservableCollectionFast<AtendimentoParametrosViewModel> itensStep { get; set; }

        private bool _enabledSave;

        /// <summary>
        /// Método para saber se a visão pode ser clicado no botão salvar
        /// </summary>
        public bool GetEnabledSave()
        {
            if (itensStep != null && itensStep.Any(ExistsTicket()))
            {
                return itensStep.Any(p => !string.IsNullOrEmpty(p.FieldValue));
            }
            return itensRequiredInStep.Any(p => !string.IsNullOrEmpty(p.FieldValue));
        }

        /// <summary>
        /// Informa se todos os campos obrigatorios de uma visualizacao
        /// estiverem preenchidos
        /// </summary>
        public bool EnabledSave
        {
            get => _enabledSave;
            set
            {
                // Notifies ColorButtonSave before EnabledSave, then passes the new state to
                // OnEnabledSave subscribers. This happens even when the value is unchanged.
                _enabledSave = value;
                NotifyPropertyChanged(nameof(ColorButtonSave));
                NotifyPropertyChanged(nameof(EnabledSave));
                if (OnEnabledSave != null)
                {
                    OnEnabledSave.Invoke(this, new EnabledSaveArgs() { State = value });
                }
            }
        }
        public event EventHandler<EnabledSaveArgs> OnEnabledSave;

        public Color ColorButtonSave
        {
            get
            {
                // Reads the backing field, so the color changes only through the EnabledSave
                // setter.
                if (_enabledSave)
                {
                    return Color.FromHex("#0C9ABE");
                }
                return Color.FromHex("#6d7278");
            }
        }

        private string strCamposPendentes;

        /// <summary>
        /// Texto com o count das pendências de um ticket na grid de atendimento
        /// </summary>
        public string CamposPendentes
        {
            get
            {
                // Counts all required fields of the ticket, filled or not. Only counts above one
                // use the plural text, so 0 and 1 get the singular: 2 gives "2 " followed by the
                // plural text.
                if (itensRequiredInStep.Count > 1)
                {
                    strCamposPendentes = string.Format("{0} " + Resx.AppResource.CrmFieldTextPendentes, itensRequiredInStep.Count);
                }
                else
                {
                    strCamposPendentes = string.Format("{0} " + Resx.AppResource.CrmFieldTextPendente, itensRequiredInStep.Count);
                }
                return strCamposPendentes;
            }
        }

        public void RefreshCount()
        {
            // CamposPendentes is recomputed on every read, so this notification is enough to
            // refresh bound views.
            NotifyPropertyChanged(nameof(CamposPendentes));
        }

        public void Dispose()
        {
            // Only detaches OnEnabledSave subscribers.
            OnEnabledSave = null;
        }

        /// <summary>
        /// Classe de evento para montar cor do botão
        /// </summary>
        public class EnabledSaveArgs : EventArgs
        {
            public bool State { get; set; }
        }
    }
}
