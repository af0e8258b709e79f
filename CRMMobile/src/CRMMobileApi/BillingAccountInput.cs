/*
 * Billing type and currency codes for a person's billing account request.
 */
namespace CRMMobile.CRMMobileApi
{
    public class BillingAccountInput
    {
        public byte BillingTypeId { get; set; }
        public byte CurrencyId { get; set; }
        public int PersonId { get; set; }
    }
}
