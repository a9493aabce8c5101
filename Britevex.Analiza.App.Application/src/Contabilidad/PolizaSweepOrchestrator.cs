/*
 * Sweeps every linked company. It reads the linked-companies list once, calls SweepAsync for each
 * company once per CfdiSyncDirection value in enum order, then reports that company's coverage.
 * Companies are handled one after another. A failed list request logs a warning and ends the run
 * without sweeping anything.
 */
using System.Net.Http.Json;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Datalake;
using Britevex.Analiza.App.Domain.Models.Polizas;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Contabilidad;

/// <summary>
/// Job "PolizaSweep": por cada empresa vinculada para pólizas barre los CFDI de cada dirección
/// (<see cref="ICfdiSyncService.SweepAsync"/>) y al final reporta su cobertura.
/// </summary>
public class PolizaSweepOrchestrator
{
    private readonly IBritevexAnalizaApiClient _apiClient;
    private readonly ICfdiSyncService _syncService;
    private readonly IPolizaCoberturaTracker _cobertura;
    private readonly ILogger<PolizaSweepOrchestrator> _logger;

    public PolizaSweepOrchestrator(
        IBritevexAnalizaApiClient apiClient,
        ICfdiSyncService syncService,
        IPolizaCoberturaTracker cobertura,
        ILogger<PolizaSweepOrchestrator> logger)
    {
        _apiClient = apiClient;
        _syncService = syncService;
        _cobertura = cobertura;
        _logger = logger;
    }

    public async Task EjecutarAsync(CancellationToken cancellationToken)
    {
        using var response = await _apiClient.GetCompaniesLinkedAsync();
        if (!response.IsSuccessStatusCode)
        {
            _logger.LogWarning("[POLIZA_SWEEP] No se pudieron leer las empresas vinculadas ({Status}). Barrido omitido.", response.StatusCode);
            return;
        }
        // A null body is treated as an empty company list.
        var empresas = await response.Content.ReadFromJsonAsync<List<DtoCompanyLinked>>(cancellationToken) ?? new();
        _logger.LogInformation("[POLIZA_SWEEP] {Count} empresa(s) vinculada(s) para pólizas.", empresas.Count);

        foreach (var empresa in empresas)
        {
            // Enum.GetValues yields every defined direction, so a new enum member is swept without
            // changing this loop.
            foreach (var direction in Enum.GetValues<CfdiSyncDirection>())
            {
                // A missing Tenant is passed as an empty string and a missing LinkedDate as
                // DateTime.MinValue. An exception from SweepAsync or ReportarAsync is not caught
                // here, so it ends the run for the remaining companies.
                await _syncService.SweepAsync(
                    empresa.AddCompanyGuid,
                    empresa.Tenant ?? string.Empty,
                    empresa.LicenseId,
                    empresa.LinkedDate ?? DateTime.MinValue,
                    empresa.SyncDate,
                    direction,
                    empresa.ProviderId,
                    cancellationToken);
            }
            // Coverage is reported once per company, only after all its directions have been
            // swept.
            await _cobertura.ReportarAsync(empresa.AddCompanyGuid, empresa.CompanyName, cancellationToken);
        }
    }
}
