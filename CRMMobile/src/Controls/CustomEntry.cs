using Xamarin.Forms;
using CyroTro.Xamarin;

namespace CRMMobile.Controls
{
    /// <summary>
    /// Empty subclass of SOLRITRAEntryCustom that gives it its own type.
    /// </summary>
    public class CustomEntry : SOLRITRAEntryCustom
    {

    }
}
