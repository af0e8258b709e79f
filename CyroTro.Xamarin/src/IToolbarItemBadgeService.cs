/*
 * A contract for setting an integer badge value on a page's toolbar item.
 */
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public interface IToolbarItemBadgeService
    {
        void SetBadge(Page page, ToolbarItem item, int value);
    }
}
