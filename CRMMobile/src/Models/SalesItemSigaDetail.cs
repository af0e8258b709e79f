/*
 * One item associated with a group: its id, description, order, amount, payment and type enums,
 * and serial number.
 */
namespace CRMMobile.Models
{
    public class SalesItemSigaDetail
    {
        public int SalesItemId { get; set; }
        public string SalesItemDescription { get; set; }
        public int Order { get; set; }
        public decimal Amount { get; set; }
        public string SIPaymentTypeEnum { get; set; }
        public string SerialNumber { get; set; }
        public string SalesItemTypeEnum { get; set; }
    }
}
