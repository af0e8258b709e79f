using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRAMenuListView : SOLRITRAListView
    {
        public SOLRITRAMenuListView()
        {
            // Each row is built as a new SOLRITRAMenuItemTemplate, so items must be SOLRITRAMenuItem.
            ItemTemplate = new DataTemplate(typeof(SOLRITRAMenuItemTemplate));
            RowHeight = 46;
            VerticalOptions = LayoutOptions.FillAndExpand;
            BackgroundColor = Color.White;
            // Matching the background hides the row separators.
            SeparatorColor = Color.White;
        }
    }
}
