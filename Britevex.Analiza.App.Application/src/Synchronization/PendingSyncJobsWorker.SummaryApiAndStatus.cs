/*
 * Builds and sends a per-type count of tax documents for a sync job, and reports job status
 * changes to the remote API. CalculateSummaryBreakdownFromAddDocs feeds four document lists
 * (current or cancelled, each emitted or received) through AddBreakdownFromDocuments into one
 * breakdown list. LogSummaryBreakdown writes that list to the log. SendSummaryToApiAsync
 * serializes a request to JSON and posts it through _apiClient. UpdateJobStatusAsync tags each
 * status update with the machine name, first IPv4 address and entry assembly version.
 */
using System.Text;
using System.Text.Json;
using System.Collections.Concurrent;
using System.Net;
using System.Reflection;
using Microsoft.Extensions.Logging;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;

using Britevex.Analiza.App.Domain.Abstractions.Data;

using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Models;
using Britevex.Analiza.App.Domain.Sync;
using Microsoft.Extensions.DependencyInjection;
namespace Britevex.Analiza.App.Application.Synchronization;

public partial class PendingSyncJobsWorker : IPendingSyncJobsWorker
{
    /// <summary>
    /// Static semaphore with one permit, so at most one holder at a time across every instance of
    /// the worker.
    /// </summary>
    private static readonly SemaphoreSlim _processingLock = new SemaphoreSlim(1, 1);

    #region Private Methods

    /// <summary>
    /// Sorts by type, then current before cancelled and emitted before received, because descending
    /// order puts true ahead of false; for type "I" the order is Vigente/Emitido, Vigente/Recibido,
    /// Cancelado/Emitido, Cancelado/Recibido.
    /// </summary>
    private void LogSummaryBreakdown(string title, List<DtoSyncSummaryBreakdown> summary)
    {
        _logger.LogInformation($"[SUMMARY_VERIFICATION] ----- {title} ({summary.Count} registros) -----");

        foreach (var item in summary.OrderBy(x => x.TipoComprobante).ThenByDescending(x => x.Vigente).ThenByDescending(x => x.EsEmitido))
        {
            var vigenteStr = item.Vigente ? "Vigente" : "Cancelado";
            var emitidoStr = item.EsEmitido ? "Emitido" : "Recibido";

            _logger.LogInformation($"[SUMMARY_VERIFICATION]   {item.TipoComprobante} | {vigenteStr} | {emitidoStr} = {item.Total}");
        }
    }

    /// <summary>
    /// Envía el resumen de verificación de ADD al API.
    /// </summary>
    private async Task SendSummaryToApiAsync(DtoSyncJob job, DtoSyncSummaryVerificationRequest request)
    {
        // Camel case turns TipoComprobante into tipoComprobante in the payload; indentation only
        // makes the logged JSON readable.
        var jsonOptions = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            WriteIndented = true
        };

        var jsonPayload = JsonSerializer.Serialize(request, jsonOptions);
        _logger.LogInformation("[SUMMARY_VERIFICATION] JSON PAYLOAD:\n" + jsonPayload);

        var content = new StringContent(
            jsonPayload,
            Encoding.UTF8,
            "application/json"
        );

        // The job id travels with the company's RFC and license id taken from the job's
        // CompanyInfo.
        var response = await _apiClient.SendSummaryVerificationAsync(
            job.JobId,
            content,
            job.CompanyInfo.Rfc,
            job.CompanyInfo.LicenseId
        );

