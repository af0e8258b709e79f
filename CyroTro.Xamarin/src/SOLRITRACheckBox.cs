/*
 * Draws a checkbox as two Image views stacked in the base grid's single cell. The unchecked image
 * stays shown, and the checked image is shown or hidden above it as the state changes. Size and
 * alignment properties pass straight through to the two images. The unchecked source is also a
 * bindable property whose change callback pushes each new value into imgUnchecked.
 */
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRACheckBox : SOLRITRACheckBoxBase
    {
        /// <summary>
        /// The default source is loaded from an embedded resource, and
        /// SourceUncheckedPropertyChanged carries any bound or styled value into
        /// imgUnchecked.Source.
        /// </summary>
        public static readonly BindableProperty SourceUncheckedProperty = BindableProperty.Create(nameof(SourceUnchecked), typeof(ImageSource), typeof(SOLRITRACheckBox), ImageSource.FromResource("checkboxD.png"), BindingMode.TwoWay, null, SourceUncheckedPropertyChanged);
        public Image imgChecked { get; set; }
        public Image imgUnchecked { get; set; }
        /// <summary>
        /// This is a plain CLR wrapper with no bindable property, so it cannot be bound, and
        /// imgChecked has no source until it is set.
        /// </summary>
        public ImageSource SourceChecked
        {
            get { return imgChecked.Source; }
            set { imgChecked.Source = value; }
        }
        public ImageSource SourceUnchecked
        {
            get { return imgUnchecked.Source; }
            set { imgUnchecked.Source = value; }
        }
        public double HeightRequestChecked
        {
            get { return imgChecked.HeightRequest; }
            set { imgChecked.HeightRequest = value; }
        }
        public double HeightRequestUnchecked
        {
            get { return imgUnchecked.HeightRequest; }
            set { imgUnchecked.HeightRequest = value; }
        }
        public LayoutOptions VerticalOptionsChecked
        {
            get { return imgChecked.VerticalOptions; }
            set { imgChecked.VerticalOptions = value; }
        }
        public LayoutOptions VerticalOptionsUnchecked
        {
            get { return imgUnchecked.VerticalOptions; }
            set { imgUnchecked.VerticalOptions = value; }
        }
        public LayoutOptions HorizontalOptionsChecked
        {
            get { return imgChecked.HorizontalOptions; }
            set { imgChecked.HorizontalOptions = value; }
        }
        public LayoutOptions HorizontalOptionsUnchecked
        {
            get { return imgUnchecked.HorizontalOptions; }
            set { imgUnchecked.HorizontalOptions = value; }
        }
        public SOLRITRACheckBox()
        {
            imgChecked = new Image
            {
                IsVisible = false,
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
            };
            // Both images share row 0 and column 0, so they overlap.
            imgChecked.SetValue(Grid.RowProperty, 0);
            imgChecked.SetValue(Grid.ColumnProperty, 0);

            imgUnchecked = new Image
            {
                IsVisible = true,
                Source = (ImageSource)GetValue(SourceUncheckedProperty),
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
            };
            imgUnchecked.SetValue(Grid.RowProperty, 0);
            imgUnchecked.SetValue(Grid.ColumnProperty, 0);

            // Order matters here: later children are drawn above earlier ones, so imgChecked must
            // be added last to appear over imgUnchecked.
            Children.Add(imgUnchecked);
            Children.Add(imgChecked);
        }
        /// <summary>
        /// The change is queued to the main thread, so callers on any thread can change visibility,
        /// but the image updates after SetVisible returns.
        /// </summary>
        protected override void SetVisible(bool value)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                imgChecked.IsVisible = value;
            });
        }
        static void SourceUncheckedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SOLRITRACheckBox)bindable).SourceUnchecked = (ImageSource)newValue;
        }
    }
}
