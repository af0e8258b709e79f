/*
 * A contract for pages that push themselves onto a Xamarin.Forms navigation stack, insert
 * themselves before another page, or close themselves, back to a given page, or back to the root.
 * Most operations have animated and non-animated overloads. The contract also has open and close
 * hooks and a screen orientation per page.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public interface IRMSPage
    {
        SOLRITRAScreenOrientation screenOrientation { get; set; }
        bool IsCurrent();
        Task OpenPage(INavigation navigation);
        Task OpenPage(INavigation navigation, bool animated);
        Task OpenPageBefore(Page before);
        Task OpenPageBefore(Page before, bool animated);
        Task ClosePage();
        Task ClosePage(bool animated);
        Task CloseAllToPage(Page pageAt);
        Task CloseAllPagesToRoot();
        void OnOpenPage();
        void OnClosePage();
    }
}
