/*
 * Finishes one file's processing run. It asks the metadata service whether the file's hash was
 * flagged as erroneous, and marks and saves the file as Finished when it was not. It then moves
 * the file from its processing path to either the error path or the final path, retrying with
 * growing delays on IOException and falling back to a copy after the last attempt. Any other
 * failure in the move block is logged and swallowed, so the events are still published. A 100%
 * progress event follows, and when no files remain in process, a wait-state event and an
 * end-of-all-processing event are sent. The two enqueue methods run this same work as Hangfire
 * background jobs.
 */
using System;
using Britevex.Analiza.App.Application.Events;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Enumerations;
using Britevex.GarbeDor.EvtBus.Abstractions;
using Hangfire;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Files;

public class EndProcessingFileService : IEndProcessingFileService
{
    private readonly IEventBus _eventBus;
    private readonly ILogger _logger;
    private readonly IMetadataFileService _metadataFileService;

    public EndProcessingFileService(IMetadataFileService metadataFileService, ILogger<EndProcessingFileService> logger,
        IEventBus eventBus)
    {
        _metadataFileService = metadataFileService;
        _logger = logger;
        _eventBus = eventBus;
    }

    /// <summary>
    /// Status and EndAt change only for files not flagged as erroneous, so a flagged file keeps the
    /// status it already had. That status is also the one shown in the text of the event published
    /// below.
    /// </summary>
    public async Task EndProcessingFileAsync(DtoMetadataFile metafile)
    {
        _logger.LogInformation("Terminando de procesar el archivo {MetafileName}", metafile.Name);

        // The move block below needs all three paths to be non-empty. Records that
        // FileOperationsService builds for invalid input have empty processing and final paths, so
        // they skip the move but still publish the events.
        var finalPath = metafile.FinalPath;
        var processingPath = metafile.ProcessingPath;
        var errorFinalPath = metafile.ErrorFinalPath;

        // This one lookup by hash decides two things: whether the record is updated here, and
        // whether the destination is the error path or the final path.
        var isInvalid = await _metadataFileService.EsErroneo(metafile.Hash);
        if (!isInvalid)
        {
            _logger.LogInformation("Actualizando el estatus del archivo a LISTO - File: {MetafileName}", metafile.Name);
            metafile.Status = FileStatus.Finished;
            metafile.EndAt = DateTime.Now;
            await _metadataFileService.UpsertMetadataFileAsync(metafile);
        }

        // Intentar mover/copiar el archivo con manejo de errores y reintentos
        if (!string.IsNullOrEmpty(finalPath) && !string.IsNullOrEmpty(errorFinalPath) &&
            !string.IsNullOrEmpty(processingPath))
            try
            {
                // For example, a flagged a.xml goes to ErrorFinalPath (output\Erroneos\a.xml), and
                // an unflagged one goes to FinalPath (output\a.xml).
                var destinationPath = isInvalid ? errorFinalPath : finalPath;

                // Verificar si el archivo existe antes de intentar moverlo
                if (File.Exists(processingPath))
                {
                    // Asegurarse de que el directorio destino existe
                    var directory = Path.GetDirectoryName(destinationPath);
                    if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);

                    // Verificar si el archivo destino ya existe y eliminarlo para evitar conflictos
                    if (File.Exists(destinationPath) && destinationPath != processingPath)
                        try
                        {
                            // The inequality check above keeps the source from being deleted when
                            // the destination and processing paths are the same string. A failed
                            // delete is only logged, because File.Move below also overwrites.
                            File.Delete(destinationPath);
                            _logger.LogInformation("Archivo destino existente eliminado: " + destinationPath);
                        }
                        catch (Exception ex)
                        {
                            _logger.LogWarning("No se pudo eliminar el archivo destino existente: " +
                                               destinationPath + ". Error: " + ex.Message);
                        }

                    // Intentar mover con reintentos y backoff exponencial
                    var maxRetries = 5;
                    // currentRetry counts failed attempts. The loop stops on the first success or
                    // after maxRetries IOException failures, so at most five moves are tried.
                    var currentRetry = 0;
                    var moved = false;

                    while (!moved && currentRetry < maxRetries)
                        try
                        {
                            // Esperar un breve tiempo para permitir que el sistema libere los recursos
                            await Task.Delay(200);

                            // Forzar la liberación de recursos antes de intentar mover
                            GC.Collect();
                            GC.WaitForPendingFinalizers();

                            // Usar FileStream con FileShare.Read|Write|Delete para mayor compatibilidad
                            // Este enfoque permite que otros procesos accedan al archivo incluso si hay bloqueos
                            using (var fs = new FileStream(processingPath, FileMode.Open, FileAccess.Read,
                                       FileShare.Read | FileShare.Write | FileShare.Delete))
                            {
                            }

                            // Ahora el archivo debería estar desbloqueado, intentar moverlo
                            File.Move(processingPath, destinationPath, true);
                            // Setting moved ends the loop. Passing overwrite as true replaces any
                            // destination file that the earlier delete could not remove.
                            moved = true;
                            _logger.LogInformation(
                                "Archivo movido exitosamente de " + processingPath + " a " + destinationPath);
                        }
                        catch (IOException ex)
                        {
                            // Only IOException is retried. Any other exception leaves the loop and
                            // reaches the outer catch, which logs it and carries on to publishing.
                            currentRetry++;

                            // This is the fifth failure, so the loop condition stops further
                            // attempts and a copy is tried instead.
                            if (currentRetry >= maxRetries)
                            {
                                _logger.LogWarning(
                                    $"No se pudo mover el archivo después de {maxRetries} intentos: {processingPath}. Error: {ex.Message}");

                                // Como último recurso, intentar copiar el archivo en lugar de moverlo
                                try
                                {
                                    // The copy leaves the source in place. A fire-and-forget task
                                    // deletes the source about two seconds later and discards its
                                    // errors, and this method does not wait for that task.
                                    File.Copy(processingPath, destinationPath, true);
                                    _logger.LogInformation(
                                        "Archivo copiado en lugar de movido: " + processingPath + " a " +
                                        destinationPath);

                                    // Marcar el archivo original para eliminación posterior
                                    _ = Task.Run(() =>
                                    {
                                        try
                                        {
                                            // Esperar un momento para asegurar que la copia se completó
                                            Thread.Sleep(2000);
                                            File.Delete(processingPath);
                                            _logger.LogInformation(
                                                "Archivo original eliminado después de la copia: " + processingPath);
                                        }
                                        catch
                                        {
                                            /* Ignorar errores en esta operación de fondo */
                                        }
                                    });
                                }
                                catch (Exception copyEx)
                                {
                                    _logger.LogError(copyEx,
                                        "No se pudo copiar el archivo como respaldo: " + processingPath);
                                }
                            }
                            else
                            {
                                // Backoff exponencial con jitter: 2^retry * 500ms + random(0-200ms)
                                var waitTime =
                                    (int)(Math.Pow(2, currentRetry) * 500) + new Random().Next(200);

                                // For currentRetry 1 to 4 the wait is 1000, 2000, 4000 or 8000 ms,
                                // plus 0 to 199 ms of jitter. For example, after the second
                                // failure it waits 2^2 * 500 = 2000 ms plus jitter, and then the
                                // next attempt's own 200 ms delay.
                                _logger.LogInformation(
                                    $"Reintento {currentRetry}/{maxRetries} para mover archivo: {processingPath}. Esperando {waitTime}ms");
                                await Task.Delay(waitTime);
                            }
                        }
                }
                else
                {
                    // A missing processing file is not treated as an error: only a warning is
                    // logged, and publishing goes ahead.
                    _logger.LogWarning("Archivo no encontrado para mover: " + processingPath +
                                       ". Omitiendo movimiento de archivo.");
                }
            }
            catch (Exception ex)
            {
                // Swallowing the error here lets the processed event and the in-process check
                // below still run.
                _logger.LogError(ex, "Error inesperado al intentar mover archivo: " + processingPath);
            }

