/*
 * Describes one sales item for a person. Price and billing type travel as text, beside numeric
 * currency, billing type, municipality and segment ids, and payment and item types are strings.
 */
namespace CRMMobile.CRMMobileApi
{
    public class SalesItemSIGAInput
    {
        public int PersonId { get; set; }

        public byte CurrencyId { get; set; }

        public int SalesItemId { get; set; }

        public string SalesItemDescription { get; set; }

        public string SalesItemPrice { get; set; }

        public string SalesItemBillingtype { get; set; }

        public byte BillingTypeId { get; set; }

        public short MunicipalityId { get; set; }

        public short BASegmentId { get; set; }

        public string SIPaymentTypeEnum { get; set; }

        public string SalesItemTypeEnum { get; set; }
    }
}
