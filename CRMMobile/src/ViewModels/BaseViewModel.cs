using System.Runtime.CompilerServices;

namespace CRMMobile.ViewModels
{
    /// <summary>
    /// Base of the sales view models: the ViewsModel base under the SetValue name they call.
    /// </summary>
    public class BaseViewModel : ViewsModel.BaseViewModel
    {
        protected void SetValue<T>(ref T backingField, T value, [CallerMemberName] string propertyName = "")
        {
            SetProperty(ref backingField, value, propertyName);
        }
    }
}
