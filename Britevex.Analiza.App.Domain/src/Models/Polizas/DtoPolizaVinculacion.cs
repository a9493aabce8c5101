/*
 * Link data between a store company, a sync-side company id and name, and a provider.
 */
namespace Britevex.Analiza.App.Domain.Models.Polizas;

public class DtoPolizaVinculacion
{
    public string AddCompanyGuid { get; set; } = string.Empty;
    public string SyncCompanyId { get; set; } = string.Empty;
    public string SyncCompanyName { get; set; } = string.Empty;
    public string ProviderId { get; set; } = string.Empty;
}
