/*
 * Declares a BaseViewModel-derived customer email view model with only an empty constructor.
 */
namespace CRMMobile.ViewModels
{
    public class CustomerEmailViewModel : BaseViewModel
    {
        public CustomerEmailViewModel()
        {
        }
    }
}
