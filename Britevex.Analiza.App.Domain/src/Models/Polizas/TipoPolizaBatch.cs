/*
 * Origin of a póliza batch queued through IPolizaBatchService.EncolarPolizaBatchAsync.
 */
namespace Britevex.Analiza.App.Domain.Models.Polizas;

public enum TipoPolizaBatch
{
    Cfdi
}
