/*
 * Quote summary that pairs ids with their descriptions for currency, NCF type, person type and
 * municipality. It also carries condition and segment as plain text.
 */
namespace CRMMobile.Models
{
    public class QuoteInfoResume
    {
        public int QuoteId { get; set; }
        public int CurrencyId { get; set; }
        public string CurrencyDescription { get; set; }
        public int NCFTypeId { get; set; }
        public string NCFDescription { get; set; }
        public int PersonTypeId { get; set; }
        public string PersonTypeDescription { get; set; }
        public string Condition { get; set; }
        public string Segment { get; set; }
        public int MunicipalityId { get; set; }
        public string MunicipalityDescription { get; set; }
    }
}
