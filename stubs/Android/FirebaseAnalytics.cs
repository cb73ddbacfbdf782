// Stand-in for Xamarin.Firebase.Analytics (FirebaseAnalytics): written from the Android head's
// callers (src/miCitaPrevia.Droid/Events/EventTrackerDroid.cs).
using System;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics
{
    /// <summary>Logs each event on the console, one line: [analytics] Name {k=v, ...}.</summary>
    public sealed class FirebaseAnalytics
    {
        static readonly FirebaseAnalytics Instance = new FirebaseAnalytics();

        FirebaseAnalytics()
        {
        }

        public static FirebaseAnalytics GetInstance(Context context)
        {
            return Instance;
        }

        public void LogEvent(string name, Bundle parameters)
        {
            var pairs = parameters == null ? Enumerable.Empty<string>() : parameters.Strings.Select(p => p.Key + "=" + p.Value);
            Console.WriteLine("[analytics] " + name + " {" + string.Join(", ", pairs) + "}");
        }
    }
}
