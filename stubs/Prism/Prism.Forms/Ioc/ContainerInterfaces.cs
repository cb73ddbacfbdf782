// Stand-in for Prism (Prism.Core, Prism.Forms): the container abstraction and RegisterForNavigation,
// written from this app's callers. Prism.Unity.Forms implements it over Unity.
using System;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);
        object Resolve(Type type, string name);

        /// <summary>Resolves the type, using the given instances for dependencies of those types.</summary>
        object Resolve(Type type, params (Type Type, object Instance)[] overrides);
    }

    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);
        IContainerRegistry RegisterSingleton(Type from, Type to);
        IContainerRegistry Register(Type from, Type to);
        IContainerRegistry Register(Type from, Type to, string name);
        bool IsRegistered(Type type, string name);
    }

    public interface IContainerExtension : IContainerProvider, IContainerRegistry
    {
    }

    public static class IContainerRegistryExtensions
    {
        /// <summary>Registers the page under its class name, the name used in navigation paths.</summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name = null)
            where TView : Page
        {
            return containerRegistry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);
        }

        /// <summary>As above, with the view model to use instead of the naming convention.</summary>
        public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null)
            where TView : Page
        {
            ViewModelLocator.Register(typeof(TView), typeof(TViewModel));
            return containerRegistry.RegisterForNavigation<TView>(name);
        }
    }
}
