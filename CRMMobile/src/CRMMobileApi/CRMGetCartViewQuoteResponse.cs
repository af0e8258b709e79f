/*
 * Carries a quote summary, its detail lines and a QuoteInfoResume together, each starting as an
 * empty instance; it uses named properties where the separate summary and details responses use
 * the generic Value.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMGetCartViewQuoteResponse: CRMBaseResponse
    {
        public CartViewSalesItemQuoteSummary QuoteSummary { get; set; } = new CartViewSalesItemQuoteSummary();

        public List<CartViewSalesItemQuote> QuoteDetails { get; set; } = new List<CartViewSalesItemQuote>();

        public QuoteInfoResume QuoteInfoResume { get; set; } = new QuoteInfoResume();
    }
}
