/*
 * Shopping cart, identified only by its quote id.
 */
namespace CRMMobile.Models
{
    public class ShoppingCart
    {
        public int QuoteId { get; set; }
    }
}
