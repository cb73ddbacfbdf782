/*
 * Defines a Prism event with no payload, so publishing it through the event aggregator only
 * signals its subscribers.
 */
using Prism.Events;

namespace miCitaPrevia.Events
{
    public class ReSuscribePush : PubSubEvent
    {
        public ReSuscribePush()
        {
        }
    }
}
