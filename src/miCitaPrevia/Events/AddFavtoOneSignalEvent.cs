/*
 * Prism pub-sub event with no payload, raised and handled through an event aggregator.
 */
using Prism.Events;
namespace miCitaPrevia.Events
{
    public class AddFavtoOneSignalEvent: PubSubEvent
    {
        public AddFavtoOneSignalEvent()
        {            
        }      
    }
}
