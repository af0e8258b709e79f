/*
 * Extends Switch with a bindable CommandParameter that holds any object. It defaults to null and
 * binds one-way unless a binding says otherwise; nothing in this class reads it.
 */
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRASwitch : Switch
    {
        public static readonly BindableProperty CommandParameterProperty =
                 BindableProperty.Create("SOLRITRASwitch", typeof(object), typeof(SOLRITRASwitch), default(object),
                     defaultBindingMode: BindingMode.OneWay);

        public object CommandParameter
        {
            get
            {
                return base.GetValue(CommandParameterProperty);
            }
            set
            {
                SetValue(CommandParameterProperty, value);
            }
        }

        public SOLRITRASwitch()
        {
        }
    }
}
