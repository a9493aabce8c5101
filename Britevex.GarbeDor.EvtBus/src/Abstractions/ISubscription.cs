/*
 * Untyped handle the bus uses to call one handler and identify it.
 */
using System;
using System.Threading.Tasks;

namespace Britevex.GarbeDor.EvtBus.Abstractions
{
    public interface ISubscription
    {
        SubscriptionToken SubscriptionToken { get; }
        Task Publish(BaseEvent evnt, EventArgs args);
    }
}
