// Stand-in for the Rg.Plugins.Popup package: only the members CRMMobile calls.
// A popup is shown over the current page as a modal page of Application.Current.MainPage.Navigation.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        /// <summary>A tap outside the popup (device side): closes it when CloseWhenBackgroundIsClicked; true if closed.</summary>
        public async Task<bool> SendBackgroundClick()
        {
            if (!CloseWhenBackgroundIsClicked) return false;
            await ((Services.PopupNavigation.Implementation)Services.PopupNavigation.Instance).RemovePageAsync(this, true);
            return true;
        }
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new Implementation();

        internal sealed class Implementation : IPopupNavigation
        {
            readonly List<PopupPage> stack = new List<PopupPage>();

            static INavigation Navigation => Application.Current?.MainPage?.Navigation;

            /// <summary>The popups still shown: one closed by other means (e.g. the back key) leaves the stack.</summary>
            public IReadOnlyList<PopupPage> PopupStack
            {
                get
                {
                    lock (stack)
                    {
                        var modal = Navigation?.ModalStack;
                        if (modal != null)
                            stack.RemoveAll(p => !modal.Contains(p));
                        return stack.ToList().AsReadOnly();
                    }
                }
            }

            public async Task PushAsync(PopupPage page, bool animate = true)
            {
                lock (stack) stack.Add(page);
                var navigation = Navigation;
                if (navigation != null)
                    await navigation.PushModalAsync(page, animate);
            }

            public Task PopAsync(bool animate = true)
            {
                PopupPage top;
                lock (stack) top = stack.LastOrDefault();
                // Nothing shown: nothing to close (a second close of the same popup is harmless).
                return top == null ? Task.CompletedTask : RemovePageAsync(top, animate);
            }

            public async Task PopAllAsync(bool animate = true)
            {
                PopupPage[] all;
                lock (stack) all = stack.ToArray();
                foreach (var page in all.Reverse())
                    await RemovePageAsync(page, animate);
            }

            internal async Task RemovePageAsync(PopupPage page, bool animate)
            {
                lock (stack)
                    if (!stack.Remove(page)) return;
                var navigation = Navigation;
                // A modal page can only be popped from the top; one buried under another modal page stays.
                if (navigation != null && navigation.ModalStack.LastOrDefault() == page)
                    await navigation.PopModalAsync(animate);
            }
        }
    }
}
