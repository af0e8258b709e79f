/*
 * Gives buttons a fixed text colour while disabled and restores the proper colour when they are
 * re-enabled. SetColors runs when the control is created and on every IsEnabled change. It chooses
 * between the disabled colour, the element's TextColor, or the native default captured on its
 * first call.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Xamarin.Forms;
using Android.Util;
using Xamarin.Forms.Platform.Android;
using System.ComponentModel;

namespace CRMMobile.Droid.ViewsRenderer.Forms.Droid.Renderers
{
    public class ButtonCRMRenderer : Xamarin.Forms.Platform.Android.ButtonRenderer
    {
        public ButtonCRMRenderer(Android.Content.Context context) : base(context)
        {
        }

        public Android.Graphics.Color TextColorDisabled { get; set; } = Android.Graphics.Color.White;

        public Android.Graphics.Color BackgroundColorDisabled { get; set; } = Android.Graphics.Color.Rgb(74, 92, 96);

        /// <summary>
        /// Keeps the native text colours, so a button with the default TextColor gets them back
        /// after being disabled.
        /// </summary>
        private Android.Content.Res.ColorStateList defaultTextColors;

        protected override void OnElementChanged(ElementChangedEventArgs<Button> args)
        {
            base.OnElementChanged(args);

            if (this.Control != null)
            {
                this.SetColors();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(sender, args);

            // Re-enabling a button restores its text colour here.
            if (args.PropertyName == "IsEnabled")
            {
                this.SetColors();
            }
        }

        private void SetColors()
        {
            if (this.defaultTextColors == null)
            {
                // Captured only once, because later calls would read back a colour this method
                // itself had set.
                this.defaultTextColors = this.Control.TextColors;
            }

            if (!Element.IsEnabled)
            {
                this.Control.SetTextColor(this.TextColorDisabled);
            }
            else if (Element.TextColor != Xamarin.Forms.Color.Default)
            {
                this.Control.SetTextColor(Element.TextColor.ToAndroid());
            }
            else
            {
                this.Control.SetTextColor(this.defaultTextColors);
            }
        }
    }
}
