/*
 * Uploads batches of ZIP archives to the analysis API, one request per archive, then applies the
 * outcome to every file listed in that archive and removes the archive from disk.
 * UploadZipFilesAsync starts ProcessSingleZipAsync for all archives at once. A static semaphore
 * shared by all instances lets at most ten uploads run together, and a static per-path semaphore
 * stops two calls for the same archive from overlapping. After the upload, each contained file's
 * metadata is stored, a progress event is published and end processing is queued. Successful
 * archives are deleted with retries; failed ones are kept and the upload exception is rethrown.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.GarbeDor.EvtBus.Abstractions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Application.Events;
using Britevex.Analiza.App.Domain.Enumerations;

namespace Britevex.Analiza.App.Application.Files
{
    /// <summary>
    /// Both semaphores below are static, so the upload limit and the per-path locks apply across
    /// every instance in the process, not per service object.
    /// </summary>
    public sealed class UploadZipService : IUploadZipService
    {
        int WAIT_MILLISECONDS = 500;
        private readonly IBritevexAnalizaApiClient _client;
        private readonly IMetadataFileService _metadataFileService;
        private readonly ILogger _logger;
        private readonly IEventBus _eventBus;
        private readonly IEndProcessingFileService _endProcessingFileService;
        private readonly IConfigurationRoot _configurationRoot;

        // Semáphore to limit simultaneous uploads
        private static SemaphoreSlim _uploadSemaphore = new SemaphoreSlim(10);

        // Dictionary to maintain control of file locks
        private static ConcurrentDictionary<string, SemaphoreSlim> _fileAccessSemaphores = new ConcurrentDictionary<string, SemaphoreSlim>();

        public UploadZipService(IBritevexAnalizaApiClient client, IMetadataFileService metadataFileService, IEndProcessingFileService endProcessingFileService, ILogger<UploadFileService> logger, IConfigurationRoot configuracionRoot, IEventBus eventBus)
        {
            _client = client;
            _metadataFileService = metadataFileService;
            _logger = logger;
            _eventBus = eventBus;
            _endProcessingFileService = endProcessingFileService;
            _configurationRoot = configuracionRoot;
        }

        private MultipartFormDataContent CreateMultipartContent(string[] fileIndexes, string[] filePaths)
        {
            var multipartContent = new MultipartFormDataContent();

            foreach (var part in fileIndexes)
            {
                multipartContent.Add(new StringContent(part), "fileIndexes");
            }
            foreach (var path in filePaths)
            {
                if (!File.Exists(path))
                {
                    throw new FileNotFoundException("File not found.", path);
                }

                // The extension check comes after the existence check, so a missing non-zip path
                // reports FileNotFoundException rather than InvalidOperationException.
                if (!path.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidOperationException("Only .zip files are allowed.");
                }
                var fileContent = new StreamContent(File.OpenRead(path));
                fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/zip");
                multipartContent.Add(fileContent, "files", Path.GetFileName(path));
            }
            return multipartContent;
        }

        public async Task UploadZipFilesAsync(List<DtoZipMetadata> zipMetadatas)
        {
            _logger.LogInformation($"Starting upload of {zipMetadatas.Count} ZIP files");

            // Awaiting Task.WhenAll waits for every archive to finish; if any archive rethrows its
            // upload error, this call faults with the first such exception only after all archives
            // are done.
            await Task.WhenAll(zipMetadatas
                .Select(zip => ProcessSingleZipAsync(zip))
                .ToList());

            _logger.LogInformation("Completed upload of all ZIP files");
        }

        private async Task ProcessSingleZipAsync(DtoZipMetadata zip)
        {
            // Espera a que haya capacidad para procesar
            await _uploadSemaphore.WaitAsync();

            // Obtén un semáforo para este archivo específico para evitar doble acceso
            var fileLock = _fileAccessSemaphores.GetOrAdd(zip.ZipFullPath, _ => new SemaphoreSlim(1, 1));
            // The per-path lock is taken after a global slot is held. It is released only in the
            // final finally block, after deletion, so a second call for the same archive waits
            // until the file has been removed or kept.
            await fileLock.WaitAsync();
            // The captured error serves two purposes: it makes the deletion step keep the archive,
            // and it is rethrown once the path lock has been released.
            Exception uploadError = null;

            try
            {
                using var content = CreateMultipartContent(new[] { zip.Index.ToString() }, new[] { zip.ZipFullPath });

                HttpResponseMessage response = null;

                // Perform the HTTP request based on the file type
                if (zip.FileType == FileType.Anexo24)
                {
                    response = await _client.UploadAnexo24Async(zip.TenantId, zip.LicenseId, content);
                }
                else if (zip.FileType == FileType.Cfdi)
                {
                    response = await _client.UploadCfdiAsync(zip.TenantId, zip.LicenseId, content);
                }

                // Initialize status and error message
                var status = FileStatus.Processing;
                // If the file type is neither Anexo24 nor Cfdi, no request is made, and the
                // contained files stay Processing with an empty message.
                var errorMessage = string.Empty;

                if (response != null)
                {
                    var responseContent = await response.Content.ReadAsStringAsync();

                    if (response.IsSuccessStatusCode)
                    {
                        // A successful reply must be a JSON array whose first element has a
                        // boolean success flag; any other shape throws and is handled by the catch
                        // below, which marks all files as Error.
                        dynamic result = JsonConvert.DeserializeObject(await response.Content.ReadAsStringAsync());

                        if (!(bool)result[0].success)
                        {
                            status = FileStatus.Error;
                            errorMessage = $"UploadFileApi - StatusCode: {response.StatusCode} Reason: {response.ReasonPhrase.Replace("\r\n", "")} Content: {response.Content.ReadAsStringAsync().Result.Replace("\r\n", "")}";
                        }

                        _logger.LogInformation("response: " + response.StatusCode + " - " + response.ReasonPhrase + " - " + response.Content.ReadAsStringAsync().Result);
                    }
                    else
                    {
                        status = FileStatus.Error;
                        errorMessage = $"UploadFileApi - StatusCode: {response.StatusCode} Reason: {response.ReasonPhrase} Content: {responseContent}";
                    }
                }

                // Process each file in the zip and update their status
                foreach (var dto in zip.Files)
                {
                    // Every file in the archive receives the same status, message and end time,
                    // because the API answers once for the whole archive.
                    dto.Status = status;
                    dto.ErrorMessage = errorMessage;
                    dto.EndAt = DateTime.Now;

                    await _metadataFileService.UpsertMetadataFileAsync(dto);
                    await _eventBus.Publish(new ProcessingFileEvent(dto, "Upload file " + dto.Name), new ProcessingFileEventArgs(ProcessingFileStatus.Processing, 100, "Upload file " + dto.Name, string.Empty));
                    _endProcessingFileService.EnqueueEndProcessing(dto);
                }

                // The upload slot is held for an extra 500 ms, which spaces out successive
                // requests beyond the limit of ten concurrent uploads.
                await Task.Delay(WAIT_MILLISECONDS);

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error processing ZIP file: " + zip.ZipFullPath);
                uploadError = ex;

                // On failure, every file is marked Error and still queued for end processing. An
                // upsert failure for one file is logged and does not stop the others. No progress
                // event is published on this path.
                foreach (var dto in zip.Files)
                {
                    dto.Status = FileStatus.Error;
                    dto.ErrorMessage = "UploadFileApi - " + ex.Message;
                    dto.EndAt = DateTime.Now;

                    try
                    {
                        await _metadataFileService.UpsertMetadataFileAsync(dto);
                    }
                    catch (Exception upsertEx)
                    {
                        _logger.LogError(upsertEx, "Error updating file status: " + dto.Name);
                    }
                    _endProcessingFileService.EnqueueEndProcessing(dto);
                }
            }
            finally
            {
                // Release the semaphores
                _uploadSemaphore.Release();
            }

            // This pause runs after the upload slot is freed, so it delays only this archive's
            // deletion and not other uploads.
            await Task.Delay(500);

            // Delete the ZIP file after processing
            try
            {
                if (uploadError != null)
                {
                    _logger.LogWarning("ZIP file kept because its upload failed: " + zip.ZipFullPath);

                    return;
                }

                // A missing archive is not an error, because another call for the same path may
                // already have deleted it.
                if (!File.Exists(zip.ZipFullPath))
                {
                    _logger.LogInformation("ZIP file does not exist or was already deleted: " + zip.ZipFullPath);

                    return;
                }

                // Attempt to delete the file with multiple retries
                int maxRetries = 5;
                int retryCount = 0;
                bool deleted = false;

                // Only IOException is retried. Other exceptions, such as access denied, leave the
                // loop through the outer catch, where they are logged and the archive is kept.
                while (!deleted && retryCount < maxRetries)
                {
                    try
                    {
                        // Try to close any lingering file handles
                        using (var fs = new FileStream(zip.ZipFullPath, FileMode.Open, FileAccess.Read, FileShare.Delete))
                        {
                        }

                        // Force garbage collection to release file handles
                        GC.Collect();
                        // Collecting twice, with pending finalizers awaited in between, lets
                        // finalizable objects that still hold handles on the archive close them
                        // before the delete.
                        GC.WaitForPendingFinalizers();
                        GC.Collect();

                        // Wait a bit more to ensure all handles are released
                        await Task.Delay(200);

                        // Try to delete the file
                        File.Delete(zip.ZipFullPath);
                        deleted = true;
                        _logger.LogInformation("ZIP file deleted successfully: " + zip.ZipFullPath);
                    }
                    catch (IOException ex)
                    {
                        // The loop ends after five failed attempts. The fifth failure moves the
                        // archive instead of waiting again.
                        retryCount++;

                        if (retryCount >= maxRetries)
                        {
                            _logger.LogWarning($"Could not delete ZIP file after {maxRetries} attempts: {zip.ZipFullPath}. Error: {ex.Message}");

                            // As a last resort, try to move it to a temporary location instead of deleting
                            try
                            {
                                // The fallback folder is a TempDeleted subfolder next to the
                                // archive. Move overwrites any earlier archive of the same name
                                // there, and if the move fails too, the archive stays where it is.
                                string tempFolder = Path.Combine(Path.GetDirectoryName(zip.ZipFullPath), "TempDeleted");
                                Directory.CreateDirectory(tempFolder);
                                string newPath = Path.Combine(tempFolder, Path.GetFileName(zip.ZipFullPath));
                                File.Move(zip.ZipFullPath, newPath, true);
                                _logger.LogInformation("ZIP file moved to temp folder instead of deletion: " + newPath);
                            }
                            catch (Exception moveEx)
                            {
                                _logger.LogWarning("Could not move ZIP file to temp folder: " + moveEx.Message);
                            }
                        }
                        else
                        {
                            // Wait with exponential backoff before retrying
                            int waitTime = (int)Math.Pow(2, retryCount) * 500 + new Random().Next(200);
                            // The wait doubles each time with up to 199 ms of random jitter: retry
                            // 1 waits 1000–1199 ms, retry 2 waits 2000–2199 ms, and retry 4 waits
                            // 8000–8199 ms.
                            _logger.LogInformation($"Retry {retryCount}/{maxRetries} to delete ZIP file: {zip.ZipFullPath}. Waiting {waitTime}ms");
                            await Task.Delay(waitTime);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from deleting or moving the archive are only logged, so they never fail
                // the batch.
                _logger.LogError(ex, "Error unexpected when trying to delete ZIP file: " + zip.ZipFullPath);
            }
            finally
            {
                // Release the file semaphore
                _fileAccessSemaphores.TryGetValue(zip.ZipFullPath, out var semaphore);
                // The path lock taken before the upload is released here on every path, whether
                // the archive was deleted, kept or missing.
                semaphore?.Release();

                if (uploadError != null)
                {
                    // Rethrowing through ExceptionDispatchInfo keeps the original stack trace.
                    // This happens only after both semaphores are released, so a failed archive
                    // never blocks later work on the same path.
                    ExceptionDispatchInfo.Capture(uploadError).Throw();
                }
            }
        }
    }
}
