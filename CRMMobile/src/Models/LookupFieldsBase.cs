/*
 * Lookup settings shared by field view models and search bodies: SQL codes, key fields, lookup
 * fields and company field, copied into lookup search requests.
 */
namespace CRMMobile.Models
{
    public class LookupFieldsBase : BaseModel
    {
        public string CompanySqlCode { get; set; }
        public string SqlCode { get; set; }
        public int FieldOrigin { get; set; }
        public string KeyFields { get; set; }
        public string LookupKeyFields { get; set; }
        public string LookupField { get; set; }
        public string LookupMainField { get; set; }
        public string CompanyField { get; set; }
    }
}
