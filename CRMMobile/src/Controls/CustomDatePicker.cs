/*
 * DatePicker subclass that adds no members, giving it its own type.
 */
using CRMMobile.Consts;
using Xamarin.Forms;

namespace CRMMobile.Controls
{
    public class CustomDatePicker : DatePicker
    {

    }
}
