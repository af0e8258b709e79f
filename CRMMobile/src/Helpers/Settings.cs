/*
 * Reads and writes per-user values. Token, Username and IsRemembered live in the plain settings
 * store from CrossSettings and read back as an empty string when absent. Password is kept in
 * Xamarin.Essentials SecureStorage instead. Every property goes straight to storage on each
 * access, with no cached copy.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Essentials;

namespace CRMMobile.Helpers
{
    public static class Settings
    {
        private static ISettings AppSettings => CrossSettings.Current;

        private static readonly string stringDefault = string.Empty;

        private const string token = "Token";
        public static string Token
        {
            get => AppSettings.GetValueOrDefault(token, stringDefault);
            set => AppSettings.AddOrUpdateValue(token, value);
        }

        private const string username = "username";
        public static string Username
        {
            get => AppSettings.GetValueOrDefault(username, stringDefault);
            set => AppSettings.AddOrUpdateValue(username, value);
        }

        private const string password = "password";
        public static string Password
        {
            get
            {
                // Waits synchronously on the async SecureStorage read, so the getter can stay a
                // plain property.
                var value = SecureStorage.GetAsync(password).GetAwaiter().GetResult();
                // A password found only in the plain settings store is moved into SecureStorage
                // through the setter below and then deleted from plain settings, so later reads
                // come from SecureStorage.
                if (value == null && AppSettings.Contains(password))
                {
                    value = AppSettings.GetValueOrDefault(password, stringDefault);
                    Password = value;
                    AppSettings.Remove(password);
                }
                return value ?? stringDefault;
            }
            set
            {
                // An empty or null password deletes the stored entry rather than storing an empty
                // string; the getter then returns an empty string.
                if (string.IsNullOrEmpty(value))
                {
                    SecureStorage.Remove(password);
                }
                else
                {
                    SecureStorage.SetAsync(password, value).GetAwaiter().GetResult();
                }
            }
        }

        private const string isRemembered = "IsRemembered";
        /// <summary>
        /// Stored as a string, not a bool, so callers must compare text values.
        /// </summary>
        public static string IsRemembered
        {
            get => AppSettings.GetValueOrDefault(isRemembered, stringDefault);
            set => AppSettings.AddOrUpdateValue(isRemembered, value);
        }
    }
}
