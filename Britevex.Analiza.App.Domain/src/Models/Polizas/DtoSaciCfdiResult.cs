/*
 * One page of CFDI rows from SACI, each with its document GUID, UUID, date, RFCs and folio.
 */
namespace Britevex.Analiza.App.Domain.Models.Polizas;

/// <summary>
/// Resultado paginado de la consulta de CFDIs en SACI.
/// </summary>
public class DtoSaciCfdiResult
{
    /// <summary>
    /// Total across all pages, so it can exceed Data.Count.
    /// </summary>
    public int TotalItems { get; set; }
    public List<DtoSaciCfdiItem> Data { get; set; } = new();
}

public class DtoSaciCfdiItem
{
    public string Guiddocument { get; set; } = string.Empty;
    public string Uuid { get; set; } = string.Empty;
    public DateTime Fecha { get; set; }
    public string Rfcemisor { get; set; } = string.Empty;
    public string Rfcreceptor { get; set; } = string.Empty;
    public string Folio { get; set; } = string.Empty;
    public string Type_otro { get; set; } = string.Empty;
    /// <summary>
    /// An integer, not a bool, so callers compare it with numbers.
    /// </summary>
    public int IsAsoContabilidad { get; set; }
}
