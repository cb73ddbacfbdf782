/*
 * Prism pub-sub event whose subscribers receive a single boolean payload.
 */
using Prism.Events;

namespace miCitaPrevia.Events
{
    public class GetPasswordEvent:PubSubEvent<bool>
    {
        public GetPasswordEvent()
        {
        }
    }
}
