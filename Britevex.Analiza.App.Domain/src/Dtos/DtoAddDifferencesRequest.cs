/*
 * Request body that posts sync differences with a summary of counts, either of which may be null.
 * DtoSyncSummary holds a total plus two groups of counts, datalake and add, each split into
 * ingresos, egresos, pagos and nominas.
 */
using System.Text.Json.Serialization;

namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoAddDifferencesRequest
{
    [JsonPropertyName("diferencias")]
    public List<DtoSyncDifference>? Diferencias { get; set; }

    [JsonPropertyName("summary")]
    public DtoSyncSummary? Summary { get; set; }
}

/// <summary>
/// Plain counters with nothing derived; any count not set stays zero, and TotalDiferencias is
/// assigned on its own rather than summed from the others.
/// </summary>
public class DtoSyncSummary
{
    [JsonPropertyName("totalDiferencias")]
    public int TotalDiferencias { get; set; }

    [JsonPropertyName("datalakeIngresos")]
    public int DatalakeIngresos { get; set; }

    [JsonPropertyName("datalakeEgresos")]
    public int DatalakeEgresos { get; set; }

    [JsonPropertyName("datalakePagos")]
    public int DatalakePagos { get; set; }

    [JsonPropertyName("datalakeNominas")]
    public int DatalakeNominas { get; set; }

    [JsonPropertyName("addIngresos")]
    public int AddIngresos { get; set; }

    [JsonPropertyName("addEgresos")]
    public int AddEgresos { get; set; }

    [JsonPropertyName("addPagos")]
    public int AddPagos { get; set; }

    [JsonPropertyName("addNominas")]
    public int AddNominas { get; set; }
}
