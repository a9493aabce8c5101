using Britevex.Analiza.App.Domain.Abstractions;

namespace Britevex.Analiza.App.Application.Synchronization;

public interface IZipAggregationService
{
    /// <summary>
    /// Fusiona múltiples ZIPs en un nuevo ZIP en memoria (MemoryStream).
    /// </summary>
    /// <param name="zipStreams">Colección de streams de ZIPs a fusionar.</param>
    /// <param name="cancellationToken">Token de cancelación.</param>
    /// <returns>Stream del ZIP fusionado.</returns>
    Task<Stream> MergeZipsAsync(IEnumerable<Stream> zipStreams, CancellationToken cancellationToken = default);

    /// <summary>
    /// Descarga chunks en paralelo y los fusiona en un ZIP único.
    /// </summary>
    /// <param name="addDocumentService">Servicio de descarga de documentos.</param>
    /// <param name="guidEmpresa">Identificador de la empresa.</param>
    /// <param name="chunks">Lista de chunks, cada chunk es una lista de IDs.</param>
    /// <param name="parallelism">Número máximo de descargas paralelas.</param>
    /// <param name="cancellationToken">Token de cancelación.</param>
    /// <returns>Tupla con el stream del ZIP fusionado y la lista de fallos.</returns>
    Task<(Stream MergedStream, List<string> FailedChunks)> DownloadAndMergeChunksAsync(
        IAddDocumentService addDocumentService,
        string guidEmpresa,
        List<List<string>> chunks,
        int parallelism = 5,
        CancellationToken cancellationToken = default);
}
