/*
 * Runs one company synchronization pass in a fixed order: refresh the token, confirm the ADD
 * source exists, read its companies, then hand them to the synchronization service. Each stage
 * that fails or returns nothing logs and stops the pass early, and later stages run only after
 * earlier ones succeed. An outer catch logs any remaining exception, so the method reports failure
 * only through the log and never throws to its caller.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Synchronization;

public class CompanySynchronizationJob : ICompanySynchronizationJob
{
    private readonly ILogger<CompanySynchronizationJob> _logger;
    private readonly ISynchronizationService _synchronizationService;
    private readonly ITokenService _tokenService;

    public CompanySynchronizationJob(
        ILogger<CompanySynchronizationJob> logger,
        ISynchronizationService synchronizationService,
        ITokenService tokenService)
    {
        _logger = logger;
        _synchronizationService = synchronizationService;
        _tokenService = tokenService;
    }

    public async Task ExecuteCompaniesSynchronizationAsync()
    {
        try
        {
            // 1. Renovar token si es necesario
            try
            {
                // Runs before any ADD access so the calls that follow use a current token.
                await _tokenService.RefreshTokenAsync();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,
                    "[COMPANIES_SYNC] ❌ Error renovando token: {Message}",
                    ex.Message);
                // Rethrowing sends the error to the outer catch, which logs it a second time as a
                // critical error and ends the pass without propagating it.
                throw;
            }

            // 2. Verificar existencia de ADD
            bool existsAdd;
            try
            {
                existsAdd = _synchronizationService.ExistsAdd();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,
                    "[COMPANIES_SYNC] ❌ Error al verificar SACI (ADD): {Message}. Cancelando.",
                    ex.Message);
                // A failed existence check is handled locally and ends the pass quietly instead of
                // reaching the outer catch.
                return;
            }

            if (!existsAdd)
            {
                _logger.LogWarning(
                    "[COMPANIES_SYNC] ⚠️ SACI (ADD) no disponible. Cancelando sincronización.");

                return;
            }

            // 3. Obtener empresas
            List<DtoAddCompany> addCompanies = await _synchronizationService.GetCompanies();

            // Null and empty are logged differently: null is treated as a failed query (error),
            // while an empty list is only a warning, and both skip synchronization.
            if (addCompanies == null)
            {
                _logger.LogError(
                    "[COMPANIES_SYNC] ❌ La consulta de empresas a SACI devolvió NULL. Cancelando.");
                return;
            }

            if (!addCompanies.Any())
            {
                _logger.LogWarning(
                    "[COMPANIES_SYNC] ⚠️ No se encontraron empresas en ADD. Cancelando.");
                return;
            }



            // 4. Sincronizar
            var synchronized = await _synchronizationService.SynchronizeCompaniesAsync(addCompanies);

            // The service reports success as a boolean rather than throwing; on success every
            // company name is joined with ", " into a single log entry.
            if (synchronized)
            {
                _logger.LogInformation(
                    "[COMPANIES_SYNC] ✅ {Count} empresas sincronizadas: {Empresas}",
                    addCompanies.Count,
                    string.Join(", ", addCompanies.Select(c => c.Name)));
            }
            else
            {
                _logger.LogError(
                    "[COMPANIES_SYNC] ❌ Sincronización FALLIDA ({Count} empresas). Revisa [SYNC_SERVICE] para status/respuesta.",
                    addCompanies.Count);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(
                ex,
                "[COMPANIES_SYNC] ❌ Error crítico en sincronización: {Message}",
                ex.Message);
        }
    }
}
