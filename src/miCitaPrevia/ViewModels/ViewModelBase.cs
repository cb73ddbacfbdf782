/*
 * Base for view models that keep Prism's navigation service. It receives Prism's navigated-from,
 * navigated-to and destroy callbacks, each an empty virtual that subclasses override as needed.
 */
using Prism.Mvvm;
using Prism.Navigation;
using System.Runtime.CompilerServices;

namespace miCitaPrevia.ViewModels
{
    public class ViewModelBase : BindableBase, INavigationAware, INavigatedAware, IDestructible
    {
        /// <summary>
        /// The private setter means only this constructor assigns it, so subclasses can use the
        /// service but cannot replace it.
        /// </summary>
        protected INavigationService NavigationService { get; private set; }

        public ViewModelBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public virtual void Destroy()
        {
        }
    }
}