        // The processed event is published whatever happened to the move, with progress 100 and
        // the file's current status in its text.
        await _eventBus.Publish(
            new ProcessingFileEvent(metafile, $"End process file {metafile.Name} - {metafile.Status}"),
            new ProcessingFileEventArgs(ProcessingFileStatus.Processed,
                100, $"End process file {metafile.Name} - {metafile.Status}", string.Empty));

        // Verificar si hay más archivos en proceso
        var files = await _metadataFileService.GetMetadataFileOnProcessAsync();
        // A null or empty in-process list means this was the last file, so the idle state and the
        // batch-wide end event are published. Otherwise nothing more is sent.
        if (files == null || files.Count == 0)
        {
            // The wait event refers to no particular file, so it carries a null metafile.
            await _eventBus.Publish(new ProcessingFileEvent(null!, "En espera"),
                new ProcessingFileEventArgs(ProcessingFileStatus.OnWait, 0, string.Empty, string.Empty));
            // Todos los archivos han sido procesados.
            await _eventBus.Publish(new EndProcessingFileEvent(), null);
        }
    }

    /// <summary>
    /// With OnAnyFinishedState the end step runs once the parent job reaches any finished state,
    /// not only when it succeeds.
    /// </summary>
    public void EnqueueEndProcessing(string parentJobId, DtoMetadataFile metafile)
    {
        var childId =
            BackgroundJob.ContinueJobWith(parentJobId, () => EndProcessingFileAsync(metafile),
                JobContinuationOptions.OnAnyFinishedState);

        _logger.LogInformation("EndProcessing JobId: {ChildId} - File: {MetafileName}", childId, metafile.Name);
    }

    /// <summary>
    /// Schedules the end step right away, without waiting on a parent job.
    /// </summary>
    public void EnqueueEndProcessing(DtoMetadataFile metafile)
    {
        // Encolar el trabajo en Hangfire
        var childId =
            BackgroundJob.Enqueue(() => EndProcessingFileAsync(metafile));

        _logger.LogInformation(
            "EndProcessing JobId: {ChildId} - File: {MetafileName}", childId, metafile.Name);
    }
}
