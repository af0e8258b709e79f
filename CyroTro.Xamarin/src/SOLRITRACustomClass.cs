/*
 * Internal class with no members beyond an empty parameterless constructor.
 */
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    internal class SOLRITRACustomClass
    {
        public SOLRITRACustomClass()
        {
        }
    }
}
