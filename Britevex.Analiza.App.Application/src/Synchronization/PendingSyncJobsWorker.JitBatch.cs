/*
 * Runs one batch of a JIT download job and the live post-sync check. Items are split into chunks
 * that run in parallel. Within a chunk, each UUID is handled in one of three ways: reported FAILED
 * as metadata-only, matched to a document ADD already holds, or downloaded from its presigned URL
 * and then created in ADD. Every parallel task writes into shared concurrent bags; only after all
 * chunks finish are the collected results written to the local database in one bulk call and the
 * progress updates returned. The verification path reads four live document lists from ADD, builds
 * breakdowns for ADD and for the stored Datalake counts, and posts them with the worker's
 * identity; both paths log failures instead of throwing them.
 */
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Synchronization;

/// <summary>
/// Worker que procesa jobs de sincronización asíncronos pendientes desde la API
/// </summary>
public partial class PendingSyncJobsWorker : IPendingSyncJobsWorker
{
    /// <summary>
    /// Procesa un lote de la descarga JIT: crea en ADD el XML de cada UUID desde su URL prefirmada y actualiza la BD local
    /// </summary>
    private Task<List<DtoProgressUpdate>> ProcessJitBatchAsync(List<DownloadItem> items, DtoSyncJob job, int sincronizacionId, DtoAddCompany addCompany,
        Dictionary<string, (int id, bool vigente)> uuidMap, Dictionary<string, string> addExistingDocsMap, HashSet<string> metadataOnlyUuids)
        => ProcessBatchInParallelAsync(items, uuidMap, metadataOnlyUuids, addExistingDocsMap, job);

    /// <summary>
    /// Envía la verificación del resumen con ADD consultado en vivo contra el Datalake de la conciliación
    /// </summary>
    private Task SendLiveSummaryVerificationAsync(DtoSyncJob job, int sincronizacionId, SincronizacionSummary summary, DateTime startDate, DateTime endDate, DtoAddCompany addCompany)
        => VerifyAndReportSummaryAsync(addCompany, startDate, endDate, job, summary);

