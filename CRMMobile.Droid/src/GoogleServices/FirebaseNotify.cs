using Android.App;
using Android.OS;
using Android.Util;
using CRMMobile.Resx;
namespace CRMMobile.Droid.GoogleServices
{
    public static class FirebaseNotify
    {
        public static void CreateNotificationChannel(Activity act, string channelId, string chanelName)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                // Notification channels are new in API 26 (and not a part of the
                // support library). There is no need to create a notification
                // channel on older versions of Android.
                return;
            }

            // Recreating a channel with an existing id does not add a duplicate; the platform
            // keeps the original channel's importance.
            var notificationManager = (NotificationManager)act.GetSystemService(Android.Content.Context.NotificationService);

            // Max importance lets task notifications appear as heads-up alerts; users can lower it
            // later in settings.
            var channel = new NotificationChannel(channelId, chanelName, NotificationImportance.Max)
            {
                Description = AppResource.CrmLabelMensagensReferenteTarefas,
            };
            notificationManager.CreateNotificationChannel(channel);
        }
    }
}
