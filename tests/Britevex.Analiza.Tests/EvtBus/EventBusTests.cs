/*
 * Tests the in-process event bus and the event queue. Publishing delivers the same event and args
 * instances to handlers of exactly that event type. Publishing a list calls the handler once per
 * item, in order. Unsubscribing by token id stops delivery, even from inside a running handler.
 * The queue hands back events in push order and is empty afterwards.
 */
using Britevex.GarbeDor.EvtBus;
using Britevex.GarbeDor.EvtBus.Services;

namespace Britevex.Analiza.Tests.EvtBus;

public class EventBusTests
{
    /// <summary>
    /// Two unrelated event types, so a publish of one can be shown not to reach the other's
    /// handler.
    /// </summary>
    private class EventoPrueba : BaseEvent { }
    private class OtroEvento : BaseEvent { }

    [Fact]
    public async Task Publish_ReachesHandlerOfThatTypeWithItsArgs()
    {
        var bus = new EventBus();
        var recibidos = new List<(EventoPrueba, EventArgs)>();
        bus.Subscribe<EventoPrueba>((e, a) => { recibidos.Add((e, a)); return Task.CompletedTask; });
        var evento = new EventoPrueba { Description = "uno" };
        var args = new EventArgs();

        await bus.Publish(evento, args);
        // OtroEvento has no subscriber; the publish completes and adds nothing to recibidos.
        await bus.Publish(new OtroEvento(), args);

        var (e, a) = Assert.Single(recibidos);
        Assert.Same(evento, e);
        Assert.Same(args, a);
    }

    [Fact]
    public async Task PublishList_ReachesHandlerOncePerEventInOrder()
    {
        var bus = new EventBus();
        var recibidos = new List<string>();
        bus.Subscribe<EventoPrueba>((e, _) => { recibidos.Add(e.Description); return Task.CompletedTask; });

        await bus.Publish(new List<EventoPrueba> { new() { Description = "a" }, new() { Description = "b" }, new() { Description = "c" } }, EventArgs.Empty);

        Assert.Equal(new[] { "a", "b", "c" }, recibidos);
    }

    [Fact]
    public async Task UnSubscribe_StopsHandlerAndHasSubscriptionTellsIt()
    {
        var bus = new EventBus();
        int llamadas = 0;
        var token = bus.Subscribe<EventoPrueba>((_, _) => { llamadas++; return Task.CompletedTask; });

        Assert.True(bus.HasSubscription<EventoPrueba>(token.SubscriptionId));
        // Subscriptions are looked up per event type, so the same id under another type reports
        // false.
        Assert.False(bus.HasSubscription<OtroEvento>(token.SubscriptionId));

        bus.UnSubscribe<EventoPrueba>(token.SubscriptionId);
        await bus.Publish(new EventoPrueba(), EventArgs.Empty);

        Assert.False(bus.HasSubscription<EventoPrueba>(token.SubscriptionId));
        Assert.Equal(0, llamadas);
    }

    [Fact]
    public async Task UnSubscribe_FromInsideAHandler_LetsThePublishReachTheOthers()
    {
        var bus = new EventBus();
        int llamadas = 0;
        // Declared before assignment so the handler below can reach its own token.
        SubscriptionToken propio = null;
        // This handler removes itself during the publish, yet the second handler still runs
        // exactly once. So the bus tolerates its subscriptions changing mid-publish.
        propio = bus.Subscribe<EventoPrueba>((_, _) => { bus.UnSubscribe<EventoPrueba>(propio.SubscriptionId); return Task.CompletedTask; });
        bus.Subscribe<EventoPrueba>((_, _) => { llamadas++; return Task.CompletedTask; });

        await bus.Publish(new EventoPrueba(), EventArgs.Empty);

        Assert.Equal(1, llamadas);
        Assert.False(bus.HasSubscription<EventoPrueba>(propio.SubscriptionId));
    }

    [Fact]
    public void EventQueue_PullReturnsPushOrderAndEmptiesQueue()
    {
        var cola = new EventQueueService<EventoPrueba>();
        cola.PushEvent(new EventoPrueba { Description = "1" });
        cola.PushEvents(new[] { new EventoPrueba { Description = "2" }, new EventoPrueba { Description = "3" } });

        Assert.Equal(new[] { "1", "2", "3" }, cola.PullEvents().Select(e => e.Description));
        // PullEvents drains the queue, so a second pull returns nothing.
        Assert.Empty(cola.PullEvents());
    }
}
