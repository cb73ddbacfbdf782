// Stand-in for Prism.Plugin.Popups: RegisterPopupNavigationService, written from this app's callers.
// Once called, the navigation service shows PopupPages with PopupNavigation.Instance (see
// PageNavigationService).
using Prism.Ioc;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;

namespace Prism.Plugin.Popups
{
    public static class PopupNavigationServiceExtensions
    {
        public static IContainerRegistry RegisterPopupNavigationService(this IContainerRegistry containerRegistry)
        {
            return containerRegistry.RegisterInstance(typeof(IPopupNavigation), PopupNavigation.Instance);
        }
    }
}
