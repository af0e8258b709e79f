/*
 * Sets the base frame's corner radius to zero and hides the inherited CornerRadius with its own
 * CornerRadius-typed property, kept in a separate bindable property.
 */
using Xamarin.Forms;

namespace CRMMobile.Helpers.ExtensionControl
{
    public class FrameExtension : Frame
    {
        public FrameExtension()
        {
            base.CornerRadius = 0f;
        }

        public new CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        public static new readonly BindableProperty CornerRadiusProperty =
          BindableProperty.Create("FrameExtension", typeof(CornerRadius), typeof(DatePicker));
    }
}
