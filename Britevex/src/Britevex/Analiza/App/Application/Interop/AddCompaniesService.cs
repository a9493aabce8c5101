/*
 * Gets the ADD companies in two steps: a SACI session from the security service, then the company
 * list from the digital-storage service using that session. A missing session and any exception
 * from either step both end in a logged error and a null result, so null signals failure while an
 * empty list is a successful call with no companies.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Interop;

/// <summary>
/// Empresas del ADD: abre sesión en la seguridad SACI y las lee del DigitalStorage.
/// Devuelve null si SACI no responde.
/// </summary>
public class AddCompaniesService : IAddCompaniesService
{
    private readonly IAddSecurityService<string> _securityService;
    private readonly IAddDigitalStorageService _digitalStorageService;
    private readonly ILogger<AddCompaniesService> _logger;

    public AddCompaniesService(IAddSecurityService<string> securityService, IAddDigitalStorageService digitalStorageService, ILogger<AddCompaniesService> logger)
    {
        _securityService = securityService;
        _digitalStorageService = digitalStorageService;
        _logger = logger;
    }

    public async Task<List<DtoAddCompany>> GetCompaniesAsync()
    {
        try
        {
            var session = await _securityService.GetOnlySessionAsync();
            // An empty session counts as missing, so no storage call is made without a usable
            // session.
            if (string.IsNullOrEmpty(session))
            {
                _logger.LogError("[ADD_COMPANIES] No se obtuvo sesión de SACI");
                return null;
            }

            return await _digitalStorageService.GetListCompanies(session);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, $"[ADD_COMPANIES] Error al obtener las empresas de ADD: {ex.Message}");
            return null;
        }
    }
}
