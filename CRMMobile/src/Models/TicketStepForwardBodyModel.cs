/*
 * Request body for moving a ticket to its next step. TicketBase supplies the ticket key, Origin
 * defaults to "A" and StepSolution to empty, and the nullable codes stay null unless set.
 */
namespace CRMMobile.Models
{
    public class TicketStepForwardBodyModel : TicketBase
    {
        public string Origin { get; set; } = "A";
        public int? NextStepCode { get; set; }
        public int? CompanyAttendantCode { get; set; }
        public int? AttendantCode { get; set; }
        public string[] ActionsTask { get; set; }
        public int? CauseCode { get; set; }
        public string StepSolution { get; set; } = string.Empty;
        public int? FlowsStepCode { get; set; }
        public bool IsNewCustomerContact { get; set; }
    }
}
