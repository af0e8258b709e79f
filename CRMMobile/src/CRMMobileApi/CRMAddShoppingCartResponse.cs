/*
 * Base status plus a ShoppingCart that starts as an empty instance rather than null.
 */
using CRMMobile.Models;

namespace CRMMobile.CRMMobileApi
{
    public class CRMAddShoppingCartResponse: CRMBaseResponse
    {
        public ShoppingCart ShoppingCart { get; set; } = new ShoppingCart();
    }
}
