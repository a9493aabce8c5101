/*
 * Contract for draining the póliza outbox, with optional cancellation.
 */
namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IPolizaOutboxDrainer
    {
        Task ExecutePolizaOutboxDrainAsync(CancellationToken cancellationToken = default);
    }
}
