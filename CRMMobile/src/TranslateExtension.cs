/*
 * XAML markup extension that looks up Text as a key in the app's resource strings.
 */
using CRMMobile.Resx;
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        const string ResourceId = "CRMMobile.Resx.AppResource";

        /// <summary>
        /// The resource manager is built once, on first lookup, from the assembly holding this
        /// class, and is then shared by every instance.
        /// </summary>
        static readonly Lazy<ResourceManager> ResMgr =
            new Lazy<ResourceManager>(
                () => new ResourceManager(
                    ResourceId,
                    typeof(TranslateExtension).GetTypeInfo().Assembly));

        readonly CultureInfo ci;

        public string Text { get; set; }

        public TranslateExtension()
        {

        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A null key yields an empty string.
            if (Text == null)
                return String.Empty;

            // ci is null here, so the lookup uses the current UI culture.
            var translated = ResMgr.Value.GetString(Text, ci);

            if (translated == null)
            {
                //Resource not found value refurn default text
                translated = Text; // returns the key, which GETS DISPLAYED TO THE USER
            }

            return translated;
        }
    }
}
