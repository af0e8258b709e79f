/*
 * Sales item payment type: a short id, description and enum name.
 */
namespace CRMMobile.Models
{
    public class SalesItemPaymentType
    {
        public short SIPaymentTypeId { get; set; }
        public string Description { get; set; }
        public string EnumName { get; set; }
    }
}
