/*
 * Lookup search request body: lookup settings plus search text and company.
 */
namespace CRMMobile.Models
{
    public class BodySearch : LookupFieldsBase
    {
        public string TextSearch { get; set; }
        public int CompanyId { get; set; }
        public string CompanyField { get; set; }
    }
}
