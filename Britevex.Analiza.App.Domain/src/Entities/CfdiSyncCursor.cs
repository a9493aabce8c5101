/*
 * Position (ClFecha) reached by the tfdUuid sweep of one company in one direction.
 */
using Britevex.Analiza.App.Domain.Datalake;

namespace Britevex.Analiza.App.Domain.Entities;

public class CfdiSyncCursor : EntityBase
{
    public int Id { get; set; }
    public string EmpresaGuid { get; set; }
    public string Tenant { get; set; }
    public string License { get; set; }
    public CfdiSyncDirection Direccion { get; set; }
    public DateTime FechaVinculacion { get; set; }
    public DateTime? ClFecha { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? UpdatedAt { get; set; }
}
