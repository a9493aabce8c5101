/*
 * Result types for sync runs. UploadSyncResult sums up a whole upload, while DtoSyncResult reports
 * one document's outcome with its identifiers.
 */
namespace Britevex.Analiza.App.Domain.Abstractions;

/// <summary>
/// The counters are independent, and nothing here makes Uploaded plus Failed add up to Total.
/// </summary>
public class UploadSyncResult
{
    public bool Success { get; set; }
    public int TotalDocuments { get; set; }
    public int UploadedDocuments { get; set; }
    public int FailedDocuments { get; set; }
    /// <summary>
    /// Starts as an empty list, so callers can add messages without a null check.
    /// </summary>
    public List<string> Errors { get; set; } = new();
    public int ChunksProcessed { get; set; }
    public TimeSpan Duration { get; set; }
}

/// <summary>
/// Vigente defaults to false, so a result counts as not current until it is set.
/// </summary>
public class DtoSyncResult 
{
    public int Id { get; set; }
    public bool Success { get; set; }
    /// <summary>
    /// UUID del CFDI procesado (opcional, puede no estar disponible si hay error)
    /// </summary>
    public string Uuid { get; set; } = string.Empty;

    /// <summary>
    /// GUID del documento creado en SAAC-DIGITAL
    /// </summary>
    public string? GuidDocument { get; set; }
    
    /// <summary>
    /// GUID de la empresa para la cual se actualiza el documento
    /// </summary>
    public string? GuidCompany { get; set; }
    /// <summary>
    /// Indica si el documento fue creado correctamente.
    /// </summary>
    public bool Vigente { get; set; } = false;
    /// <summary>
    /// Mensaje de error si la operación falló
    /// </summary>
    public string? ErrorMessage { get; set; }
}
