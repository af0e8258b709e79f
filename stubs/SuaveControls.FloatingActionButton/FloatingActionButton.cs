// Stand-in for the SuaveControls.FloatingActionButton package: the button CRMMobile's XAML declares.
// ImageSource is Button's own bindable property; ButtonColor paints the button.
using Xamarin.Forms;

namespace SuaveControls.Views
{
    public class FloatingActionButton : Button
    {
        public static readonly BindableProperty ButtonColorProperty = BindableProperty.Create(nameof(ButtonColor), typeof(Color),
            typeof(FloatingActionButton), Color.Default, propertyChanged: (b, o, n) => ((FloatingActionButton)b).BackgroundColor = (Color)n);

        public Color ButtonColor
        {
            get => (Color)GetValue(ButtonColorProperty);
            set => SetValue(ButtonColorProperty, value);
        }
    }
}
