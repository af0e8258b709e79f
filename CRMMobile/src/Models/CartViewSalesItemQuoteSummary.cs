/*
 * Summary of the whole cart: total, subtotal, discounts, taxes and grand total. It also holds a
 * per-tax breakdown and a per-payment-type breakdown.
 */
using System.Collections.Generic;

namespace CRMMobile.Models
{
    public class CartViewSalesItemQuoteSummary
    {
        public decimal Total { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Discounts { get; set; }
        public decimal Taxes { get; set; }
        public decimal GrandTotal { get; set; }
        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public List<CartViewTax> TaxSummaryDetailed { get; set; } = new List<CartViewTax>();
        public List<CartViewPaymentTypeOverview> PaymentTypesOverview { get; set; } = new List<CartViewPaymentTypeOverview>();

    }
}
