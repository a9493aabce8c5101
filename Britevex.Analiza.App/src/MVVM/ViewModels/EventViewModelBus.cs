/*
 * One shared source of busy changes: a screen calls BusyChanged and the main view model, listening to
 * BusyChangedHandler through a weak event, shows or clears the busy message.
 */
namespace Britevex.Analiza.App.MVVM.ViewModels;

public class EventViewModelBus
{
    public static EventViewModelBus Instance { get; } = new();

    public event EventHandler<EventViewModelBusArgs> BusyChangedHandler;

    public static void BusyChanged(EventViewModelBusArgs args)
    {
        Instance.BusyChangedHandler?.Invoke(Instance, args);
    }
}
