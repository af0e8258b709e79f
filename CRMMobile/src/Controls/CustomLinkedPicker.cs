/*
 * Picker subclass with no members of its own, giving it a separate type.
 */
using Xamarin.Forms;

namespace CRMMobile.Controls
{
    public class CustomLinkedPicker : Picker
    {

    }
}
