namespace CRMMobile.Views
{
    public partial class CustomerPage
    {
    }
}
