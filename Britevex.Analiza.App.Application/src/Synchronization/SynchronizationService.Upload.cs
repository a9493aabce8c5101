/*
 * Uploads to the cloud API the ADD documents that a prior comparison marked as differing for one
 * synchronization run. The run record supplies the job id. The difference rows are filtered to ADD
 * entries and their UUIDs are translated to local document GUIDs, either from a caller-supplied
 * map or from a service search. Above 100 GUIDs the work is handed to
 * UploadToCloudAggregatedAsync. Otherwise each chunk's ZIP is streamed from the ADD document
 * service into memory and uploaded under the name "{jobId}_{NNN}.zip". After a successful upload,
 * the returned IdArchivoCargado is stored against the chunk's UUIDs and onBatchUploaded is invoked
 * with them. Counts and errors accumulate in one UploadSyncResult that every path returns.
 */
using Microsoft.Extensions.Logging;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Britevex.Analiza.App.Application.Synchronization
{
    /// <summary>
    /// A3: Servicio de sincronización bidireccional con nube.
    /// Upload: Busca UUIDs en ADD, descarga XMLs y sube a Portal.API
    /// Download: Solicita XMLs del Datalake y los importa en ADD
    /// </summary>
    public partial class SynchronizationService : ISynchronizationService
    {
        /// <summary>
        /// Sincronización ascendente: Sube documentos desde ADD a la nube basándose en los resultados de comparación
        /// </summary>
        public async Task<UploadSyncResult> UploadToCloudAsync(
            int sincronizacionId,
            string guidEmpresa,
            string tenantRfc,
            string licenseId,
            Dictionary<string, string> existingUuidToGuidMap = null,
            Func<List<string>, string, Task> onBatchUploaded = null) // Firma: (uuids, idArchivoCargado)
        {
            // Started before any database work so that Duration on every return path, the early
            // exits included, covers the lookups as well as the uploads.
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            var result = new UploadSyncResult();

            try
            {
                // If no record exists for the id, jobId is null. The log then shows "N/A", and the
                // interpolated ZIP name loses its prefix, e.g. chunk 1 becomes "_001.zip".
                var sincronizacion = await _uowAnaliza.SincronizacionRepository.GetByIdAsync(sincronizacionId);
                string jobId = sincronizacion?.IdSincronizacionAnaliza;

                _logger.LogInformation("[UPLOAD_SYNC] ========== INICIANDO SINCRONIZACIÓN ASCENDENTE ==========");
                _logger.LogInformation($"[UPLOAD_SYNC] SincronizacionId: {sincronizacionId}, GuidEmpresa: {guidEmpresa}");
                _logger.LogInformation($"[UPLOAD_SYNC] JobId: {jobId ?? "N/A"}"); // Log JobId for grouping

                var syncDocs = await _uowAnaliza.SincronizacionDocsRepository.GetDiferencesAsync(sincronizacionId);

                // DEBUG: Imprimir información detallada de los documentos encontrados
                _logger.LogDebug($"[UPLOAD_SYNC] Total diferencias encontradas: {syncDocs.Count}");
                // Only the first five rows are written, and only at debug level.
                foreach (var doc in syncDocs.Take(5)) // Solo primeros 5 para no saturar logs
                {
                    _logger.LogDebug($"[UPLOAD_SYNC] Doc: UUID={doc.TfdUuid}, Sistema={doc.Sistema}, DetalleSistema={doc.SincronizacionDetalle?.Sistema}, Sincronizado={doc.Sincronizado}, Diferencia={doc.Diferencia}");
                }

                // Filtrar documentos de tipo ADD con diferencia (pendientes de subir a la nube)
                var addDiffs = syncDocs.Where(d =>
                    (d.SincronizacionDetalle?.Sistema == "ADD" || d.Sistema == "ADD") &&
                    d.Diferencia).ToList();

                // A row counts as ADD when either its own Sistema or its detail's Sistema equals
                // "ADD" under ordinal, case-sensitive string equality, and it must also have
                // Diferencia set.
                _logger.LogInformation($"[UPLOAD_SYNC] Documentos ADD encontrados para upload: {addDiffs.Count}");

                // An empty set is reported as success with TotalDocuments left at zero, unlike the
                // missing-mapping case further down, which is reported as failure.
                if (!addDiffs.Any())
                {
                    _logger.LogInformation("[UPLOAD_SYNC] No hay documentos de ADD pendientes de subir a la nube.");
                    result.Success = true;
                    result.Duration = stopwatch.Elapsed;
                    return result;
                }

                // Rows with an empty UUID and UUIDs that do not map to a GUID stay in this total
                // but are never counted as uploaded or failed. Uploaded plus Failed can therefore
                // be smaller than TotalDocuments even when Success is true.
                result.TotalDocuments = addDiffs.Count;
                _logger.LogInformation($"[UPLOAD_SYNC] Documentos a sincronizar: {addDiffs.Count}");

                // Diagnosticar documentos vigentes vs cancelados
                var vigentesCount = addDiffs.Count(d => d.Vigente);
                // The vigente and cancelled counts only feed the log lines below; cancelled
                // documents are not excluded from the upload.
                var canceladosCount = addDiffs.Count(d => !d.Vigente);
                _logger.LogInformation($"[UPLOAD_SYNC] 📊 Estadísticas: Vigentes={vigentesCount}, Cancelados={canceladosCount}");
                _logger.LogInformation($"[UPLOAD_SYNC] 📊 Nota: Documentos cancelados aquí pueden ser casos METADATA-ONLY donde ADD tiene el XML pero Datalake solo tiene metadata");

                foreach (var doc in addDiffs.Take(10))
                {
                    _logger.LogInformation($"[UPLOAD_SYNC] 📄 Doc pendiente: UUID={doc.TfdUuid}, TipoComp={doc.TipoComprobante}, Vigente={doc.Vigente}, Sistema={doc.Sistema}, DetSistema={doc.SincronizacionDetalle?.Sistema}");
                }
                // Example: with 25 pending rows, ten are logged individually and this line adds
                // "... y 15 más".
                if (addDiffs.Count > 10) _logger.LogInformation($"[UPLOAD_SYNC] ... y {addDiffs.Count - 10} más");

                // Extraer UUIDs
                var uuids = addDiffs.Select(d => d.TfdUuid).Where(u => !string.IsNullOrEmpty(u)).ToList();

                // Obtener los GuidDocumentos locales a partir de los UUIDs, FILTRANDO por GuidEmpresa (Multi-empresa)
                _logger.LogInformation($"[UPLOAD_SYNC] Traduciendo {uuids.Count} UUIDs a GuidDocuments...");

                // Reutilizar mapeo existente en lugar de buscarlo de nuevo (evita N+1 DB queries)
                Dictionary<string, string> uuidToGuidMap;
                // The caller's map is used only when it is non-null and non-empty; an empty map
                // falls through to the service search instead of meaning "nothing found".
                if (existingUuidToGuidMap != null && existingUuidToGuidMap.Count > 0)
                {
                    _logger.LogInformation($"[UPLOAD_SYNC] ⚡ Usando mapa existente con {existingUuidToGuidMap.Count} documentos");
                    // The result map compares keys case-insensitively, so the reverse lookup after
                    // the upload matches regardless of the casing stored here.
                    uuidToGuidMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var uuid in uuids)
                    {
                        // The lookup key is upper-cased with the invariant culture, so the
                        // caller's map must hold uppercase UUID keys unless its own comparer
                        // ignores case. For example, "ab12-…" is looked up as "AB12-…" but stored
                        // under its original casing. The null fallback cannot fire because empty
                        // UUIDs were filtered out.
                        var uuidUpper = uuid?.ToUpperInvariant() ?? "";
                        if (existingUuidToGuidMap.TryGetValue(uuidUpper, out var guid))
                        {
                            // If a UUID appears twice in the difference rows, the second
                            // assignment overwrites the first with the same GUID, so the map holds
                            // one entry per UUID.
                            uuidToGuidMap[uuid] = guid;
                        }
                    }
                    _logger.LogInformation($"[UPLOAD_SYNC] ⚡ Mapeados {uuidToGuidMap.Count}/{uuids.Count} UUIDs desde mapa existente");
                }
                else
                {
                    // Only the first five UUIDs are listed, with an ellipsis when there are more.
                    _logger.LogInformation($"[UPLOAD_SYNC] UUIDs a buscar: [{string.Join(", ", uuids.Take(5))}]{(uuids.Count > 5 ? "..." : "")}");
                    // The company GUID is passed with the UUID list; whatever map the service
                    // returns is used as-is for the rest of the method.
                    uuidToGuidMap = await _addDocumentService.SearchDocumentsByUuidsAsync(guidEmpresa, uuids);
                    _logger.LogInformation($"[UPLOAD_SYNC] Resultado SearchDocumentsByUuidsAsync: {uuidToGuidMap.Count} documentos mapeados");
                }

                // Finding rows but mapping none of them is treated as failure, and the full UUID
                // list is logged to help trace the mismatch.
                if (!uuidToGuidMap.Any())
                {
                    _logger.LogWarning("[UPLOAD_SYNC] ⚠️ No se encontraron GuidDocuments para los UUIDs proporcionados");
                    _logger.LogWarning($"[UPLOAD_SYNC] UUIDs buscados: [{string.Join(", ", uuids)}]");
                    result.Success = false;
                    result.Errors.Add("No se encontraron documentos en ADD para los UUIDs proporcionados");
                    result.Duration = stopwatch.Elapsed;
                    return result;
                }

                _logger.LogInformation($"[UPLOAD_SYNC] ✅ Traducción completada: {uuidToGuidMap.Count} documentos encontrados en ADD");

                // DEBUG: Imprimir primeros 5 mapeos UUID->GuidDoc para diagnóstico
                foreach (var mapping in uuidToGuidMap.Take(5))
                {
                    _logger.LogInformation($"[UPLOAD_SYNC] 🔗 Mapeo: UUID={mapping.Key} → GuidDoc={mapping.Value}");
                }

                // GUID order follows the dictionary's enumeration order, and that order decides
                // which documents land in which chunk.
                var guidDocumentsEncontrados = uuidToGuidMap.Values.ToList();

                // Orquestar subidas por lote (TAMAÑO OPTIMIZADO: 100)
                int chunkSize = 100;
                var chunks = new List<List<string>>();
                // Slices the list into groups of 100, e.g. 250 GUIDs give 100, 100 and 50. Only
                // counts of 100 or fewer reach the standard loop, so in that loop this always
                // yields exactly one chunk.
                for (int i = 0; i < guidDocumentsEncontrados.Count; i += chunkSize)
                {
                    chunks.Add(guidDocumentsEncontrados.Skip(i).Take(chunkSize).ToList());
                }

                _logger.LogInformation($"[UPLOAD_SYNC] Procesando {chunks.Count} chunks de máximo {chunkSize} documentos cada uno");

            // ==========================================
            // DECISIÓN DE MODO: AGREGADO vs ESTÁNDAR
            // ==========================================
            // Si hay más de 100 documentos, usar modo agregado (ZIP Aggregation)
            // que reduce significativamente los tiempos de sincronización
            if (guidDocumentsEncontrados.Count > 100)
            {
                // The threshold is strict: 100 GUIDs stay in standard mode and 101 switch to
                // aggregated. The aggregated call gets CancellationToken.None, and its result is
                // returned directly, so this method's stopwatch and counters are not applied to
                // it.
                _logger.LogInformation($"[UPLOAD_SYNC] ⚡ Usando modo AGREGADO (ZIP Aggregation) - {guidDocumentsEncontrados.Count} documentos");
                return await UploadToCloudAggregatedAsync(
                    sincronizacionId, guidEmpresa, tenantRfc, licenseId,
                    guidDocumentsEncontrados, uuidToGuidMap,
                    onBatchUploaded, CancellationToken.None);
            }

            _logger.LogInformation($"[UPLOAD_SYNC] Usando modo ESTÁNDAR (chunk por chunk) - {guidDocumentsEncontrados.Count} documentos");

            // Chunk numbers start at 1 and are formatted with D3 in the ZIP name, so chunk 1
            // becomes "001".
            int chunkNumber = 0;
                foreach (var chunk in chunks)
                {
                    chunkNumber++;
                    _logger.LogInformation($"[UPLOAD_SYNC] --- Procesando Chunk {chunkNumber}/{chunks.Count} ({chunk.Count} documentos) ---");

                    try
                    {
                        // A3 PUSH: Consultar SAC y subir documentos directamente sin crear ZIP en disco
                        // TIMING: Medir tiempo TOTAL del chunk (SAC + Upload)
                        var swChunk = System.Diagnostics.Stopwatch.StartNew();

                        // FASE 1: Descarga de SAC (Optimizado: Streaming)
                        var swDownload = System.Diagnostics.Stopwatch.StartNew();

                        // USAR DIRECTAMENTE EL STREAM DE RED (Elimina escritura a disco)
                        using (var networkStream = await _addDocumentService.DownloadDocumentsZipAsync(guidEmpresa, chunk))
                        {
                            // A null stream fails the whole chunk and continue moves on; the using
                            // block tolerates the null value.
                            if (networkStream == null)
                            {
                                _logger.LogError($"[UPLOAD_SYNC] ❌ Error al descargar ZIP del chunk {chunkNumber}");
                                result.FailedDocuments += chunk.Count;
                                result.Errors.Add($"Error descargando ZIP del chunk {chunkNumber}");
                                continue;
                            }

                            // Pre-dimensionar MemoryStream para evitar realocaciones costosas (Estimado: 50KB por doc)
                            int estimatedSize = chunk.Count * 50 * 1024;
                            using (var zipStream = new MemoryStream(estimatedSize))
                            {
                                // The network stream is copied in full so the buffer can be
                                // rewound and its Length read for logging. The source stream may
                                // not support seeking.
                                await networkStream.CopyToAsync(zipStream);
                                // The copy leaves the position at the end, so without this rewind
                                // the upload would read zero bytes.
                                zipStream.Position = 0;
                                swDownload.Stop();

                                _logger.LogInformation($"[UPLOAD_SYNC] ⬇️ Descarga SACI: {swDownload.Elapsed.TotalSeconds:N2}s ({zipStream.Length / 1024.0:N0} KB, {chunk.Count} docs)");

                                // El "JOB ID" identifica toda la sesión de sincronización.
                                // El archivo ZIP representa este lote (chunk) dentro del job.
                                // Formato a enviar (String): "{{GUID_JOB}}_00X.zip"
                                string zipFileName = $"{jobId}_{chunkNumber:D3}.zip";
                                _logger.LogInformation($"[UPLOAD_SYNC] 📤 Subiendo ZIP: {zipFileName} ({zipStream.Length / 1024.0:N0} KB, {chunk.Count} docs)");

                                // Streaming directo a la API (sin buffer a disco)
                                var swUpload = System.Diagnostics.Stopwatch.StartNew();
                                // The same jobId groups every chunk of this run; tenant RFC and
                                // license id identify the target in the cloud API.
                                var uploadResponse = await _britevexAnalizaApiClient.UploadCfdiZipStreamAsync(zipStream, zipFileName, tenantRfc, licenseId, jobId);
                                swUpload.Stop();

                                swChunk.Stop();
                                _logger.LogInformation($"[UPLOAD_SYNC] ⬆️ Upload Cloud: {swUpload.Elapsed.TotalSeconds:N2}s | Total chunk: {swChunk.Elapsed.TotalSeconds:N2}s");

                                // Only the HTTP status decides whether the chunk counts as
                                // uploaded; a body that fails to parse does not change that.
                                if (uploadResponse.IsSuccessStatusCode)
                                {
                                    // Capturar IdArchivoCargado del response del upload
                                    string idArchivoCargado = null;
                                    // Parse failures are logged as warnings and leave
                                    // idArchivoCargado null, which later skips the database save
                                    // and the progress callback for this chunk.
                                    try
                                    {
                                        var responseContent = await uploadResponse.Content.ReadAsStringAsync();
                                        _logger.LogInformation($"[UPLOAD_SYNC] Response body length: {responseContent?.Length ?? 0} caracteres");

                                        // El response es un ARRAY de ApiAnalizaArchivoCargadoResult, no un objeto único
                                        // Portal.API devuelve: [{"idArchivoCargado":"...","nombre":"...","tamanioBytes":...}]
                                        if (!string.IsNullOrWhiteSpace(responseContent))
                                        {
                                            // The body is read as a JSON array, and property names
                                            // match regardless of case.
                                            var archivosCargados = JsonSerializer.Deserialize<List<ApiAnalizaArchivoCargadoResult>>(
                                                responseContent,
                                                new JsonSerializerOptions
                                                {
                                                    PropertyNameCaseInsensitive = true
                                                }
                                            );

                                            // A null or empty array leaves idArchivoCargado null,
                                            // with the same effect as a parse failure.
                                            if (archivosCargados != null && archivosCargados.Any())
                                            {
                                                // Toma el primer elemento del array (debería ser el único)
                                                var firstArchivo = archivosCargados[0];
                                                var archivoGuid = firstArchivo.IdArchivoCargado;
                                                // Only the first element's id is kept; any further
                                                // elements in the array are ignored.
                                                idArchivoCargado = archivoGuid.ToString();
                                                _logger.LogInformation($"[UPLOAD_SYNC] ✅ IdArchivoCargado recibido del Portal: {idArchivoCargado}");
                                                _logger.LogInformation($"[UPLOAD_SYNC] ✅ Nombre archivo: {firstArchivo.Nombre}");
                                            }
                                            else
                                            {
                                                _logger.LogWarning($"[UPLOAD_SYNC] ⚠️ Response no contiene array de archivos o está vacío");
                                            }
                                        }
                                    }
                                    catch (JsonException jsonEx)
                                    {
                                        _logger.LogWarning($"[UPLOAD_SYNC] ⚠️ Error parseando response upload: {jsonEx.Message}");
                                        _logger.LogWarning($"[UPLOAD_SYNC] El upload fue exitoso pero no se capturó el idArchivoCargado");
                                    }
                                    catch (Exception ex)
                                    {
                                        _logger.LogWarning($"[UPLOAD_SYNC] ⚠️ Error inesperado parseando response: {ex.Message}");
                                    }

                                    _logger.LogInformation($"[UPLOAD_SYNC] ✅ Chunk {chunkNumber} subido exitosamente");
                                    // The whole chunk is counted as uploaded, even if some of its
                                    // GUIDs cannot be traced back to a UUID below.
                                    result.UploadedDocuments += chunk.Count;
                                    result.ChunksProcessed++;

                                    var syncedUuids = new List<string>();
                                    foreach (var guid in chunk)
                                    {
                                        // Reverse lookup by value scans the map for each GUID. A
                                        // GUID that is not found yields the default pair with a
                                        // null key and is skipped. If several UUIDs share one
                                        // GUID, only the first one found is returned.
                                        var kvp = uuidToGuidMap.FirstOrDefault(k => k.Value == guid);
                                        if (!string.IsNullOrEmpty(kvp.Key))
                                        {
                                            // Recovers the UUID's casing as stored in the
                                            // difference rows, falling back to the map key when no
                                            // row matches.
                                            var originalUuid = addDiffs.FirstOrDefault(d => d.TfdUuid.Equals(kvp.Key, StringComparison.OrdinalIgnoreCase))?.TfdUuid;
                                            syncedUuids.Add(originalUuid ?? kvp.Key);
                                        }
                                    }

                                    // Runs for every uploaded chunk, before and independently of
                                    // whether an IdArchivoCargado was captured.
                                    await MarkDocumentsAsSyncedAsync(sincronizacionId, syncedUuids);

                                    // GUARDAR IdArchivoCargado en SincronizacionDocs
                                    if (!string.IsNullOrEmpty(idArchivoCargado) && syncedUuids.Any())
                                    {
                                        try
                                        {
                                            // AUDIT LOGGING - Registrar valores antes de guardar
                                            _logger.LogInformation($"[UPLOAD_SYNC] 🔍 DIAGNÓSTICO - Antes de guardar IdArchivoCargado:");
                                            _logger.LogInformation($"[UPLOAD_SYNC]    - SincronizacionId: {sincronizacionId}");
                                            _logger.LogInformation($"[UPLOAD_SYNC]    - Cantidad UUIDs: {syncedUuids.Count}");
                                            _logger.LogInformation($"[UPLOAD_SYNC]    - Ejemplo UUIDs (3): {string.Join(", ", syncedUuids.Take(3))}");
                                            _logger.LogInformation($"[UPLOAD_SYNC]    - IdArchivoCargado: {idArchivoCargado}");

                                            // Associates the chunk's UUIDs within this run with
                                            // the file id the cloud API returned.
                                            await _uowAnaliza.SincronizacionDocsRepository.UpdateIdArchivoCargadoAsync(
                                                sincronizacionId,
                                                syncedUuids,
                                                idArchivoCargado
                                            );

                                            _logger.LogInformation($"[UPLOAD_SYNC] ✅ IdArchivoCargado guardado en BD para {syncedUuids.Count} documentos");

                                            // Llamar al callback DESPUÉS de guardar IdArchivoCargado en BD
                                            // El callback reporta PROGRESO a Portal.API
                                            if (onBatchUploaded != null)
                                            {
                                                // The callback runs only after the database save
                                                // completes, so anything it reports can already be
                                                // found in the stored rows.
                                                _logger.LogInformation($"[UPLOAD_SYNC] 📤 Invocando callback de reporte de progreso para chunk {chunkNumber}...");
                                                // An exception from the callback lands in the catch
                                                // below together with save errors. It is logged
                                                // only, and the chunk stays counted as uploaded.
                                                await onBatchUploaded(syncedUuids, idArchivoCargado);
                                                _logger.LogInformation($"[UPLOAD_SYNC] ✅ Callback de reporte completado para chunk {chunkNumber}");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Errors here leave the counters and Success
                                            // unchanged.
                                            _logger.LogError(ex, $"[UPLOAD_SYNC] ❌ Error guardando IdArchivoCargado: {ex.Message}");
                                            // No fallar el upload completo por esto
                                        }
                                    }
                                    else
                                    {
                                        // Reached when the body gave no id or no UUID in the chunk
                                        // mapped back.
                                        _logger.LogWarning($"[UPLOAD_SYNC] ⚠️ IdArchivoCargado no se guardó (null o lista vacía)");
                                    }

                                    // Liberar variable
                                    idArchivoCargado = null;
                                }
                                else
                                {
                                    // The error body is read only for the log; the whole chunk
                                    // counts as failed and the error list gets the status code.
                                    var errorContent = await uploadResponse.Content.ReadAsStringAsync();
                                    _logger.LogError($"[UPLOAD_SYNC] ❌ Error subiendo chunk {chunkNumber}: {uploadResponse.StatusCode} - {errorContent}");
                                    result.FailedDocuments += chunk.Count;
                                    result.Errors.Add($"Error subiendo chunk {chunkNumber}: {uploadResponse.StatusCode}");
                                }
                            } // Fin using zipStream
                        } // Fin using networkStream
                    }
                    catch (Exception ex)
                    {
                        // Any exception in download, copy, upload or marking is confined to this
                        // chunk: its documents are added to FailedDocuments and the loop
                        // continues.
                        _logger.LogError(ex, $"[UPLOAD_SYNC] ❌ Excepción procesando chunk {chunkNumber}: {ex.Message}");
                        result.FailedDocuments += chunk.Count;
                        result.Errors.Add($"Excepción en chunk {chunkNumber}: {ex.Message}");
                    }
                }

                // Success depends only on FailedDocuments being zero; unmapped UUIDs and an
                // uncaptured IdArchivoCargado do not affect it.
                result.Success = result.FailedDocuments == 0;
                stopwatch.Stop();
                result.Duration = stopwatch.Elapsed;

                _logger.LogInformation($"[UPLOAD_SYNC] ========== SINCRONIZACIÓN ASCENDENTE COMPLETADA ==========");
                _logger.LogInformation($"[UPLOAD_SYNC] 📊 Total: {result.TotalDocuments} | Subidos: {result.UploadedDocuments} | Fallidos: {result.FailedDocuments}");
                // Throughput is guarded against a zero duration, e.g. 80 documents in 16 s log as
                // 5.0 docs/seg.
                _logger.LogInformation($"[UPLOAD_SYNC] 📊 Chunks: {result.ChunksProcessed} | Tiempo: {result.Duration.TotalSeconds:N2}s | Velocidad: {(result.Duration.TotalSeconds > 0 ? result.UploadedDocuments / result.Duration.TotalSeconds : 0):N1} docs/seg");

                return result;
            }
            catch (Exception ex)
            {
                // Covers failures outside the chunk loop, such as the repository lookups, the UUID
                // search or an exception thrown by the aggregated path. Counters keep whatever was
                // accumulated before the throw.
                _logger.LogError(ex, $"[UPLOAD_SYNC] ❌ Error crítico en UploadToCloudAsync: {ex.Message}");
                result.Success = false;
                result.Errors.Add($"Error crítico: {ex.Message}");
                result.Duration = stopwatch.Elapsed;
                return result;
            }
        }
    }
}
