// Stand-in for Prism (Prism.Forms): PrismApplicationBase and IPlatformInitializer, written from this
// app's callers. The constructor creates the container, registers the services view models take
// (IEventAggregator and IPageDialogService as singletons, INavigationService one per page), then the
// platform's and the app's types, and calls OnInitialized with NavigationService set.
using System;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    public abstract class PrismApplicationBase : Application
    {
        protected PrismApplicationBase(IPlatformInitializer platformInitializer)
        {
            Container = CreateContainerExtension();
            ContainerProvider = Container;
            Container.RegisterInstance(typeof(IContainerExtension), Container);
            Container.RegisterInstance(typeof(IContainerProvider), Container);
            Container.RegisterInstance(typeof(IContainerRegistry), Container);
            Container.RegisterSingleton(typeof(IEventAggregator), typeof(EventAggregator));
            Container.RegisterSingleton(typeof(IPageDialogService), typeof(PageDialogService));
            Container.Register(typeof(INavigationService), typeof(PageNavigationService));
            platformInitializer?.RegisterTypes(Container);
            RegisterTypes(Container);

            ViewModelLocator.ViewModelFactory = CreateViewModel;
            NavigationService = (INavigationService)Container.Resolve(typeof(INavigationService));
            OnInitialized();
        }

        /// <summary>The container of the last application created; the app may replace it.</summary>
        public static IContainerProvider ContainerProvider { get; set; }

        protected IContainerExtension Container { get; }

        /// <summary>The application's navigation service, bound to no page.</summary>
        protected INavigationService NavigationService { get; set; }

        protected abstract IContainerExtension CreateContainerExtension();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        /// <summary>Builds a view's view model with a navigation service bound to that view.</summary>
        private object CreateViewModel(BindableObject view, Type viewModelType)
        {
            var navigationService = Container.Resolve(typeof(INavigationService));
            if (navigationService is PageNavigationService pageNavigationService)
                pageNavigationService.Owner = view;
            return Container.Resolve(viewModelType, (typeof(INavigationService), navigationService));
        }
    }
}
