// Stand-in for Mono.Android (Android.Content.Context, Android.OS.Bundle,
// Android.Runtime.ResourceIdManager): written from the Android head's callers
// (src/miCitaPrevia.Droid/Events/EventTrackerDroid.cs, Resource*.designer.cs).
using System.Collections.Generic;

namespace Android.Content
{
    /// <summary>The application's context, handed out by Xamarin.Essentials.Platform.AppContext.</summary>
    public class Context
    {
    }
}

namespace Android.OS
{
    /// <summary>A map of string keys to values; a key put again keeps the last value.</summary>
    public class Bundle
    {
        internal readonly Dictionary<string, string> Strings = new Dictionary<string, string>();

        public void PutString(string key, string value)
        {
            Strings[key] = value;
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Nothing to update: the head's resource ids are the generated constants, with no
        /// library resources to renumber.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
