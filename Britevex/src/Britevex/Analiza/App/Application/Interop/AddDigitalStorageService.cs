/*
 * Builds a new SOAP client per call, against the endpoint that ISaciService supplies, calls
 * GetListStorageInfo with the session id and maps each StorageBasicInfo to a DtoAddCompany field
 * by field.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using DigitalStorage;

namespace Britevex.Analiza.App.Application.Interop;

/// <summary>
/// Lista las empresas (almacenes) del servicio SOAP DigitalStorage de SACI.
/// </summary>
public class AddDigitalStorageService : IAddDigitalStorageService
{
    private readonly ISaciService _saciService;

    public AddDigitalStorageService(ISaciService saciService)
    {
        _saciService = saciService;
    }

    public async Task<List<DtoAddCompany>> GetListCompanies(string sessionId)
    {
        var client = new DigitalStorageClient(DigitalStorageClient.EndpointConfiguration.BasicHttpBinding_IDigitalStorage,
            _saciService.GetStorageDigitalEnpoint());
        try
        {
            var storages = await client.GetListStorageInfoAsync(sessionId);
            // The client is closed only after a successful call; on any exception the catch aborts
            // the channel and rethrows, so the error reaches the caller.
            client.Close();

            // A null array from the service becomes an empty list.
            return (storages ?? []).Select(s => new DtoAddCompany
            {
                CompanyGuid = s.Guid,
                Rfc = s.Rfc,
                Name = s.Name,
                DatabaseName = s.DatabaseName
            }).ToList();
        }
        catch
        {
            client.Abort();
            throw;
        }
    }
}
