/*
 * A single tax line: tax id, abbreviation, amount, base amount and calculated tax.
 */
namespace CRMMobile.Models
{
    public class CartViewTax
    {
        public byte TaxId { get; set; }
        public string Abbreviation { get; set; }
        public decimal Amount { get; set; }
        public decimal AmountBase { get; set; }
        public decimal TaxCalculated { get; set; }
    }
}
