/*
 * Counts of one system ("ADD" or "DATALAKE") for one direction and status of a run, with the
 * documents read.
 */
namespace Britevex.Analiza.App.Domain.Entities;

public class SincronizacionDetalle : EntityBase
{
    public int Id { get; set; }
    public DateTime CreateAt { get; set; }
    public int Egresos { get; set; }
    public bool EsEmitido { get; set; }
    public bool EsVigente { get; set; }
    public int Ingresos { get; set; }
    public int Nominas { get; set; }
    public int Pagos { get; set; }
    public int SincronizacionId { get; set; }
    public string Sistema { get; set; }

    public Sincronizacion Sincronizacion { get; set; }
    public List<SincronizacionDocs> SincronizacionDocs { get; set; } = new();
}
