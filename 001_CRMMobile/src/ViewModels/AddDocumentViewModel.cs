namespace CRMMobile.ViewModels
{
    /// <summary>
    /// View model of the page that adds a document to a person.
    /// </summary>
    public class AddDocumentViewModel : BaseViewModel
    {
        public AddDocumentViewModel()
        {
        }

        public AddDocumentViewModel(int personId, bool isShoppingCard)
        {
        }
    }
}
