/*
 * Processes one chunk of pending sync documents for a job in three stages: each document is
 * downloaded from S3 in parallel, the successful downloads are sent to the ADD service in a single
 * batch call, and the batch response is matched back to each document by UUID. Outcomes go into
 * the two concurrent bags the caller supplies, and callers may run several chunks at once. A
 * successful upload adds an entry to both bags. A failed download, a rejected upload or a missing
 * response adds only a FAILED progress update. Each stage is timed, and the chunk ends with a log
 * line that splits the total time into I/O time and the remainder.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.Prx.Domain.Models;
using Britevex.GarbeDor.EvtBus;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace Britevex.Analiza.App.Application.Synchronization
{
    public partial class PendingSyncJobsWorker : IPendingSyncJobsWorker
    {
        private async ValueTask ProcessPendingSyncJobsByChunksAsync(
            List<DownloadItem> chunk,
            PendingSyncJob job,
            SyncPerformanceProfile profile,
            ConcurrentBag<DtoProgressUpdate> progressUpdates,
            ConcurrentBag<DtoSyncResult> syncResults)
        {
            // The first eight characters of a new GUID form a short tag that ties together all log
            // lines written for this chunk.
            var chunkId = Guid.NewGuid().ToString().Substring(0, 8);
            var chunkTotalStopwatch = Stopwatch.StartNew();
            _logger.LogInformation($"[JIT_BATCH] 🔹 Chunk {chunkId} iniciado - {chunk.Count} documentos");

            // Descargar desde S3 (PARALELO - Máxima velocidad)
            using var scope = _serviceProvider.CreateScope();
            // The downloader and the ADD service come from a scope created for this call. The
            // using declaration disposes that scope only when the method returns, so both services
            // stay usable through the upload and the result handling.
            var s3Downloader = scope.ServiceProvider.GetRequiredService<IS3Downloader>();
            var addService = scope.ServiceProvider.GetRequiredService<IAddDocumentService>();

            // These are concurrent bags because the download lambda below adds to them from
            // several threads at once. Each downloaded tuple carries the open stream along with
            // the document's Id and Vigente flag, which are needed later to build the results.
            var chunkDownloaded = new ConcurrentBag<(DownloadItem Item, Stream Stream, int Id, bool Vigente)>();
            var chunkExisting = new ConcurrentBag<(DownloadItem Item, string GuidDocument, int Id, bool Vigente)>();

            var s3TotalStopwatch = Stopwatch.StartNew();
            // The profile sets how many S3 downloads run at the same time. ForEachAsync waits for
            // all of them, so every bag is complete before the summary below runs.
            var parallelOptions = new ParallelOptions { MaxDegreeOfParallelism = profile.S3DownloadsParallelism };
            await Parallel.ForEachAsync(chunk, parallelOptions, async (doc, ct) =>
            {
                _logger.LogTrace($"[Analysis-{job.AnalysisId}] Descargando desde S3 documento {doc.Uuid} ...");

                var resultDownload = await s3Downloader.DownloadFileAsStreamAsync(new S3Download()
                {
                    Bucket = doc.Bucket,
                    Key = doc.KeyPath,
                    Uuid = doc.Uuid
                });
                // A failed download gets a FAILED progress update with Vigente false. It never
                // enters chunkDownloaded, so it is not uploaded and produces no sync result.
                if (resultDownload.Success)
                {
                    _logger.LogDebug($"[Analysis-{job.AnalysisId}] Descargado desde S3: {doc.Uuid}");
                    chunkDownloaded.Add((doc, resultDownload.FileStream, doc.Id, doc.Vigente));
                }
                else
                {
                    _logger.LogError($"[Analysis-{job.AnalysisId}] Error descargando de S3 {doc.Bucket}/{doc.KeyPath}: {resultDownload.ErrorMessage}");
                    progressUpdates.Add(new DtoProgressUpdate()
                    {
                        Uuid = doc.Uuid,
                        Status = "FAILED",
                        ErrorMessage = $"S3 Error: {resultDownload.ErrorMessage}",
                        ProcessedAt = DateTime.UtcNow,
                        Vigente = false,
                    });
                }
            });
            s3TotalStopwatch.Stop();
            _logger.LogInformation($"[JIT_BATCH] ⏱️ Chunk {chunkId} - Descarga S3 completada en {s3TotalStopwatch.Elapsed.TotalSeconds:N2}s ({chunkDownloaded.Count} descargados, {chunkExisting.Count} ya existían)");

            // Registrar resumen de errores S3 para diagnóstico
            var s3Failures = progressUpdates.Where(p => p.Status == "FAILED").ToList();
            // The failures counted here are all FAILED entries currently in the progressUpdates
            // bag passed in, grouped by marker text found in the error message.
            if (s3Failures.Any())
            {
                var accessDeniedCount = s3Failures.Count(p => p.ErrorMessage?.Contains("S3_ACCESS_DENIED") ?? false);
                var notFoundCount = s3Failures.Count(p => p.ErrorMessage?.Contains("S3_NOT_FOUND") ?? false);
                // Anything that matches neither marker counts as other. For example, 5 failures
                // with 2 access-denied and 1 not-found give Otros=2.
                var otherErrorCount = s3Failures.Count - accessDeniedCount - notFoundCount;

                _logger.LogWarning(
                    $"[JIT_BATCH] ⚠️ Chunk {chunkId} - Errores S3: Total={s3Failures.Count}, " +
                    $"AccessDenied={accessDeniedCount}, NotFound={notFoundCount}, Otros={otherErrorCount}");

                // The alert fires only when the number of access-denied failures equals the chunk
                // size. That means every document in the chunk was refused.
                if (accessDeniedCount == chunk.Count)
                {
                    _logger.LogError(
                        $"[JIT_BATCH] 🚨 ALERTA: Chunk {chunkId} - TODOS los documentos fallaron por AWS Access Denied. " +
                        $"Verificar permisos IAM en backend.");
                }
            }

            // Process items that already exist in ADD (no upload needed)
            var overheadStopwatch = Stopwatch.StartNew();
            foreach (var existing in chunkExisting)
            {
                syncResults.Add(new DtoSyncResult()
                {
                    Id = existing.Id,
                    Uuid = existing.Item.Uuid,
                    Success = true,
                    GuidDocument = existing.GuidDocument,
                    GuidCompany = job.CompanyInfo.AddCompanyGuid,
                    Vigente = existing.Vigente,
                });
                progressUpdates.Add(new DtoProgressUpdate()
                {
                    Uuid = existing.Item.Uuid,
                    Status = "SUCCESS",
                    ErrorMessage = "",
                    ProcessedAt = DateTime.UtcNow,
                    Vigente = existing.Vigente,
                    IdArchivoCargado = null
                });
            }
            overheadStopwatch.Stop();
            if (chunkExisting.Count > 0)
            {
                _logger.LogInformation($"[.NET_OVERHEAD] ⚙️ Chunk {chunkId} - Procesamiento docs existentes ({chunkExisting.Count} items): {overheadStopwatch.Elapsed.TotalMilliseconds:N2}ms");
            }

            // This stays null when nothing was downloaded. The final I/O calculation then treats
            // the ADD time as zero.
            Stopwatch? addApiStopwatch = null;

            // Upload downloaded files in a batch request
            if (chunkDownloaded.Any())
            {
                // Each upload file is named after the document UUID with an .xml extension. The
                // list holds the same stream objects that chunkDownloaded holds, so disposing them
                // in the finally block closes both.
                List<(string FileName, Stream FileStream)> files = chunkDownloaded
                    .Select(x => ($"{x.Item.Uuid}.xml", x.Stream))
                    .ToList();

                try
                {
                    addApiStopwatch = Stopwatch.StartNew();
                    _logger.LogInformation($"[JIT_BATCH] 🚀 Chunk {chunkId} - Enviando {chunkDownloaded.Count} documentos al ADD (STREAMING)...");

                    // ADD API #1: Upload ALL documents in ONE request
                    var batchResults = await addService.CreateDocumentsBatchAsync(
                        job.CompanyInfo.AddCompanyGuid,
                        files,
                        "cfdi"
                    );

                    addApiStopwatch.Stop();
                    _logger.LogInformation($"[JIT_BATCH] ⏱️ Chunk {chunkId} - API ADD respondió en {addApiStopwatch.Elapsed.TotalSeconds:N2}s");

                    var resultsStopwatch = Stopwatch.StartNew();
                    var dictionaryStopwatch = Stopwatch.StartNew();

                    // Build dictionary ONCE for O(1) lookups instead of O(n) searches
                    var resultLookup = new Dictionary<string, BatchDocumentResult>(batchResults.Count);
                    foreach (var result in batchResults)
                    {
                        // Entries with an empty or null UUID are skipped. If the response repeats
                        // a UUID, only the first result for it is kept.
                        if (!string.IsNullOrEmpty(result.Uuid) && !resultLookup.ContainsKey(result.Uuid))
                        {
                            resultLookup[result.Uuid] = result;
                        }
                    }
                    dictionaryStopwatch.Stop();

                    _logger.LogInformation($"[.NET_OVERHEAD] ⚙️ Chunk {chunkId} - Single-pass dictionary: {dictionaryStopwatch.Elapsed.TotalMilliseconds:N2}ms");

                    // Find the corresponding item and registrar resultado
                    var loopStopwatch = Stopwatch.StartNew();
                    foreach (var item in chunkDownloaded)
                    {
                        // A null UUID becomes an empty string. Empty keys never reach the lookup,
                        // so such an item always falls through to the "ADD no respondió" branch.
                        var uuid = item.Item.Uuid ?? "";

                        if (resultLookup.TryGetValue(uuid, out var batchResult))
                        {
                            // Items with a positive Id keep their own Vigente flag, while any
                            // other Id forces true. For example, Id 0 with Vigente false yields
                            // finalVigente true.
                            bool finalVigente = item.Id > 0 ? item.Vigente : true;

                            // Only a successful batch result produces a DtoSyncResult. A rejected
                            // one records only a FAILED update, using the service's message or
                            // "Error ADD" when that message is null.
                            if (batchResult.Success)
                            {
                                syncResults.Add(new DtoSyncResult
                                {
                                    Id = item.Id,
                                    Uuid = batchResult.Uuid,
                                    Success = true,
                                    GuidDocument = batchResult.GuidDocument,
                                    GuidCompany = job.CompanyInfo.AddCompanyGuid,
                                    Vigente = finalVigente,
                                });
                                progressUpdates.Add(new DtoProgressUpdate
                                {
                                    Uuid = batchResult.Uuid,
                                    Status = "SUCCESS",
                                    ErrorMessage = "",
                                    ProcessedAt = DateTime.UtcNow,
                                    Vigente = finalVigente,
                                    IdArchivoCargado = null
                                });
                            }
                            else
                            {
                                progressUpdates.Add(new DtoProgressUpdate
                                {
                                    Uuid = uuid,
                                    Status = "FAILED",
                                    ErrorMessage = batchResult.ErrorMessage ?? "Error ADD",
                                    ProcessedAt = DateTime.UtcNow,
                                    Vigente = false,
                                    IdArchivoCargado = null
                                });
                            }
                        }
                        else
                        {
                            // UUID not found in ADD response
                            progressUpdates.Add(new DtoProgressUpdate
                            {
                                Uuid = uuid,
                                Status = "FAILED",
                                ErrorMessage = "ADD no respondió para este UUID",
                                ProcessedAt = DateTime.UtcNow,
                                Vigente = false,
                                IdArchivoCargado = null
                            });
                        }
                    }
                    loopStopwatch.Stop();
                    _logger.LogInformation($"[.NET_OVERHEAD] ⚙️ Chunk {chunkId} - Loop procesamiento ({chunkDownloaded.Count} items): {loopStopwatch.Elapsed.TotalMilliseconds:N2}ms");
                    resultsStopwatch.Stop();

                    // The .NET overhead counts only the dictionary build and the matching loop,
                    // leaving out the ADD call itself.
                    var dotNetOverheadMs = dictionaryStopwatch.Elapsed.TotalMilliseconds +
                                           loopStopwatch.Elapsed.TotalMilliseconds;

                    _logger.LogInformation(
                        $"[JIT_BATCH] ⏱️ Chunk {chunkId} - Procesamiento resultados: {resultsStopwatch.Elapsed.TotalSeconds:N2}s " +
                        $"(Overhead .NET: {dotNetOverheadMs:N2}ms)"
                    );
                }
                catch (Exception ex)
                {
                    // If the batch call or the result handling throws, every downloaded item in
                    // the chunk gets a FAILED update carrying the exception message.
                    _logger.LogError($"[JIT_BATCH] ❌ Chunk {chunkId} - Error subiendo: {ex.Message}");
                    // Mark all as failed
                    foreach (var item in chunkDownloaded)
                    {
                        progressUpdates.Add(new DtoProgressUpdate
                        {
                            Uuid = item.Item.Uuid,
                            Status = "FAILED",
                            ErrorMessage = $"Chunk Error: {ex.Message}",
                            ProcessedAt = DateTime.UtcNow,
                            Vigente = false,
                            IdArchivoCargado = null
                        });
                    }
                }
                finally
                {
                    // The finally block disposes the download streams whether the upload succeeded
                    // or threw, so none are left open.
                    foreach (var item in chunkDownloaded)
                    {
                        item.Stream?.Dispose();
                    }
                }
            }

            // Log final del chunk con métricas de I/O y CPU
            chunkTotalStopwatch.Stop();
            // I/O time is the S3 stage plus the ADD call, and the ADD part counts only when
            // something was downloaded.
            var ioTime = s3TotalStopwatch.Elapsed.TotalSeconds +
                        (chunkDownloaded.Any() ? (addApiStopwatch?.Elapsed.TotalSeconds ?? 0) : 0);
            // The CPU figure is whatever remains of the total. For example, a 10 s chunk with 3 s
            // of S3 and 5 s of ADD leaves 2 s, which is logged as 20.0%.
            var cpuTime = chunkTotalStopwatch.Elapsed.TotalSeconds - ioTime;

            _logger.LogInformation(
                $"[JIT_BATCH] ✅ Chunk {chunkId} - TOTAL: {chunkTotalStopwatch.Elapsed.TotalSeconds:N2}s " +
                $"(I/O: {ioTime:N2}s, .NET CPU: {cpuTime:N2}s, .NET%: {(cpuTime / chunkTotalStopwatch.Elapsed.TotalSeconds) * 100:N1}%)"
            );
        }
    }
}
