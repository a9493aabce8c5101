/*
 * Combines several ZIP archives into one in-memory ZIP, and can first download document ZIPs in
 * parallel chunks and then merge them. DownloadAndMergeChunksAsync buffers each downloaded
 * response into a MemoryStream, keeps the ones that arrived, passes them to MergeZipsAsync and
 * disposes them once the merged copy exists. MergeZipsAsync opens its inputs with leaveOpen, so
 * whoever passed them in still owns them, while the merged stream returned by either method
 * belongs to its caller. Entries are copied by full name, and the first occurrence of a name wins.
 */
using Britevex.Analiza.App.Application.Synchronization;
using Britevex.Analiza.App.Domain.Abstractions;
using Microsoft.Extensions.Logging;
using System.IO.Compression;

namespace Britevex.Analiza.App.Application.Services;

/// <summary>
/// Servicio para agregar/fusionar múltiples ZIPs en uno solo
/// </summary>
public class ZipAggregationService : IZipAggregationService
{
    private readonly ILogger<ZipAggregationService> _logger;
    private const string LOG_PREFIX = "[ZIP_AGGREGATION]";
    
    public ZipAggregationService(ILogger<ZipAggregationService> logger)
    {
        _logger = logger;
    }
    
    /// <summary>
    /// Fusiona múltiples ZIPs en un solo ZIP (manteniendo los archivos dentro)
    /// </summary>
    public async Task<Stream> MergeZipsAsync(
        IEnumerable<Stream> zipStreams,
        CancellationToken cancellationToken = default)
    {
        // The sequence is materialized once so it can be counted for logging and enumerated
        // without being evaluated again.
        var streamsList = zipStreams.ToList();
        
        _logger.LogInformation($"{LOG_PREFIX} Iniciando unión de {streamsList.Count} ZIPs");
        
        // The output lives entirely in memory. The catch below disposes it on any failure, and on
        // success ownership passes to the caller.
        var outputStream = new MemoryStream();
        
        try
        {
            // leaveOpen keeps outputStream usable after the archive is disposed. Disposing the
            // archive at the end of this block finishes writing the ZIP, which is why the stream
            // is rewound and returned only after the block.
            using (var archive = new ZipArchive(outputStream, ZipArchiveMode.Create, leaveOpen: true))
            {
                int zipIndex = 0;
                
                // Detectar duplicados de nombres de archivo
                var entryNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                
                foreach (var zipStream in streamsList)
                {
                    // The index is incremented before the null check, so log messages keep the
                    // 1-based position of every input, skipped ones included.
                    zipIndex++;
                    // Cancellation is checked once per input ZIP here and is also passed to each
                    // entry copy.
                    cancellationToken.ThrowIfCancellationRequested();
                    
                    if (zipStream == null)
                    {
                        _logger.LogWarning($"{LOG_PREFIX} ZIP {zipIndex} es null, saltando");
                        continue;
                    }
                    
                    try
                    {
                        // The input stream is left undisposed. DownloadAndMergeChunksAsync
                        // disposes its buffers after the merge.
                        using (var inputArchive = new ZipArchive(zipStream, ZipArchiveMode.Read, leaveOpen: true))
                        {
                            // Validar que el ZIP no esté vacío
                            if (inputArchive.Entries.Count == 0)
                            {
                                _logger.LogWarning($"{LOG_PREFIX} ZIP {zipIndex} está vacío (0 archivos), saltando");
                                continue;
                            }
                            
                            _logger.LogInformation($"{LOG_PREFIX} 📥 Procesando ZIP {zipIndex}/{streamsList.Count}: {inputArchive.Entries.Count} archivos");
                            
                            // Copiar cada entrada de este ZIP al ZIP de salida
                            foreach (var inputEntry in inputArchive.Entries)
                            {
                                // Names are compared ordinally and ignoring case, so docs/A.xml in
                                // ZIP 1 and docs/a.xml in ZIP 2 count as the same file, and only
                                // the ZIP 1 copy is kept.
                                var entryName = inputEntry.FullName;
                                
                                // Si ya hay un archivo con el mismo nombre, se salta
                                if (entryNames.Contains(entryName))
                                {
                                    _logger.LogWarning($"{LOG_PREFIX} Entrada duplicada encontrada: {entryName}, saltando");
                                    continue;
                                }
                                
                                entryNames.Add(entryName);
                                
                                // Entries are recompressed at Optimal level. Only the name and
                                // content come from the input entry, and no other entry metadata
                                // is copied.
                                var newEntry = archive.CreateEntry(entryName, CompressionLevel.Optimal);
                                
                                // Copiar el contenido de la entrada original
                                await using (var inputEntryStream = inputEntry.Open())
                                await using (var newEntryStream = newEntry.Open())
                                {
                                    await inputEntryStream.CopyToAsync(newEntryStream, cancellationToken);
                                }
                            }
                        }
                    }
                    catch (InvalidDataException ex)
                    {
                        _logger.LogError(ex, $"{LOG_PREFIX} ZIP {zipIndex} está corrupto o no es válido");
                        // A corrupt input aborts the whole merge instead of being skipped like
                        // null or empty inputs. The outer catch then disposes the partial output.
                        throw;
                    }
                }
                
                _logger.LogInformation($"{LOG_PREFIX} ═══════════════════════════════════════════════");
                _logger.LogInformation($"{LOG_PREFIX} 📦 UNIÓN DE ZIPS COMPLETADA");
                _logger.LogInformation($"{LOG_PREFIX}    📄 Archivos únicos: {entryNames.Count}");
                _logger.LogInformation($"{LOG_PREFIX}    📦 ZIPs originales: {streamsList.Count}");
                _logger.LogInformation($"{LOG_PREFIX}    💾 Tamaño final: {outputStream.Length / 1024.0:N1} KB");
                _logger.LogInformation($"{LOG_PREFIX} ═══════════════════════════════════════════════");
            }
            
            outputStream.Position = 0; // Rebobinar para lectura
            return outputStream;
        }
        catch
        {
            await outputStream.DisposeAsync();
            throw;
        }
    }
    
