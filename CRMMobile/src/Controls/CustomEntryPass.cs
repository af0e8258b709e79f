using Xamarin.Forms;
using CyroTro.Xamarin;

namespace CRMMobile.Controls
{
    /// <summary>
    /// Password entry type; it adds no members to SOLRITRAEntryCustom.
    /// </summary>
    public class CustomEntryPass : SOLRITRAEntryCustom
    {

    }
}
