/*
 * Base status plus a short DeliveryId, which stays 0 when never set.
 */
namespace CRMMobile.CRMMobileApi
{
    public class CRMQuoteDeliveryResponse: CRMBaseResponse
    {
        public short DeliveryId { get; set; }
    }
}
