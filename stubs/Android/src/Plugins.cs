// Stand-in for the Android parts of the Xamarin.Firebase.Iid/Messaging, Plugin.CurrentActivity, Plugin.Permissions,
// ZXing.Net.Mobile, CarouselView.FormsPlugin and Xamarin.Essentials packages: only the members CRMMobile.Droid and
// CyroTro.Droid use. QR/bar codes are really encoded by ZXing.Net.
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.StandIn;

namespace Firebase.Iid
{
    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh() { }
    }

    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>This device's registration token (kept in the device folder).</summary>
        public string Token => DeviceHost.FirebaseToken;
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnNewToken(string token) { }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data) => Data = data ?? new Dictionary<string, string>();
        public IDictionary<string, string> Data { get; }
        public string MessageId { get; set; }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        Android.Content.Context AppContext { get; }
        void Init(Android.App.Application application);
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        /// <summary>Follows the activity that was last created, started or resumed, as the plugin's lifecycle callbacks do.</summary>
        sealed class CurrentActivityImplementation : ICurrentActivity, Android.App.Application.IActivityLifecycleCallbacks
        {
            bool registered;
            public Activity Activity { get; set; }
            public Android.Content.Context AppContext => DeviceHost.Application;

            public void Init(Android.App.Application application) => Register(application);

            public void Init(Activity activity, Bundle bundle)
            {
                Activity = activity;
                Register(activity.Application);
            }

            void Register(Android.App.Application application)
            {
                if (registered || application == null) return;
                registered = true;
                application.RegisterActivityLifecycleCallbacks(this);
            }

            internal void Reset() { registered = false; Activity = null; }

            public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => Activity = activity;
            public void OnActivityStarted(Activity activity) => Activity = activity;
            public void OnActivityResumed(Activity activity) => Activity = activity;
            public void OnActivityPaused(Activity activity) { }
            public void OnActivityStopped(Activity activity) { }
            public void OnActivityDestroyed(Activity activity) { if (Activity == activity) Activity = null; }
            public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }
        }

        internal static void Reset() => ((CurrentActivityImplementation)Current).Reset();
    }
}

namespace Plugin.Permissions
{
    /// <summary>Receives the activity's permission results (the request side is Plugin.Permissions' CrossPermissions).</summary>
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public IReadOnlyDictionary<string, Android.Content.PM.Permission> Results => results;
        readonly Dictionary<string, Android.Content.PM.Permission> results = new Dictionary<string, Android.Content.PM.Permission>();

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            lock (results)
                for (int i = 0; i < permissions.Length && i < grantResults.Length; i++)
                    results[permissions[i]] = grantResults[i];
        }
    }
}

namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
        /// <summary>
        /// Empty here, so the results are dropped; ZXing.Net.Mobile's handler passes them on to the
        /// scanner's pending camera permission request.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults) { }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>Readies the scanner view; may be called any number of times.</summary>
        public static void Init() => IsInitialized = true;
    }
}

namespace ZXing.Mobile
{
    public class BarcodeWriter : ZXing.BarcodeWriter<global::Android.Graphics.Bitmap> { }

    /// <summary>Draws the encoded matrix into a Bitmap: set modules black, the rest white.</summary>
    public class BitmapRenderer : ZXing.Rendering.IBarcodeRenderer<global::Android.Graphics.Bitmap>
    {
        public global::Android.Graphics.Color Foreground { get; set; } = global::Android.Graphics.Color.Black;
        public global::Android.Graphics.Color Background { get; set; } = global::Android.Graphics.Color.White;

        public global::Android.Graphics.Bitmap Render(ZXing.Common.BitMatrix matrix, ZXing.BarcodeFormat format, string content) =>
            Render(matrix, format, content, null);

        public global::Android.Graphics.Bitmap Render(ZXing.Common.BitMatrix matrix, ZXing.BarcodeFormat format, string content, ZXing.Common.EncodingOptions options)
        {
            int w = matrix.Width, h = matrix.Height;
            var pixels = new int[w * h];
            int fg = Foreground.ToArgb(), bg = Background.ToArgb();
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    pixels[y * w + x] = matrix[x, y] ? fg : bg;
            var bitmap = global::Android.Graphics.Bitmap.CreateBitmap(w, h, global::Android.Graphics.Bitmap.Config.Argb8888);
            bitmap.SetPixels(pixels, 0, w, 0, 0, w, h);
            return bitmap;
        }
    }
}

namespace CarouselView.FormsPlugin.Droid
{
    public class CarouselViewRenderer
    {
        public static bool IsInitialized { get; private set; }
        public static void Init() => IsInitialized = true;
    }
}

namespace Xamarin.Essentials
{
    /// <summary>The Android-only part of Xamarin.Essentials: it learns the current activity.</summary>
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        /// <summary>
        /// The bundle is ignored and CurrentActivity is set only here. Xamarin.Essentials' Init
        /// also registers lifecycle callbacks, so its current activity keeps following later
        /// activities.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle) => CurrentActivity = activity;

        /// <summary>
        /// Empty here, so a pending Permissions.RequestAsync in this stub never gets its result.
        /// Xamarin.Essentials completes such requests from this call.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults) { }
    }
}
