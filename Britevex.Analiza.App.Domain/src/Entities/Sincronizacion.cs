/*
 * One reconciliation run of a company's period between ADD and the datalake, with the JIT
 * download checkpoint and the conciliation snapshot of a portal job.
 */
namespace Britevex.Analiza.App.Domain.Entities;

public class Sincronizacion : EntityBase
{
    public int Id { get; set; }
    public string CompanyGuid { get; set; }
    public DateTime? ConciliationTimestamp { get; set; }
    public DateTime CreateAt { get; set; } = DateTime.Now;
    public string CurrentDownloadRequestId { get; set; }
    public DateTime End { get; set; }
    public bool EsAutomatica { get; set; }
    public string IdSincronizacionAnaliza { get; set; }
    public string IdentidadBritevex { get; set; }
    public string InitialConciliationSnapshot { get; set; }
    public long? LastProcessedCursorId { get; set; }
    public string LicenseId { get; set; }
    public int Month { get; set; }
    public bool Sincronizado { get; set; }
    public DateTime Start { get; set; }
    public string Tenant { get; set; }
    public int Year { get; set; }

    public List<SincronizacionDetalle> SincronizacionDetalles { get; set; } = new();
}
