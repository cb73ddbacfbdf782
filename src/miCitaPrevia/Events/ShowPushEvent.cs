/*
 * Prism pub-sub event that passes an untyped object payload to its subscribers.
 */
using System;
using Prism.Events;

namespace miCitaPrevia.Events
{
    public class ShowPushEvent : PubSubEvent<Object>
    {
        public ShowPushEvent()
        {
        }
    }
}
