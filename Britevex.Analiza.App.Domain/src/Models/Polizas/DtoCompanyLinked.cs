/*
 * Company linked in the store, with license, provider and tenant, its store company GUID, display
 * name, and optional link and sync dates.
 */
namespace Britevex.Analiza.App.Domain.Models.Polizas;

/// <summary>
/// Empresa vinculada en ADD.
/// </summary>
public class DtoCompanyLinked
{
    public string LicenseId { get; set; } = null!;
    public string ProviderId { get; set; } = null!;
    public string? Tenant { get; set; }
    public string AddCompanyGuid { get; set; } = string.Empty;
    public string? CompanyName { get; set; }
    public DateTime? LinkedDate { get; set; }
    public DateTime? SyncDate { get; set; }
}
