/*
 * Delivery state of a queued póliza batch, stored by name in PolizaOutbox.Status.
 */
namespace Britevex.Analiza.App.Domain.Entities;

public enum PolizaOutboxStatus
{
    Pending,
    InProcess,
    Sent,
    Dead
}
