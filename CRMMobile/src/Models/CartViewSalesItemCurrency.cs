/*
 * Currency record: int id, description and display symbol.
 */
namespace CRMMobile.Models
{
    public class CartViewSalesItemCurrency
    {
        public int CurrencyId { get; set; }
        public string Description { get; set; }
        public string Symbol { get; set; }
    }
}
