// Stand-in for Prism (Prism.Forms): the navigation contracts, written from this app's callers.
using System;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string uri);
        Task<INavigationResult> NavigateAsync(string uri, INavigationParameters parameters);
        Task<INavigationResult> NavigateAsync(string uri, INavigationParameters parameters, bool? useModalNavigation, bool animated = true);
        Task<INavigationResult> GoBackAsync();
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters, bool? useModalNavigation, bool animated);
    }

    /// <summary>How a navigation ended; a failure is returned here, never thrown.</summary>
    public interface INavigationResult
    {
        bool Success { get; }
        Exception Exception { get; }
    }

    /// <summary>Called on a page and its view model once, right after they are created.</summary>
    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware
    {
    }

    /// <summary>Called on a page and its view model when they leave the navigation for good.</summary>
    public interface IDestructible
    {
        void Destroy();
    }
}
