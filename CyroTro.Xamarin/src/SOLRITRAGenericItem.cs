/*
 * Empty class: only a parameterless constructor, no other members.
 */
namespace CyroTro.Xamarin
{
    public class SOLRITRAGenericItem
    {
        public SOLRITRAGenericItem()
        {

        }
    }
}
