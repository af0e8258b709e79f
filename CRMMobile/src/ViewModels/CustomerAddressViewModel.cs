/*
 * Declares a customer address view model with no members beyond its constructor.
 */
namespace CRMMobile.ViewModels
{
    public class CustomerAddressViewModel
    {
        public CustomerAddressViewModel()
        {
        }
    }
}
