/*
 * Count of one invoice type (I, E, P, N or X when unknown) for one status and direction.
 */
namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoSyncSummaryBreakdown
{
    public string TipoComprobante { get; set; }
    public bool Vigente { get; set; }
    public bool EsEmitido { get; set; }
    public int Total { get; set; }
}
