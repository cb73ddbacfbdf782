/*
 * Prism pub-sub event that passes a FavsModel instance to its subscribers.
 */
using miCitaPrevia.Models;
using Prism.Events;

namespace miCitaPrevia.Events
{
    public class RefreshFavsEvent:PubSubEvent<FavsModel>
    {
        public RefreshFavsEvent()
        {
        }
    }
}
