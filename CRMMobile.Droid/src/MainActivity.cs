/*
 * Hosts the Xamarin.Forms application and routes notification data into it, where the data arrives
 * as the "obj" string extra of the launching intent. CreateApplication passes that extra to
 * AppCRMMobile on first start. Because the activity is single-task, later notification taps reach
 * OnNewIntent, which deserializes the extra for the MasterPage. InitApplication sets up the
 * scanner and Forms platforms, the notification channel and the window styling, and OnBackPressed
 * forwards back presses to the current Forms page.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms.Android;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using CyroTro.Xamarin;
using Android.OS;
using CRMMobile.Droid.GoogleServices;
using Android.Content;
using CRMMobile.Consts;
using Xamarin.Essentials;

namespace CRMMobile.Droid
{
    [Activity(Label = "@string/app_name", Icon = "@drawable/icon", MainLauncher = false, Exported = false, LaunchMode = LaunchMode.SingleTask, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation, Theme = "@style/MainTheme")]
    public class MainActivity : SOLRITRAMainActivity 
    {
        protected override void OnCreate(Bundle bundle)
        {
            // These are set before base.OnCreate so the layouts are in place when the base setup
            // runs.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void InitApplication(Bundle bundle)
        {
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            Forms.Init(this, bundle);
            FirebaseNotify.CreateNotificationChannel(this, CRMConstsFirebase.CHANNEL_ID, CRMConstsFirebase.CHANNEL_NAME());
            Window.SetStatusBarColor(Android.Graphics.Color.Rgb(12, 154, 190));
            Window.SetSoftInputMode(Android.Views.SoftInput.AdjustResize);
        }

        public override void OnBackPressed()
        {
            // This is read before the base call because going back can change the navigation
            // stack; a press that started on the root page is not forwarded.
            var isRootPage = SOLRITRAApplication.IsRootPage();

            base.OnBackPressed();

            var page = SOLRITRAApplication.GetCurrentPage();
            if (page != null && !isRootPage)
                page.SendBackButtonPressed();
        }

        protected override SOLRITRAApplication CreateApplication()
        {
            return new AppCRMMobile(GetIntentExtraObj());
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // Replacing Intent makes GetIntentExtraObj read the new intent's extras instead of
            // those the activity was first started with.
            Intent = intent;

            var intent_String_Obj = GetIntentExtraObj();

            if (!string.IsNullOrEmpty(intent_String_Obj))
            {
                // The notification is handled only when the main page is a MasterPage; any other
                // page type ignores it.
                var masterpage = Xamarin.Forms.Application.Current.MainPage as Views.Home.MasterPage;
                if (masterpage != null)
                {
                    var userNotifyModel = Models.UserNotifyModel.Deserialize(intent_String_Obj);
                    masterpage.CarregarAtendimentoAposNotificacao(userNotifyModel);
                }
            }

        }

        /// <summary>
        /// Returns the string extra under the key "obj", or an empty string when there are no
        /// extras or no such key. MyFirebaseMessagingService copies each data entry into the
        /// extras, so this is the notification's "obj" value.
        /// </summary>
        string GetIntentExtraObj()
        {
            string intentExtraObj = string.Empty;

            if (this.Intent.Extras != null)
            {
                foreach (var key in this.Intent.Extras.KeySet())
                {
                    if (key.ToString() == "obj")
                    {
                        intentExtraObj = this.Intent.Extras.GetString(key);
                        break;
                    }
                }
            }

            return intentExtraObj;
        }
    }
}
