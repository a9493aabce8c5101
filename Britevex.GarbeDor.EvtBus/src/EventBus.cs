/*
 * Routes published events to in-memory handlers, keyed by the generic type argument given at the
 * call rather than by the event's runtime type. Subscribe wraps a handler with a fresh token and
 * appends it to that type's list. Publish awaits each handler in subscription order, one after
 * another. UnSubscribe and HasSubscription match by token id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Britevex.GarbeDor.EvtBus.Abstractions;

namespace Britevex.GarbeDor.EvtBus
{
    public class EventBus : IEventBus
    {
        /// <summary>
        /// Every entry under a key is a Subscription of that key's type, which is what lets
        /// Subscription cast the event back.
        /// </summary>
        private readonly IDictionary<Type, List<ISubscription>> _subscriptions;
        public EventBus()
        {
            _subscriptions = new Dictionary<Type, List<ISubscription>>();
        }

        public SubscriptionToken Subscribe<TEvent>(Func<TEvent, EventArgs, Task> eventHandler) where TEvent : BaseEvent
        {
            var subscriptionToken = new SubscriptionToken();
            var suscription = new Subscription<TEvent>(eventHandler, subscriptionToken);

            // The first subscriber for a type creates its list and later ones append, so a handler
            // subscribed twice runs twice.
            if (!_subscriptions.ContainsKey(typeof(TEvent)))
            {
                _subscriptions.Add(typeof(TEvent), new List<ISubscription> {  suscription });
            }
            else
            {
                _subscriptions[typeof(TEvent)].Add(suscription);
            }

            return subscriptionToken;
        }

        public async Task Publish<TEvent>(TEvent evnt, EventArgs args) where TEvent : BaseEvent
        {
            _subscriptions.TryGetValue(typeof(TEvent), out var suscriptions);

            if (suscriptions != null)
            {
                // A snapshot is enumerated, so handlers may subscribe or unsubscribe while
                // publishing.
                foreach (var suscription in suscriptions.ToList())
                {
                    // A handler that throws ends this loop, so later subscribers are not called
                    // for this event.
                    await suscription.Publish(evnt, args);
                }
            }
        }

        public async Task Publish<TEvent>(List<TEvent> evnts, EventArgs args) where TEvent : BaseEvent
        {
            _subscriptions.TryGetValue(typeof(TEvent), out var suscriptions);

            if (suscriptions != null) 
            { 
                // Subscriber-major order: with subscribers A and B and events e1 and e2, calls run
                // A e1, A e2, B e1, B e2.
                foreach (var suscription in suscriptions)
                {
                    foreach (var eventItem in evnts)
                    {
                        await suscription.Publish(eventItem, args);
                    }
                }
            }
        }

        public void UnSubscribe<TEvent>(string subscriptionId) where TEvent : BaseEvent
        {
            if (!_subscriptions.TryGetValue(typeof(TEvent), out var suscriptions))
            {
                return;
            }
            var subscription = suscriptions.FirstOrDefault(x => x.SubscriptionToken.SubscriptionId == subscriptionId);
            if(subscription != null)
            {
                // An emptied list stays in the dictionary, and HasSubscription then returns false
                // for it.
                _subscriptions[typeof(TEvent)].Remove(subscription);
            }
        }

        public bool HasSubscription<TEvent>(string subscriptionId) where TEvent : BaseEvent
        {
            if (!_subscriptions.TryGetValue(typeof(TEvent), out var suscriptions))
            {
                return false;
            }
            return suscriptions.Any(x => x.SubscriptionToken.SubscriptionId == subscriptionId);
        }
    }
}
