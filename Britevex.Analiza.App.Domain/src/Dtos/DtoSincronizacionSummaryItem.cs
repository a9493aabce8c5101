/*
 * One row of the synchronization summary grid: the ADD and datalake counts of one invoice type
 * and group, and their difference.
 */
namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoSincronizacionSummaryItem
{
    public string TipoComprobante { get; set; }
    public string Grupo { get; set; }
    public int Add { get; set; }
    public int Datalake { get; set; }
    public int Diferencia { get; set; }
}
