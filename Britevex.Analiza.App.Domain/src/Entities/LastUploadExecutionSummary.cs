/*
 * The LastUploadExecutionSummary view: counts by status of the last upload batch.
 */
namespace Britevex.Analiza.App.Domain.Entities;

public class LastUploadExecutionSummary : EntityBase
{
    public int Erroneo { get; set; }
    public string ErrorComun { get; set; }
    /// <summary>
    /// Nullable because the view takes the latest EndAt of the batch, which is null until a file ends.
    /// </summary>
    public DateTime? FechaCarga { get; set; }
    public int Listo { get; set; }
    public int OtroEstatus { get; set; }
    public int Totales { get; set; }
}
