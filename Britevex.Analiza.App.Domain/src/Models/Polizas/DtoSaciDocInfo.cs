/*
 * Lookup result; GuidDocument defaults to an empty string, never null, when no document is set.
 */
namespace Britevex.Analiza.App.Domain.Models.Polizas;

/// <summary>
/// Información de un documento SACI: si tiene póliza y su guiddocument.
/// </summary>
public class DtoSaciDocInfo
{
    public bool TienePoliza { get; set; }
    public string GuidDocument { get; set; } = string.Empty;
}
