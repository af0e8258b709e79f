/*
 * Declares a short or long toast duration, and a device contract for getting a unique id, showing
 * toasts and checking or opening notification settings.
 */
namespace CyroTro.Xamarin
{
    public enum SOLRITRAToastLengthEnum
    {
        Short,
        Long
    }

    public interface IDeviceManager
    {
        string GetUniqueId();
        
        void ShowMessageToast(string message, SOLRITRAToastLengthEnum toastLength);

        void OpenAppNotificationSettings();

        bool AreNotificationsEnable();
    }
}