    /// <summary>
    /// Descarga chunks de manera paralela y los fusiona en un solo ZIP
    /// </summary>
    public async Task<(Stream MergedStream, List<string> FailedChunks)> DownloadAndMergeChunksAsync(
        IAddDocumentService addDocumentService,
        string guidEmpresa,
        List<List<string>> chunks,
        int parallelism = 5,
        CancellationToken cancellationToken = default)
    {
        // Partial failures do not throw. The merged ZIP is returned together with the document ids
        // of every chunk whose download returned null, and parallelism must be at least 1 for any
        // slot to open.
        _logger.LogInformation($"{LOG_PREFIX} Descargando {chunks.Count} chunks en paralelo (grado: {parallelism})");
        
        var swTotal = System.Diagnostics.Stopwatch.StartNew();
        var zipStreams = new List<(Stream? stream, List<string> uuids, int chunkIndex)>();
        var failedUuids = new List<string>();

        try
        {
            // Descargar chunks en paralelo
            var semaphore = new SemaphoreSlim(parallelism);
            // Select only builds the tasks lazily. The ToList below starts every one at once, and
            // the semaphore lets at most parallelism of them past WaitAsync at a time; for
            // example, 10 chunks with parallelism 5 run five downloads together, and each finished
            // one frees a slot for a waiting task.
            var downloadTasks = chunks.Select(async (chunkGuids, index) =>
            {
                // Cancellation is observed while waiting for a slot, but the download call itself
                // receives no token.
                await semaphore.WaitAsync(cancellationToken);
                try
                {
                    var sw = System.Diagnostics.Stopwatch.StartNew();
                    _logger.LogDebug($"{LOG_PREFIX} Iniciando descarga chunk {index + 1}/{chunks.Count} ({chunkGuids.Count} docs)");
                    
                    var httpZipStream = await addDocumentService.DownloadDocumentsZipAsync(guidEmpresa, chunkGuids);
                    
                    Stream? zipStream = null;
                    if (httpZipStream != null)
                    {
                        // Copiar el HttpContent a memoria para evitar ObjectDisposedException
                        var ms = new MemoryStream();
                        await httpZipStream.CopyToAsync(ms, cancellationToken);
                        await httpZipStream.DisposeAsync(); // Liberar el HttpContent inmediatamente
                        
                        ms.Position = 0;
                        zipStream = ms;
                        sw.Stop();
                        _logger.LogInformation($"{LOG_PREFIX} ✅ Chunk {index + 1} descargado: {ms.Length / 1024.0:N1} KB en {sw.Elapsed.TotalSeconds:N2}s");
                    }
                    else
                    {
                        sw.Stop();
                        _logger.LogError($"{LOG_PREFIX} ❌ Chunk {index + 1} falló al descargar");
                        // The lock is needed because several tasks can append failed ids
                        // concurrently.
                        lock (failedUuids)
                        {
                            failedUuids.AddRange(chunkGuids);
                        }
                    }

                    // A null stream in the tuple marks a failed chunk. The index is zero-based,
                    // while the logs show index + 1.
                    return (zipStream, chunkGuids, index);
                }
                finally
                {
                    semaphore.Release();
                }
            });

            // WhenAll returns results in chunk order, not completion order, so for a duplicate
            // name the merged ZIP keeps the entry from the lowest-numbered chunk.
            var results = await Task.WhenAll(downloadTasks.ToList());
            zipStreams.AddRange(results);

            swTotal.Stop();
            
            var successCount = zipStreams.Count(x => x.stream != null);
            _logger.LogInformation($"{LOG_PREFIX} ═══════════════════════════════════════════════");
            _logger.LogInformation($"{LOG_PREFIX} 📊 RESUMEN DESCARGAS PARALELAS");
            _logger.LogInformation($"{LOG_PREFIX}    ✅ Exitosas: {successCount}/{chunks.Count}");
            _logger.LogInformation($"{LOG_PREFIX}    ❌ Fallidas: {failedUuids.Count}");
            _logger.LogInformation($"{LOG_PREFIX}    ⏱️  Tiempo total: {swTotal.Elapsed.TotalSeconds:N2}s");
            _logger.LogInformation($"{LOG_PREFIX} ═══════════════════════════════════════════════");

            // Only a total failure throws. For example, with 3 chunks and one null download, the
            // other two are still merged and the failed chunk's ids are reported.
            if (successCount == 0)
            {
                throw new InvalidOperationException("No se pudo descargar ningún ZIP del SACI");
            }

            // Fusionar todos los ZIPs exitosos
            var streams = zipStreams.Where(x => x.stream != null).Select(x => x.stream!).ToList();
            // Only non-null streams are passed in, so MergeZipsAsync never reaches its null-skip
            // path from here.
            var mergedZipStream = await MergeZipsAsync(streams, cancellationToken);

            // Limpiar streams temporales
            foreach (var (stream, _, _) in zipStreams.Where(x => x.stream != null))
            {
                // The buffers can be released now because the merged output is a separate
                // MemoryStream.
                stream?.Dispose();
            }

            return (mergedZipStream, failedUuids);
        }
        catch
        {
            // Limpiar en caso de error
            foreach (var (stream, _, _) in zipStreams.Where(x => x.stream != null))
            {
                // On failure, any buffered downloads already collected are released before
                // rethrowing.
                stream?.Dispose();
            }
            throw;
        }
    }
}
