/*
 * Contract for the job that runs automatic synchronization.
 */
namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface ISynchronizationJob
    {
        Task ExecuteAutomaticSynchronizationAsync();
    }
}
