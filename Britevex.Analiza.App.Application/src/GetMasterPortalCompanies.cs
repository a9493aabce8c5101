/*
 * Supplies the company list for the IGetCompanies contract by writing two informational log
 * entries and returning a newly created empty list, without ever calling the injected API client,
 * so callers always receive zero companies.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application;

public class GetMasterPortalCompanies : IGetCompanies
{
    private readonly IBritevexAnalizaApiClient _client;
    private readonly ILogger<GetMasterPortalCompanies> _logger;

    public GetMasterPortalCompanies(IBritevexAnalizaApiClient client, ILogger<GetMasterPortalCompanies> logger)
    {
        _client = client;
        _logger = logger;
    }

    public async Task<List<DtoCompany>> ExecuteAsync()
    {
        var companies = new List<DtoCompany>();
        
        _logger.LogInformation("[GET_COMPANIES] ⚠️ Carga de empresas desde API Analiza DESHABILITADA temporalmente");
        _logger.LogInformation("[GET_COMPANIES] Ya no es necesario obtener empresas del API para sincronización");
        
        // ✅ Retornar lista vacía
        return companies;
    }
}
