/*
 * Tally of a cancel-status update across expected items.
 */
namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoCancelStatusResult
{
    public int TotalExpected { get; set; }
    public int Successful { get; set; }
    public int Failed { get; set; }
    public int WithoutGuid { get; set; }
    public int WithGuidFromDb { get; set; }
    public int WithGuidFromMap { get; set; }
    /// <summary>
    /// E.g. TotalExpected 5, Successful 5, Failed 0 gives true; Successful 4 gives false.
    /// </summary>
    public bool AllUpdated => Successful == TotalExpected && Failed == 0;
}
