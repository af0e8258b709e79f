/*
 * Sales item as listed for selection, with currency, service, amount, and payment and type enum
 * names.
 */
namespace CRMMobile.Models
{
    public class SalesItem
    {
        public int SalesItemId { get; set; }
        public string SalesItemDescription { get; set; }
        public byte CurrencyId { get; set; }
        public string CurrencyDescription { get; set; }
        public byte ServiceId { get; set; }
        public string ServiceDescription { get; set; }
        public decimal Amount { get; set; }
        public string SIPaymentTypeEnum { get; set; }
        public string SalesItemTypeEnum { get; set; }
    }
}
