/*
 * A busy change: whether the program is busy and the message to show while it is.
 */
namespace Britevex.Analiza.App.MVVM.ViewModels;

public class EventViewModelBusArgs(bool isBusy, string message) : EventArgs
{
    public bool IsBusy { get; } = isBusy;

    public string Message { get; } = message;
}
