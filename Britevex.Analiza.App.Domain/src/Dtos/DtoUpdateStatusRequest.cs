/*
 * Body of update-status for a portal sync job, serialized with the property names as declared.
 */
namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoUpdateStatusRequest
{
    public string Status { get; set; }
    public string UpdatedBy { get; set; }
    public DateTime? StartedAt { get; set; }
    public DateTime? CompletedAt { get; set; }
    public string Reason { get; set; }
    public string AssignedWorkerId { get; set; }
    public string WorkerVersion { get; set; }
}
