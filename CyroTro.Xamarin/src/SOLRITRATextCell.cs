/*
 * ViewCell subclass adding no members of its own.
 */
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRATextCell : ViewCell
    {
    }
}
