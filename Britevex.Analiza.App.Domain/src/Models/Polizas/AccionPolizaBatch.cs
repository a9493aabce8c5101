/*
 * What became of a póliza batch handed to IPolizaBatchService: queued in the outbox, or kept out.
 */
namespace Britevex.Analiza.App.Domain.Models.Polizas;

public enum AccionPolizaBatch
{
    Encolado,
    Retenido
}
