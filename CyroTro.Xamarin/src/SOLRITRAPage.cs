/*
 * Static helpers shared by pages for navigation and screen orientation: they set the back-button
 * title, test whether a page is on top of the application's stack, push, swap and remove pages,
 * and reapply the orientation an IRMSPage declares when it opens or appears, or when closing
 * leaves another IRMSPage on top. Several helpers cast their page to IRMSPage, so they expect
 * pages that implement it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CyroTro.Xamarin.Resx;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public abstract class SOLRITRAPage
    {
        public static void Init(Page page)
        {
            NavigationPage.SetBackButtonTitle(page, LibResource.LabelBotaoVoltar);
        }

        public static bool IsCurrent(Page page)
        {
            INavigation navigation = SOLRITRAApplication.GetNavigationPage();     
            return (navigation.NavigationStack.Count > 0 && (navigation.NavigationStack[navigation.NavigationStack.Count - 1] == page));
        }

        public static void OnAppearing(Page page)
        {

            if (page is IRMSPage)
            {
                IRMSPage pageSOLRITRA = (IRMSPage)page;
                if (SOLRITRAApplication.GetInstance().screenOrientation != null)
                {
                    SOLRITRAApplication.GetInstance().screenOrientation.SetOrientation(pageSOLRITRA.screenOrientation);
                }
            }
        }

        public static async Task OpenPage(Page page, INavigation nativation, bool animated)
        {
            await nativation.PushAsync(page, animated);
        }

        /// <summary>
        /// Inserting the new page beneath before and then closing before swaps it into before's
        /// place, so the user lands on the new page.
        /// </summary>
        public static async Task OpenPageBefore(Page page, Page before, bool animated)
        {
            before.Navigation.InsertPageBefore(page, before);
            await ((IRMSPage)before).ClosePage(animated);
        }


        /// <summary>
        /// A page no longer in its stack is ignored; the top page is popped so the transition can
        /// animate, while a buried page is removed directly.
        /// </summary>
        public static async Task ClosePage(Page page, bool animated)
        {
            if (page.Navigation.NavigationStack.Contains<Page>(page))
            {
                if (((IRMSPage)page).IsCurrent())
                    await page.Navigation.PopAsync(animated);
                else
                    page.Navigation.RemovePage(page);
            }
        }

        /// <summary>
        /// Walks down from the top removing every page until pageAt is reached, sparing pageAt and
        /// page, then closes page; e.g. stack [A, B, C, D] with pageAt B and page D removes C, then
        /// pops D, leaving [A, B].
        /// </summary>
        public static async Task CloseAllToPage(Page page, Page pageAt, bool animated)
        {
            if (page.Navigation.NavigationStack.Contains<Page>(pageAt))
            {
                Page pg;
                int indexPage = pageAt.Navigation.NavigationStack.Count - 1;
                do
                {
                    pg = pageAt.Navigation.NavigationStack[indexPage];
                    if (pg != pageAt && pg != page)
                        pageAt.Navigation.RemovePage(pg);
                    indexPage--;
                }
                while (pg != pageAt);
                await ((IRMSPage)page).ClosePage(animated);
            }
        }

        public static async Task CloseAllPagesToRoot(Page page, bool animated)
        {
            await page.Navigation.PopToRootAsync(animated);
        }


        public static  void OnOpenPage(Page page)
        {
            if (page is IRMSPage)
            {
                IRMSPage pageSOLRITRA = (IRMSPage)page;
                if (SOLRITRAApplication.GetInstance().screenOrientation != null)
                {
                    SOLRITRAApplication.GetInstance().screenOrientation.SetOrientation(pageSOLRITRA.screenOrientation);
                }
            }
      
        }

        /// <summary>
        /// Takes the orientation from whichever page is now on top of the application's stack, not
        /// from the page argument, which is not read; an empty stack or a top page that is not an
        /// IRMSPage leaves the orientation unchanged.
        /// </summary>
        public static void OnClosePage(Page page)
        {
            INavigation nav = SOLRITRAApplication.GetNavigationPage();

            if (nav.NavigationStack.Count > 0)
            {
                Page pageLast = nav.NavigationStack[nav.NavigationStack.Count - 1];

                if (pageLast is IRMSPage)
                {
                    IRMSPage pageSOLRITRA = (IRMSPage)pageLast;
                    if (SOLRITRAApplication.GetInstance().screenOrientation != null)
                    {
                        SOLRITRAApplication.GetInstance().screenOrientation.SetOrientation(pageSOLRITRA.screenOrientation);
                    }
                }
            }
        }


    }
}
