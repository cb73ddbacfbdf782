// Stand-in for Prism (Prism.Forms, with the page handling of Prism.Plugin.Popups): the navigation
// service, written from this app's callers.
//
// Each page (or view) gets its own service, bound to it; the application's service is bound to none.
// Paths are names registered with RegisterForNavigation, separated by '/':
//   "X"          X is pushed on the NavigationPage of the bound page; modally when asked, when there
//                is none, or when X is a NavigationPage. A PopupPage goes through PopupNavigation
//                once RegisterPopupNavigationService was called; navigating from a popup to a page
//                first closes the popups and then navigates from the page under them.
//   "Nav/X"      X is pushed into the NavigationPage Nav before Nav is shown.
//   "/..."       absolute: the first page becomes Application.MainPage and the modal stack is
//                emptied; the service of the application (bound to no page) does the same.
//   "../X"       X replaces the bound page in its NavigationPage.
// New pages get their view model (ViewModelLocator), then IInitialize.Initialize; after the change
// the page left gets OnNavigatedFrom and the new ones OnNavigatedTo; pages removed get Destroy.
// GoBackAsync pops the bound page from its NavigationPage, else closes the modal page it is on.
// A failure is printed and returned as a result, never thrown.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using Prism.Mvvm;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public class PageNavigationService : INavigationService
    {
        private readonly IContainerExtension _container;

        public PageNavigationService(IContainerExtension container)
        {
            _container = container;
        }

        /// <summary>The view this service navigates from; null for the application's service.</summary>
        internal BindableObject Owner { get; set; }

        public Task<INavigationResult> NavigateAsync(string uri) => NavigateAsync(uri, null, null, true);

        public Task<INavigationResult> NavigateAsync(string uri, INavigationParameters parameters) => NavigateAsync(uri, parameters, null, true);

        public async Task<INavigationResult> NavigateAsync(string uri, INavigationParameters parameters, bool? useModalNavigation, bool animated = true)
        {
            try
            {
                await Navigate(uri, WithMode(parameters, NavigationMode.New), useModalNavigation, animated);
                return new NavigationResult(null);
            }
            catch (Exception ex)
            {
                return Failed($"NavigateAsync(\"{uri}\")", ex);
            }
        }

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null, null, true);

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters) => GoBackAsync(parameters, null, true);

        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            try
            {
                await GoBack(WithMode(parameters, NavigationMode.Back), useModalNavigation, animated);
                return new NavigationResult(null);
            }
            catch (Exception ex)
            {
                return Failed("GoBackAsync", ex);
            }
        }

        /// <summary>The page on top: the last modal page, else Application.MainPage.</summary>
        internal static Page TopPage()
        {
            var main = Application.Current?.MainPage;
            if (main == null)
                return null;
            var modals = main.Navigation.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : main;
        }

        /// <summary>The page a user sees of the given one: the current page of a NavigationPage.</summary>
        internal static Page DisplayedPage(Page page)
        {
            while (page is NavigationPage navigationPage && navigationPage.CurrentPage != null)
                page = navigationPage.CurrentPage;
            return page;
        }

        private static INavigation MainNavigation =>
            Application.Current?.MainPage?.Navigation ?? throw new InvalidOperationException("There is no MainPage.");

        private IPopupNavigation Popups =>
            _container.IsRegistered(typeof(IPopupNavigation), null) ? (IPopupNavigation)_container.Resolve(typeof(IPopupNavigation)) : null;

        private async Task Navigate(string uri, INavigationParameters parameters, bool? useModal, bool animated)
        {
            var path = (uri ?? "").Trim();
            bool absolute = path.StartsWith("/", StringComparison.Ordinal);
            int removeCount = 0;
            while (path.StartsWith("../", StringComparison.Ordinal))
            {
                removeCount++;
                path = path.Substring(3);
            }
            var names = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length == 0)
                throw new ArgumentException("No page name given.", nameof(uri));

            // Build the new pages first, so nothing changes on screen when one fails.
            var pages = new List<Page>();
            NavigationPage holder = null;
            foreach (var name in names)
            {
                var page = CreatePage(name, parameters);
                if (pages.Count > 0)
                {
                    if (holder == null)
                        throw new NotSupportedException($"'{name}' must follow a NavigationPage in \"{uri}\".");
                    await holder.PushAsync(page, false);
                }
                if (page is NavigationPage navigationPage)
                    holder = navigationPage;
                pages.Add(page);
            }
            var first = pages[0];

            var owner = absolute ? null : OwnerPage();
            var popups = Popups;
            if (owner is PopupPage && !(first is PopupPage) && popups != null && removeCount == 0)
            {
                await ClosePopups(popups, parameters, animated);
                owner = DisplayedPage(TopPage());
            }

            var left = DisplayedPage(TopPage());
            var removed = new List<Page>();
            if (owner == null)
            {
                var app = Application.Current ?? throw new InvalidOperationException("There is no Application.");
                if (app.MainPage != null)
                {
                    removed.AddRange(PagesOf(app.MainPage));
                    foreach (var modal in app.MainPage.Navigation.ModalStack)
                        removed.AddRange(PagesOf(modal));
                }
                app.MainPage = first;
                while (app.MainPage.Navigation.ModalStack.Count > 0)
                    await app.MainPage.Navigation.PopModalAsync(false);
            }
            else if (removeCount > 0)
            {
                var navigationPage = owner.Parent as NavigationPage;
                if (navigationPage == null || first is NavigationPage || first is PopupPage)
                    throw new NotSupportedException($"\"{uri}\" needs the page it starts from to be in a NavigationPage.");
                var stack = navigationPage.Navigation.NavigationStack.ToList();
                int index = stack.IndexOf(owner);
                if (index + 1 < removeCount)
                    throw new InvalidOperationException($"\"{uri}\" goes back past the first page.");
                var replaced = stack.GetRange(index + 1 - removeCount, removeCount);
                await navigationPage.PushAsync(first, animated);
                foreach (var page in replaced)
                    navigationPage.Navigation.RemovePage(page);
                removed.AddRange(replaced);
            }
            else if (first is PopupPage popup && popups != null)
            {
                await popups.PushAsync(popup, animated);
            }
            else
            {
                var navigationPage = owner as NavigationPage ?? owner.Parent as NavigationPage;
                if (useModal == true || navigationPage == null || first is NavigationPage || first is PopupPage)
                    await MainNavigation.PushModalAsync(first, animated);
                else
                    await navigationPage.PushAsync(first, animated);
            }

            if (left != null && !pages.Contains(left))
                Call<INavigatedAware>(left, a => a.OnNavigatedFrom(parameters));
            foreach (var page in pages)
                Call<INavigatedAware>(page, a => a.OnNavigatedTo(parameters));
            foreach (var page in removed)
                Call<IDestructible>(page, d => d.Destroy());
        }

        private async Task GoBack(INavigationParameters parameters, bool? useModal, bool animated)
        {
            var page = OwnerPage() ?? throw new InvalidOperationException("There is no page to go back from.");
            var navigationPage = page as NavigationPage ?? page.Parent as NavigationPage;
            var root = page;
            while (root.Parent is Page parent)
                root = parent;
            var modals = Application.Current?.MainPage?.Navigation.ModalStack;
            bool onTopModal = modals != null && modals.Count > 0 && modals[modals.Count - 1] == root;

            Page left;
            List<Page> removed;
            if (useModal != true && navigationPage != null && navigationPage.Navigation.NavigationStack.Count > 1)
            {
                left = await navigationPage.PopAsync(animated);
                removed = new List<Page> { left };
            }
            else if (useModal != false && onTopModal)
            {
                left = DisplayedPage(root);
                removed = PagesOf(root);
                var popups = Popups;
                if (root is PopupPage && popups != null)
                    await popups.PopAsync(animated);
                else
                    await MainNavigation.PopModalAsync(animated);
            }
            else
            {
                throw new InvalidOperationException("There is no page to go back to.");
            }

            Call<INavigatedAware>(left, a => a.OnNavigatedFrom(parameters));
            var shown = DisplayedPage(TopPage());
            if (shown != null)
                Call<INavigatedAware>(shown, a => a.OnNavigatedTo(parameters));
            foreach (var removedPage in removed)
                Call<IDestructible>(removedPage, d => d.Destroy());
        }

        private async Task ClosePopups(IPopupNavigation popups, INavigationParameters parameters, bool animated)
        {
            var closed = popups.PopupStack.Reverse().ToList();
            await popups.PopAllAsync(animated);
            foreach (var popup in closed)
            {
                Call<INavigatedAware>(popup, a => a.OnNavigatedFrom(parameters));
                Call<IDestructible>(popup, d => d.Destroy());
            }
        }

        /// <summary>The page of the bound view; for a view not on a page yet, the page on top.</summary>
        private Page OwnerPage()
        {
            if (Owner == null)
                return null;
            for (var element = Owner as Element; element != null; element = element.Parent)
            {
                if (element is Page page)
                    return page;
            }
            return DisplayedPage(TopPage());
        }

        private Page CreatePage(string name, INavigationParameters parameters)
        {
            if (!_container.IsRegistered(typeof(object), name))
                throw new KeyNotFoundException($"No page is registered for navigation as '{name}'.");
            var page = _container.Resolve(typeof(object), name) as Page
                ?? throw new InvalidOperationException($"'{name}' is not a page.");
            if (page.BindingContext == null && ViewModelLocator.GetAutowireViewModel(page) == null)
                ViewModelLocator.SetAutowireViewModel(page, true);
            Call<IInitialize>(page, i => i.Initialize(parameters));
            return page;
        }

        private static List<Page> PagesOf(Page page)
        {
            var pages = new List<Page> { page };
            if (page is NavigationPage navigationPage)
                pages.AddRange(navigationPage.Navigation.NavigationStack);
            return pages;
        }

        /// <summary>Calls the hook on the page and on its view model.</summary>
        private static void Call<T>(Page page, Action<T> hook) where T : class
        {
            if (page is T pageHook)
                hook(pageHook);
            if (page.BindingContext is T viewModelHook && !ReferenceEquals(page.BindingContext, page))
                hook(viewModelHook);
        }

        private static INavigationParameters WithMode(INavigationParameters parameters, NavigationMode mode)
        {
            var result = new NavigationParameters();
            if (parameters != null)
            {
                foreach (var entry in parameters)
                {
                    if (entry.Key != NavigationParametersExtensions.NavigationModeKey)
                        result.Add(entry.Key, entry.Value);
                }
            }
            result.Add(NavigationParametersExtensions.NavigationModeKey, mode);
            return result;
        }

        private static INavigationResult Failed(string what, Exception ex)
        {
            Console.WriteLine($"Prism: {what} failed: {ex}");
            return new NavigationResult(ex);
        }

        private class NavigationResult : INavigationResult
        {
            public NavigationResult(Exception exception)
            {
                Exception = exception;
            }

            public bool Success => Exception == null;
            public Exception Exception { get; }
        }
    }
}
