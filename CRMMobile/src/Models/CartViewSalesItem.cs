/*
 * Sales item as the cart shows it, mostly descriptive text for type, transport, billing and
 * payment, plus an id and currency.
 */
namespace CRMMobile.Models
{
    public class CartViewSalesItem
    {
        public int SalesItemId { get; set; }
        public string Description { get; set; }
        public string ShortName { get; set; }
        public string SetSalesItemTypeEnum { get; set; }
        public string ServiceDescription { get; set; }
        public string SalesItemTypeDesc { get; set; }
        public string SITransportTypeDesc { get; set; }
        public string BillingTypeDesc { get; set; }
        public string SIPaymentTypeDesc { get; set; }
        /// <summary>
        /// Starts as an empty currency object, so Currency is not null unless a null is assigned.
        /// </summary>
        public CartViewSalesItemCurrency Currency { get; set; } = new CartViewSalesItemCurrency();
    }
}
