// Stand-in for Rg.Plugins.Popup (PopupNavigation, IPopupNavigation, NavigationExtensions):
// written from this app's callers. A popup is shown as a modal page of Application.Current.MainPage,
// so the popup stack is the run of PopupPages at the top of the modal stack.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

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
        public static IPopupNavigation Instance { get; } = new ModalPopupNavigation();

        private class ModalPopupNavigation : IPopupNavigation
        {
            private static INavigation Navigation
            {
                get
                {
                    var main = Application.Current?.MainPage;
                    if (main == null)
                        throw new InvalidOperationException("There is no MainPage to show a popup over.");
                    return main.Navigation;
                }
            }

            public IReadOnlyList<PopupPage> PopupStack
            {
                get
                {
                    var modals = Application.Current?.MainPage?.Navigation.ModalStack;
                    if (modals == null)
                        return new PopupPage[0];
                    return modals.Reverse().TakeWhile(p => p is PopupPage).Cast<PopupPage>().Reverse().ToList();
                }
            }

            public async Task PushAsync(PopupPage page, bool animate = true)
            {
                // This stub pushes the popup onto MainPage's Forms modal stack, so it appears in
                // Navigation.ModalStack. Rg.Plugins.Popup shows popups in its own platform layer
                // and keeps them out of the modal stack.
                await Navigation.PushModalAsync(page, animate);
            }

            public async Task PopAsync(bool animate = true)
            {
                if (PopupStack.Count == 0)
                    throw new InvalidOperationException("No popup is shown.");
                await Navigation.PopModalAsync(animate);
            }

            public async Task PopAllAsync(bool animate = true)
            {
                if (PopupStack.Count == 0)
                    throw new InvalidOperationException("No popup is shown.");
                while (PopupStack.Count > 0)
                    await Navigation.PopModalAsync(animate);
            }
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }
    }
}
