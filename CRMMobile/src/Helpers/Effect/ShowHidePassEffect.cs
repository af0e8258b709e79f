/*
 * Cross-platform handle that Xamarin.Forms resolves to a platform effect registered under the id
 * passed to base. EntryText is a plain property carried with it.
 */
namespace CRMMobile.Helpers.Effect
{
    using Xamarin.Forms;
    public class ShowHidePassEffect : RoutingEffect
    {
        public string EntryText { get; set; }
        public ShowHidePassEffect() : base("Xamarin.CRMMobile") { }
    }
}
