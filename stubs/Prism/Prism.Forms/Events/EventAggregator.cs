// Stand-in for Prism (Prism.Core): the event aggregator, written from this app's callers.
// Delivery is synchronous, on the publisher's thread. Subscribers are held weakly, so a view model
// that is gone no longer receives events.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var e))
                {
                    e = new TEventType();
                    _events[typeof(TEventType)] = e;
                }
                return (TEventType)e;
            }
        }
    }

    /// <summary>
    /// Empty in this stub; Prism's EventBase holds the subscriptions and the synchronization
    /// context that its events share.
    /// </summary>
    public abstract class EventBase
    {
    }

    /// <summary>An event without payload.</summary>
    public class PubSubEvent : EventBase
    {
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        /// <summary>
        /// Gives nothing back in this stub, while Prism returns a SubscriptionToken; the thread
        /// option, filter and keep-alive flag of Prism's overloads are not taken.
        /// </summary>
        public void Subscribe(Action<TPayload> action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            lock (_subscriptions)
                _subscriptions.Add(new Subscription(action));
        }

        public void Unsubscribe(Action<TPayload> action)
        {
            lock (_subscriptions)
                _subscriptions.RemoveAll(s => s.Matches(action));
        }

        public void Publish(TPayload payload)
        {
            var live = new List<Action<TPayload>>();
            lock (_subscriptions)
            {
                for (int i = _subscriptions.Count - 1; i >= 0; i--)
                {
                    var action = _subscriptions[i].GetAction();
                    if (action == null)
                        _subscriptions.RemoveAt(i);
                    else
                        live.Insert(0, action);
                }
            }
            foreach (var action in live)
                action(payload);
        }

        private class Subscription
        {
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly Action<TPayload> _static;

            public Subscription(Action<TPayload> action)
            {
                if (action.Target == null)
                    _static = action;
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.GetMethodInfo();
                }
            }

            public bool Matches(Action<TPayload> action) =>
                _static != null ? _static == action : _target.Target == action.Target && _method == action.GetMethodInfo();

            public Action<TPayload> GetAction()
            {
                if (_static != null)
                    return _static;
                var target = _target.Target;
                return target == null ? null : (Action<TPayload>)_method.CreateDelegate(typeof(Action<TPayload>), target);
            }
        }
    }
}
