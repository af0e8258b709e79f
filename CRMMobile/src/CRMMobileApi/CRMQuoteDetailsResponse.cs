/*
 * Base status plus a list of QuoteDetails items, initialized empty rather than null.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMQuoteDetailsResponse: CRMBaseResponse
    {
        public List<QuoteDetails> QuoteDetailsList { get; set; } = new List<QuoteDetails>();
    }
}
