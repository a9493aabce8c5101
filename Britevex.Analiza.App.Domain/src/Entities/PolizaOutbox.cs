/*
 * A póliza batch waiting in the outbox table until the drainer delivers it to the cloud API.
 */
namespace Britevex.Analiza.App.Domain.Entities;

public class PolizaOutbox : EntityBase
{
    public int Id { get; set; }
    public string BatchId { get; set; }
    public string EmpresaGuid { get; set; }
    public string Tenant { get; set; }
    public string License { get; set; }
    public string CompanyLink { get; set; }
    public string Payload { get; set; }
    public int TotalUuids { get; set; }
    public int TotalPolizas { get; set; }
    public PolizaOutboxStatus Status { get; set; }
    public int Attempts { get; set; }
    public DateTime? NextAttemptAt { get; set; }
    public string LastError { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? UpdatedAt { get; set; }
    public DateTime? SentAt { get; set; }
}
