/*
 * Paints an optional radial gradient behind an AtendimentoBasePage on Android. OnElementChanged
 * copies the page's two colours and its gradient switch into properties. DispatchDraw reads them
 * on each draw and fills the canvas before the child views are drawn on top.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using CRMMobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using util = Xamarin.Forms.Platform.Android.ColorExtensions;

namespace CRMMobile.Droid.ViewsRenderer
{
    public class AtendimentoBasePageRenderer : PageRenderer
    {
        public AtendimentoBasePageRenderer(Context context) : base(context)
        {

        }

        Xamarin.Forms.Color CenterColor { get; set; }

        Xamarin.Forms.Color EdgeColor { get; set; }

        bool LoadLists { get; set; }

        protected override void DispatchDraw(Android.Graphics.Canvas canvas)
        {
            if (!LoadLists)
            {
                base.DispatchDraw(canvas);
                return;
            }

            // Centres the gradient in the view with a radius of half the height. A view 1000
            // pixels high gets radius 500 at (Width/2, 500), and Clamp fills everything beyond
            // that radius with the edge colour.
            var gradient = new Android.Graphics.RadialGradient(Width / 2,
                Height / 2, (float)(Height / 2.0), new[]
                {
                    CenterColor.ToAndroid().ToArgb(),
                    EdgeColor.ToAndroid().ToArgb()
                },
                new float[] { 0, (float)(Height / 2.0) },
                Shader.TileMode.Clamp);

            var paint = new Paint { Dither = true };
            paint.SetShader(gradient);
            canvas.DrawPaint(paint);

            base.DispatchDraw(canvas);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);

            // Reads the page's values only on the first attach, not when one element replaces
            // another.
            if (e.OldElement != null || Element == null)
                return;

            try
            {
                // A page of any other type throws on this cast and the exception is swallowed.
                // LoadLists then stays false, so only the default drawing happens.
                var element = (AtendimentoBasePage)e.NewElement;

                EdgeColor = element.EdgeColor;
                CenterColor = element.CenterColor;
                LoadLists = element.PaintBackGroundGratient;

            }
            catch
            { }
        }
    }
}
