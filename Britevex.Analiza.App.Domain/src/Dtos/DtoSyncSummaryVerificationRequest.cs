/*
 * Body of summary-verification: the ADD and datalake breakdowns and the worker that sent them.
 */
namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoSyncSummaryVerificationRequest
{
    public List<DtoSyncSummaryBreakdown> AddSummary { get; set; } = new();
    public List<DtoSyncSummaryBreakdown> DatalakeSummary { get; set; } = new();
    public string AssignedWorkerId { get; set; }
    public string WorkerVersion { get; set; }
}
