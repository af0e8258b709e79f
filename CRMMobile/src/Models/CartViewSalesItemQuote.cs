/*
 * One quoted sales item line in the cart view. It carries the line's ids for links to parent line,
 * billing account, subscription, address and customer, along with quantity, frequency, unit
 * amount, nominal, percentage and automatic discounts, and the resulting tax, subtotal and total
 * amounts. No arithmetic happens here; each amount holds whatever value is assigned to it.
 */
using System.Collections.Generic;

namespace CRMMobile.Models
{
    public class CartViewSalesItemQuote
    {
        public int QSIId { get; set; }
        public int QSIParentId { get; set; }
        public int BillingAccountId { get; set; }
        public int SubscriptionParentId { get; set; }
        public int AddressId { get; set; }
        public decimal DiscountNominal { get; set; }
        public decimal DiscountPercentage { get; set; }
        public int Frecuency { get; set; }
        public int Quantity { get; set; }
        public decimal AmountSingle { get; set; }
        public decimal DiscountPctAuto { get; set; }
        public int SIPaymentTypeId { get; set; }
        public string SIPaymentTypeDesc { get; set; }
        public int CustomerId { get; set; }
        public decimal TaxTotalAmount { get; set; }
        public decimal Amount { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Total { get; set; }
        public decimal DiscountPercentageAmount { get; set; }
        public decimal DiscountTotal { get; set; }
        public decimal DiscountPctAutoAmount { get; set; }
        /// <summary>
        /// SalesItem and Taxes start as empty objects, so code reading them needs no null check
        /// unless a null is assigned.
        /// </summary>
        public CartViewSalesItem SalesItem { get; set; } = new CartViewSalesItem();
        public List<CartViewTax> Taxes { get; set; } = new List<CartViewTax>();
        public bool IsVisible { get; set; }
        public string SerialNumber { get; set; }
    }
}
