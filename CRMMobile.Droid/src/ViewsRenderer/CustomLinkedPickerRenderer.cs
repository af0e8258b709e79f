/*
 * Strips the native picker's background, margins and padding, so the Picker shows only its text
 * with no underline or extra spacing. This runs when an element attaches with no previous element.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;

namespace CRMMobile.Droid.ViewsRenderer
{
    public class CustomLinkedPickerRenderer : PickerRenderer
    {
        public CustomLinkedPickerRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                Control.Background = null;
                // Copies the control's current layout params so width and height are kept while
                // margins are zeroed. The same object is then set on both the renderer and the
                // control.
                ViewGroup.MarginLayoutParams marginlayoutParam = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                marginlayoutParam.SetMargins(0, 0, 0, 0);
                LayoutParameters = marginlayoutParam;
                Control.LayoutParameters = marginlayoutParam;
                Control.SetPadding(0, 0, 0, 0);
                this.SetPadding(0, 0, 0, 0);
            }
        }
    }
}
