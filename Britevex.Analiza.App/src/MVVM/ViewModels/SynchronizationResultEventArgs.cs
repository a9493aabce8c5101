using Britevex.Analiza.App.Domain.Enumerations;

namespace Britevex.Analiza.App.MVVM.ViewModels;

/// <summary>
/// Carries the outcome of a synchronization run, its message and an error flag, all of which can be
/// set after construction.
/// </summary>
public class SynchronizationResultEventArgs(ExecuteSynchronizationResult result, string message, bool isError) : EventArgs
{
    public ExecuteSynchronizationResult Result { get; set; } = result;

    public string Message { get; set; } = message;

    public bool IsError { get; set; } = isError;
}
