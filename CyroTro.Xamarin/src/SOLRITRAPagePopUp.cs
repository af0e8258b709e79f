/*
 * Shows a content page as a translucent modal overlay with no navigation bar: OpenInModal
 * remembers the navigation it used and pushes on the main thread, and CloseModal or CloseAllModal
 * raise Ending before popping from that remembered navigation, falling back to the application's
 * navigation page when none is known.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace CyroTro.Xamarin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class SOLRITRAPagePopUp : SOLRITRAContentPage
    {
        public event EventHandler<EventArgs> Ending;

        private INavigation localNavigation { get; set; }

        public Action OnDisappearingCallback { get; set; }


        public SOLRITRAPagePopUp() 
        {
            // Black at 40% alpha dims the page underneath instead of hiding it.
            this.BackgroundColor = new Color(0, 0, 0, 0.4);
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
        }


        public void OpenInModal(INavigation navigation = null, bool animated = false)
        {

            if (navigation == null)
            {
                navigation = SOLRITRAApplication.GetNavigationPage();
            }

            localNavigation = navigation;
            // The push is skipped when a modal of the same type is already on the stack or this
            // page already has a parent, keeping one instance of each popup type open.
            if (!navigation.ModalStack.Where(i => this.GetType() == i.GetType()).Any() && Parent == null) {

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await navigation.PushModalAsync(this, animated);
                });
            }
        }



        public async Task<bool> HasInModalStack(INavigation navigation)
        {
            if (navigation == null)
            {
                navigation = SOLRITRAApplication.GetNavigationPage();
            }

            // True only if a modal of the same type is on the stack and this page has no parent.
            return await Task.Run(() => (navigation.ModalStack.Where(i => this.GetType() == i.GetType()).Any() && Parent == null));
        }

        public void CloseModal()
        {
            if (Ending != null)
                Ending(this, new EventArgs());

            if (localNavigation == null)
                localNavigation = SOLRITRAApplication.GetNavigationPage();

            if (localNavigation.ModalStack.Any())
                Device.BeginInvokeOnMainThread(async () => await localNavigation.PopModalAsync());
        }

        public void CloseAllModal(INavigation navigation  = null)
        {
            if (Ending != null)
                Ending(this, new EventArgs());

            if (navigation == null)
            {
                if (localNavigation == null)
                    localNavigation = SOLRITRAApplication.GetNavigationPage();

                navigation = localNavigation;

            }

            // ToList copies the stack so popping does not change the list being walked; one pop is
            // started per entry, each without waiting for the previous one to finish.
            Device.BeginInvokeOnMainThread(() => navigation.ModalStack.ToList().ForEach(async m => await navigation.PopModalAsync()));

        
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            
            if (OnDisappearingCallback != null)
            {
                OnDisappearingCallback();
            }
        }


    }
}
