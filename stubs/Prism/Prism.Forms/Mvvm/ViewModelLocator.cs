// Stand-in for Prism (Prism.Forms): ViewModelLocator, written from this app's callers.
// Setting AutowireViewModel to true on a view sets its BindingContext to its view model: the one
// registered with RegisterForNavigation<V, VM>, else by convention `X.Views.NameView` ->
// `X.ViewModels.NameViewModel` (a name not ending in "View" gets "ViewModel") in the view's assembly.
// Views without such a view model are left as they are.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        private static readonly Dictionary<Type, Type> _registered = new Dictionary<Type, Type>();

        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null,
                propertyChanged: OnAutowireViewModelChanged);

        public static bool? GetAutowireViewModel(BindableObject bindable) => (bool?)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        /// <summary>Builds the view model of the given type for the given view; set by PrismApplicationBase.</summary>
        internal static Func<BindableObject, Type, object> ViewModelFactory { get; set; }

        internal static void Register(Type viewType, Type viewModelType)
        {
            lock (_registered)
                _registered[viewType] = viewModelType;
        }

        private static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool?)newValue != true)
                return;
            var viewModelType = FindViewModelType(bindable.GetType());
            if (viewModelType != null && ViewModelFactory != null)
                bindable.BindingContext = ViewModelFactory(bindable, viewModelType);
        }

        private static Type FindViewModelType(Type viewType)
        {
            lock (_registered)
            {
                if (_registered.TryGetValue(viewType, out var registered))
                    return registered;
            }
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            name += name.EndsWith("View", StringComparison.Ordinal) ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(name);
        }
    }
}
