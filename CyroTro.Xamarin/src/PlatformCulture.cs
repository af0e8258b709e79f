namespace CyroTro.Xamarin
{
    /// <summary>
    /// Culture of the platform as a language code, e.g. "gsw" of "gsw-CH".
    /// </summary>
    public class PlatformCulture
    {
        public string LanguageCode { get; }

        public PlatformCulture(string platformCultureString)
        {
            LanguageCode = platformCultureString.Split('-')[0];
        }
    }
}
