/*
 * Lookup table built for one company that records its build time and duration; BuscarGuidDocument
 * is the way to read it.
 */
namespace Britevex.Analiza.App.Domain.Models.Polizas;

/// <summary>
/// Índice local UUID → guiddocument para una empresa.
/// </summary>
public class PolizaIndice
{
    public string EmpresaGuid { get; init; } = string.Empty;
    /// <summary>
    /// Keys use OrdinalIgnoreCase, so a UUID in upper or lower case finds the same entry.
    /// </summary>
    public Dictionary<string, string> GuidDocumentPorUuid { get; init; }
        = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    public DateTime ConstruidoAt { get; init; }
    public long ConstruccionMs { get; init; }

    public bool EstaVacio => GuidDocumentPorUuid.Count == 0;

    /// <summary>
    /// Returns null for an unknown UUID; a null argument throws ArgumentNullException from
    /// TryGetValue.
    /// </summary>
    public string? BuscarGuidDocument(string uuid)
        => GuidDocumentPorUuid.TryGetValue(uuid, out var guid) ? guid : null;
}
