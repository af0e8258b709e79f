/*
 * Adds a bindable string Image property, empty by default, to the standard picker; this class only
 * stores the value and nothing here reads it.
 */
using Xamarin.Forms;

namespace CRMMobile.Helpers.ExtensionControl
{
    public class CustomPicker : Picker
    {

        #region Image.    

        public static readonly BindableProperty ImageProperty = BindableProperty.Create(
           propertyName: "Image",
           returnType: typeof(string),
           declaringType: typeof(CustomPicker),
           defaultValue: string.Empty);

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
        #endregion

    }
}
