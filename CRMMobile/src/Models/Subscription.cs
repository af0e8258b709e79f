/*
 * Subscription record that links billing account, address, quote, parent sales item and parent
 * subscription. It also exposes a combined label.
 */
namespace CRMMobile.Models
{
    public class Subscription
    {
        public int SubcriptionId { get; set; }
        public int BillingAccountId { get; set; }
        public int AddressId { get; set; }
        public string SubcriptionDesc { get; set; }
        public int QuoteId { get; set; }
        public int SalesItemParentId { get; set; }
        public int QSIId { get; set; }
        public int SubscripcionParentId { get; set; }
        public string SubscripcionOrigin { get; set; }
        /// <summary>
        /// Description, a space, then id; for example, "Internet" and 42 give "Internet 42".
        /// </summary>
        public string SubscriptionDescWithSubscriptionId { get => $"{SubcriptionDesc} {SubcriptionId}"; }
    }
}
