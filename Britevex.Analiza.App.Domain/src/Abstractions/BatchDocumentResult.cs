namespace Britevex.Analiza.App.Domain.Abstractions;

/// <summary>
/// Resultado de la creación de un documento individual en batch
/// </summary>
public class BatchDocumentResult
{
    /// <summary>
    /// Indica si la creación del documento fue exitosa
    /// </summary>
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
    /// Mensaje de error si la operación falló
    /// </summary>
    public string? ErrorMessage { get; set; }
}
