using System.Net.Http.Json;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Models.Polizas;

namespace Britevex.Analiza.App.Application.Contabilidad;

/// <summary>
/// Vinculación de una empresa del ADD según las empresas vinculadas de la nube (companies-linked): la empresa del
/// lado de la sincronización es su licencia. Se lee una vez por instancia.
/// </summary>
public class PolizaVinculacionProvider : IPolizaVinculacionProvider
{
    private readonly IBritevexAnalizaApiClient _apiClient;
    private List<DtoCompanyLinked>? _empresas;

    public PolizaVinculacionProvider(IBritevexAnalizaApiClient apiClient)
    {
        _apiClient = apiClient;
    }

    public async Task<DtoPolizaVinculacion> GetAsync(string empresaGuid, CancellationToken cancellationToken = default)
    {
        if (_empresas is null)
        {
            using var response = await _apiClient.GetCompaniesLinkedAsync();
            response.EnsureSuccessStatusCode();
            _empresas = await response.Content.ReadFromJsonAsync<List<DtoCompanyLinked>>(cancellationToken) ?? new();
        }

        var empresa = _empresas.FirstOrDefault(e => string.Equals(e.AddCompanyGuid, empresaGuid, StringComparison.OrdinalIgnoreCase));
        return new DtoPolizaVinculacion
        {
            AddCompanyGuid = empresa?.AddCompanyGuid ?? empresaGuid,
            SyncCompanyId = empresa?.LicenseId ?? string.Empty,
            SyncCompanyName = empresa?.CompanyName ?? string.Empty,
            ProviderId = empresa?.ProviderId ?? string.Empty
        };
    }
}
