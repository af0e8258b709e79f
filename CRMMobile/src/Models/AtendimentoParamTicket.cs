/*
 * Holds one ticket's identifiers and stored value for a field shared across several tickets.
 */
namespace CRMMobile.Models
{
    public class AtendimentoParamTicket
    {
        public string id { get; set; }
        public int CompanyId { get; set; }
        public int LocationId { get; set; }
        public int TickedId { get; set; }
        public string FieldValue { get; set; }
    }
}
