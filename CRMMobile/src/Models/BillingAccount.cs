/*
 * Billing account record with currency, plus a combined label for display.
 */
namespace CRMMobile.Models
{
    public class BillingAccount
    {
        public int BillingAccountId { get; set; }
        public string Description { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// Id, two spaces, then description; for example, 15 and "Main" give "15  Main".
        /// </summary>
        public string BillingAccountIdWithDescription { get => $"{BillingAccountId}  {Description}"; }
    }
}
