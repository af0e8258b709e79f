/*
 * Starts the app on the login page. When saved credentials exist, it first fills the shared main
 * view model's login state from stored settings. It also picks the backend address by platform.
 */
using Xamarin.Forms;
using Xamarin.Essentials;
using CRMMobile.ViewModels;
using CRMMobile.Views;
using CRMMobile.Helpers;

namespace CRMMobile
{
    public partial class App : Application
    {

        public static string AzureBackendUrl =
            DeviceInfo.Platform == DevicePlatform.Android ? "http://10.0.2.2:59121" : "http://localhost:59121";
        public static bool UseMockDataStore = false;

        public App()
        {
            InitializeComponent();
            var mainViewModel = MainViewModel.GetInstance();
            // Because the test uses &&, stored credentials are loaded whenever either the username
            // or the password is non-empty; only both being empty skips it.
            if (string.IsNullOrEmpty(Settings.Username) && string.IsNullOrEmpty(Settings.Password))
            {
                MainPage = new Views.LoginPage();
            }
            else
            {

                mainViewModel.Login = new LoginPageViewModel
                {
                    UserName = Settings.Username,
                    Password = Settings.Password,
                    IsRemember = true
                };

                MainPage = new Views.LoginPage();
            }
        }

        protected override void OnStart()
        {
        }
        protected override void OnSleep()
        {
        }
        protected override void OnResume()
        {
        }
    }
}
