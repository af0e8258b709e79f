using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Helpers for locating a view relative to its ancestors.
    /// </summary>
    public class SOLRITRAView
	{
        /// <summary>
        /// Adds the offsets of enclosing visual elements to the view's own X and Y, keeping the
        /// view's width and height.
        /// </summary>
        public static Rectangle GetPositionAbsolute(VisualElement view)
        {
            Point pos = new Point();
            pos.X = view.X;
            pos.Y = view.Y;

            // The walk continues while the next parent is a VisualElement, including
            // derived types such as a layout or page; any other parent ends it.
            for (var element = view.Parent as VisualElement; element != null; element = element.Parent as VisualElement)
            {
                pos.X += element.X;
                pos.Y += element.Y;
            }

            return new Rectangle(pos.X, pos.Y, view.Width, view.Height);
        }
    }
}
