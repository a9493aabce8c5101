/*
 * Three ways to fetch a difference's XML, each returning a success flag with its result.
 */
using Britevex.Analiza.App.Domain.Dtos;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    /// <summary>
    /// Downloads a difference's XML from its presigned URL.
    /// </summary>
    public interface IS3Downloader
    {
        /// <summary>
        /// This form returns the path of a local file.
        /// </summary>
        Task<(bool success, string filePath)> DownloadFromPresignedUrlAsync(DtoSynchronizationDifference diff);
        Task<(bool success, byte[]? bytes)> DownloadBytesAsync(DtoSynchronizationDifference diff);
        /// <summary>
        /// This form also returns an error code and message for a failure.
        /// </summary>
        Task<(bool success, Stream? stream, string? errorCode, string? errorMessage)> DownloadStreamAsync(DtoSynchronizationDifference diff);
    }
}
