/*
 * Referenced document attached to a CFDI in a feedback batch item.
 */
namespace Britevex.Analiza.App.Domain.Models.Polizas;

/// <summary>
/// Doc referenciado de un CFDI.
/// - Guid: UUID del documento referenciado.
/// - Fecha: fecha del documento referenciado.
/// - Tipodoc: tipo SACI interno del documento.
/// - Aplicationtype: etiqueta del tipo de aplicación.
/// - Comment: comentario del documento (si aplica).
/// - Guidrelacionado: UUID del documento relacionado (si aplica).
/// </summary>
public class DtoSaciDocReferenciado
{
    public string Guid { get; set; } = string.Empty;
    /// <summary>
    /// Only the date is nullable; the text fields start as empty strings, so a missing value reads
    /// as "" rather than null.
    /// </summary>
    public DateTime? Fecha { get; set; }
    public string Tipodoc { get; set; } = string.Empty;
    public string Aplicationtype { get; set; } = string.Empty;
    public string Comment { get; set; } = string.Empty;
    public string Guidrelacionado { get; set; } = string.Empty;
}
