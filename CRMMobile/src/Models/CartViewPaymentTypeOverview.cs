/*
 * Totals for a single payment type: subtotal, taxes and total, as decimals.
 */
namespace CRMMobile.Models
{
    public class CartViewPaymentTypeOverview
    {
        public string PaymentTypeTitle { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Taxes { get; set; }
        public decimal Total { get; set; }
    }
}
