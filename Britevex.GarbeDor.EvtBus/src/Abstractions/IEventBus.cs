/*
 * Contract for an in-process bus. Handlers subscribe per event type and get back a token, and the
 * token's id is later used to unsubscribe or to check the subscription.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Britevex.GarbeDor.EvtBus.Abstractions
{
    public interface IEventBus
    {
        SubscriptionToken Subscribe<TEvent>(Func<TEvent, EventArgs, Task> eventHandler) where TEvent : BaseEvent;
        Task Publish<TEvent>(TEvent evnt, EventArgs args) where TEvent : BaseEvent;
        Task Publish<TEvent>(List<TEvent> evnts, EventArgs args) where TEvent : BaseEvent;
        void UnSubscribe<TEvent>(string subscriptionId) where TEvent : BaseEvent;
        bool HasSubscription<TEvent>(string subscriptionId) where TEvent : BaseEvent;
    }
}
