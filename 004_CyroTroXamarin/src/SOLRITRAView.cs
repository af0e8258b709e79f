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

            // The walk continues only while the next parent's runtime type is exactly
            // VisualElement; a parent of a derived type such as a layout or page ends it.
            for (var element = (VisualElement)view.Parent; element != null && element.Parent.GetType() == typeof(VisualElement); element = (VisualElement)element.Parent)
            {
                pos.X += element.X;
                pos.Y += element.Y;
            }

            return new Rectangle(pos.X, pos.Y, view.Width, view.Height);
        }
    }
}
