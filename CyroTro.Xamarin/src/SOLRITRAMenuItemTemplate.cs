/*
 * Builds the row for one menu entry: a horizontal stack with the icon image on the left and a
 * vertically centered label on the right, whose text and image source are bound to the row's
 * SOLRITRAMenuItem.
 */
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRAMenuItemTemplate : ViewCell
    {
        public Label lblItemMenu { get; set; }
        public StackLayout slItemMenu { get; set; }
        public Image imgItemMenu { get; set; }
        public StackLayout stackLayout { get; set; }

        /// <summary>
        /// Cell for one SOLRITRAMenuItem: icon on the left, title on the right, both bound to the item
        /// through the binding context.
        /// </summary>
        public SOLRITRAMenuItemTemplate()
        {
            lblItemMenu =
                new Label { TextColor = Color.FromHex("#00728d") };
            // The expression resolves to the Titulo path; the list view sets each row's binding
            // context to its item.
            lblItemMenu.SetBinding<SOLRITRAMenuItem>(Label.TextProperty, menuItem => menuItem.Titulo);

            // The label sits in its own stack so it is centered vertically beside the icon.
            slItemMenu =
                new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        lblItemMenu
                    }
                };

            imgItemMenu = new Image();
            imgItemMenu.SetBinding<SOLRITRAMenuItem>(Image.SourceProperty, menuItem => menuItem.IconeSrc);

            stackLayout =
                new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Horizontal,
                    Children = {
                        imgItemMenu,
                        slItemMenu
                    }
                };

            // This stack becomes the cell's content.
            View = stackLayout;
        }
    }
}
