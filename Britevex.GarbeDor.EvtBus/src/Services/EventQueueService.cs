/*
 * In-memory batch buffer: pushes append in arrival order, and a pull drains everything collected
 * so far.
 */
using System.Collections.Generic;
using System.Linq;
using Britevex.GarbeDor.EvtBus.Abstractions;

namespace Britevex.GarbeDor.EvtBus.Services
{
    public class EventQueueService<TEvent> : IEventQueueService<TEvent> where TEvent : BaseEvent
    {
        private readonly List<TEvent> _eventList;

        public EventQueueService()
        {
            _eventList = new List<TEvent>();
        }

        public void PushEvent(TEvent evt)
        {
            _eventList.Add(evt);
        }

        public void PushEvents(IEnumerable<TEvent> list)
        {
            _eventList.AddRange(list);
        }

        public List<TEvent> PullEvents()
        {
            // Copying before clearing gives the caller a list the queue no longer touches; an
            // empty queue yields an empty list.
            var list = _eventList.ToList();
            _eventList.Clear();
            return list;
        }
    }
}
