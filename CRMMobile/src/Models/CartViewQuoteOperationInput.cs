/*
 * Selects the cart quote view, written by member name into the cartviewquote path.
 */
namespace CRMMobile.Models
{
    public enum CartViewQuoteOperationInput
    {
        Summary,
        Details,
    }
}
