/*
 * One differing CFDI sent to a portal sync job (add-differences), serialized with the property
 * names as declared.
 */
namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoSyncDifference
{
    public string Uuid { get; set; }
    public string TipoComprobante { get; set; }
    public string Serie { get; set; }
    public string Folio { get; set; }
    /// <summary>
    /// Fecha and Total are value types, so a difference sent without them still carries
    /// DateTime.MinValue and 0 rather than null.
    /// </summary>
    public DateTime Fecha { get; set; }
    public string RfcEmisor { get; set; }
    public string NombreEmisor { get; set; }
    public string RazonSocialEmisor { get; set; }
    public string RfcReceptor { get; set; }
    public string NombreReceptor { get; set; }
    public string RazonSocialReceptor { get; set; }
    public decimal Total { get; set; }
    /// <summary>
    /// Vigente and MetadataOnly are plain bools, so an unset one is serialized as false, which the
    /// receiver cannot tell apart from a deliberate false.
    /// </summary>
    public bool Vigente { get; set; }
    public string Sistema { get; set; }
    public string PresignedUrl { get; set; }
    public string Status { get; set; }
    public string ErrorMessage { get; set; }
    public string IdArchivoCargado { get; set; }
    public string NoCertificado { get; set; }
    public bool MetadataOnly { get; set; }
}
