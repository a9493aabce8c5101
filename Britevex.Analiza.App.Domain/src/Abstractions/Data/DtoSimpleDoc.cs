/*
 * Minimal CFDI view with an id, the UUID and status flags, declared in the Abstractions.Data
 * namespace.
 */
namespace Britevex.Analiza.App.Domain.Abstractions.Data;

public class DtoSimpleDoc
{
    public int Id { get; set; }

    /// <summary>
    /// Existen casos donde Cfdi no contiene tfdUuid ya que la firma de la Cfdi no es valida
    /// por eso este campo puede ser null
    /// </summary>
    public string? TfdUuid { get; set; }
    /// <summary>
    /// Defaults to false, so a document is not current unless it is set.
    /// </summary>
    public bool Vigente { get; set; } = false;
    /// <summary>
    /// Para control de cfdis nomina y pago que no han estado vigentes
    /// </summary>
    public bool MetadataOnly { get; set; }
}
