/*
 * Base for all bus events; each new instance gets a random GUID id and its creation time on the
 * local clock.
 */
using System;
using Britevex.GarbeDor.EvtBus.Abstractions;

namespace Britevex.GarbeDor.EvtBus
{
    public abstract class BaseEvent
    {
        public string EventId { get; set; } = Guid.NewGuid().ToString();
        public EventType EventType { get; set;}
        public DateTime RegistredAt { get; set; } = DateTime.Now;
        public DateTime EndAt { get; set; }
        public string Description { get; set; }
    }
}
