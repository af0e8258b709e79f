/*
 * Request data for a subscription; BillingTypeId and CurrencyId are bytes, so they range 0 to 255,
 * while the person, sales item and quote ids are ints.
 */
namespace CRMMobile.CRMMobileApi
{
    public class SubscriptionInput
    {
        public byte BillingTypeId { get; set; }
        public byte CurrencyId { get; set; }
        public int PersonId { get; set; }
        public int SalesItemId { get; set; }
        public int QuoteId { get; set; }
    }
}
