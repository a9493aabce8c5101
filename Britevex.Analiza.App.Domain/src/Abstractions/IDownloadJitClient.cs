using Britevex.Analiza.App.Domain.Dtos;

namespace Britevex.Analiza.App.Domain.Abstractions;

/// <summary>
/// Cliente para la comunicación JIT con Britevex XML en Línea.
/// Inicia sesiones de descarga, pagina batches y reporta progreso.
/// </summary>
public interface IDownloadJitClient
{
    /// <summary>
    /// Crea una sesión de descarga en XML en Línea
    /// </summary>
    Task<DownloadInitResponse> InitDownloadSessionAsync(
        string jobId,
        DownloadInitRequest request,
        string? rfc,
        string? licenseId);

    /// <summary>
    /// Obtiene el siguiente batch de documentos
    /// </summary>
    Task<DownloadBatchResponse> GetNextBatchAsync(
        string requestId,
        long lastId,
        int pageSize,
        string? rfc,
        string? licenseId);

    /// <summary>
    /// Obtiene sesiones pendientes en XML en Línea
    /// </summary>
    Task<List<DownloadPendingResponse>> GetPendingSessionsAsync(
        string? jobId,
        string? rfc,
        string? licenseId);
}
