/*
 * Describes one ticket for list and detail screens. It holds the fields filled from the ticket
 * API, plus computed properties that turn them into labels, colors, opacities and row heights for
 * Xamarin.Forms bindings. The few settable view properties raise change notifications through the
 * inherited NotifyPropertyChanged, so that derived properties bound alongside them are read again.
 * GetTicketAsync and GetTicketTaskNameAsync fetch a ticket by company, location and ticket ids
 * through APICRMService and pass the body to Deserialize. CrmDescriptions maps status letters to
 * resource labels, and AtendimentoBaseResult holds a page of tickets with hasNext and total.
 */
using CRMMobile.Enums;
using CRMMobile.Resx;
using CRMMobile.Services;
using Newtonsoft.Json;
using CyroTro.Xamarin;
using CyroTro.Xamarin.IServices;
using SQLite;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace CRMMobile.Models
{
    /// <summary>
    /// Stored in the HATENDIMENTOBASE table; the company, location and ticket key comes from
    /// TicketBase.
    /// </summary>
    [Table("HATENDIMENTOBASE")]
    public class AtendimentoBaseModel : TicketBase
    {
        private bool _hasAdditionalInformation;
        private int _heightRowAdditional;
        private bool _itemselected;
        private DateTime? _firstDiscussionDate;

        public DateTime? StartDate { get; set; }
        public int TicketWorkFlowCode { get; set; }
        public string TicketWorkFlowName { get; set; }
        public string Topic { get; set; }
        public string Status { get; set; }
        public string ResponsableUserId { get; set; }
        public bool HasSolution { get; set; }
        public DateTime? DateSolution { get; set; }
        public bool HasAdditionalInformation
        {
            get
            {
                return this._hasAdditionalInformation;
            }
            set
            {
                // Clearing the flag also stores a height of 0. Both names are then announced, so a
                // bound row resizes whichever way the flag moved.
                this._hasAdditionalInformation = value;
                if (!this._hasAdditionalInformation)
                {
                    this.HeightRowAdditional = 0;
                }
                this.NotifyPropertyChanged("HeightRowAdditional");
                this.NotifyPropertyChanged("HasAdditionalInformation");
            }
        }
        public int HeightRowAdditional
        {
            get
            {
                // Derived from HasAdditionalInformation on every read: 60 when true, 0 when false.
                if (this.HasAdditionalInformation)
                {
                    return 60;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                this._heightRowAdditional = value;
                this.NotifyPropertyChanged("HeightRowAdditional");
            }
        }
        public int HeightRowSolution
        {
            get
            {
                // 65 when HasSolution is true, otherwise 0, which collapses the solution row.
                if (this.HasSolution)
                {
                    return 65;
                }
                else
                {
                    return 0;
                }
            }
        }
        public bool IsCancel
        {
            get
            {
                // Exact, case-sensitive match on "C"; a null Status gives false.
                return this.Status == "C";
            }
        }

        public DateTime? ClosedDate { get; set; }
        public CRMGrauDificuldadeAtendimento DifficultyLevel { get; set; }
        public CRMPrioridadeAtendimento TicketPriority { get; set; }
        public string RequestDescription { get; set; }
        public DateTime? ScheduleDate { get; set; }
        public DateTime? ExpectedFinishDate { get; set; }
        public DateTime? ActualFinishDate { get; set; }
        public DateTime? LastTicketTransferDate { get; set; }
        public int? TaskCode { get; set; }
        public string TaskName { get; set; }
        public DateTime? AlarmDate { get; set; }
        public string RequestId { get; set; }

        public RequestClas[] Request { get; set; }

        public string RequestName
        {
            get
            {
                // Only the first element's Name is used; a null or empty Request gives an empty
                // string.
                if (this.Request != null && this.Request.Length > 0)
                    return this.Request[0].Name;
                else
                    return string.Empty;
            }
        }

        public int? SameTask { get; set; }

        /// <summary>
        /// Delegates to CrmDescriptions, so an unknown or null Status shows as an empty string.
        /// </summary>
        public string StatusDescription => CrmDescriptions.GetStatusDescription(this.Status);

        public string LabelTotalAttachments
        {
            get
            {
                // TotalAttachments is a decimal. Exactly 1 picks the singular format; any other
                // positive value, such as 2 or 1.5, picks the plural one; 0 or less gives
                // CrmLabelNenhumAnexo.
                if (this.TotalAttachments > 0)
                {
                    if (this.TotalAttachments.Equals(1))
                    {
                        return string.Format(AppResource.CrmLabelTotalAnexo, this.TotalAttachments);
                    }
                    else
                    {
                        return string.Format(AppResource.CrmLabelTotalAnexos, this.TotalAttachments);
                    }
                }
                else
                {
                    return AppResource.CrmLabelNenhumAnexo;
                }
            }
        }

        public string LabelCountFileAttachments
        {
            get
            {
                if (this.TotalAttachments > 0)
                {
                    // Example: 3 gives "3". The conversion follows the current culture's number
                    // format.
                    return Convert.ToString(this.TotalAttachments);
                }
                else
                {
                    return AppResource.CrmLabelNenhum;
                }
            }
        }
        public string LabelFileDescription
        {
            get
            {
                // Both 0 and 1 take the singular CrmLabelArquivo; only values above 1 take
                // CrmLabelArquivos.
                if (this.TotalAttachments <= 1)
                {
                    return AppResource.CrmLabelArquivo;
                }
                else
                {
                    return AppResource.CrmLabelArquivos;
                }
            }
        }

        public Color LabelTotalAttachmentsColor
        {
            get
            {
                // Positive counts get #0C9ABE as is. Zero or less gets #6d7278 lightened by 0.3
                // luminosity, matching the dimmed case of AttachmentsOpacity.
                if (this.TotalAttachments > 0)
                {
                    return Color.FromHex("#0C9ABE");
                }
                return Color.FromHex("#6d7278").AddLuminosity(0.3);
            }
        }
        public decimal AttachmentsOpacity
        {
            get
            {
                // Full opacity when there are attachments and 0.4 when there are none.
                if (this.TotalAttachments > 0)
                {
                    return 1;
                }
                return 0.4M;
            }
        }

        public string DifficultyLevelDescription
        {
            get
            {
                // Any value outside the three mapped levels gives an empty string.
                switch (this.DifficultyLevel)
                {
                    case CRMGrauDificuldadeAtendimento.gdaBaixo:
                        {
                            return AppResource.CrmLabeLgdaBaixo;
                        }
                    case CRMGrauDificuldadeAtendimento.gdaMedio:
                        {
                            return AppResource.CrmLabeLgdaMedio;
                        }
                    case CRMGrauDificuldadeAtendimento.gdaAlto:
                        {
                            return AppResource.CrmLabeLgdaAlto;
                        }
                    default:
                        {
                            return string.Empty;
                        }
                }
            }
        }

        public Color PriorityBackGroundColor
        {
            get
            {
                // Each of the four priorities has its own background; any other value gives
                // Transparent.
                switch (this.TicketPriority)
                {
                    case CRMPrioridadeAtendimento.paAlta:
                        {
                            return Color.FromHex("#EA9B3E");
                        }
                    case CRMPrioridadeAtendimento.paBaixa:
                        {
                            return Color.FromHex("#00B28E");
                        }
                    case CRMPrioridadeAtendimento.paNormal:
                        {
                            return Color.FromHex("#FFE877");
                        }
                    case CRMPrioridadeAtendimento.paUrgente:
                        {
                            return Color.FromHex("#C64840");
                        }
                    default:
                        {
                            return Color.Transparent;
                        }
                }
            }
        }

        public Color PriorityTextColor
        {
            get
            {
                // Only paNormal gets the #4A5C60 text color; every other value, unmapped ones
                // included, gets white.
                if (this.TicketPriority == CRMPrioridadeAtendimento.paNormal)
                {
                    return Color.FromHex("#4A5C60");
                }
                else
                {
                    return Color.White;
                }

            }
        }
        public bool AtendimentoUrgente
        {
            get
            {
                // True whenever an alarm date is set, regardless of TicketPriority.
                return this.AlarmDate.HasValue;
            }
        }

        public decimal HasAtachment { get; set; }
        public bool TemAnexo
        {
            get
            {
                // Convert.ToBoolean on a decimal is true for any non-zero value, so 0.5 counts as
                // having an attachment. This flag is independent of TotalAttachments.
                return Convert.ToBoolean(this.HasAtachment);
            }
        }
        public bool NaoTemAnexo
        {
            get
            {
                return !Convert.ToBoolean(this.HasAtachment);
            }
        }

        public bool ItemSelected
        {
            get
            {
                return this._itemselected;
            }
            set
            {
                // Example: with IsProcessed false, selecting gives #FFCCCC. Deselecting sets
                // IsProcessed to true, so selecting again gives the lightened #0C9ABE instead.
                this._itemselected = value;
                if (this._itemselected)
                {
                    if (this.IsProcessed == false)
                    {
                        this.CardColor = Color.FromHex("#FFCCCC");
                    }
                    else
                    {
                        this.CardColor = Color.FromHex("#0C9ABE").AddLuminosity(0.5);
                    }
                }
                else
                {
                    this.IsProcessed = true;
                    this.NotifyPropertyChanged("IsProcessed");

                    this.CardColor = Color.FromHex("#FFFFFF");
                }

                // CardColor has a private setter and both check colors are derived from
                // ItemSelected, so all of them are announced here for bindings to pick up.
                this.NotifyPropertyChanged("CardColor");
                this.NotifyPropertyChanged("ItemSelected");
                this.NotifyPropertyChanged("CheckBackGroundColor");
                this.NotifyPropertyChanged("CheckBorderColor");
            }
        }

        public ICommand CheckedItem
        {
            get
            {
                // Each read builds a new Command that toggles ItemSelected; its can-execute check
                // always returns true.
                return new Command(() =>
                {
                    ItemSelected = !ItemSelected;
                },
                () =>
                {
                    return true;
                });
            }
        }

        public Color CheckBackGroundColor
        {
            get
            {
                if (this.ItemSelected)
                {
                    return Color.FromHex("#0C9ABE");
                }
                else
                {
                    return Color.White;
                }
            }
        }

        public Color CheckBorderColor
        {
            get
            {
                if (this.ItemSelected)
                {
                    return Color.FromHex("#0C9ABE");
                }
                else
                {
                    return Color.FromHex("#000000").AddLuminosity(0.5);
                }
            }
        }

        /// <summary>
        /// Starts true, so unless a caller sets it to false, selecting uses the lightened #0C9ABE
        /// card color.
        /// </summary>
        public bool IsProcessed { get; set; } = true;
        public decimal TotalAttachments { get; set; }
        public Color CardColor { get; private set; }

        public string TicketPriorityDescription
        {
            get
            {
                switch (this.TicketPriority)
                {
                    case CRMPrioridadeAtendimento.paAlta:
                        {
                            // Each label is upper-cased using the current culture.
                            return AppResource.CrmLabelPaAlta.ToUpper();
                        }
                    case CRMPrioridadeAtendimento.paBaixa:
                        {
                            return AppResource.CrmLabelPaBaixa.ToUpper();
                        }
                    case CRMPrioridadeAtendimento.paNormal:
                        {
                            return AppResource.CrmLabelPaNormal.ToUpper();
                        }
                    case CRMPrioridadeAtendimento.paUrgente:
                        {
                            return AppResource.CrmLabelPaUrgente.ToUpper();
                        }
                    default:
                        {
                            return string.Empty;
                        }
                }
            }
        }

        #region Descussão
        public DateTime? FirstDiscussionDate
        {
            get { return this._firstDiscussionDate; }
            set
            {
                // Notifies only on an actual change. It also announces
                // FirstDiscussionDateDescription, because that text is computed from this date.
                if (this._firstDiscussionDate != value)
                {
                    this._firstDiscussionDate = value;
                    NotifyPropertyChanged("FirstDiscussionDate");
                    NotifyPropertyChanged("FirstDiscussionDateDescription");
                }
            }
        }

        private string _firstDiscussionDateDescription = string.Empty;

        public string FirstDiscussionDateDescription
        {
            get
            {
                // Recomputed on every read and written back to the field, so a value assigned
                // through the setter lasts only until the next read.
                if (this.FirstDiscussionDate != null)
                {

                    System.TimeSpan? dias = System.DateTime.Today - this.FirstDiscussionDate.Value.Date;

                    // The full timestamp is compared against midnight today. Example, with today
                    // the 10th: the 10th at 08:00 gives CrmLabelIniciadaHoje; the 9th gives 1 day
                    // and CrmLabelIniciadaOntem; the 7th gives 3 days, formatted into
                    // CrmLabelIniciadaADias. A date at exactly midnight today is not later than
                    // Today, so it gives 0 days and also CrmLabelIniciadaOntem.
                    if (this.FirstDiscussionDate > System.DateTime.Today)
                    {
                        this._firstDiscussionDateDescription = AppResource.CrmLabelIniciadaHoje;
                    }
                    else
                    {
                        if (dias.Value.Days < 2)
                        {
                            this._firstDiscussionDateDescription = AppResource.CrmLabelIniciadaOntem;
                        }
                        else
                        {
                            this._firstDiscussionDateDescription = string.Format(AppResource.CrmLabelIniciadaADias, dias.Value.Days);
                        }
                    }
                }
                else
                {
                    this._firstDiscussionDateDescription = AppResource.CrmLabelNenhuma;
                }

                return this._firstDiscussionDateDescription;
            }
            set
            {
                this._firstDiscussionDateDescription = value;
                NotifyPropertyChanged("FirstDiscussionDateDescription");
            }
        }
        public int QuantityDiscussion { get; set; }

        public bool HasDiscussion
        {
            get
            {
                return this.QuantityDiscussion > 0;
            }
        }

        public int HeightRowUsersName
        {
            get
            {
                // 35 when the ticket has discussion entries and 0 otherwise, which hides the users
                // row.
                if (this.HasDiscussion)
                {
                    return 35;
                }
                else
                {
                    return 0;
                }
            }
        }

        public Color LabelQuantityDiscussionColor
        {
            get
            {
                // Same color pair as LabelTotalAttachmentsColor, keyed on HasDiscussion instead.
                if (this.HasDiscussion)
                {
                    return Color.FromHex("#0C9ABE");
                }
                return Color.FromHex("#6d7278").AddLuminosity(0.3);
            }
        }
        public int QuantityUsersInDiscussion { get; set; }
        public decimal DiscussionOpacity
        {
            get
            {
                // Same 1 or 0.4 scheme as AttachmentsOpacity, keyed on QuantityDiscussion.
                if (this.QuantityDiscussion > 0)
                {
                    return 1;
                }
                return 0.4M;
            }
        }
        #endregion

        #region Finalizar Atendimento

        public int QuantityParameterFields { get; set; }
        public int QuantityComplementaryFields { get; set; }
        
        public int CompanyIdAttendantSelectedByUser { get; set; }
        public int AttendantCodeSelectedByUser { get; set; }
        #endregion

        public static AtendimentoBaseModel Deserialize(string jsonAtend)
        {
            try
            {
                // Any parse error is rethrown as an ArgumentException with the resource message
                // and the original message text; the original exception is not attached.
                return JsonConvert.DeserializeObject<AtendimentoBaseModel>(jsonAtend);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(
                    string.Format(
                        CRMMobile.Resx.AppResource.CrmErroDeseralizarRetornoAPI, ex.Message
                        )
                    );
            }
        }

        public static async Task<AtendimentoBaseModel> GetTicketAsync(int companyId, int locationId, int ticketId, string filtro)
        {
            APICRMService _APICRMService = new APICRMService();
            // The key is joined with pipes, matching TicketBase.Id. For company 1, location 2 and
            // ticket 3 the path ends in Tickets/1|2|3. Request is expanded so that RequestName can
            // read it.
            string urlComplement
                = string.Format("API/construction-projects/v1/Tickets/{0}|{1}|{2}?Expand=Request ", companyId, locationId, ticketId);

            ApiServiceParams apiParams = APICRMService.SetApiServiceParams("", "", urlComplement);

            // A null or empty filter leaves the query filter unset.
            if (!string.IsNullOrEmpty(filtro))
                apiParams.ParamsQuery.Filters = filtro;

            var atendApiReturn = await _APICRMService.CRMApiServiceAccess(apiParams);

            AtendimentoBaseModel atend = new AtendimentoBaseModel();

            // On success the body becomes the model, and a malformed body throws from Deserialize.
            // On failure a blank model is returned carrying FAILURE and the service message, so
            // callers check ConnectionStatus rather than testing for null.
            if (atendApiReturn.Success)
            {
                atend = Deserialize(atendApiReturn.Message);
            }
            else
            {
                atend.ConnectionStatus = ConnectionStatusEnum.FAILURE;
                atend.Message = atendApiReturn.Message;
            }

            return atend;
        }
        public static async Task<AtendimentoBaseModel> GetTicketTaskNameAsync(int companyId, int locationId, int ticketId, string filtro = null)
        {
            APICRMService _APICRMService = new APICRMService();
            string urlComplement
                = string.Format("API/construction-projects/v1/Tickets/{0}|{1}|{2}?Expand=Request ", companyId, locationId, ticketId);

            ApiServiceParams apiParams = APICRMService.SetApiServiceParams("", "", urlComplement);

            if (!string.IsNullOrEmpty(filtro))
                apiParams.ParamsQuery.Filters = filtro;

            // Restricts the requested fields to TaskName.
            apiParams.ParamsQuery.Fields = "TaskName";
            var atendApiReturn = await _APICRMService.CRMApiServiceAccess(apiParams);

            AtendimentoBaseModel atend = new AtendimentoBaseModel();

            // Unlike GetTicketAsync, a failed call returns the blank model without setting
            // ConnectionStatus or Message.
            if (atendApiReturn.Success)
            {
                atend = Deserialize(atendApiReturn.Message);
            }
            return atend;

        }
    }
    /// <summary>
    /// One element of the expanded Request list; RequestName reads only the first.
    /// </summary>
    public class RequestClas
    {
        public string RequestId { get; set; }
        public string Name { get; set; }
    }
    public static class CrmDescriptions
    {
        public static string GetStatusDescription(string status)
        {
            // Exact, case-sensitive single-letter codes; any other value, null included, gives an
            // empty string.
            switch (status)
            {
                case "A":
                    {
                        return AppResource.CrmLabelSaEmAndamento;
                    }
                case "R":
                    {
                        return AppResource.CrmLabelSaConcluido;
                    }
                case "O":
                    {
                        return AppResource.CrmLabelSaConcluidoAConf;
                    }
                case "F":
                    {
                        return AppResource.CrmLabelSaConfirmado;
                    }
                case "U":
                    {
                        return AppResource.CrmLabelSaConcluidoAut;
                    }
                case "V":
                    {
                        return AppResource.CrmLabelSaAvaliado;
                    }
                case "G":
                    {
                        return AppResource.CrmLabelSaAgendado;
                    }
                case "E":
                    {
                        return AppResource.CrmLabelSaAgendadoResp;
                    }
                case "T":
                    {
                        return AppResource.CrmLabelSaAguardando3os;
                    }
                case "C":
                    {
                        return AppResource.CrmLabelSaCancelado;
                    }
                case "D":
                    {
                        return AppResource.CrmLabelSaDespertado;
                    }
                default:
                    {
                        return string.Empty;
                    }
            }
        }
    }
    /// <summary>
    /// One page of tickets as deserialized: items, plus hasNext and total. Deserialize rethrows
    /// parse errors as an ArgumentException with the resource message.
    /// </summary>
    public class AtendimentoBaseResult
    {
        public bool hasNext { get; set; }
        public int total { get; set; }
        public AtendimentoBaseModel[] items { get; set; }
        public static AtendimentoBaseResult Deserialize(string resultJson)
        {
            try
            {
                return JsonConvert.DeserializeObject<AtendimentoBaseResult>(resultJson);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(
                    string.Format(
                        CRMMobile.Resx.AppResource.CrmErroDeseralizarRetornoAPI, ex.Message
                        )
                    );
            }
        }
    }
}
