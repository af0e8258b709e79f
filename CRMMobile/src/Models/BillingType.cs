/*
 * Billing type record: a byte id, description, short name and enum name.
 */
namespace CRMMobile.Models
{
    public class BillingType 
    {
        public byte BillingTypeId { get; set; }
        public string Description { get; set; }
        public string ShortName { get; set; }
        public string EnumName { get; set; }
    }
}
