/*
 * The counts are plain fields, not derived from the lists, so whatever fills this must keep
 * Indeterminados in step with UuidsIndeterminados. IndiceTotal stays null when unset.
 */
namespace Britevex.Analiza.App.Domain.Models.Polizas;

/// <summary>
/// Resultado del descubrimiento de pólizas: Items trae los CFDIs ya resueltos
/// y UuidsIndeterminados los que no se pudieron resolver.
/// </summary>
public class DtoPolizaDescubrimiento
{
    public List<DtoPolizaBatchItem> Items { get; set; } = new();
    public List<string> UuidsIndeterminados { get; set; } = new();
    public List<string> UuidsEnIndice { get; set; } = new();
    public int Indeterminados { get; set; }
    public int ConPolizas { get; set; }
    public int SinPoliza { get; set; }
    public int TotalRefs { get; set; }
    public int? IndiceTotal { get; set; }
}
