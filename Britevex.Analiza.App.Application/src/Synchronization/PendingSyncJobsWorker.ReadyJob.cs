/*
 * Runs one ready synchronization job from start to finish while holding a global sync lock. It
 * marks the job IN_PROGRESS, resolves the matching ADD company and binds the sync service and
 * datalake client to it. It then runs a DB-only local synchronization, computes differences and
 * fixes a conciliation summary, either saving it as a snapshot or restoring the saved one on
 * resume. Next it reuses or opens a JIT download session, uploads pending ADD documents, and pulls
 * JIT batches while checkpointing a cursor on the sync row. It ends with cancellation correction
 * and a live summary verification. The method itself only ever writes the IN_PROGRESS and FAILED
 * statuses; every failure path sets FAILED and returns.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using System.Text.Json;

namespace Britevex.Analiza.App.Application.Synchronization
{
    public partial class PendingSyncJobsWorker : IPendingSyncJobsWorker
    {
        #region Private Methods

        /// <summary>
        /// Works on the job's company identity (RFC, license, ADD GUID) and its sync period. Resume
        /// state lives on the local sync row: the conciliation snapshot, CurrentDownloadRequestId
        /// and LastProcessedCursorId. Because of that, a rerun of the same job picks up where the
        /// last one stopped instead of starting over.
        /// </summary>
        private async Task ProcessReadyJobAsync(DtoSyncJob job)
        {
            // The lock is taken before the try, so the catch at the end only covers work done
            // while the lock is held. The using declaration releases the lock on every return path
            // below, including the early FAILED returns.
            using var lockToken = await AddSynchronizationLockService.AcquireSyncLockAsync();
            try
            {
                // Marcar como procesando
                await UpdateJobStatusAsync(job.JobId, "IN_PROGRESS",
                    job.CompanyInfo.Rfc, job.CompanyInfo.LicenseId,
                    startedAt: DateTime.UtcNow);

                // Obtener empresas ADD y configurar SyncService
                var companies = await _addCompaniesService.GetCompaniesAsync();
                // A null or empty company list fails the job. By this point IN_PROGRESS has
                // already been written, so every failure path must write FAILED explicitly.
                if (companies == null || !companies.Any())
                {
                    _logger.LogError($"[JOB_{job.JobId}] No se pudieron obtener empresas de ADD");
                    await UpdateJobStatusAsync(job.JobId, "FAILED",
                        job.CompanyInfo.Rfc, job.CompanyInfo.LicenseId);
                    return;
                }

                // The GUID match wins. The RFC match is only a fallback, and it takes the first
                // company in list order with that RFC. If the GUID is missing from the list and
                // two companies share the RFC, the first one listed is used.
                var addCompany = companies.FirstOrDefault(c => c.CompanyGuid == job.CompanyInfo.AddCompanyGuid)
                    ?? companies.FirstOrDefault(c => c.Rfc == job.CompanyInfo.Rfc);

                if (addCompany == null)
                {
                    _logger.LogError($"[JOB_{job.JobId}] Empresa no encontrada en ADD");
                    await UpdateJobStatusAsync(job.JobId, "FAILED",
                        job.CompanyInfo.Rfc, job.CompanyInfo.LicenseId);
                    return;
                }

                // These setters run before SynchronizeAsync and the other service calls. Most of
                // those later calls take no company argument of their own, so they rely on this
                // binding.
                _syncService.SetAddCompany(addCompany);
                _datalakeClient.SetDatalakeCompanyRfc(job.CompanyInfo.Rfc);
                _datalakeClient.SetDatalakeLicenseId(job.CompanyInfo.LicenseId);

                // Ejecutar sincronización DB-only
                var localSync = await _syncService.SynchronizeAsync(
                    job.SyncPeriod.StartDate,
                    job.SyncPeriod.EndDate,
                    dbOnly: true,
                    rfc: job.CompanyInfo.Rfc,
                    jobId: job.JobId.ToString()
                );

                // A null result means no local sync row exists. Everything after this point keys
                // on localSync.Id, so the job cannot continue without it.
                if (localSync == null)
                {
                    _logger.LogError($"[JOB_{job.JobId}] No se pudo crear sincronización local");
                    await UpdateJobStatusAsync(job.JobId, "FAILED",
                        job.CompanyInfo.Rfc, job.CompanyInfo.LicenseId);
                    return;
                }

                // Runs before the summary and before every GetDiferencesAsync or
                // GetDiferencesProjectionAsync call below, all of which query by the same
                // localSync.Id.
                await _syncService.UpdateDiferences(localSync.Id);

                // Obtener resumen
                var summary = await _syncService.GetSincronizacionSummaryByIdAsync(localSync.Id);
                if (summary == null)
                {
                    _logger.LogError($"[JOB_{job.JobId}] No se pudo obtener resumen para SincronizacionId: {localSync.Id}");
                    await UpdateJobStatusAsync(job.JobId, "FAILED",
                        job.CompanyInfo.Rfc, job.CompanyInfo.LicenseId);
                    return;
                }

                _logger.LogInformation($"[JOB_{job.JobId}] Resumen obtenido correctamente - SincronizacionId: {localSync.Id}, Mes: {summary.Month}, Año: {summary.Year}");

                // 💾 Guardar Snapshot de Conciliación (Persistente)
                if (string.IsNullOrEmpty(localSync.InitialConciliationSnapshot))
                {
                    // An empty snapshot marks a first run. The summary just computed becomes the
                    // permanent baseline, and a later run of the same sync row restores it instead
                    // of recomputing it.
                    _logger.LogInformation($"[JOB_{job.JobId}] 📸 Guardando snapshot de conciliación inicial...");
                    // The serializer options must match the Deserialize call in the resume branch.
                    // Deserialization in System.Text.Json is case-sensitive by default, so if only
                    // one side used camelCase, properties such as TotalAdd would not bind on
                    // resume.
                    localSync.InitialConciliationSnapshot = JsonSerializer.Serialize(summary, new JsonSerializerOptions
                    {
                        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                        ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.IgnoreCycles
                    });
                    localSync.ConciliationTimestamp = DateTime.UtcNow;
                    
                    // UpdateAsync only stages the change; Complete commits it. The same pair is
                    // used for every checkpoint below.
                    await _uowAnaliza.SincronizacionRepository.UpdateAsync(localSync);
                    await _uowAnaliza.Complete();
                    _logger.LogInformation($"[JOB_{job.JobId}] ✅ Snapshot guardado. ADD: {summary.TotalAdd}, Datalake: {summary.TotalDatalake}, Timestamp: {localSync.ConciliationTimestamp:yyyy-MM-dd HH:mm:ss}");
                }
                else
                {
                    // On resume, the summary freshly computed above is discarded and the original
                    // one takes its place. The final verification therefore compares against the
                    // counts from the first run, not against a summary taken after earlier partial
                    // work.
                    _logger.LogInformation($"[JOB_{job.JobId}] 🔄 Detectado Resume Mode. Recuperando snapshot de conciliación original...");
                    try 
                    {
                        // Malformed JSON makes Deserialize throw, which the catch below turns into
                        // FAILED. A JSON literal null deserializes without an exception but yields
                        // null, which the next check handles.
                        var recoveredSummary = JsonSerializer.Deserialize<SincronizacionSummary>(localSync.InitialConciliationSnapshot, new JsonSerializerOptions
                        {
                            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                            ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.IgnoreCycles
                        });
                        
                        // Both a null result and a thrown exception end the job as FAILED without
                        // touching the stored snapshot.
                        if (recoveredSummary == null)
                        {
                            _logger.LogError($"[JOB_{job.JobId}] ❌ Error deserializando snapshot. El JSON está corrupto.");
                            await UpdateJobStatusAsync(job.JobId, "FAILED", job.CompanyInfo.Rfc, job.CompanyInfo.LicenseId);
                            return;
                        }

                        // Reemplazar el resumen calculado [actual] por el recuperado [original]
                        summary = recoveredSummary;
                        _logger.LogInformation($"[JOB_{job.JobId}] ✅ Snapshot recuperado. ADD Original: {summary.TotalAdd}, Datalake Original: {summary.TotalDatalake}, Timestamp Original: {localSync.ConciliationTimestamp:yyyy-MM-dd HH:mm:ss}");
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, $"[JOB_{job.JobId}] ❌ Error recuperando snapshot: {ex.Message}");
                        await UpdateJobStatusAsync(job.JobId, "FAILED", job.CompanyInfo.Rfc, job.CompanyInfo.LicenseId);
                        return;
                    }
                }

                // --- Lógica de RESUME y Descarga JIT ---
                var requestId = localSync.CurrentDownloadRequestId;
                // A null cursor becomes 0, which is the value sent with the first JIT batch
                // request.
                long lastId = localSync.LastProcessedCursorId ?? 0;

                // Si no hay sesión activa, verificar si hay una en el Portal antes de crear una nueva
                if (string.IsNullOrEmpty(requestId))
                {
                    // This block only runs when the sync row has no stored request id, meaning no
                    // session was saved by an earlier run.
                    _logger.LogInformation($"[JOB_{job.JobId}] Buscando sesión pendiente o iniciando nueva...");

                    // 1. Intentar recuperar sesión pendiente del Portal
                    var pendingSessions = await _jitClient.GetPendingSessionsAsync(job.JobId.ToString(), job.CompanyInfo.Rfc, job.CompanyInfo.LicenseId);
                    // Takes the newest session by CreatedAt whose status is anything other than
                    // FAILED. For example, sessions [ACTIVE at 10:00, FAILED at 11:00] yield the
                    // 10:00 session.
                    var lastSession = pendingSessions
                        .OrderByDescending(s => s.CreatedAt)
                        .FirstOrDefault(s => s.Status != "FAILED"); // Aceptar COMPLETED o ACTIVE

                    if (lastSession != null)
                    {
                        requestId = lastSession.RequestId;
                        // lastId is kept from the local row rather than reset. The batch loop
                        // resumes from the local checkpoint against the recovered session.
                        _logger.LogInformation($"[JOB_{job.JobId}] Recuperada sesión pendiente: {requestId} (Cursor Local: {lastId})");
                        // NOTA: No reseteamos lastId. Confiamos en que coincide con el progreso real guardado en BD por el Portal.
                    }
                    else
                    {
                        // 2. Si no hay sesiones, verificar pendientes ADD (Optimización)
                        var pendingDocs = await _uowAnaliza.SincronizacionDocsRepository.GetDiferencesAsync(localSync.Id);
                        // Selects rows that are unsynchronized and marked as a difference, where
                        // either the row's own Sistema or its detail's Sistema is DATALAKE. Only
                        // these UUIDs are sent to open a new JIT session.
                        var datalakeUuids = pendingDocs
                            .Where(d => !d.Sincronizado && d.Diferencia && (d.Sistema == "DATALAKE" || (d.SincronizacionDetalle != null && d.SincronizacionDetalle.Sistema == "DATALAKE")))
                            .Select(d => d.TfdUuid)
                            .ToList();

                        // With no DATALAKE differences, the method uploads ADD differences, runs
                        // the final verification and returns. In that case no request id is stored
                        // and the JIT loop, cursor checkpoints and cancellation correction are
                        // skipped. A later run of this job repeats the session search.
                        if (!datalakeUuids.Any())
                        {
                            _logger.LogInformation($"[JOB_{job.JobId}] No hay diferencias DATALAKE pendientes para descargar.");
                            _logger.LogWarning("[SYNC_FLOW] EARLY RETURN PATH — solo hay docs ADD, cero DATALAKE. El upload en este path NO tiene reportProgressCallback. El progreso NO se reportará automáticamente al Portal.");

                            // ⚡ UPLOAD SYNC (Independiente - No afecta mediciones del usuario)
                            try
                            {
                                // Reloads the differences and counts ADD rows with Diferencia set,
                                // regardless of Sincronizado. The DATALAKE filter above, by
                                // contrast, also requires Sincronizado to be false.
                                var addPendingCount = (await _uowAnaliza.SincronizacionDocsRepository.GetDiferencesAsync(localSync.Id))
                                    .Count(d => (d.SincronizacionDetalle?.Sistema == "ADD" || d.Sistema == "ADD") && d.Diferencia);

                                if (addPendingCount > 0)
                                {
                                    _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] ✅ Detectados {addPendingCount} documentos en ADD para subir a la nube");

                                    // Iniciar scope para servicio ADD
                                    Dictionary<string, string> uploadDocsMap;
                                    // A fresh scope resolves the scoped IAddDocumentService and
                                    // disposes it right after the map loads. Only the returned
                                    // dictionary outlives the scope.
                                    using (var uploadScope = _serviceProvider.CreateScope())
                                    {
                                        var uploadDocService = uploadScope.ServiceProvider.GetRequiredService<IAddDocumentService>();

                                        _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] ⚡ Cargando mapa ADD para Upload...");
                                        // Loads the document map for the whole sync period in one
                                        // call, and it is passed to the upload as is. This path
                                        // passes the job's stored GUID to the upload, while the
                                        // main upload below passes the resolved company's GUID.
                                        // The two differ when the company was found through the
                                        // RFC fallback.
                                        uploadDocsMap = await uploadDocService.GetAllDocumentGuidsAsync(addCompany.CompanyGuid, job.CompanyInfo.Rfc, job.SyncPeriod.StartDate, job.SyncPeriod.EndDate);
                                        _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] ⚡ Mapa cargado: {uploadDocsMap.Count} documentos");
                                    }

                                    // Callback de progreso para upload
                                    Func<List<string>, string, Task> reportUploadProgressCallback = async (uuids, idArchivoCargado) =>
                                    {
                                        // The callback catches its own errors, so a failed
                                        // progress report is logged as a warning and does not
                                        // reach UploadToCloudAsync.
                                        try
                                        {
                                            _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] 📤 Reportando progreso de {uuids.Count} documentos con IdArchivoCargado: {idArchivoCargado}");
                                            
                                            // Every UUID in an uploaded file is reported as
                                            // PENDING, tagged with that file's id.
                                            var progressUpdates = uuids.Select(uuid => new DtoProgressUpdate
                                            {
                                                Uuid = uuid,
                                                Status = "PENDING",
                                                ErrorMessage = "",
                                                ProcessedAt = DateTime.UtcNow,
                                                Vigente = true,
                                                IdArchivoCargado = idArchivoCargado  // ID del archivo que contiene este UUID
                                            }).ToList();
                                            
                                            await SendProgressBatchAsync(job, progressUpdates);
                                            _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] ✅ Progreso reportado exitosamente");
                                        }
                                        catch (Exception progressEx)
                                        {
                                            _logger.LogWarning(progressEx, $"[JOB_{job.JobId}] [UPLOAD_SYNC] ⚠️ Error reportando progreso: {progressEx.Message}");
                                        }
                                    };

                                    // Ejecutar Upload
                                    var uploadRes = await _syncService.UploadToCloudAsync(localSync.Id, job.CompanyInfo.AddCompanyGuid, job.CompanyInfo.Rfc, job.CompanyInfo.LicenseId, uploadDocsMap, reportUploadProgressCallback);
                                    _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] Upload completado: {uploadRes.UploadedDocuments}/{uploadRes.TotalDocuments} documentos");
                                }
                            }
                            catch (Exception uploadEx)
                            {
                                // Upload failures are only logged. The live summary verification
                                // below still runs, and the job is not marked FAILED.
                                _logger.LogError(uploadEx, $"[JOB_{job.JobId}] [UPLOAD_SYNC] ❌ Error en Upload Sync: {uploadEx.Message}");
                            }

                            // ✅ CORRECCIÓN: Usar método reutilizable (DRY)
                            await SendLiveSummaryVerificationAsync(job, localSync.Id, summary, job.SyncPeriod.StartDate, job.SyncPeriod.EndDate, addCompany);

                            return;
                        }

                    // Iniciar sesión JIT en lotes (Fix SQL DbContext Limit)
                    _logger.LogInformation($"[JOB_{job.JobId}] Iniciando sesión JIT para {datalakeUuids.Count} documentos DATALAKE (Batch Init)...");

                    // Session init is sent in slices of at most 5000 UUIDs.
                    int initBatchSize = 5000;
                    int totalUuids = datalakeUuids.Count;
                    // Example: 12,345 UUIDs gives ceil(12345 / 5000) = 3 batches of 5000, 5000 and
                    // 2345. totalBatches is used only for logging. This loop is never reached with
                    // zero UUIDs because of the early return above.
                    int totalBatches = (int)Math.Ceiling((double)totalUuids / initBatchSize);

                    for (int i = 0; i < totalUuids; i += initBatchSize)
                    {
                        var chunk = datalakeUuids.Skip(i).Take(initBatchSize).ToList();
                        // i advances in steps of 5000, so i / 5000 + 1 gives the 1-based batch
                        // number: i = 10000 gives batch 3.
                        int currentBatch = (i / initBatchSize) + 1;

                        _logger.LogInformation($"[JOB_{job.JobId}] Enviando Init Batch {currentBatch}/{totalBatches} ({chunk.Count} UUIDs)...");

                        var initRequest = new DownloadInitRequest
                        {
                            Uuids = chunk
                        };

                        var initResult = await _jitClient.InitDownloadSessionAsync(job.JobId.ToString(), initRequest, job.CompanyInfo.Rfc, job.CompanyInfo.LicenseId);
                        // requestId is overwritten on each iteration, so only the id from the last
                        // init response is kept. The batch loop below reads from that single id.
                        requestId = initResult.RequestId; // Guardar el último ID (aunque son secuenciales o consistentes)
                    }
                    } // Fin del bloque else (no hay pending sessions y SÍ hay docs datalake)

                    // Guardamos el nuevo RequestId
                    localSync.CurrentDownloadRequestId = requestId;
                    // Persisting the id here means a restarted job skips the session lookup and
                    // init entirely and goes straight to the batch loop with its stored cursor.
                    await _uowAnaliza.SincronizacionRepository.UpdateAsync(localSync);
                    await _uowAnaliza.Complete();
                }

                // Procesar lotes del Batch JIT
                bool hasMore = true;
                // batchNumber drives the batch-size ramp in the loop, and totalProcessedInLoop
                // counts only items received in this run.
                int batchNumber = 0;
                int totalProcessedInLoop = 0;
                
                // ⚡ PREPARACIÓN DEL MAPA UUID -> ID
                var pendingDocsProj = await _uowAnaliza.SincronizacionDocsRepository.GetDiferencesProjectionAsync(localSync.Id);
                
                // Construimos el diccionario
                var uuidMap = pendingDocsProj
                    .GroupBy(d => d.TfdUuid)
                    .ToDictionary(g => g.Key?.ToUpper() ?? "", g => (id: g.First().Id, vigente: g.First().Vigente));
                
                // Identificamos cuáles no se van a descargar (Metadata Only)
                var metadataOnlyUuids = pendingDocsProj
                    .Where(d => d.MetadataOnly)
                    .Select(d => d.TfdUuid?.ToUpper() ?? "")
                    .Where(u => !string.IsNullOrEmpty(u))
                    .ToHashSet();

                // ⚡ OPTIMIZACIÓN V2: Cargar mapa ADD COMPLETO (Bulk Check)
                // En vez de preguntar por batch (ineficiente), cargamos TODO el periodo una sola vez (Parallel Fetch).
                Dictionary<string, string> addExistingDocsMap;
                // The three lookups built here are uuidMap (upper-cased UUID to the first row's id
                // and Vigente), metadataOnlyUuids and this ADD map. Each is built once and passed
                // to every ProcessJitBatchAsync call. uuidMap groups by the raw UUID before
                // upper-casing, so two UUIDs that differ only in case would collide in
                // ToDictionary and throw into the outer catch.
                using (var scopeUpload = _serviceProvider.CreateScope())
                {
                    var addDocService = scopeUpload.ServiceProvider.GetRequiredService<IAddDocumentService>();

                    _logger.LogInformation($"[JOB_{job.JobId}] ⚡ Cargando mapa completo de documentos existentes en ADD...");
                    var swMap = Stopwatch.StartNew();
                    // The whole period is loaded in one call, and the scope is disposed right
                    // after. The dictionary serves both the upload phase and every JIT batch.
                    addExistingDocsMap = await addDocService.GetAllDocumentGuidsAsync(addCompany.CompanyGuid, job.CompanyInfo.Rfc, job.SyncPeriod.StartDate, job.SyncPeriod.EndDate);
                    swMap.Stop();
                    _logger.LogInformation($"[JOB_{job.JobId}] ⚡ Mapa ADD cargado en {swMap.Elapsed.TotalSeconds:N2}s. Documentos en ADD: {addExistingDocsMap.Count}");
                }

                // ========================================================
                // FASE 1.5: UPLOAD SYNC (Independiente - No afecta mediciones del usuario)
                // Se ejecuta ANTES del JIT download
                // ========================================================
                try
                {
                    // This phase runs on every path that reaches the JIT loop, including resumed
                    // runs. Its own catch keeps any failure from stopping the download.
                    _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] ========== INICIANDO UPLOAD SYNC (ANTES DE DOWNLOAD) ==========");

                    // Obtener diferencias guardadas en BD (lado ADD son los pendientes reales)
                    var pendingAddDocs = await _uowAnaliza.SincronizacionDocsRepository.GetDiferencesAsync(localSync.Id);
                    
                    // 🔍 DIAGNÓSTICO EXHAUSTIVO - LOG DE MUESTRA PARA AUDITORÍA
                    _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] Total diferencias en BD: {pendingAddDocs.Count}");
                    
                    // Loggear los primeros 5 documentos para auditoría manual
                    foreach (var sampleDoc in pendingAddDocs.Take(5))
                    {
                        _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] Diff: UUID={sampleDoc.TfdUuid}, Sistema={sampleDoc.Sistema}, DetSistema={sampleDoc.SincronizacionDetalle?.Sistema}, Sync={sampleDoc.Sincronizado}, Dif={sampleDoc.Diferencia}");
                    }
                    
                    // Counts rows tagged ADD on either the row or its detail that are marked as a
                    // difference. This count decides between uploading and reporting
                    // already-synced documents.
                    var addPendingCount = pendingAddDocs.Count(d =>
                        (d.SincronizacionDetalle?.Sistema == "ADD" || d.Sistema == "ADD") && d.Diferencia
                    );
                    
                    _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] Documentos ADD pendientes (filtrado): {addPendingCount}");

                    if (addPendingCount > 0)
                    {
                        _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] ✅ Detectados {addPendingCount} documentos en ADD para subir a la nube");
                        
                        // Callback de progreso para upload
                        Func<List<string>, string, Task> reportUploadProgressCallback = async (uuids, idArchivoCargado) =>
                        {
                            // Same reporting as the early-return callback: PENDING plus the file
                            // id, with errors logged and swallowed. It additionally logs the first
                            // three updates of each file.
                            try
                            {
                                _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] 📤 Reportando progreso de {uuids.Count} documentos con IdArchivoCargado: {idArchivoCargado}");
                                
                                var progressUpdates = uuids.Select(uuid => new DtoProgressUpdate
                                {
                                    Uuid = uuid,
                                    Status = "PENDING",
                                    ErrorMessage = "",
                                    ProcessedAt = DateTime.UtcNow,
                                    Vigente = true,
                                    IdArchivoCargado = idArchivoCargado
                                }).ToList();
                                
                                // LOG explícito para verificar qué documentos se reportan
                                _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] 📋 Muestra de primeros 3 docs (Status=PENDING porque ya subido pero no procesado):");
                                foreach (var sample in progressUpdates.Take(3))
                                {
                                    _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC]   UUID: {sample.Uuid}, Status: {sample.Status}, IdArchivoCargado: {sample.IdArchivoCargado}");
                                }
                                
                                await SendProgressBatchAsync(job, progressUpdates);
                                _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] ✅ Progreso reportado exitosamente (PENDING hasta que Portal procese)");
                            }
                            catch (Exception progressEx)
                            {
                                _logger.LogWarning(progressEx, $"[JOB_{job.JobId}] [UPLOAD_SYNC] ⚠️ Error reportando progreso: {progressEx.Message}");
                            }
                        };

                        // Reuses the ADD map loaded above instead of loading a second one, and
                        // passes the resolved company's GUID.
                        var uploadResult = await _syncService.UploadToCloudAsync(
                            localSync.Id,
                            addCompany.CompanyGuid,
                            job.CompanyInfo.Rfc,
                            job.CompanyInfo.LicenseId,
                            addExistingDocsMap,
                            reportUploadProgressCallback
                        );

                        // A Success of false still leaves the job running. Only counts and the
                        // first five errors are logged.
                        if (uploadResult.Success)
                        {
                            _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] ✅ Upload completado: {uploadResult.UploadedDocuments}/{uploadResult.TotalDocuments} documentos en {uploadResult.Duration.TotalSeconds:N2}s");
                            
                            // El progreso ya se reportó automáticamente por cada batch durante el upload
                            _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] ✅ Progreso reportado automáticamente por cada batch durante el upload");
                        }
                        else
                        {
                            _logger.LogWarning($"[JOB_{job.JobId}] [UPLOAD_SYNC] ⚠️ Upload parcial: {uploadResult.UploadedDocuments}/{uploadResult.TotalDocuments} exitosos, {uploadResult.FailedDocuments} fallidos");
                            foreach (var error in uploadResult.Errors.Take(5))
                            {
                                _logger.LogWarning($"[JOB_{job.JobId}] [UPLOAD_SYNC] Error: {error}");
                            }
                        }
                    }
                    else
                    {
                        _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] No hay documentos de ADD pendientes de subir");
                        
                        // Reportar documentos ADD ya sincronizados previamente al Portal
                        // Esto evita que el Portal cuente estos documentos como "Retrasados" en sincronizaciones futuras
                        var alreadySyncedAddDocs = pendingAddDocs
                            .Where(d => d.SincronizacionDetalle?.Sistema == "ADD" || d.Sistema == "ADD")
                            .ToList();
                            
                        // Because addPendingCount is zero here, every ADD row selected has
                        // Diferencia false. These rows are reported as SUCCESS with no file id.
                        if (alreadySyncedAddDocs.Any())
                        {
                            _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] 📤 Reportando {alreadySyncedAddDocs.Count} documentos ADD como SUCCESS (ya sincronizados previamente)");
                            
                            // Every selected row is reported with Vigente true and the same UTC
                            // timestamp, whatever its stored Vigente value is.
                            var alreadySyncedProgress = alreadySyncedAddDocs
                                .Select(d => new DtoProgressUpdate
                                {
                                    Uuid = d.TfdUuid,
                                    Status = "SUCCESS",
                                    ErrorMessage = "",
                                    ProcessedAt = DateTime.UtcNow,
                                    Vigente = true,
                                    IdArchivoCargado = null  // No aplica, ya estaban subidos
                                })
                                .ToList();
                            
                            // A reporting failure here is logged at error level but does not
                            // rethrow, so the batch loop still runs.
                            try
                            {
                                await SendProgressBatchAsync(job, alreadySyncedProgress);
                                _logger.LogInformation($"[JOB_{job.JobId}] [UPLOAD_SYNC] ✅ Progreso de ADD reportado exitosamente");
                            }
                            catch (Exception progressEx)
                            {
                                _logger.LogError(progressEx, $"[JOB_{job.JobId}] [UPLOAD_SYNC] ❌ Error reportando progreso ADD: {progressEx.Message}");
                                // No re-lanzamos - continuar con el flujo principal
                            }
                        }
                    }
                }
                catch (Exception uploadEx)
                {
                    // Catches anything from the upload phase, including the difference query, so
                    // the JIT download always follows.
                    _logger.LogError(uploadEx, $"[JOB_{job.JobId}] [UPLOAD_SYNC] ❌ Error en Upload Sync (no afecta job principal): {uploadEx.Message}");
                    // NO re-lanzamos la excepción - el Job principal continúa
                }

                // The loop runs at least once, even when the session has nothing left to send, and
                // stops only when a response reports HasMore as false.
                do
                {
                    // Batch size escalado para evitar Throttling
                    int currentBatchSize = batchNumber switch
                    {
                        0 => 100,
                        1 => 500,
                        _ => 1000
                    };

                    // The size is chosen before incrementing, so Batch #1 asks for 100 documents,
                    // #2 for 500, and #3 onward for 1000.
                    batchNumber++;
                    _logger.LogInformation($"[JOB_{job.JobId}] JIT Batch #{batchNumber}: RequestId={requestId}, LastId={lastId} (Solicitando {currentBatchSize} docs)...");

                    var swJit = Stopwatch.StartNew();
                    // The cursor lastId tells the service where to continue within the session.
                    var batch = await _jitClient.GetNextBatchAsync(requestId, lastId, currentBatchSize, job.CompanyInfo.Rfc, job.CompanyInfo.LicenseId);
                    swJit.Stop();
                    _logger.LogInformation($"[JOB_{job.JobId}] Descarga JIT completada en {swJit.Elapsed.TotalSeconds:N2}s. Items: {batch.Items.Count}. HasMore: {batch.HasMore}");

                    // Only a non-empty batch is processed, reported and checkpointed.
                    if (batch.Items.Any())
                    {
                        _logger.LogInformation($"[JOB_{job.JobId}] Procesando lote de {batch.Items.Count} documentos en paralelo...");
                        var swProcess = Stopwatch.StartNew();
                        // Receives the lookups built before the upload phase. The returned
                        // progress updates are what get sent to the Portal.
                        var progressUpdates = await ProcessJitBatchAsync(batch.Items, job, localSync.Id, addCompany, uuidMap, addExistingDocsMap, metadataOnlyUuids);
                        swProcess.Stop();
                        
                        totalProcessedInLoop += batch.Items.Count;
                        // The rate is item count divided by elapsed seconds. For example, 500
                        // items in 2.5 s logs 200.0 docs/seg.
                        _logger.LogInformation($"[JOB_{job.JobId}] Lote procesado en {swProcess.Elapsed.TotalSeconds:N2}s ({batch.Items.Count / swProcess.Elapsed.TotalSeconds:N1} docs/seg).");

                        // ✅ LOG ANTES DEL ENVÍO: Diagnóstico de progressUpdates
                        {
                            // Only SUCCESS and FAILED are counted. Updates with any other status
                            // appear in the total but in neither count.
                            int successCount = progressUpdates.Count(p => p.Status == "SUCCESS");
                            int failedCount = progressUpdates.Count(p => p.Status == "FAILED");
                            _logger.LogInformation($"[JIT_REPORT] Batch #{batchNumber}: {batch.Items.Count} items recibidos → {progressUpdates.Count} updates generados (SUCCESS={successCount}, FAILED={failedCount})");
                            // With no updates, nothing is sent to the Portal, but the cursor below
                            // still advances past this batch.
                            if (!progressUpdates.Any())
                            {
                                _logger.LogWarning($"[JIT_REPORT] ⚠️ Batch #{batchNumber}: progressUpdates VACÍO — {batch.Items.Count} items procesados pero ningún update generado. El Portal NO será notificado para este batch.");
                            }
                            else
                            {
                                _logger.LogInformation($"[JIT_REPORT] Enviando {progressUpdates.Count} progress updates al Portal...");
                                try
                                {
                                    await SendProgressBatchAsync(job, progressUpdates);
                                    _logger.LogInformation($"[JIT_REPORT] ✅ Progress enviado correctamente para batch #{batchNumber}");
                                }
                                catch (Exception progressEx)
                                {
                                    _logger.LogError(progressEx, $"[JOB_{job.JobId}] ❌ ERROR CRÍTICO reportando progreso de {progressUpdates.Count} docs. El batch continúa pero el Portal NO fue actualizado. Error: {progressEx.Message}");
                                }
                            }
                        }

                        // Actualizar Checkpoint (Cursor) en BD
                        lastId = batch.LastId;
                        // The checkpoint is committed only after processing and reporting. If the
                        // job dies before Complete, the next run requests this same batch again
                        // from the previous cursor.
                        localSync.LastProcessedCursorId = lastId;
                        await _uowAnaliza.SincronizacionRepository.UpdateAsync(localSync);
                        await _uowAnaliza.Complete();
                        _logger.LogInformation($"[JOB_{job.JobId}] ✅ Checkpoint guardado. Nuevo LastId: {lastId}");
                    }
                    else if (batch.HasMore)
                    {
                        // Caso raro donde Items viene vacío pero HasMore true, forzamos avance o log
                        _logger.LogWarning($"[JOB_{job.JobId}] Lote vacío pero HasMore=true. Avanzando...");
                    }

                    // HasMore is taken from the response even when Items is empty. In that case
                    // lastId does not move, and the next iteration repeats the same request with a
                    // larger size after the delay.
                    hasMore = batch.HasMore;
                    
                    if (hasMore)
                    {
                        // The 100 ms pause happens only between batches, never after the last one.
                        await Task.Delay(100); // Respiro entre lotes
                    }

                } while (hasMore);

                _logger.LogInformation($"[JOB_{job.JobId}] Sincronización JIT finalizada. Procesados: {totalProcessedInLoop}");

                // 🔍 DIAGNÓSTICO FINAL DETALLADO
                var currentDocsForDebug = await _uowAnaliza.SincronizacionDocsRepository.GetDiferencesAsync(localSync.Id);
                // These diagnostic counts use only the row's own Sistema. Rows tagged only through
                // their detail appear in the total but in neither count.
                var addDocsDebug = currentDocsForDebug.Where(d => d.Sistema == "ADD").ToList();
                var datalakeDocsDebug = currentDocsForDebug.Count(d => d.Sistema == "DATALAKE");

                _logger.LogInformation($"[JOB_{job.JobId}] 📊 DIAGNÓSTICO DIFERENCIAS: Total DB={currentDocsForDebug.Count} | ADD={addDocsDebug.Count} | DATALAKE={datalakeDocsDebug}");

                // 🚨 CORRECCIÓN AUTOMÁTICA DE CANCELADOS PERDIDOS
                // Identificar documentos marcados como Vigente=false para corregirlos en ADD
                var cancelledDocs = currentDocsForDebug.Where(d => !d.Vigente).ToList();
                // The cancelled list only decides whether to call UpdateCancelStatusAsync; the
                // call itself receives just the sync id, company GUID, RFC and period.
                if (cancelledDocs.Any())
                {
                    var cancelResult = await _syncService.UpdateCancelStatusAsync(
                        localSync.Id,
                        addCompany.CompanyGuid,
                        job.CompanyInfo.Rfc,
                        job.SyncPeriod.StartDate,
                        job.SyncPeriod.EndDate
                    );
                    // A partial cancellation update is only logged. The job then proceeds to the
                    // final live summary verification against summary, which on resumed runs is
                    // the restored original.
                    if (!cancelResult.AllUpdated)
                    {
                        _logger.LogWarning($"[JOB_{job.JobId}] Algunos cancelados no se actualizaron.");
                    }
                }

                // Verificación final del resumen
                await SendLiveSummaryVerificationAsync(job, localSync.Id, summary, job.SyncPeriod.StartDate, job.SyncPeriod.EndDate, addCompany);
            }
            catch (Exception ex)
            {
                // Any exception from the steps above ends here and marks the job FAILED. If
                // UpdateJobStatusAsync itself throws, the exception leaves the method, and the
                // lock is still released by the using declaration.
                _logger.LogError(ex, $"[JOB_{job.JobId}] Error crítico: {ex.Message}");
                await UpdateJobStatusAsync(job.JobId, "FAILED", job.CompanyInfo.Rfc, job.CompanyInfo.LicenseId);
            }
        }
        #endregion
    }
}
