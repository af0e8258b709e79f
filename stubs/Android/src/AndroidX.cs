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
                // The stub throws at Build when no small icon is set. Android's
                // NotificationCompat.Builder.build does not check this; the same exception comes
                // only when the notification is posted.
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
            // Every file maps to files/ plus its escaped name, whatever its folder, whereas the
            // real FileProvider builds the path from the provider's paths XML. When the manifest
            // declares no provider, HasProvider accepts any authority, where Android throws.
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

namespace AndroidX.AppCompat.Widget
{
    /// <summary>The action bar: its menu holds one item for each toolbar item of the page shown (device side: FormsScreen).</summary>
    public class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Android.Content.Context context) : base(context) { }

        public Android.Views.IMenu Menu { get; } = new Android.StandIn.ToolbarMenu();
    }
}

namespace Android.StandIn
{
    /// <summary>The toolbar's menu: an item per Xamarin.Forms toolbar item, with the item's icon.</summary>
    public sealed class ToolbarMenu : Android.Views.IMenu
    {
        public sealed class Item : Android.Views.IMenuItem
        {
            public Xamarin.Forms.ToolbarItem ToolbarItem { get; internal set; }
            public Android.Graphics.Drawables.Drawable Icon { get; private set; }
            public Android.Views.IMenuItem SetIcon(Android.Graphics.Drawables.Drawable icon) { Icon = icon; return this; }
        }

        readonly System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();

        public int Size() => items.Count;
        public Android.Views.IMenuItem GetItem(int index) => items[index];
        public Item Find(Xamarin.Forms.ToolbarItem toolbarItem) => items.Find(i => i.ToolbarItem == toolbarItem);

        /// <summary>Rebuilt when another set of toolbar items shows, as Android recreates the options menu.</summary>
        public void Show(System.Collections.Generic.IList<Xamarin.Forms.ToolbarItem> toolbarItems)
        {
            if (items.Count == toolbarItems.Count && items.TrueForAll(i => toolbarItems.Contains(i.ToolbarItem))) return;
            items.Clear();
            foreach (var t in toolbarItems)
                items.Add(new Item { ToolbarItem = t }.SetIcon(t.IconImageSource == null ? null : new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.White)) as Item);
        }
    }
}
