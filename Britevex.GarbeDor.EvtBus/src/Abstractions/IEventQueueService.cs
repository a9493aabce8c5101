/*
 * Contract for a buffer that collects events and hands them back in one batch.
 */
using System.Collections.Generic;

namespace Britevex.GarbeDor.EvtBus.Abstractions
{
    public interface IEventQueueService<TEvent> where TEvent : BaseEvent
    {
        void PushEvent(TEvent evt);
        void PushEvents(IEnumerable<TEvent> list);
        List<TEvent> PullEvents();
    }
}
