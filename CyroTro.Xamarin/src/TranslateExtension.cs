/*
 * A XAML markup extension that looks up Text as a key in the library's LibResource resources and
 * returns the localized string. The culture is pt-BR on iOS and Android and left unset on other
 * platforms. The resource manager is built lazily, once, and shared by all instances.
 */
using CyroTro.Xamarin.Resx;
using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyroTro.Xamarin
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        readonly System.Globalization.CultureInfo ci;
        const string ResourceId = "CyroTro.Xamarin.Resx.LibResource";

        public string Text { get; set; }

        public TranslateExtension()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                ci = new System.Globalization.CultureInfo("pt-BR");
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                ci = new System.Globalization.CultureInfo("pt-BR");
            }
        }

        /// <summary>
        /// Created on the first lookup from this assembly's resources and reused afterwards.
        /// </summary>
        static readonly Lazy<System.Resources.ResourceManager> ResMgr = new Lazy<System.Resources.ResourceManager>(
            () => new System.Resources.ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A missing key name yields an empty string instead of an error.
            if (Text == null)
                return string.Empty;

            // When ci is null, ResourceManager uses the current UI culture.
            var translation = ResMgr.Value.GetString(Text, ci);

            // A key that is not in the resources throws, so a mistyped key in XAML surfaces when
            // the page loads.
            if (translation == null)
            {
                throw new ArgumentException(
                    string.Format("A chave '{0}' não foi encontrada nos recursos '{1}' da cultura '{2}'.",
                    Text, ResourceId, ci.Name),
                    "Text");
            }
            return translation;
        }
    }
}
