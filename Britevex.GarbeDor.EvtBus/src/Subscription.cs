/*
 * Binds one typed handler to its token and lets the bus invoke it through the untyped
 * ISubscription interface.
 */
using System;
using System.Threading.Tasks;
using Britevex.GarbeDor.EvtBus.Abstractions;

namespace Britevex.GarbeDor.EvtBus
{
    public class Subscription<TEvent> : ISubscription where TEvent : BaseEvent
    {
        public SubscriptionToken SubscriptionToken { get; }
        private event Func<TEvent, EventArgs, Task> _eventHandler;

        public Subscription(Func<TEvent, EventArgs, Task> eventHandler, SubscriptionToken subscriptionToken)
        {
            _eventHandler = eventHandler;
            SubscriptionToken = subscriptionToken;
        }

        public async Task Publish(BaseEvent evnt, EventArgs args)
        {
            // The cast matches because the bus files each subscription under its own TEvent;
            // awaiting passes the handler's failure to the caller.
            await _eventHandler((TEvent)evnt, args);
        }
    }
}
