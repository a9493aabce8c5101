/*
 * Uploads a list of document GUIDs to the cloud API as a few large ZIP files rather than one ZIP
 * per small group. The GUIDs are split into chunks of 100 and the chunks are packed into
 * mega-batches of up to 1000 documents. For each mega-batch, the ZIP aggregation service downloads
 * and merges the chunk ZIPs, and the merged stream goes out in one upload call. After a successful
 * upload, each document is marked as synced, then the file id returned by the API is saved, and
 * only then is the optional progress callback invoked. Failures in one mega-batch are logged,
 * counted and skipped, so later mega-batches still run and the caller gets totals in an
 * UploadSyncResult.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;

namespace Britevex.Analiza.App.Application.Synchronization;

public partial class SynchronizationService : ISynchronizationService
{
    /// <summary>
    /// Sube documentos consolidando múltiples ZIPs del SACI en un solo ZIP antes de subir.
    /// Reduce el tiempo de procesamiento en la Nube al evitar descargar y fusionar en el servidor.
    /// </summary>
    public async Task<UploadSyncResult> UploadToCloudAggregatedAsync(
        int sincronizacionId,
        string guidEmpresa,
        string tenantRfc,
        string licenseId,
        List<string> allGuidDocuments,
        Dictionary<string, string> uuidToGuidMap,
        Func<List<string>, string, Task> onBatchUploaded = null,
        CancellationToken cancellationToken = default)
    {
        // Started before the try so both the normal return and the outer catch can report the full
        // elapsed time.
        var stopwatch = Stopwatch.StartNew();
        var result = new UploadSyncResult();
        
        // A null list throws here, outside the try, so the caller gets the exception instead of a
        // failed result.
        result.TotalDocuments = allGuidDocuments.Count;
        
        _logger.LogInformation("[UPLOAD_AGG] ╔══════════════════════════════════════════════════════════╗");
        _logger.LogInformation("[UPLOAD_AGG] ║     INICIANDO UPLOAD AGREGADO (ZIP de ZIPs)            ║");
        _logger.LogInformation("[UPLOAD_AGG] ╚══════════════════════════════════════════════════════════╝");
        _logger.LogInformation($"[UPLOAD_AGG] 📊 Total documentos: {allGuidDocuments.Count}");
        // These logged sizes are literals, separate from the variables declared below, so changing
        // the batching needs both places edited to keep the log accurate.
        _logger.LogInformation($"[UPLOAD_AGG] 🎯 Target por ZIP: {1000}");
        _logger.LogInformation($"[UPLOAD_AGG] 📦 Chunk SACI: {100} docs");
        _logger.LogInformation($"[UPLOAD_AGG] ⚡ Paralelismo: {5} descargas simultáneas");

        try
        {
            // Obtener JobId
            var sincronizacion = await _uowAnaliza.SincronizacionRepository.GetByIdAsync(sincronizacionId);
            // A missing sincronizacion row is not an error: jobId becomes null, is logged as N/A,
            // and is still passed to the upload and used in the ZIP name.
            string jobId = sincronizacion?.IdSincronizacionAnaliza;
            _logger.LogInformation($"[UPLOAD_AGG] 🔖 JobId: {jobId ?? "N/A"}");

            int targetPerZipInt = 1000;
            int chunkSizeInt = 100;
            int parallelism = 5;

            // Agrupar GUIDs en chunks SACI
            var sacChunks = new List<List<string>>();
            // Every chunk holds 100 GUIDs except possibly the last; for example 2350 GUIDs give 23
            // chunks of 100 and one of 50. An empty list gives no chunks and no mega-batches, and
            // the method then returns Success true with zero uploads.
            for (int i = 0; i < allGuidDocuments.Count; i += chunkSizeInt)
            {
                sacChunks.Add(allGuidDocuments.Skip(i).Take(chunkSizeInt).ToList());
            }

            // Agrupar chunks en megabatchs para llegar a targetPerZip
            var megaBatches = new List<List<List<string>>>();
            var currentMegaBatch = new List<List<string>>();
            int currentMegaBatchCount = 0;

            foreach (var chunk in sacChunks)
            {
                // A new mega-batch starts when the next chunk would push the count past 1000; the
                // Any() check keeps an oversized first chunk from leaving an empty batch behind.
                // With chunks of 100, each mega-batch takes exactly 10 chunks, so the 24 chunks
                // above become batches of 1000, 1000 and 350 documents.
                if (currentMegaBatchCount + chunk.Count > targetPerZipInt && currentMegaBatch.Any())
                {
                    megaBatches.Add(currentMegaBatch);
                    currentMegaBatch = new List<List<string>>();
                    currentMegaBatchCount = 0;
                }
                
                currentMegaBatch.Add(chunk);
                currentMegaBatchCount += chunk.Count;
            }

            // Agregar el último megabatch
            if (currentMegaBatch.Any())
            {
                // Flushes the remainder, which is never empty here because a chunk is always added
                // after any flush in the loop.
                megaBatches.Add(currentMegaBatch);
            }

            _logger.LogInformation($"[UPLOAD_AGG] 📦 Agrupación: {sacChunks.Count} chunks SACI → {megaBatches.Count} mega-batches");
            
            for (int i = 0; i < megaBatches.Count; i++)
            {
                var megaDocCount = megaBatches[i].Sum(c => c.Count);
                var chunkCount = megaBatches[i].Count;
                _logger.LogInformation($"[UPLOAD_AGG]    Mega-Batch {i + 1}: {megaDocCount} docs ({chunkCount} chunks SACI)");
            }

            // Procesar cada mega-batch
            int megaBatchNumber = 0;
            // Collects the UUIDs the merge step could not download across all mega-batches; they
            // are added to FailedDocuments once, after the loop.
            var allFailedUuids = new List<string>();

            foreach (var megaBatch in megaBatches)
            {
                megaBatchNumber++;
                int megaDocCount = megaBatch.Sum(c => c.Count);
                
                _logger.LogInformation($"[UPLOAD_AGG] --- Procesando Mega-Batch {megaBatchNumber}/{megaBatches.Count} ({megaDocCount} docs en {megaBatch.Count} chunks) ---");

                // This catch is per mega-batch, so any exception, including one from a cancelled
                // token, counts that batch's documents as failed and the loop moves on to the next
                // batch.
                try
                {
                    // PASO 1: Descargar y fusionar todos los ZIPs del mega-batch
                    var swMega = Stopwatch.StartNew();
                    // The merge call returns the combined ZIP stream together with the GUIDs it
                    // could not fetch; the merge uses up to 5 downloads at a time.
                    var (mergedZipStream, failedUuidsInMega) = await _zipAggregationService.DownloadAndMergeChunksAsync(
                        _addDocumentService,
                        guidEmpresa,
                        megaBatch,
                        parallelism,
                        cancellationToken);

                    // Convertir GUIDs fallidos a UUIDs para reporte
                    var failedUuidsConverted = failedUuidsInMega
                        .Select(guid => uuidToGuidMap.FirstOrDefault(kvp => kvp.Value == guid).Key)
                        .Where(uuid => !string.IsNullOrEmpty(uuid))
                        .ToList();
                    
                    // Failed GUIDs are mapped back to UUIDs by a linear reverse search over
                    // uuidToGuidMap; a GUID with no entry yields a null key and is dropped by the
                    // filter, so it is not reported here.
                    allFailedUuids.AddRange(failedUuidsConverted);

                    // A null or zero-length stream counts every document of the mega-batch as
                    // failed and skips the upload.
                    if (mergedZipStream == null || mergedZipStream.Length == 0)
                    {
                        _logger.LogError($"[UPLOAD_AGG] ❌ Mega-batch {megaBatchNumber}: ZIP resultante está vacío");
                        result.FailedDocuments += megaDocCount;
                        continue;
                    }

                    _logger.LogInformation($"[UPLOAD_AGG] ✅ Mega-batch {megaBatchNumber}: ZIP creado: {mergedZipStream.Length / 1024.0:N1} KB");

                    // PASO 2: Subir el ZIP agregado
                    string zipFileName = $"{jobId}_{megaBatchNumber:D3}.zip";
                    
                    _logger.LogInformation($"[UPLOAD_AGG] 📤 Subiendo ZIP: {zipFileName} ({mergedZipStream.Length / 1024.0:N1} KB)");
                    
                    var swUpload = Stopwatch.StartNew();
                    // The name is the jobId plus the 1-based batch number padded to three digits,
                    // e.g. batch 7 gives "<jobId>_007.zip"; with a null jobId it begins with the
                    // underscore.
                    var uploadResponse = await _britevexAnalizaApiClient.UploadCfdiZipStreamAsync(
                        mergedZipStream,
                        zipFileName,
                        tenantRfc,
                        licenseId,
                        jobId);
                    // swUpload measures only the API call, while swMega also includes the download
                    // and merge, so the two timings logged later can be compared.
                    swUpload.Stop();

                    swMega.Stop();

                    // Procesar respuesta
                    if (uploadResponse.IsSuccessStatusCode)
                    {
                        // Declared inside each batch, so a file id from an earlier mega-batch can
                        // never be attached to this batch's documents.
                        string? idArchivoCargado = null; // ⭐ Local variable para este upload
                        
                        // EXTRAER IdArchivoCargado DE LA RESPUESTA (Portal devuelve array de archivos agregados)
                        try
                        {
                            // The body is expected to be a JSON array of uploaded files, read with
                            // case-insensitive property names, and only its first element is used.
                            var responseBody = await uploadResponse.Content.ReadAsStringAsync();
                            _logger.LogInformation($"[UPLOAD_AGG] Response body length: {responseBody?.Length ?? 0} caracteres");
                            
                            if (!string.IsNullOrWhiteSpace(responseBody))
                            {
                                // Parsear como array de archivos (Portal devuelve list)
                                var archivosCargados = System.Text.Json.JsonSerializer.Deserialize<List<ApiAnalizaArchivoCargadoResult>>(
                                    responseBody,
                                    new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true }
                                );
                                
                                if (archivosCargados != null && archivosCargados.Any())
                                {
                                    // Tomar el primer archivo (nuestro ZIP agregado)
                                    idArchivoCargado = archivosCargados[0].IdArchivoCargado.ToString();
                                    _logger.LogInformation($"[UPLOAD_AGG] ✅ IdArchivoCargado recibido del Portal: {idArchivoCargado}");
                                    _logger.LogInformation($"[UPLOAD_AGG] ✅ Nombre archivo agregado: {archivosCargados[0].Nombre}");
                                    _logger.LogInformation($"[UPLOAD_AGG] ✅ Tamaño: {archivosCargados[0].Tamanio / 1024.0:N0} KB");
                                }
                                else
                                {
                                    _logger.LogWarning($"[UPLOAD_AGG] ⚠️ Response no contiene array de archivos");
                                }
                            }
                        }
                        catch (System.Text.Json.JsonException jsonEx)
                        {
                            // Parse errors are only warnings: the upload still counts as
                            // successful, but idArchivoCargado stays null, which later skips both
                            // the id save and the progress callback.
                            _logger.LogWarning($"[UPLOAD_AGG] ⚠️ Error parseando response upload agregado: {jsonEx.Message}");
                        }
                        catch (Exception ex)
                        {
                            _logger.LogWarning($"[UPLOAD_AGG] ⚠️ Error inesperado: {ex.Message}");
                        }
                        
                        // Procesando respuesta exitosa
                        int successfulDocs = megaDocCount - failedUuidsInMega.Count;
                        
                        // The merge note is added only when more than one SACI chunk went into
                        // this ZIP.
                        string zipIncrementMessage = megaBatch.Count > 1 
                            ? $" ({megaBatch.Count} ZIPs → 1 ZIP)"
                            : "";
                        _logger.LogInformation($"[UPLOAD_AGG] ✅ Mega-batch {megaBatchNumber} COMPLETADO{zipIncrementMessage}");
                        _logger.LogInformation($"[UPLOAD_AGG]    ⏱️  Upload API: {swUpload.Elapsed.TotalSeconds:N2}s | Total: {swMega.Elapsed.TotalSeconds:N2}s");
                        _logger.LogInformation($"[UPLOAD_AGG]    📤 Docs exitosos: {successfulDocs}/{megaDocCount}");
                        
                        // successfulDocs subtracts the raw count of failed GUIDs, including any
                        // that had no UUID mapping. For example, 1000 documents with 3 failed
                        // downloads give 997.
                        result.UploadedDocuments += successfulDocs;
                        // Counts uploaded mega-batch ZIPs rather than SACI chunks, matching the
                        // final summary log.
                        result.ChunksProcessed++;
                        
                        // Marcar documentos exitosos como sincronizados
                        var successfulUuids = new List<string>();
                        // A GUID becomes a successful UUID only if the map has a UUID for it and
                        // that UUID is not in this batch's failed list; unmapped GUIDs are
                        // silently left out.
                        foreach (var chunk in megaBatch)
                        {
                            foreach (var guid in chunk)
                            {
                                var uuid = uuidToGuidMap.FirstOrDefault(k => k.Value == guid).Key;
                                if (!string.IsNullOrEmpty(uuid) && !failedUuidsConverted.Contains(uuid))
                                {
                                    successfulUuids.Add(uuid);
                                }
                            }
                        }
                        
                        if (successfulUuids.Any())
                        {
                            // PASO 1: Marcar como sincronizado primero (idempotente)
                            await MarkDocumentsAsSyncedAsync(sincronizacionId, successfulUuids);
                            
                            // PASO 2: Guardar IdArchivoCargado si está disponible (OPERACIÓN CRÍTICA)
                            if (!string.IsNullOrEmpty(idArchivoCargado))
                            {
                                try
                                {
                                    // ⭐ IMPORTANTE: IdArchivoCargado debe guardarse ANTES que reporte de progreso
                                    // para que el Portal tenga el dato al consultar avance
                                    _logger.LogInformation($"[UPLOAD_AGG] 💾 Guardando IdArchivoCargado para {successfulUuids.Count} documentos...");
                                    
                                    // Runs after MarkDocumentsAsSyncedAsync and before the
                                    // callback, so the id is already stored when progress is
                                    // reported; the callback is never invoked for a batch without
                                    // an id or whose save threw.
                                    await _uowAnaliza.SincronizacionDocsRepository.UpdateIdArchivoCargadoAsync(
                                        sincronizacionId,
                                        successfulUuids,
                                        idArchivoCargado);
                                    
                                    _logger.LogInformation($"[UPLOAD_AGG] ✅ IdArchivoCargado guardado para {successfulUuids.Count} documentos");
                                    
                                    // ⭐ PASO 3: REPORTAR PROGRESO DESPUÉS de guardar IdArchivoCargado
                                    // Esto asegura que el Portal tenga IdArchivoCargado cuando consulte avance
                                    if (onBatchUploaded != null)
                                    {
                                        _logger.LogInformation($"[UPLOAD_AGG] 📤 Invocando callback de reporte de progreso para batch {megaBatchNumber}...");
                                        await onBatchUploaded(successfulUuids, idArchivoCargado);
                                        _logger.LogInformation($"[UPLOAD_AGG] ✅ Callback de reporte completado para batch {megaBatchNumber}");
                                    }
                                }
                                catch (Exception idArchivoEx)
                                {
                                    // CRÍTICO: Log del error debe ser explícito para alertar sobre fallo crítico
                                    _logger.LogError(idArchivoEx, $"[UPLOAD_AGG] ❌ ERROR CRÍTICO guardando IdArchivoCargado para batch {megaBatchNumber}");
                                    // Errors from the id save or from the callback are logged
                                    // only; the batch's counts already include these documents as
                                    // uploaded, and processing continues with the next mega-batch.
                                    _logger.LogError(idArchivoEx, $"[UPLOAD_AGG] ❌ Detalles: {idArchivoEx.GetType().Name} - {idArchivoEx.Message}");
                                    _logger.LogError(idArchivoEx, $"[UPLOAD_AGG] ❌ StackTrace: {idArchivoEx.StackTrace}");
                                }
                            }
                        }
                    }
                    else
                    {
                        // A non-success status counts the whole mega-batch as failed, including
                        // documents that downloaded correctly, and records the status code in
                        // Errors.
                        var errorBody = await uploadResponse.Content.ReadAsStringAsync();
                        _logger.LogError($"[UPLOAD_AGG] ❌ Error subiendo mega-batch {megaBatchNumber}: {uploadResponse.StatusCode} - {errorBody}");
                        result.FailedDocuments += megaDocCount;
                        result.Errors.Add($"Mega-batch {megaBatchNumber}: {uploadResponse.StatusCode}");
                    }

                    // Liberar el stream
                    await mergedZipStream.DisposeAsync();
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, $"[UPLOAD_AGG] ❌ Excepción en mega-batch {megaBatchNumber}: {ex.Message}");
                    // The document count is recomputed from megaBatch here, as megaDocCount is
                    // scoped inside the try.
                    result.FailedDocuments += megaBatch.Sum(c => c.Count);
                    result.Errors.Add($"Excepción mega-batch {megaBatchNumber}: {ex.Message}");
                }
            }

            // Agregar UUIDs fallidos al resultado
            if (allFailedUuids.Any())
            {
                // Documents that failed to download are added on top of the per-batch counts, so
                // FailedDocuments can include them as well as whole-batch failures.
                result.FailedDocuments += allFailedUuids.Count;
                result.Errors.Add($"{allFailedUuids.Count} documentos fallaron al descargar del SACI");
            }

            // Any failed document makes the whole run unsuccessful, even when most documents were
            // uploaded.
            result.Success = result.FailedDocuments == 0;
            stopwatch.Stop();
            result.Duration = stopwatch.Elapsed;

            // Resumen final
            _logger.LogInformation($"[UPLOAD_AGG] ╔══════════════════════════════════════════════════════════╗");
            _logger.LogInformation($"[UPLOAD_AGG] ║     UPLOAD AGREGADO COMPLETADO                         ║");
            _logger.LogInformation($"[UPLOAD_AGG] ╚══════════════════════════════════════════════════════════╝");
            _logger.LogInformation($"[UPLOAD_AGG] 📊 Resultado: {result.UploadedDocuments}/{result.TotalDocuments} documentos");
            _logger.LogInformation($"[UPLOAD_AGG] 🗂️  ZIPs subidos: {result.ChunksProcessed} mega-batches");
            _logger.LogInformation($"[UPLOAD_AGG] ❌ Fallidos: {result.FailedDocuments}");
            _logger.LogInformation($"[UPLOAD_AGG] ⏱️  Tiempo total: {stopwatch.Elapsed.TotalSeconds:N2}s");
            
            if (result.UploadedDocuments > 0)
            {
                // Throughput uses the whole call's elapsed time, including grouping and database
                // updates, and is logged only when at least one document was uploaded.
                double effectiveSpeed = result.UploadedDocuments / stopwatch.Elapsed.TotalSeconds;
                _logger.LogInformation($"[UPLOAD_AGG] 🚀 Rendimiento: {effectiveSpeed:N1} docs/segundo");
            }

            return result;
        }
        catch (Exception ex)
        {
            // Reached by errors outside the per-batch catch, such as the sincronizacion lookup;
            // counts already gathered are kept in the returned result.
            _logger.LogError(ex, $"[UPLOAD_AGG] ❌ Error crítico en UploadToCloudAggregatedAsync: {ex.Message}");
            result.Success = false;
            result.Errors.Add($"Error crítico: {ex.Message}");
            result.Duration = stopwatch.Elapsed;
            return result;
        }
    }
}
