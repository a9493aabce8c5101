/*
 * Contract for accounting entry lookups per company. It maps CFDI UUIDs to document GUIDs, reads a
 * document's accounting references, lists the CFDIs tied to entries, and counts active entries and
 * accounted CFDIs for a progress indicator.
 */
namespace Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Models.Polizas;

public interface IAddPolizaService
{
    /// <summary>
    /// Resolves one UUID to a document GUID, or returns null.
    /// </summary>
    Task<string?> GetDocumentGuidByUuidAsync(string empresaGuid, string uuid, CancellationToken cancellationToken = default);
   
    /// <summary>
    /// Batch form of GetDocumentGuidByUuidAsync that returns DtoSaciDocInfo items keyed by string.
    /// </summary>
    Task<Dictionary<string, DtoSaciDocInfo>> GetDocumentGuidsByUuidsAsync(
        string empresaGuid,
        IReadOnlyCollection<string> uuids,
        CancellationToken cancellationToken = default);
    
    Task<List<DtoSaciDocReferenciado>> GetReferenciasContabilidadAsync(
        string empresaGuid,
        string guidDocument,
        CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Returns a string-to-string map of the CFDIs that have an accounting entry.
    /// </summary>
    Task<Dictionary<string, string>> ListarCfdisConPolizaAsync(string empresaGuid, CancellationToken cancellationToken = default);

    /// <summary>
    /// Pólizas activas (<c>CancelRegister=0</c>, <c>Type=0</c>) de la empresa — el divisor del
    /// indicador "Pólizas / CFDI's" en la barra de progreso. Retorna 0 si falla.
    /// </summary>
    Task<int> ContarPolizasActivasAsync(string empresaGuid, CancellationToken cancellationToken = default);

    /// <summary>
    /// CFDIs con Anexo24 mapeado a alguna póliza — el numerador del indicador "Pólizas / CFDI's".
    /// Retorna 0 si falla.
    /// </summary>
    Task<int> ContarCfdisContabilizadosAsync(string empresaGuid, CancellationToken cancellationToken = default);
}
