/*
 * Frame subclass that stores a per-corner CornerRadius plus elevation and shadow settings as
 * bindable properties, so they can be set from XAML or bound. Each property is a plain
 * GetValue/SetValue wrapper with no change handler, so nothing in this class reacts when a value
 * changes; whatever draws the frame has to read them.
 */
using Xamarin.Forms;

namespace CRMMobile.Controls
{
    public class CustomFrameCornerBorder : Frame
    {
        public CustomFrameCornerBorder()
        {
            // Sets the single float radius inherited from Frame to 0; the CornerRadius property
            // declared below hides that inherited member, so code using this type sees the
            // per-corner struct instead.
            base.CornerRadius = 0;
        }
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(
            nameof(CustomFrameCornerBorder),
            typeof(CornerRadius),
            typeof(CustomDatePicker),
            null);

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public static BindableProperty ElevationProperty = BindableProperty.Create(
            nameof(CustomFrameCornerBorder),
            typeof(float),
            typeof(MaterialButton),
            default(float),
            propertyChanged: null);
        public float Elevation
        {
            get => (float)GetValue(ElevationProperty);
            set => SetValue(ElevationProperty, value);
        }
        /// <summary>
        /// The shadow settings default to false or 0, so they read as zero until set explicitly.
        /// </summary>
        public static readonly BindableProperty HasShadowCustomProperty = BindableProperty.Create(nameof(HasShadowCustom), typeof(bool), typeof(bool), default(bool));
        public bool HasShadowCustom
        {
            get => (bool)GetValue(HasShadowCustomProperty);
            set => SetValue(HasShadowCustomProperty, value);
        }
        public static readonly BindableProperty ShadowOpacityCustomProperty = BindableProperty.Create(nameof(ShadowOpacity), typeof(float), typeof(float), default(float));
        public float ShadowOpacity
        {
            get => (float)GetValue(ShadowOpacityCustomProperty);
            set => SetValue(ShadowOpacityCustomProperty, value);
        }
        public static readonly BindableProperty ShadowRadiusCustomProperty = BindableProperty.Create(nameof(ShadowRadius), typeof(float), typeof(float), default(float));
        public float ShadowRadius
        {
            get => (float)GetValue(ShadowRadiusCustomProperty);
            set => SetValue(ShadowRadiusCustomProperty, value);
        }
        /// <summary>
        /// The height and width offsets are two separate floats rather than one Size or Point
        /// value.
        /// </summary>
        public static readonly BindableProperty ShadowOffsetHeightCustomProperty = BindableProperty.Create(nameof(ShadowOffsetHeight), typeof(float), typeof(float), default(float));
        public float ShadowOffsetHeight
        {
            get => (float)GetValue(ShadowOffsetHeightCustomProperty);
            set => SetValue(ShadowOffsetHeightCustomProperty, value);
        }
        public static readonly BindableProperty ShadowOffsetWidthCustomProperty = BindableProperty.Create(nameof(ShadowOffsetWidth), typeof(float), typeof(float), default(float));
        public float ShadowOffsetWidth
        {
            get => (float)GetValue(ShadowOffsetWidthCustomProperty);
            set => SetValue(ShadowOffsetWidthCustomProperty, value);
        }
    }
}
