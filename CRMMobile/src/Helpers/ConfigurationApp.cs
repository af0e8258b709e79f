/*
 * Static settings shared by the whole app: a base address for the API and a token key, both
 * changeable at runtime.
 */
namespace CRMMobile.Helpers
{
    public class ConfigurationApp
    {
        public static string UrlBase = "http://crm-api.example/prod";

        public ConfigurationApp()
        {
        }

        public static string Keytoken { get; set; } = "YOUR_TOKEN_KEY";
    }
}
