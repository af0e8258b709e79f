/*
 * Holds a search's entered text and selected field name for item lookups.
 */
namespace CyroTro.Xamarin
{
    public class SOLRITRASearchText
    {
        public string Text { get; set; }
        public string Field { get; set; }
    }
}
