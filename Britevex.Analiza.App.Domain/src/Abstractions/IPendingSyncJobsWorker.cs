/*
 * Contract for the worker whose ExecuteAsync runs pending sync jobs.
 */
namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IPendingSyncJobsWorker
    {
        Task ExecuteAsync();
    }
}
