/*
 * Gives an SOLRITRAEntryCustom entry on Android a flat background filled with its GeneralColor,
 * and applies the element's Padding to the native control.
 */
using Android.Content;
using Android.Graphics.Drawables;
using CyroTro.Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using util = Xamarin.Forms.Platform.Android.ColorExtensions;

namespace CRMMobile.Droid.ViewsRenderer
{
    public class CustomEntryPassRenderer : EntryRenderer
    {
        public CustomEntryPassRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                // The element must be an SOLRITRAEntryCustom; any other Entry makes element null and
                // the next line throws.
                var element = e.NewElement as SOLRITRAEntryCustom;
                GradientDrawable gd = new GradientDrawable();
                // A plain GradientDrawable as background replaces the platform's default entry
                // underline.
                gd.SetColor((int)element.GeneralColor.ToAndroid());
                Control.SetBackgroundDrawable(gd);
                // Padding values are cast straight to int with no unit conversion. For example, a
                // Left of 10.6 becomes 10 pixels.
                Control.SetPadding((int)element.Padding.Left, (int)element.Padding.Top, (int)element.Padding.Right, (int)element.Padding.Bottom);
            }
        }
    }
}