    /// <summary>
    /// Each input item ends with one progress update on the paths below: FAILED for metadata-only
    /// items and for download or creation errors, SUCCESS for existing or newly created documents.
    /// uuidMap is looked up by upper-cased UUID and supplies the local row id and vigente flag, and
    /// an unmapped UUID gets id 0 and vigente true. The bags are created per call, so separate
    /// batches do not mix their results.
    /// </summary>
    private async Task<List<DtoProgressUpdate>> ProcessBatchInParallelAsync(List<DownloadItem> items,
        Dictionary<string, (int Id, bool EsVigente)> uuidMap,
        HashSet<string> metadataOnlyUuids,
        Dictionary<string, string> addExistingDocsMap,
        DtoSyncJob job)
    {
        // The profile is read once per batch, so the chunk size and chunk parallelism read here
        // hold for the whole call.
        var profile = _throttlingService.GetCurrentProfile();

        _logger.LogInformation($"[JIT_BATCH] 🎛️ Perfil de rendimiento: {profile}");

        // ParallelOptions con DegreeOfParallelism desde el perfil
        var parallelOptions = new ParallelOptions
        {
            MaxDegreeOfParallelism = profile.ChunksParallelism
        };

        // Both bags are written from many tasks at once: progressUpdates collects what goes back
        // to the caller, syncResults what goes to the bulk database update.
        var progressUpdates = new System.Collections.Concurrent.ConcurrentBag<DtoProgressUpdate>();
        var syncResults = new System.Collections.Concurrent.ConcurrentBag<DtoSyncResult>();

        // OPTIMIZACIÓN: Medir tiempo de Chunk() allocations
        var chunkSw = System.Diagnostics.Stopwatch.StartNew();
        // Worked example: 250 items with a ChunkSize of 100 give the ranges 0–99, 100–199 and
        // 200–249, so three chunks of 100, 100 and 50 items. The loop expects ChunkSize to be
        // positive, since the index advances by it each pass.
        int chunkSize = profile.ChunkSize;

        // Dividir en chunks manualmente (evita System.Linq.Enumerable.Chunk.GetEnumerator)
        var chunks = new List<List<DownloadItem>>();

        for (int i = 0; i < items.Count; i += chunkSize)
        {
            // Math.Min trims the last chunk to what remains, so GetRange never reads past the end
            // of the list.
            int count = Math.Min(chunkSize, items.Count - i);
            // GetRange copies the slice into a new list, so each chunk task works on its own list
            // rather than on ranges of the shared items list.
            chunks.Add(items.GetRange(i, count));
        }

        chunkSw.Stop();

        _logger.LogInformation($"[JIT_BATCH] Procesando {items.Count} documentos en {chunks.Count} chunks de {chunkSize} en paralelo...");
        _logger.LogInformation($"[.NET_OVERHEAD] ⚙️ Preparación de chunks (LINQ): {chunkSw.Elapsed.TotalMilliseconds:N2}ms");

        // Outer parallelism is bounded by the profile's ChunksParallelism. Each chunk task
        // finishes all its downloads, then all its ADD creations, before it completes, and this
        // await returns only when every chunk is done.
        await Parallel.ForEachAsync(chunks, parallelOptions, async (chunk, ct) =>
        {
            // Eight-character id cut from a fresh GUID, used only to tell chunks apart in the
            // error logs.
            var chunkId = Guid.NewGuid().ToString("N")[..8];
            // chunkExisting and chunkDownloaded are per chunk, so each chunk's later steps see
            // only its own items.
            var chunkExisting = new System.Collections.Concurrent.ConcurrentBag<(DownloadItem item, string existingS3Key, int localId, bool vigente)>();

            var chunkDownloaded = new System.Collections.Concurrent.ConcurrentBag<(DownloadItem Item, Stream Stream, int LocalId, bool Vigente)>();

            // FASE 1: Descargar archivos desde S3 en paralelo
            // Cada descarga usa su propio scope aislado en IS3Downloader
            var s3Downloader = _serviceProvider.GetRequiredService<IS3Downloader>();

            // No ParallelOptions are passed here, so the inner loop uses Parallel.ForEachAsync's
            // default degree of parallelism, the processor count; concurrent downloads across the
            // batch can therefore reach ChunksParallelism times that. It shares the outer
            // cancellation token.
            await Parallel.ForEachAsync(chunk, ct, async (item, ct) =>
                {
                    try
                    {
                        // Keys in uuidMap are upper case, and a null UUID is looked up as the
                        // empty string. A miss yields (0, true), so the download request carries
                        // Id 0 and vigente defaults to true.
                        var (localId, esVigenteLocal) = uuidMap.GetValueOrDefault(item.Uuid?.ToUpper() ?? "", (0, true));

                        // Metadata-only UUIDs are checked before the existing-document lookup, so
                        // they are reported FAILED even when ADD already has a key for them.
                        bool isMetadataOnly = metadataOnlyUuids.Contains(item.Uuid?.ToUpper() ?? "");
                        if (isMetadataOnly)
                        {
                            _logger.LogInformation($"[JIT_BATCH] ⏭️ UUID {item.Uuid} es METADATA-ONLY — sin XML disponible, reportando FAILED sin intentar descarga");
                            progressUpdates.Add(new DtoProgressUpdate
                            {
                                Uuid = item.Uuid,
                                Status = "FAILED",
                                ErrorMessage = "XML no disponible — documento METADATA-ONLY en Datalake",
                                ProcessedAt = DateTime.UtcNow,
                                Vigente = esVigenteLocal,
                                IdArchivoCargado = null
                            });
                            // Returning from the lambda ends only this item's iteration; the rest
                            // of the chunk continues.
                            return;
                        }

                        // Verificar si el UUID ya existe en todas_cfdis_comun (cache pre-cargado en batch)
                        string? existingS3Key = null;
                        // This lookup uses the UUID exactly as received, unlike the upper-cased
                        // lookups above, so keys of addExistingDocsMap must match the incoming
                        // casing. A null UUID skips the lookup and goes on to download.
                        if (item.Uuid != null && addExistingDocsMap.TryGetValue(item.Uuid, out var foundS3Key))
                        {
                            existingS3Key = foundS3Key;
                        }

                        // An empty string stored in the map counts as missing, so such an item is
                        // downloaded like a new one.
                        if (!string.IsNullOrEmpty(existingS3Key))
                        {
                            // El documento ya existe en todas_cfdis_comun, usar el S3 Key encontrado
                            chunkExisting.Add((item, existingS3Key, localId, esVigenteLocal));
                            // Existing documents become results only after the whole chunk's loop
                            // has finished, in the loop further below, not inside the parallel
                            // iteration.
                            return; // Salir de esta tarea lambda
                        }

                        // Documento nuevo: descargar de URL pre-firmada
                        var downloadItem = new DtoSynchronizationDifference
                        {
                            Id = localId,
                            GuidEmpresa = job.CompanyInfo.AddCompanyGuid,
                            Uuid = item.Uuid,
                            PresignedUrl = item.Url,
                            EsEmitido = true
                        };

                        // The downloader resolved once per chunk is shared by all parallel
                        // downloads of that chunk. A success flag with a null stream is treated as
                        // a failure below.
                        var (success, stream, errorCode, errorMessage) = await s3Downloader.DownloadStreamAsync(downloadItem);

                        // Successful streams stay open here and are handed to the creation step,
                        // which reads them.
                        if (success && stream != null)
                        {
                            chunkDownloaded.Add((item, stream, localId, esVigenteLocal));
                        }
                        else
                        {
                            // Fallo en descarga - mostrar tipo de error para diagnóstico
                            stream?.Dispose();

                            // Clasificar errores para facilitar diagnóstico
                            if (errorCode == "S3_ACCESS_DENIED")
                            {
                                // S3_ACCESS_DENIED and S3_NOT_FOUND log as warnings; any other
                                // code, including a null one, logs as an error.
                                _logger.LogWarning($"[JIT_BATCH] ⚠️ AWS IAM PERMISSIONS ERROR - UUID {item.Uuid}: {errorMessage}");
                            }
                            else if (errorCode == "S3_NOT_FOUND")
                            {
                                _logger.LogWarning($"[JIT_BATCH] ⚠️ S3 FILE NOT FOUND - UUID {item.Uuid}: {errorMessage}");
                            }
                            else
                            {
                                _logger.LogError($"[JIT_BATCH] ❌ S3 DOWNLOAD ERROR [{errorCode}] - UUID {item.Uuid}: {errorMessage}");
                            }

                            // Failed downloads report Vigente false whatever the local flag was.
                            // The error text puts the code in brackets before the message, for
                            // example "[S3_NOT_FOUND]" followed by the downloader's message.
                            progressUpdates.Add(new DtoProgressUpdate
                            {
                                Uuid = item.Uuid,
                                Status = "FAILED",
                                ErrorMessage = $"[{errorCode}] {errorMessage}",
                                ProcessedAt = DateTime.UtcNow,
                                Vigente = false,
                                IdArchivoCargado = null
                            });
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Any exception from the lookups or the downloader is reduced to a FAILED
                        // update, so one bad item does not stop the chunk's loop.
                        _logger.LogError($"[JIT_BATCH] Chunk {chunkId} - Error descargando UUID {item.Uuid}: {ex.Message}");
                        progressUpdates.Add(new DtoProgressUpdate
                        {
                            Uuid = item.Uuid,
                            Status = "FAILED",
                            ErrorMessage = $"Error: {ex.Message}",
                            ProcessedAt = DateTime.UtcNow,
                            Vigente = false,
                            IdArchivoCargado = null
                        });
                    }
                });

            // Documentos que ya existen en ADD (sin carga): resultado con su GUID conocido
            foreach (var existing in chunkExisting)
            {
                // Results for existing documents reuse the key found in addExistingDocsMap as the
                // document GUID and carry the local vigente flag; no ADD call is made for them.
                syncResults.Add(new DtoSyncResult
                {
                    Id = existing.localId,
                    Uuid = existing.item.Uuid,
                    Success = true,
                    GuidDocument = existing.existingS3Key,
                    GuidCompany = job.CompanyInfo.AddCompanyGuid,
                    Vigente = existing.vigente
                });
                // Existing documents report an empty error message rather than null.
                progressUpdates.Add(new DtoProgressUpdate
                {
                    Uuid = existing.item.Uuid,
                    Status = "SUCCESS",
                    ErrorMessage = "",
                    ProcessedAt = DateTime.UtcNow,
                    Vigente = existing.vigente,
                    IdArchivoCargado = null
                });
            }

            // FASE 1.5: Crear en ADD los archivos descargados, en paralelo
            // Cada creación usa su propio scope (servicio ADD con su propio HttpClient), por lo que son thread-safe
            async ValueTask ProcessOneAsync((DownloadItem Item, Stream Stream, int LocalId, bool Vigente) downloadedItem, CancellationToken ct)
            {
                // Creates one downloaded file in ADD. The file is named after its UUID with an
                // .xml extension and sent as a one-item batch, and only the first result is read.
                // A null result, or one with Success false, is turned into an exception so the
                // catch below reports FAILED with its message.
                try
                {
                    // Resolver servicio scoped sin lock global
                    using var scope = _serviceProvider.CreateScope();
                    // A new scope per item gives each creation its own IAddDocumentService
                    // instance, so concurrent creations never share one.
                    var addDocumentService = scope.ServiceProvider.GetRequiredService<IAddDocumentService>();

                    var created = (await addDocumentService.CreateDocumentsBatchAsync(
                        job.CompanyInfo.AddCompanyGuid,
                        new List<(string fileName, Stream content)> { ($"{downloadedItem.Item.Uuid}.xml", downloadedItem.Stream) }
                    )).FirstOrDefault();

                    // With no ErrorMessage on the result, the fixed fallback text becomes the
                    // reported error.
                    if (created == null || !created.Success)
                        throw new Exception(created?.ErrorMessage ?? "Fallo al crear en ADD");

                    // Encolar resultado en memoria compartida thread-safe
                    syncResults.Add(new DtoSyncResult
                    {
                        Id = downloadedItem.LocalId,
                        Uuid = downloadedItem.Item.Uuid,
                        Success = true,
                        GuidDocument = created.GuidDocument,
                        GuidCompany = job.CompanyInfo.AddCompanyGuid
                    });

                    // The result is queued for the bulk update before the SUCCESS update is
                    // recorded, so an item reported SUCCESS here has a matching entry in
                    // syncResults.
                    progressUpdates.Add(new DtoProgressUpdate
                    {
                        Uuid = downloadedItem.Item.Uuid,
                        Status = "SUCCESS",
                        ErrorMessage = null,
                        ProcessedAt = DateTime.UtcNow,
                        Vigente = downloadedItem.Vigente,
                        IdArchivoCargado = null
                    });

                    // The stream is disposed only after the create call has returned and both
                    // entries were added.
                    downloadedItem.Stream.Dispose();
                }
                catch (System.Exception ex)
                {
                    _logger.LogError($"[JIT_BATCH] Chunk {chunkId} - Error procesando UUID {downloadedItem.Item.Uuid}: {ex.Message}");
                    // Creation failures report Vigente false and leave IdArchivoCargado unset.
                    progressUpdates.Add(new DtoProgressUpdate
                    {
                        Uuid = downloadedItem.Item.Uuid,
                        Status = "FAILED",
                        ErrorMessage = ex.Message,
                        ProcessedAt = DateTime.UtcNow,
                        Vigente = false
                    });
                }
            }

            // Procesar en paralelo con Task.WhenAll
            if (chunkDownloaded.Any())
            {
                // Select is lazy; Task.WhenAll enumerates it once and starts every creation of the
                // chunk together, bounded only by the chunk's size. ProcessOneAsync catches its
                // own exceptions, so a single failed item does not fault WhenAll.
                var tasks = chunkDownloaded.Select(item => ProcessOneAsync(item, ct).AsTask());
                await Task.WhenAll(tasks);
            }
        });

        // FASE 2: Guardar todos los resultados en BD en una sola transacción (BULK UPDATE)
        if (!syncResults.IsEmpty)
        {
            // Reached only when some item produced a result; if every item failed, nothing is
            // written. A failure in this block is logged and not rethrown, and it does not change
            // the progress updates returned below.
            try
            {
                // DIAGNÓSTICO: Medir tiempo de bulk update en SQLite
                var bulkUpdateSw = System.Diagnostics.Stopwatch.StartNew();

                var swBuildList = System.Diagnostics.Stopwatch.StartNew();
                // ToList copies the bag in whatever order the bag yields, which need not match the
                // input order.
                var syncResultsList = syncResults.ToList();
                swBuildList.Stop();
                _logger.LogInformation($"[.NET_OVERHEAD] ⚙️ Preparación datos SQLite (ToList de {syncResults.Count} items): {swBuildList.Elapsed.TotalMilliseconds:N2}ms");

                _logger.LogInformation($"[JIT_BATCH] 💾 Guardando {syncResults.Count} resultados en SQLite...");

                // Resolver servicio SQLite en un scope aislado
                using var scope = _serviceProvider.CreateScope();
                var syncDiffService = scope.ServiceProvider.GetRequiredService<ISynchronizationService>();
                    
                // One call covers all chunks of the batch, in its own scope, after every parallel
                // task has finished, so no other task writes results while it runs.
                await syncDiffService.BulkUpdateDifferencesAsync(syncResultsList);

                bulkUpdateSw.Stop();
                // Rate is saved results divided by elapsed seconds; for example 1,200 results in
                // 0.8 s log as 1,500 docs/seg. The elapsed time also includes the ToList copy and
                // the scope creation.
                _logger.LogInformation($"[JIT_BATCH] ⏱️ SQLite guardado completado en {bulkUpdateSw.Elapsed.TotalSeconds:N2}s ({syncResults.Count / bulkUpdateSw.Elapsed.TotalSeconds:N0} docs/seg)");
            }
            catch (System.Exception ex)
            {
                _logger.LogError(ex, $"[JIT_BATCH] ❌ Error crítico al guardar lote en BD: {ex.Message}");
            }
        }

        // Snapshot of every update collected by all chunks, in the bag's enumeration order rather
        // than the input order.
        return progressUpdates.ToList();
    }

    /// <summary>
    /// Verifica sincronización comparando ADD (live) vs Datalake
    /// Consulta `ADD` en vivo y compara contra los datos persistidos en `BD.Datalake`
    /// </summary>
    private async Task VerifyAndReportSummaryAsync(
        DtoAddCompany addCompany,
        DateTime startDate,
        DateTime endDate,
        DtoSyncJob job,
        SincronizacionSummary summaryDatalake)
    {
        // Any exception from the ADD queries, the breakdowns or the send is logged and swallowed,
        // so the caller never sees a verification failure.
        try
        {
            _logger.LogInformation($"[SUMMARY_VERIFICATION_LIVE] Consultando ADD en vivo para obtener estado REAL...");

            // Crear scope para acceder a servicios scoped
            using var scope = _serviceProvider.CreateScope();
            var addService = scope.ServiceProvider.GetRequiredService<IAddService>();

            // Configurar la empresa antes de hacer llamadas (requerido para API multi-tenant)
            addService.SetCompany(addCompany);
            // SetCompany is applied to the fresh scoped service before any query, and the four
            // queries below run on that same instance one after another.
            _logger.LogInformation($"[SUMMARY_VERIFICATION_LIVE] Empresa ADD configurada: {addCompany.Rfc} - GUID: {addCompany.CompanyGuid}");

            // Las 4 llamadas son secuenciales
            var docsEmitidosResponse = await addService.GetEmitidosAsync(startDate, endDate, tipoComprobante: null);
            var docsRecibidosResponse = await addService.GetRecibidosAsync(startDate, endDate, tipoComprobante: null);
            var docsCanceladosEmitidosResponse = await addService.GetCanceladosEmitidosAsync(startDate, endDate, tipoComprobante: null);
            var docsCanceladosRecibidosResponse = await addService.GetCanceladosRecibidosAsync(startDate, endDate, tipoComprobante: null);

            // A null response is treated as an empty list, so an ADD call that returns nothing
            // counts as zero documents in the breakdown.
            var docsEmitidos = docsEmitidosResponse?.Documents ?? new List<Britevex.Analiza.App.Domain.Models.CommonDoc>();
            var docsRecibidos = docsRecibidosResponse?.Documents ?? new List<Britevex.Analiza.App.Domain.Models.CommonDoc>();
            var docsCanceladosEmitidos = docsCanceladosEmitidosResponse?.Documents ?? new List<Britevex.Analiza.App.Domain.Models.CommonDoc>();
            var docsCanceladosRecibidos = docsCanceladosRecibidosResponse?.Documents ?? new List<Britevex.Analiza.App.Domain.Models.CommonDoc>();

            _logger.LogInformation($"[SUMMARY_VERIFICATION_LIVE] ADD REAL: " +
                $"Emitidos={docsEmitidos.Count}, Recibidos={docsRecibidos.Count}, " +
                $"CancelEmit={docsCanceladosEmitidos.Count}, CancelRec={docsCanceladosRecibidos.Count}");

            // Calcular breakdown por tipo de documento (ADD LIVE)
            var summaryAdd = CalculateSummaryBreakdownFromAddDocs(
                docsEmitidos, docsRecibidos, docsCanceladosEmitidos, docsCanceladosRecibidos);

            // Calcular breakdown de Datalake
            var summaryDatalakeBreakdown = CalculateSummaryBreakdown(
                summaryDatalake.DatalakeIngresosEmitidos, summaryDatalake.DatalakeIngresosRecibidos,
                summaryDatalake.DatalakeIngresosCanceladosEmitidos, summaryDatalake.DatalakeIngresosCanceladosRecibidos,
                summaryDatalake.DatalakeEgresosEmitidos, summaryDatalake.DatalakeEgresosRecibidos,
                summaryDatalake.DatalakeEgresosCanceladosEmitidos, summaryDatalake.DatalakeEgresosCanceladosRecibidos,
                summaryDatalake.DatalakePagosEmitidos, summaryDatalake.DatalakePagosRecibidos,
                summaryDatalake.DatalakePagosCanceladosEmitidos, summaryDatalake.DatalakePagosCanceladosRecibidos,
                summaryDatalake.DatalakeNominasEmitidos, summaryDatalake.DatalakeNominasRecibidos,
                summaryDatalake.DatalakeNominasCanceladosEmitidos, summaryDatalake.DatalakeNominasCanceladosRecibidos);

            // Obtener información del Assembly (versión del Worker) de forma segura
            var assembly = Assembly.GetEntryAssembly();
            // The version comes from the entry assembly; a null anywhere along the chain leaves
            // versionNumber null, which is logged as a warning and sent as an empty string.
            var versionNumber = assembly?.GetName()?.Version?.ToString();

            if (string.IsNullOrEmpty(versionNumber))
            {
                _logger.LogWarning($"[WORKER_INFO] No se pudo obtener la versión del assembly");
            }

            // Obtener IP y hostname
            var hostname = Environment.MachineName;
            var ipAddress = GetLocalIpAddress();
            // Worker id is the machine name and the local IP address joined by a hyphen.
            var workerId = $"{hostname}-{ipAddress}";

            _logger.LogInformation($"[WORKER_INFO] ========== WORKER INFO PARA SUMMARY VERIFICATION ==========");
            _logger.LogInformation($"[WORKER_INFO] AssignedWorkerId: {workerId}");
            _logger.LogInformation($"[WORKER_INFO] WorkerVersion: {versionNumber ?? "(vacío)"}");
            _logger.LogInformation($"[WORKER_INFO] ================================================================");

            // The ADD side comes from the live query and the Datalake side from the stored
            // summary, so the API receives both breakdowns side by side for comparison.
            var verificationRequest = new DtoSyncSummaryVerificationRequest
            {
                AddSummary = summaryAdd,
                DatalakeSummary = summaryDatalakeBreakdown,
                AssignedWorkerId = workerId,
                WorkerVersion = versionNumber ?? string.Empty
            };

            _logger.LogInformation($"[SUMMARY_VERIFICATION] ========== POST-SYNC VERIFICATION (LIVE ADD) ==========");
            _logger.LogInformation($"[SUMMARY_VERIFICATION] JobId: {job.JobId}");
            LogSummaryBreakdown("ADD SUMMARY", summaryAdd);
            LogSummaryBreakdown("DATALAKE SUMMARY", summaryDatalakeBreakdown);

            // SendSummaryToApiAsync is awaited inside the try, so its exceptions also land in the
            // catch below.
            await SendSummaryToApiAsync(job, verificationRequest);
        }
        catch (System.Exception ex)
        {
            _logger.LogError(ex, $"[SUMMARY_VERIFICATION_LIVE] ❌ Error consultando ADD en vivo: {ex.Message}");
        }
    }
}
