// Stand-in for Prism (Prism.Core, Prism.Forms): navigation parameters, written from this app's
// callers.
using System;
using System.Collections.Generic;
using Prism.Common;

namespace Prism.Common
{
    public interface IParameters : IEnumerable<KeyValuePair<string, object>>
    {
        object this[string key] { get; }
        int Count { get; }
        void Add(string key, object value);
        bool ContainsKey(string key);
    }
}

namespace Prism.Navigation
{
    public interface INavigationParameters : IParameters
    {
    }

    public class NavigationParameters : ParametersBase, INavigationParameters
    {
    }

    public enum NavigationMode
    {
        Back,
        New
    }

    public static class NavigationParametersExtensions
    {
        /// <summary>The key under which the navigation service tells a page how it was reached.</summary>
        internal const string NavigationModeKey = "__NavigationMode";

        public static NavigationMode GetNavigationMode(this INavigationParameters parameters)
        {
            if (parameters[NavigationModeKey] is NavigationMode mode)
                return mode;
            throw new ArgumentNullException(NavigationModeKey, "The parameters were not given by the navigation service.");
        }
    }
}
