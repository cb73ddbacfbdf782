/*
 * Logs analytics events through Firebase Analytics on Android and is registered as the
 * Xamarin.Forms dependency for IEventTracker. The two shorter overloads wrap their arguments and
 * delegate to the dictionary overload, which copies the pairs into a Bundle of strings. Each
 * overload catches exceptions and only writes their message to the console.
 */
using miCitaPrevia.Events;
using Firebase.Analytics;
using Android.OS;
using System;
using System.Collections.Generic;

[assembly: Xamarin.Forms.Dependency(typeof(miCitaPrevia.Droid.Events.EventTrackerDroid))]

namespace miCitaPrevia.Droid.Events
{
   internal class EventTrackerDroid : IEventTracker
    {
        public void SendEvent(string eventId)
        {
            try
            {
                SendEvent(eventId, null);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        public void SendEvent(string eventId, string paramName, string value)
        {
            try
            {
                // A null paramName makes the dictionary initializer throw, so the event is dropped
                // and only the message is printed.
                SendEvent(eventId, new Dictionary<string, string>
           {
               { paramName, value }
           });
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

        }

        public void SendEvent(string eventId, IDictionary<string, string> parameters)
        {
            try
            {
                var bundle = new Bundle();
                FirebaseAnalytics firebase = Firebase.Analytics.FirebaseAnalytics.GetInstance(Xamarin.Essentials.Platform.AppContext);

                // The single-argument overload arrives here, logging the event without parameters.
                if (parameters == null)
                {
                    firebase.LogEvent(eventId, null);
                    return;
                }

                foreach (var parameter in parameters)
                {
                    bundle.PutString(parameter.Key, parameter.Value);
                }

                firebase.LogEvent(eventId, bundle);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
