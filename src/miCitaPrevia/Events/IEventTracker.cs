/*
 * Sends tracked events by ID, with no parameters, one name-value pair, or a dictionary.
 */
using System.Collections.Generic;

namespace miCitaPrevia.Events
{
    public interface IEventTracker
    {
        void SendEvent(string eventId);
        void SendEvent(string eventId, string paramName, string value);
        void SendEvent(string eventId, IDictionary<string, string> parameters);

    }
}
