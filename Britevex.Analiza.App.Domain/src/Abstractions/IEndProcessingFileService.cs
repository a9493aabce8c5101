/*
 * Contract that hands finished uploads to a background verification queue, with or without a
 * lifecycle event.
 */
using Britevex.Analiza.App.Domain.Dtos;
using System.Threading.Tasks;

namespace Britevex.Analiza.App.Domain.Abstractions;

/// <summary>
/// Enqueues post-upload verification work onto the dedicated service-scoped channel.
/// Lifecycle events (success/failed) and downloaded-file notifications are written to the API
/// with <c>_externalNotificationBatcher</c> (no per-file POST); a periodic batcher-flush still
/// closes the local FileException record when its entry times out.
/// </summary>
public interface IEndProcessingFileService
{
    /// <summary>
    /// Overload of the enqueue call that also receives the parent job id along with the file
    /// metadata.
    /// </summary>
    void EnqueueEndProcessing(string parentJobId, DtoMetadataFile metafile);

    /// <summary>
    /// Marks the file as successfully uploaded (batched notification) and enqueues verification.
    /// </summary>
    Task EndProcessingFileAsync(DtoMetadataFile metafile);

    /// <summary>
    /// Enqueues end-of-processing verification only, without emitting a lifecycle event
    /// (typically used on second-pass retries that already have a lifecycle event).
    /// </summary>
    void EnqueueEndProcessing(DtoMetadataFile metafile);
}
