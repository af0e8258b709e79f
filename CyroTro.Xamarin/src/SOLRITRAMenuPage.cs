/*
 * Base page for a master-detail menu: it registers itself as SOLRITRAApplication.menuPage and
 * fills its list from the subclass's GetItensMenu. A tap pops the detail to its root, runs the
 * item's Action or opens its Pagina, then hides the menu.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyroTro.Xamarin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public abstract class SOLRITRAMenuPage : SOLRITRAContentPage
    {
        public SOLRITRAMasterDetailPage masterDetailPage { get; set; }

        public SOLRITRAMenuListView listViewMenu { get; }
        
        public SOLRITRAMenuPage(SOLRITRAMasterDetailPage masterDetailPage)
        {
            SOLRITRAApplication.menuPage = this;
            this.masterDetailPage = masterDetailPage;

            Title = "☰\u00AD";

            listViewMenu = new SOLRITRAMenuListView();

            // The abstract method is called from this constructor, so a subclass override runs
            // before that subclass's own constructor body.
            listViewMenu.ItemsSource = GetItensMenu();

            listViewMenu.ItemTapped += async (object sender, ItemTappedEventArgs e) =>
            {
                await masterDetailPage.Detail.Navigation.PopToRootAsync();
                SOLRITRAMenuItem itemMenu = (SOLRITRAMenuItem)e.Item;
                if (itemMenu.Action != null)
                {
                    itemMenu.Action();
                }
                else
                {
                    await NavigateTo(itemMenu.Pagina);
                }
                masterDetailPage.IsPresented = false;
            };
        }
        public async Task NavigateTo(Type pageType)
        {
            if (SOLRITRAApplication.homePage != null)
            {
                // With no home page, or when the target is the home page's type, nothing opens and
                // only the pop to root takes effect.
                if (pageType != SOLRITRAApplication.homePage.GetType())
                {
                    SOLRITRAContentPage page = (SOLRITRAContentPage)Activator.CreateInstance(pageType);
                    await page.OpenPage(SOLRITRAApplication.homePage.Navigation);
                }
            }
        }

        public abstract List<SOLRITRAMenuItem> GetItensMenu();
    }
}
