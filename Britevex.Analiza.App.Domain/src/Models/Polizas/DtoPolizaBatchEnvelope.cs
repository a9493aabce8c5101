/*
 * Body of one batch posted to the feedback portal: the store company and provider, the sync-side
 * company id and name, and items that each pair a CFDI UUID with its referenced documents, which
 * may be an empty list.
 */
namespace Britevex.Analiza.App.Domain.Models.Polizas;

/// <summary>
/// Cuerpo del batch que se postea al portal de Feedback.
/// </summary>
public class DtoPolizaBatchEnvelope
{
    public string AddCompanyGuid { get; set; } = string.Empty;
    public string ProviderId { get; set; } = string.Empty;
    public bool HasMore { get; set; }
    public DtoSyncCompany SyncCompany { get; set; } = new();
    public List<DtoPolizaBatchItem> Items { get; set; } = new();
}

public class DtoSyncCompany
{
    public string Id { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
}

public class DtoPolizaBatchItem
{
    public string Uuid { get; set; } = string.Empty;
    public List<DtoSaciDocReferenciado> Polizas { get; set; } = new();
}
