/*
 * Request data naming a quote by id, the delivery option as text, and the acting user by both name
 * and id.
 */
namespace CRMMobile.CRMMobileApi
{
    public class SetQuoteDeliveryInput
    {
        public int QuoteId { get; set; }
        public string DeliveryOption { get; set; }
        public string UserName { get; set; }
        public int UserId { get; set; }
    }
}
