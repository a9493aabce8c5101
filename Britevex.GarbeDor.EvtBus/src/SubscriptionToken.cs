/*
 * Holds a subscription's identity, a random GUID string assigned on creation.
 */
using System;

namespace Britevex.GarbeDor.EvtBus
{
    public class SubscriptionToken
    {
        public string SubscriptionId { get; set; } = Guid.NewGuid().ToString();
    }
}
