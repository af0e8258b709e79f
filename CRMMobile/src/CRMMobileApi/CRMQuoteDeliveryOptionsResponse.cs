/*
 * Base status plus a list of QuoteDeliveryOptions items, initialized empty so the property is not
 * null before assignment.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMQuoteDeliveryOptionsResponse: CRMBaseResponse
    {
        public List<QuoteDeliveryOptions> QuoteDeliveryOptions { get; set; } = new List<QuoteDeliveryOptions>();
    }
}