        // A failed response is only logged and never thrown, so the caller carries on as if the
        // send had completed.
        if (!response.IsSuccessStatusCode)
        {
            var errorContent = await response.Content.ReadAsStringAsync();
            _logger.LogError(
                $"[SUMMARY_VERIFICATION] ❌ Error enviando verificación ({response.StatusCode}): " +
                $"{errorContent}"
            );
        }
        else
        {
            _logger.LogInformation("[SUMMARY_VERIFICATION] ✅ Verificación enviada exitosamente");
        }
    }

    /// <summary>
    /// Genera el breakdown a partir de los documentos ADD:
    /// - Agrupa por TipoComprobante
    /// - Registra en log los que no tengan tipo identificado
    /// </summary>
    private List<DtoSyncSummaryBreakdown> CalculateSummaryBreakdownFromAddDocs(
        List<CommonDoc> emitidos,
        List<CommonDoc> recibidos,
        List<CommonDoc> canceladosEmitidos,
        List<CommonDoc> canceladosRecibidos)
    {
        var breakdown = new List<DtoSyncSummaryBreakdown>();

        // The two flags mark the bucket: (true, true) is current emitted and (false, false) is
        // cancelled received; each call appends its own entries to the shared list.
        AddBreakdownFromDocuments(breakdown, emitidos, true, true);
        AddBreakdownFromDocuments(breakdown, recibidos, true, false);

        AddBreakdownFromDocuments(breakdown, canceladosEmitidos, false, true);
        AddBreakdownFromDocuments(breakdown, canceladosRecibidos, false, false);

        return breakdown;
    }

    private void AddBreakdownFromDocuments(
        List<DtoSyncSummaryBreakdown> breakdown,
        List<CommonDoc> documentos,
        bool vigente,
        bool esEmitido)
    {
        // Null or whitespace types are split off so that typed plus untyped counts always add up
        // to the list's size.
        var documentosConTipo = documentos.Where(d => !string.IsNullOrWhiteSpace(d.TipoComprobante)).ToList();
        var documentosSinTipo = documentos.Where(d => string.IsNullOrWhiteSpace(d.TipoComprobante)).ToList();

        // The default string comparer is case-sensitive, so "i" and "I" produce separate entries;
        // for example, 3 "I" and 2 "E" documents give two entries with totals 3 and 2.
        var grouped = documentosConTipo.GroupBy(d => d.TipoComprobante);

        foreach (var group in grouped.Where(g => g.Count() > 0))
        {
            breakdown.Add(new DtoSyncSummaryBreakdown
            {
                TipoComprobante = group.Key!,
                Vigente = vigente,
                EsEmitido = esEmitido,
                Total = group.Count()
            });
        }

        // All untyped documents share one "X" entry per flag combination, for example blank types
        // on 2 documents give X = 2. A document whose type is literally "X" still gets its own
        // separate entry.
        if (documentosSinTipo.Any())
        {
            breakdown.Add(new DtoSyncSummaryBreakdown
            {
                TipoComprobante = "X",
                Vigente = vigente,
                EsEmitido = esEmitido,
                Total = documentosSinTipo.Count()
            });

            _logger.LogWarning($"[SUMMARY_BREAKDOWN] Se detectaron {documentosSinTipo.Count()} documentos sin TipoComprobante en ADD (Vigente={vigente}, Emitido={esEmitido})");
        }
    }

    /// <summary>
    /// Actualiza el estado del job en el API.
    /// </summary>
    private async Task UpdateJobStatusAsync(
        Guid jobId,
        string status,
        string tenantRfc,
        string licenseId,
        DateTime? startedAt = null,
        DateTime? completedAt = null,
        string? reason = null)
    {
        // Machine name identifies the worker in both fields; the version falls back to "1.0.0"
        // when the entry assembly or its version is null.
        var updateRequest = new DtoUpdateStatusRequest
        {
            Status = status,
            UpdatedBy = $"desktop-worker-{Environment.MachineName}",
            StartedAt = startedAt,
            CompletedAt = completedAt,
            Reason = reason,
            AssignedWorkerId = $"{Environment.MachineName}-{GetLocalIpAddress()}",
            WorkerVersion = Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "1.0.0"
        };

        // Default serializer options keep PascalCase property names, unlike the camel-case summary
        // payload.
        var content = new StringContent(
            JsonSerializer.Serialize(updateRequest),
            Encoding.UTF8,
            "application/json"
        );

        await _apiClient.UpdateJobStatusAsync(jobId, content, tenantRfc, licenseId);
    }

    /// <summary>
    /// Obtiene la IP local del worker.
    /// </summary>
    private string GetLocalIpAddress()
    {
        // Runs a DNS lookup on every status update and takes the first IPv4 address; "NO-IP" means
        // none was found, and "UNKNOWN-IP" means the lookup threw.
        try
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            var ipAddress = host.AddressList
                .FirstOrDefault(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);

            return ipAddress?.ToString() ?? "NO-IP";
        }
        catch
        {
            return "UNKNOWN-IP";
        }
    }

    #endregion
}
