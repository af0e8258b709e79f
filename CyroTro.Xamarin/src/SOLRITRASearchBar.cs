/*
 * SearchBar with a bindable KeyboardType property, one-way by default and starting at
 * Keyboard.Default, stored and read through GetValue and SetValue.
 */
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRASearchBar : SearchBar
    {
        public static readonly BindableProperty KeyboardTypeProperty =
		    BindableProperty.Create("KeyboardType",
			    typeof(Keyboard),
			    typeof(SOLRITRASearchBar),
			    Keyboard.Default,
			    BindingMode.OneWay);

	    public Keyboard KeyboardType
	    {
		    get { return (Keyboard)GetValue(KeyboardTypeProperty); }
		    set { SetValue(KeyboardTypeProperty, value); }
	    }
	}
}
