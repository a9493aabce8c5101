/*
 * One CFDI read from a system during a run; Diferencia marks it missing from the other system
 * and Sincronizado that it was carried across.
 */
namespace Britevex.Analiza.App.Domain.Entities;

public class SincronizacionDocs : EntityBase
{
    public int Id { get; set; }
    public bool Diferencia { get; set; }
    public DateTime Fecha { get; set; }
    public string GuidCompany { get; set; }
    public string GuidDocument { get; set; }
    public string IdArchivoCargado { get; set; }
    public int IdSincronizacionDetalle { get; set; }
    public string NoCertificado { get; set; }
    public string RazonSocialEmisor { get; set; }
    public string RazonSocialReceptor { get; set; }
    public string RfcEmisor { get; set; }
    public string RfcReceptor { get; set; }
    public bool Sincronizado { get; set; }
    public string Sistema { get; set; }
    public string TfdUuid { get; set; }
    public string TipoComprobante { get; set; }
    public decimal Total { get; set; }
    public bool Vigente { get; set; }

    public SincronizacionDetalle SincronizacionDetalle { get; set; }
}
