// Stand-in for the Xamarin.AndroidX packages (Core, AppCompat, CardView): only the members CRMMobile.Droid and CyroTro.Droid use.
using System;
using Android.App;
using Android.Content;
using Android.StandIn;

namespace AndroidX.Core.App
{
    public class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification();

            public Builder(Context context, string channelId) => n.ChannelId = channelId;

            public Builder SetSmallIcon(int icon) { n.SmallIcon = icon; return this; }
            public Builder SetBadgeIconType(int icon) { n.BadgeIconType = icon; return this; }
            public Builder SetContentTitle(string title) { n.Title = title; return this; }
            public Builder SetContentText(string text) { n.Text = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }

            public Notification Build()
            {
                if (n.SmallIcon == 0) throw new Java.Lang.IllegalArgumentException("Invalid notification (no valid small icon)");
                return new Notification
                {
                    ChannelId = n.ChannelId, Title = n.Title, Text = n.Text, SmallIcon = n.SmallIcon, BadgeIconType = n.BadgeIconType,
                    AutoCancel = n.AutoCancel, ContentIntent = n.ContentIntent,
                };
            }
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        NotificationManagerCompat() { }
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();
        public void Notify(int id, Notification notification) => DeviceHost.Notify(id, notification);
        public void Cancel(int id) => DeviceHost.CancelNotification(id);
        public bool AreNotificationsEnabled() => DeviceHost.NotificationsEnabled;
    }
}

namespace AndroidX.Core.Content
{
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>content://authority/files/name; the authority must be a provider declared in the manifest.</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            if (!DeviceHost.HasProvider(authority))
                throw new Java.Lang.IllegalArgumentException("Couldn't find meta-data for provider with authority " + authority);
            return Android.Net.Uri.Parse("content://" + authority + "/files/" + Uri.EscapeDataString(file.Name));
        }
    }
}

namespace AndroidX.Core.View
{
    public class ViewCompat
    {
        public static void SetElevation(Android.Views.View view, float elevation) => view.Elevation = elevation;
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : Android.Widget.FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public float Radius { get; set; }
        public float CardElevation { get; set; }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity { }
}
