/*
 * Sends queued policy-batch rows from the outbox to the API, one row at a time, and records each
 * row's outcome. It asks the repository for claimable rows, passing the current time and 4. For
 * each row, it marks the row InProcess and commits before sending. It then posts the stored
 * payload and marks the row Sent on success. On a non-success status or any exception,
 * ApplyFailure either reschedules the row or marks it Dead. Each row is committed on its own, so a
 * failing row does not stop the rest.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Britevex.Analiza.App.Application.ApiAnaliza;
using Britevex.Analiza.App.Domain;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;
using Hangfire;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Contabilidad;

/// <summary>
/// Drena el Outbox de lotes de pólizas. Por fila: marca IN_PROCESS y envía. Si llega al API, marca SENT.
/// Si falla, vuelve a PENDING con backoff y sigue con la siguiente — no bloquea la cola completa.
/// </summary>
public class PolizaOutboxDrainer : IPolizaOutboxDrainer
{
    private readonly IUnitOfWorkAnaliza _unitOfWork;
    private readonly IPolizaApiClient _apiClient;
    private readonly ILogger<PolizaOutboxDrainer> _logger;

    public PolizaOutboxDrainer(IUnitOfWorkAnaliza unitOfWork, IPolizaApiClient apiClient, ILogger<PolizaOutboxDrainer> logger)
    {
        _unitOfWork = unitOfWork;
        _apiClient = apiClient;
        _logger = logger;
    }

    /// <summary>
    /// Hangfire does not retry this job. Failures inside the loop are retried per row through
    /// ApplyFailure instead. DisableConcurrentExecution holds a lock with a 30-second timeout, so
    /// two drains do not overlap.
    /// </summary>
    [AutomaticRetry(Attempts = 0)]
    [DisableConcurrentExecution(30)]
    public async Task ExecutePolizaOutboxDrainAsync(CancellationToken cancellationToken = default)
    {
        var pendientes = await _unitOfWork.PolizaOutboxRepository.GetClaimablePendingAsync(DateTime.Now, 4);
        if (!pendientes.Any())
        {
            _logger.LogDebug("[POLIZA_OUTBOX_DRAIN] Sin filas elegibles.");
            return;
        }

        _logger.LogInformation("[POLIZA_OUTBOX_DRAIN] {Count} fila(s) a procesar.", pendientes.Count);

        foreach (var fila in pendientes)
        {
            // Committing InProcess before the HTTP call stores the claim before any network work.
            // If the send never returns, the row stays InProcess in storage.
            fila.Status = PolizaOutboxStatus.InProcess;
            fila.UpdatedAt = DateTime.Now;
            await _unitOfWork.Complete();

            try
            {
                // Logueo temporal: URL y payload exactos para validar contra el API.
                _logger.LogDebug(
                    "[POLIZA_API] BatchId {BatchId}: POST {Url} | Tenant {Tenant} License {License} CompanyLink {Link} | Body: {Payload}",
                    fila.BatchId, "/api/v1/polizas", fila.Tenant, "***", fila.CompanyLink, fila.Payload);

                // The BatchId goes in the argument where the direct path in PolizaBatchService
                // passes "direct".
                var response = await _apiClient.SendPolizasBatchAsync(
                    fila.Tenant, fila.License, fila.CompanyLink, fila.Payload, fila.BatchId, cancellationToken);

                if (response.IsSuccessStatusCode)
                {
                    fila.Status = PolizaOutboxStatus.Sent;
                    fila.SentAt = DateTime.Now;
                    fila.UpdatedAt = fila.SentAt;
                    fila.LastError = null;
                    _logger.LogInformation("[POLIZA_OUTBOX_DRAIN] BatchId {BatchId} enviado OK ({Status}).", fila.BatchId, (int)response.StatusCode);
                }
                else
                {
                    var body = await response.Content.ReadAsStringAsync();
                    // The response body is cut to 300 characters, so LastError stays bounded.
                    ApplyFailure(fila, $"HTTP {(int)response.StatusCode}: {Truncate(body, 300)}");
                }
            }
            catch (Exception ex)
            {
                // Any exception counts as a failed attempt, including a cancellation of the token.
                ApplyFailure(fila, ex.Message);
            }

            // This second commit stores either the Sent state or the failure state set just above.
            await _unitOfWork.Complete();
        }
    }

    /// <summary>
    /// Reprograma a PENDING con el backoff de <c>POLIZA_OUTBOX_BACKOFF_MINUTES</c>.
    /// Al llegar a 8 intentos → DEAD.
    /// </summary>
    private void ApplyFailure(PolizaOutbox fila, string error)
    {
        // Attempts rises before the check, so the 8th failure makes the row Dead. Failures 1 to 7
        // index the backoff table at 1 to 7, so the table needs at least 8 entries. Index 0 is
        // never read here. For example, the third failure sets Attempts to 3 and waits
        // POLIZA_OUTBOX_BACKOFF_MINUTES[3] minutes.
        fila.Attempts++;
        fila.LastError = error;
        fila.UpdatedAt = DateTime.Now;

        if (fila.Attempts >= 8)
        {
            fila.Status = PolizaOutboxStatus.Dead;
            fila.NextAttemptAt = null;
            _logger.LogError("[POLIZA_OUTBOX_DRAIN] BatchId {BatchId} → DEAD tras {Attempts} intentos. Último error: {Error}",
                fila.BatchId, fila.Attempts, error);
        }
        else
        {
            var delay = Constants.POLIZA_OUTBOX_BACKOFF_MINUTES[fila.Attempts];
            fila.Status = PolizaOutboxStatus.Pending;
            fila.NextAttemptAt = DateTime.Now.AddMinutes(delay);
            _logger.LogWarning("[POLIZA_OUTBOX_DRAIN] BatchId {BatchId} falló (intento {Attempts}/{Max}). Reintento en {Min} min. Error: {Error}",
                fila.BatchId, fila.Attempts, 8, delay, error);
        }
    }

    /// <summary>
    /// A null or empty value is returned as is; longer text keeps its first max characters.
    /// </summary>
    private static string Truncate(string value, int max)
        => string.IsNullOrEmpty(value) || value.Length <= max ? value : value.Substring(0, max);
}
