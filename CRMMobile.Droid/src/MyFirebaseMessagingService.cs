/*
 * Turns each incoming Firebase data message into a system notification that opens MainActivity
 * with the message data as intent extras. It then asks the current page to refresh its
 * notification counter. The notification's title and text come from the "Room" and "body" data
 * keys.
 */
using Firebase.Messaging;
using Android.App;
using Android.Content;
using System;
using System.Collections.Generic;
using System.Linq;
using CRMMobile.Consts;
using AndroidX.Core.App;
using Android.Util;
using CyroTro.Xamarin;
using Xamarin.Forms;
using System.Windows.Input;
using CRMMobile.Views;
using CRMMobile.Views.Home;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using CyroTro;

namespace CRMMobile.Droid
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            SendNotification(message.Data);
        }

        private void SendNotification(IDictionary<string, string> data)
        {
            var intent = new Intent(this, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop);

            // Each data entry becomes a string extra, so MainActivity can later read keys such as
            // "obj" from the tapped notification's intent.
            foreach (var key in data.Keys)
            {
                intent.PutExtra(key, data[key]);
            }

            var rng = new Random();
            // Next(999) adds 0 to 998 to the base ID, so separate messages usually get separate
            // notifications; a repeated value replaces the earlier notification with that ID.
            var notificationId = CRMConstsFirebase.NOTIFICATION_ID + rng.Next(999);

            // The same ID serves as the request code, so each notification keeps its own pending
            // intent with its own extras instead of sharing one.
            var pendingIntent = PendingIntent.GetActivity(this, notificationId, intent, PendingIntentFlags.Immutable);

            // A missing "Room" or "body" key leaves the title or text empty.
            var notificationBuilder = new NotificationCompat.Builder(this, CRMConstsFirebase.CHANNEL_ID)
                                    .SetSmallIcon(Resource.Drawable.ic_stat_name)
                                    .SetBadgeIconType(Resource.Drawable.ic_stat_name)
                                    .SetContentTitle(data.FirstOrDefault(d => d.Key == "Room").Value)
                                    .SetContentText(data.FirstOrDefault(d => d.Key == "body").Value)
                                    .SetAutoCancel(true)
                                    .SetContentIntent(pendingIntent);

            NotificationManagerCompat.From(this).Notify(notificationId, notificationBuilder.Build());

            AtualizarContadorNotificacoes();
        }

        void AtualizarContadorNotificacoes()
        {
            // A null current page fails the type check, so the message goes out only while an
            // AtendimentoBasePage is shown.
            if (SOLRITRAApplication.GetCurrentPage() != null && SOLRITRAApplication.GetCurrentPage() is AtendimentoBasePage)         
                    MessagingCenter.Send(string.Empty, "AtualizarContadorNotificacoes");
        }
    }
}
