/*
 * Reports sync outcomes back to the API and builds the count breakdowns used for verification.
 * SendProgressBatchAsync posts progress updates in up to three attempts and then only logs the
 * outcome, while UpdateAddStatisticsAsync posts the per-type counts. Counts held in
 * SincronizacionSummary are either summed into per-type totals or expanded through
 * CalculateSummaryBreakdown, AddBreakdownByType and AddIfHasValue into entries of type, status and
 * direction. SendStoredSummaryVerificationAsync sends the ADD and Datalake breakdowns with the
 * worker id and version, and the sending methods log their failures instead of throwing them to
 * the caller.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Application.Synchronization;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Enums;
using Microsoft.Extensions.Logging;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Text;
using System.Reflection;

namespace Britevex.Analiza.App.Application.Synchronization;

/// <summary>
/// Background service that polls the API for Add synchronization jobs and processes them.
/// </summary>
public partial class PendingSyncJobsWorker : IPendingSyncJobsWorker
{
    /// <summary>
    /// Envía el progreso de actualización a la API con reintentos.
    /// </summary>
    private async Task SendProgressBatchAsync(DtoSyncJob job, List<DtoProgressUpdate> updates)
    {
        // Three attempts in all, not three retries after a first try. If every attempt fails, the
        // waits are 1 s after the first and 2 s after the second, with none after the third.
        int maxRetries = 3;
        int currentRetry = 0;
        // sent turns true only on a success status code; a non-success response and an exception
        // each use up one attempt.
        bool sent = false;

        // The loop stops at the first success or once currentRetry, the count of attempts already
        // used, reaches maxRetries.
        while (currentRetry < maxRetries && !sent)
        {
            try
            {
                // An empty list returns at once, before any request is made and without the final
                // error log.
                if (!updates.Any()) return;

                _logger.LogInformation($"[SEND_PROGRESS] Enviando progreso de {updates.Count} documentos (Intento {currentRetry + 1}/{maxRetries})...");

                // ✨ SAFEGUARD: Validar que todos los ErrorMessage sean strings válidos
                foreach (var u in updates)
                {
                    // Null error messages are replaced in place on the caller's objects, so after
                    // this call they hold "" instead of null; SUCCESS updates from creation reach
                    // the API with "" this way.
                    if (u.ErrorMessage == null) u.ErrorMessage = "";
                }

                // ✨ DIAGNOSTIC: Contar estados antes de enviar
                int successCount = updates.Count(u => u.Status == UuidHistoryStatus.SUCCESS.ToString());
                // Status strings are compared with the enum names, so a status spelled
                // differently, such as in lower case, falls into none of the three counts.
                int pendingCount = updates.Count(u => u.Status == UuidHistoryStatus.PENDING.ToString());
                int failedCount = updates.Count(u => u.Status == UuidHistoryStatus.FAILED.ToString());
                _logger.LogInformation($"[SEND_PROGRESS] 📊 RESUMEN POR ESTADO: Total={updates.Count}, SUCCESS={successCount}, PENDING={pendingCount}, FAILED={failedCount}");

                // ✨ DIAGNOSTIC: Log detailed info about FAILED status updates
                if (failedCount > 0)
                {
                    _logger.LogWarning($"[SEND_PROGRESS] ⚠️ Reportando {failedCount} documentos FAILED al Portal");
                    // Only the first three failures are logged, each error cut to 100 characters
                    // followed by "...".
                    foreach (var failedUpdate in updates.Where(u => u.Status == UuidHistoryStatus.FAILED.ToString()).Take(3))
                    {
                        var errorMsg = string.IsNullOrEmpty(failedUpdate.ErrorMessage) ? "(sin mensaje)" :
                                      failedUpdate.ErrorMessage.Length > 100 ? failedUpdate.ErrorMessage.Substring(0, 100) + "..." : failedUpdate.ErrorMessage;
                        _logger.LogWarning($"[SEND_PROGRESS]   ❌ UUID: {failedUpdate.Uuid}, Error: {errorMsg}");
                    }
                }

                _logger.LogInformation($"[SEND_PROGRESS] 🔍 PAYLOAD ENVIADO - Primeros 5 registros:");
                foreach (var u in updates.Take(5))
                {
                    // For logging only; a null IdArchivoCargado prints as the text NULL.
                    _logger.LogInformation($"[SEND_PROGRESS]   → {System.Text.Json.JsonSerializer.Serialize(new { uuid = u.Uuid, status = u.Status, vigente = u.Vigente, idArchivoCargado = u.IdArchivoCargado ?? "NULL" })}");
                }
                int withGuids = updates.Count(u => !string.IsNullOrEmpty(u.IdArchivoCargado) && u.IdArchivoCargado != Guid.Empty.ToString());
                _logger.LogInformation($"[SEND_PROGRESS] 📊 Total={updates.Count}, Con IdArchivoCargado válido={withGuids}");

                var payload = new DtoUpdateProgressRequest { Updates = updates };

                // The payload is serialized with default options, while the response below is read
                // case-insensitively.
                var json = JsonSerializer.Serialize(payload);
                var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");

                _logger.LogInformation($"[SEND_PROGRESS] 📤 Enviando request a Portal: PATCH /update-differences-progress (Payload size: {json.Length} bytes)");

                // Patch via API
                var response = await _apiClient.UpdateDifferencesProgressAsync(
                    job.JobId,
                    content,
                    job.CompanyInfo.Rfc,
                    job.CompanyInfo.LicenseId);

                // The body is read in both outcomes: logged on failure, parsed on success.
                var responseContent = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    _logger.LogWarning($"[SEND_PROGRESS] ⚠️ Error {response.StatusCode} en intento {currentRetry + 1}: {responseContent}");
                    currentRetry++;
                    // Backoff grows linearly at 1000 ms times the attempts used so far; no wait
                    // follows the last failed attempt.
                    if (currentRetry < maxRetries) await Task.Delay(1000 * currentRetry); // Backoff simple
                }
                else
                {
                    // Once sent is true the loop ends after this pass, even if handling the
                    // response below throws.
                    sent = true;

                    // ✨ DIAGNOSTIC: Log response body
                    _logger.LogInformation($"[SEND_PROGRESS] 📥 RESPONSE BODY (primeros 500 chars): {responseContent.Substring(0, Math.Min(500, responseContent.Length))}");

                    try
                    {
                        // Case-insensitive matching lets camelCase fields in the response fill the
                        // DTO's properties.
                        var progressResponse = JsonSerializer.Deserialize<DtoUpdateProgressResponse>(responseContent, new JsonSerializerOptions
                        {
                            PropertyNameCaseInsensitive = true
                        });

                        if (progressResponse != null)
                        {
                            // ✨ LOG 1: Response completo del Portal
                            _logger.LogInformation($"[SEND_PROGRESS] 📊 RESPUESTA PORTAL:");
                            _logger.LogInformation($"[SEND_PROGRESS]    Success: {progressResponse.Success}");
                            if (!string.IsNullOrEmpty(progressResponse.Message))
                                _logger.LogInformation($"[SEND_PROGRESS]    Message: {progressResponse.Message}");
                            _logger.LogInformation($"[SEND_PROGRESS]    UpdatedCount: {progressResponse.UpdatedCount}");
                            _logger.LogInformation($"[SEND_PROGRESS]    NotFoundCount: {progressResponse.NotFoundCount}");

                            // ✨ LOG 2: Progress object detalles
                            if (progressResponse.Progress != null)
                            {
                                _logger.LogInformation($"[SEND_PROGRESS]    Progress.Total: {progressResponse.Progress.Total}");
                                _logger.LogInformation($"[SEND_PROGRESS]    Progress.Processed: {progressResponse.Progress.Processed}");
                                _logger.LogInformation($"[SEND_PROGRESS]    Progress.Successful: {progressResponse.Progress.Successful}");
                                _logger.LogInformation($"[SEND_PROGRESS]    Progress.Failed: {progressResponse.Progress.Failed}");
                                _logger.LogInformation($"[SEND_PROGRESS]    Progress.Pending: {progressResponse.Progress.Pending}");
                                _logger.LogInformation($"[SEND_PROGRESS]    Progress.Percentage: {progressResponse.Progress.Percentage:N2}%");
                            }
                            else
                            {
                                _logger.LogWarning($"[SEND_PROGRESS] ⚠️ Progress es NULL en la respuesta");
                            }

                            // ✨ LOG 3: UUIDs no encontrados (si aplica)
                            if (progressResponse.NotFoundCount > 0)
                            {
                                _logger.LogWarning($"[SEND_PROGRESS] ⚠️ {progressResponse.NotFoundCount} DifferenceIDs no encontrados en Backend");
                                // Log muestra de primeros 10 UUIDs no encontrados
                                var notFoundSample = progressResponse.NotFoundIds.Take(10).ToList();
                                // Only the first ten NotFoundIds are logged.
                                _logger.LogWarning($"[SEND_PROGRESS] ⚠️ Muestra de UUIDs no encontrados (primeros 10): {string.Join(", ", notFoundSample)}");
                            }

                            // ✨ LOG FINAL: Verificación de que el Portal procesó correctamente
                            if (progressResponse.Progress != null)
                            {
                                _logger.LogInformation($"[SEND_PROGRESS] ✅ Progreso actualizado. Portal reporta: {progressResponse.Progress.Processed}/{progressResponse.Progress.Total} procesados ({progressResponse.Progress.Percentage:N1}%)");
                                _logger.LogInformation($"[SEND_PROGRESS] 📊 Desglose Portal: ✅ {progressResponse.Progress.Successful} SUCCESS | ⏳ {progressResponse.Progress.Pending} PENDING | ❌ {progressResponse.Progress.Failed} FAILED");
                            }
                            else
                            {
                                _logger.LogInformation($"[SEND_PROGRESS] ✅ Progreso actualizado (sin detalles de Progress)");
                            }
                        }
                        else
                        {
                            // A body that deserializes to null only logs a warning; the send still
                            // counts as done.
                            _logger.LogWarning($"[SEND_PROGRESS] ⚠️ progressResponse es NULL después de deserializar");
                        }
                    }
                    catch (JsonException jsonEx)
                    {
                        // A response body that is not valid JSON only logs an error; the send
                        // still counts as done and is not retried.
                        _logger.LogError($"[SEND_PROGRESS] Error deserializando respuesta: {jsonEx.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError($"[SEND_PROGRESS] ❌ Excepción en intento {currentRetry + 1}: {ex.Message}");
                currentRetry++;
                if (currentRetry < maxRetries) await Task.Delay(1000 * currentRetry);
            }
        }

        // Reached after all attempts failed; the method still returns normally, so the caller
        // carries on without knowing the API was not updated.
        if (!sent)
        {
            _logger.LogError($"[SEND_PROGRESS] CRÍTICO: No se pudo enviar el progreso de {updates.Count} documentos después de {maxRetries} intentos.");
            _logger.LogError($"[SEND_PROGRESS] El proceso continúa pero el Portal NO fue actualizado. Los documentos se procesaron localmente.");
        }
    }

    /// <summary>
    /// ✨ v6.0: Actualiza estadísticas de procesamiento por tipo de comprobante en SyncAddCfdis
    /// </summary>
    private async Task UpdateAddStatisticsAsync(DtoSyncJob job, Dictionary<string, int> documentosSincronizadosPorTipo)
    {
        try
        {
            // Keys are the one-letter comprobante types, and a missing key counts as 0. The "I"
            // count is sent as totalDocumentosSincronizados, while the other three have
            // type-specific names.
            int docsSyncedIngresos = documentosSincronizadosPorTipo.GetValueOrDefault("I", 0);
            int docsSyncedEgresos = documentosSincronizadosPorTipo.GetValueOrDefault("E", 0);
            int docsSyncedPagos = documentosSincronizadosPorTipo.GetValueOrDefault("P", 0);
            int docsSyncedNominas = documentosSincronizadosPorTipo.GetValueOrDefault("N", 0);
            // Anonymous object serialized with default options, so the JSON field names are
            // exactly these camelCase member names.
            var statsPayload = new {
                totalDocumentosSincronizados = docsSyncedIngresos,
                totalEgresosSincronizados = docsSyncedEgresos,
                totalPagosSincronizados = docsSyncedPagos,
                totalNominasSincronizados = docsSyncedNominas
            };

            var statsContent = new StringContent(
                JsonSerializer.Serialize(statsPayload),
                System.Text.Encoding.UTF8,
                "application/json"
            );

            var statsResponse = await _apiClient.UpdateAddStatisticsAsync(
                job.JobId,
                statsContent,
                job.CompanyInfo.Rfc,
                job.CompanyInfo.LicenseId
            );

            // A non-success status only logs the response body; no retry is made.
            if (!statsResponse.IsSuccessStatusCode)
            {
                var errorContent = await statsResponse.Content.ReadAsStringAsync();
                _logger.LogWarning($"[JOB_{job.JobId}] Error actualizando statistics ({statsResponse.StatusCode}): {errorContent}");
            }
        }
        catch (Exception ex)
        {
            // Exceptions from serialization or the API client are logged with the exception object
            // and not rethrown.
            _logger.LogError(ex, $"[JOB_{job.JobId}] Error enviando statistics: {ex.Message}");
        }
    }

    /// <summary>
    /// Calcula totales de Datalake según el nuevo modelo de comprobantes.
    /// </summary>
    private (int Ingresos, int Egresos, int Pagos, int Nominas) CalculateDatalakeTotals(SincronizacionSummary summary)
    {
        // Each nullable count adds as 0 when null. Example: IngresosEmitidos 10, IngresosRecibidos
        // null, IngresosCanceladosEmitidos 2 and IngresosCanceladosRecibidos null give
        // totalIngresos 12.
        int totalIngresos = (summary.DatalakeIngresosEmitidos ?? 0) + (summary.DatalakeIngresosRecibidos ?? 0) +
                           (summary.DatalakeIngresosCanceladosEmitidos ?? 0) + (summary.DatalakeIngresosCanceladosRecibidos ?? 0);
        int totalEgresos = (summary.DatalakeEgresosEmitidos ?? 0) + (summary.DatalakeEgresosRecibidos ?? 0) +
                          (summary.DatalakeEgresosCanceladosEmitidos ?? 0) + (summary.DatalakeEgresosCanceladosRecibidos ?? 0);
        int totalPagos = (summary.DatalakePagosEmitidos ?? 0) + (summary.DatalakePagosRecibidos ?? 0) +
                        (summary.DatalakePagosCanceladosEmitidos ?? 0) + (summary.DatalakePagosCanceladosRecibidos ?? 0);
        int totalNominas = (summary.DatalakeNominasEmitidos ?? 0) + (summary.DatalakeNominasRecibidos ?? 0) +
                          (summary.DatalakeNominasCanceladosEmitidos ?? 0) + (summary.DatalakeNominasCanceladosRecibidos ?? 0);
        return (totalIngresos, totalEgresos, totalPagos, totalNominas);
    }

    /// <summary>
    /// Calcula totales de Add según el nuevo modelo de comprobantes.
    /// </summary>
    private (int Ingresos, int Egresos, int Pagos, int Nominas) CalculateAddTotals(SincronizacionSummary summary)
    {
        // Same four-field sum per type as the Datalake totals, read from the Add* fields instead.
        int totalIngresos = (summary.AddIngresosEmitidos ?? 0) + (summary.AddIngresosRecibidos ?? 0) +
                           (summary.AddIngresosCanceladosEmitidos ?? 0) + (summary.AddIngresosCanceladosRecibidos ?? 0);
        int totalEgresos = (summary.AddEgresosEmitidos ?? 0) + (summary.AddEgresosRecibidos ?? 0) +
                          (summary.AddEgresosCanceladosEmitidos ?? 0) + (summary.AddEgresosCanceladosRecibidos ?? 0);
        int totalPagos = (summary.AddPagosEmitidos ?? 0) + (summary.AddPagosRecibidos ?? 0) +
                        (summary.AddPagosCanceladosEmitidos ?? 0) + (summary.AddPagosCanceladosRecibidos ?? 0);
        int totalNominas = (summary.AddNominasEmitidos ?? 0) + (summary.AddNominasRecibidos ?? 0) +
                          (summary.AddNominasCanceladosEmitidos ?? 0) + (summary.AddNominasCanceladosRecibidos ?? 0);
        return (totalIngresos, totalEgresos, totalPagos, totalNominas);
    }

    /// <summary>
    /// Builds at most 16 entries: four comprobante types I, E, P and N, each with four status and
    /// direction combinations. Entries follow the type order, then vigente emitido, vigente
    /// recibido, cancelado emitido and cancelado recibido; counts that are null or not above zero
    /// produce no entry.
    /// </summary>
    private List<DtoSyncSummaryBreakdown> CalculateSummaryBreakdown(
        int? ingresosEmitidos, int? ingresosRecibidos,
        int? ingresosCanceladosEmitidos, int? ingresosCanceladosRecibidos,
        int? egresosEmitidos, int? egresosRecibidos,
        int? egresosCanceladosEmitidos, int? egresosCanceladosRecibidos,
        int? pagosEmitidos, int? pagosRecibidos,
        int? pagosCanceladosEmitidos, int? pagosCanceladosRecibidos,
        int? nominasEmitidos, int? nominasRecibidos,
        int? nominasCanceladosEmitidos, int? nominasCanceladosRecibidos)
    {
        var breakdown = new List<DtoSyncSummaryBreakdown>();
        AddBreakdownByType(breakdown, "I", ingresosEmitidos, ingresosRecibidos, ingresosCanceladosEmitidos, ingresosCanceladosRecibidos);
        AddBreakdownByType(breakdown, "E", egresosEmitidos, egresosRecibidos, egresosCanceladosEmitidos, egresosCanceladosRecibidos);
        AddBreakdownByType(breakdown, "P", pagosEmitidos, pagosRecibidos, pagosCanceladosEmitidos, pagosCanceladosRecibidos);
        AddBreakdownByType(breakdown, "N", nominasEmitidos, nominasRecibidos, nominasCanceladosEmitidos, nominasCanceladosRecibidos);
        return breakdown;
    }

    /// <summary>
    /// Agrega un breakdown al listado si el valor es mayor a 0.
    /// </summary>
    private void AddBreakdownByType(
        List<DtoSyncSummaryBreakdown> breakdown,
        string tipo,
        int? vigentesEmitidos, int? vigentesRecibidos,
        int? canceladosEmitidos, int? canceladosRecibidos)
    {
        // The vigente pair passes Vigente true and the cancelled pair false; within each pair the
        // emitido value passes EsEmitido true.
        AddIfHasValue(breakdown, tipo, true, true, vigentesEmitidos);
        AddIfHasValue(breakdown, tipo, true, false, vigentesRecibidos);
        AddIfHasValue(breakdown, tipo, false, true, canceladosEmitidos);
        AddIfHasValue(breakdown, tipo, false, false, canceladosRecibidos);
    }

    /// <summary>
    /// Helper para agregar item al breakdown si tiene valor.
    /// </summary>
    private void AddIfHasValue(List<DtoSyncSummaryBreakdown> breakdown, string tipo, bool vigente, bool esEmitido, int? valor)
    {
        // Null, zero and negative counts are skipped. Example: for type "I" with vigentes emitidos
        // 5 and vigentes recibidos null, only one entry is added, with Vigente true, EsEmitido
        // true and Total 5.
        if (valor.HasValue && valor.Value > 0)
        {
            breakdown.Add(new DtoSyncSummaryBreakdown
            {
                TipoComprobante = tipo,
                Vigente = vigente,
                EsEmitido = esEmitido,
                Total = valor.Value
            });
        }
    }

    /// <summary>
    /// Crea y envía el DTO de verificación usando datos de SincronizacionSummary ya guardados en BD.
    ///
    /// Envía un breakdown detallado por combinación de Estatus (V/C) y TipoComprobante (I/E/P/N) para
    /// ambas fuentes: Add (fuente verídica) y Datalake (comparación).
    /// </summary>
    private async Task SendStoredSummaryVerificationAsync(DtoSyncJob job, int sincronizacionId, SincronizacionSummary summary)
    {
        // Builds the same request as the live verification, except that the ADD breakdown comes
        // from the stored summary's Add fields instead of a query to ADD. Any exception, including
        // one from SendSummaryToApiAsync, is logged and swallowed.
        try
        {
            // Construir los breakdowns por Add y Datalake separadamente
            List<DtoSyncSummaryBreakdown> addSummary = CalculateSummaryBreakdown(
                summary.AddIngresosEmitidos, summary.AddIngresosRecibidos,
                summary.AddIngresosCanceladosEmitidos, summary.AddIngresosCanceladosRecibidos,
                summary.AddEgresosEmitidos, summary.AddEgresosRecibidos,
                summary.AddEgresosCanceladosEmitidos, summary.AddEgresosCanceladosRecibidos,
                summary.AddPagosEmitidos, summary.AddPagosRecibidos,
                summary.AddPagosCanceladosEmitidos, summary.AddPagosCanceladosRecibidos,
                summary.AddNominasEmitidos, summary.AddNominasRecibidos,
                summary.AddNominasCanceladosEmitidos, summary.AddNominasCanceladosRecibidos);

            List<DtoSyncSummaryBreakdown> datalakeSummary = CalculateSummaryBreakdown(
                summary.DatalakeIngresosEmitidos, summary.DatalakeIngresosRecibidos,
                summary.DatalakeIngresosCanceladosEmitidos, summary.DatalakeIngresosCanceladosRecibidos,
                summary.DatalakeEgresosEmitidos, summary.DatalakeEgresosRecibidos,
                summary.DatalakeEgresosCanceladosEmitidos, summary.DatalakeEgresosCanceladosRecibidos,
                summary.DatalakePagosEmitidos, summary.DatalakePagosRecibidos,
                summary.DatalakePagosCanceladosEmitidos, summary.DatalakePagosCanceladosRecibidos,
                summary.DatalakeNominasEmitidos, summary.DatalakeNominasRecibidos,
                summary.DatalakeNominasCanceladosEmitidos, summary.DatalakeNominasCanceladosRecibidos);

            // Obtener información del worker y versión (Assembly version)
            string? workerVersion = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version?.ToString();

            // A missing version logs a warning and is sent as an empty string.
            if (string.IsNullOrEmpty(workerVersion))
            {
                _logger.LogWarning($"[WORKER_INFO] No se pudo obtener la versión del assembly");
            }

            // Same id format as the live path: machine name, a hyphen, then the address returned
            // by GetLocalIpAddress.
            string assignedWorkerId = Environment.MachineName + "-" + GetLocalIpAddress();

            // Log de Worker Info ANTES de enviar
            _logger.LogInformation($"[WORKER_INFO] ========== WORKER INFO PARA SUMMARY VERIFICATION ==========");
            _logger.LogInformation($"[WORKER_INFO] AssignedWorkerId: {assignedWorkerId}");
            _logger.LogInformation($"[WORKER_INFO] WorkerVersion: {workerVersion ?? "(vacío)"}");
            _logger.LogInformation($"[WORKER_INFO] ================================================================");

            DtoSyncSummaryVerificationRequest verificationDto = new DtoSyncSummaryVerificationRequest
            {
                AddSummary = addSummary,
                DatalakeSummary = datalakeSummary,
                AssignedWorkerId = assignedWorkerId,
                WorkerVersion = workerVersion ?? string.Empty
            };

            _logger.LogInformation($"[SUMMARY_VERIFICATION] ========== POST-SYNC VERIFICATION (STORED) ==========");
            _logger.LogInformation($"[SUMMARY_VERIFICATION] JobId: {job.JobId}");

            // Unlike the live path, no per-side breakdown is logged before sending.
            await SendSummaryToApiAsync(job, verificationDto);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, $"[SUMMARY_VERIFICATION] ❌ Error en verificación: {ex.Message}");
        }
    }
}
