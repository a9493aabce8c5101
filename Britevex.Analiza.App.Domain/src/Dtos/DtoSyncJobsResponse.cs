/*
 * Answer of get-pending-sync-jobs.
 */
namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoSyncJobsResponse
{
    public bool Success { get; set; }
    /// <summary>
    /// No initializer, so Jobs stays null when the answer carries no jobs list.
    /// </summary>
    public List<DtoSyncJob> Jobs { get; set; }
}
