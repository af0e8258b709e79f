/*
 * Applies per-corner radii and elevation from a CustomFrameCornerBorder to the native view of a
 * Frame. Both are set once when a new element attaches with a control, and again when the corner
 * or elevation properties change. UpdateCornerRadius edits the control's existing GradientDrawable
 * background in place. If the background is any other kind of drawable, it does nothing.
 */
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using System.ComponentModel;
using Android.Content;
using CyroTro.Xamarin;
using Xamarin.Forms.Platform.Android;
using util = Xamarin.Forms.Platform.Android.ColorExtensions;
using Android.Animation;
using AndroidX.CardView.Widget;
using AndroidX.Core.View;

namespace CRMMobile.Droid.ViewsRenderer
{
    public class CustomFrameCornerBorderRenderer : Xamarin.Forms.Platform.Android.AppCompat.FrameRenderer
    {
        public CustomFrameCornerBorderRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                if (Control != null)
                {
                    UpdateCornerRadius();
                    UpdateElevation();
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // The second name is the control's type name, so a property change reported under that
            // name also redraws the corners.
            if (e.PropertyName == "CornerRadius" || e.PropertyName == nameof(Controls.CustomFrameCornerBorder))
                UpdateCornerRadius();
            if (e.PropertyName == "Elevation")
                UpdateElevation();
        }

        void UpdateCornerRadius()
        {
            var gD = Control.Background as GradientDrawable;

            if (gD != null)
            {
                var cornerRadius = (Element as Controls.CustomFrameCornerBorder)?.CornerRadius;
                if (cornerRadius == null)
                    return;

                // Converts device-independent units to pixels. For example, a value of 8 on a
                // screen with density 2 becomes 16.
                var topLeftRadius = Context.ToPixels(cornerRadius.Value.TopLeft);
                var topRightRadius = Context.ToPixels(cornerRadius.Value.TopRight);
                var bottomLeftRadius = Context.ToPixels(cornerRadius.Value.BottomLeft);
                var bottomRightRadius = Context.ToPixels(cornerRadius.Value.BottomRight);

                // SetCornerRadii takes X and Y radius pairs clockwise from top-left, so each
                // corner value appears twice.
                var ltrbRadius = new[] { topLeftRadius, topLeftRadius, topRightRadius, topRightRadius, bottomRightRadius, bottomRightRadius, bottomLeftRadius, bottomLeftRadius };

                gD.SetCornerRadii(ltrbRadius);
            }
        }

        void UpdateElevation()
        {
            var element = (Controls.CustomFrameCornerBorder)Element;
            // An empty StateListAnimator stops press-state animations from overriding the
            // elevation set below.
            Control.StateListAnimator = new StateListAnimator();
            ViewCompat.SetElevation(this, element.Elevation);
            ViewCompat.SetElevation(Control, element.Elevation);
        }
    }
}
