namespace CRMMobile.ViewModels
{
    /// <summary>
    /// View model of the change-password page kept on MainViewModel.
    /// </summary>
    public class ChangePasswordViewModel : BaseViewModel
    {
    }
}
