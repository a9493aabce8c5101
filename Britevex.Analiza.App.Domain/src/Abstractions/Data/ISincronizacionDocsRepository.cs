/*
 * Extends the generic SincronizacionDocs repository with reads and updates scoped to one
 * synchronization by its integer id, and adds a lookup by UUID.
 */
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Enumerations;

namespace Britevex.Analiza.App.Domain.Abstractions.Data
{
    public interface ISincronizacionDocsRepository : IAsyncRepository<SincronizacionDocs>
    {
        Task<List<SincronizacionDocs>> GetDiferencesAsync(int sincronizacionId, CancellationToken cancellationToken = default);

        Task<List<DtoSimpleDoc>> GetDiferencesProjectionAsync(int sincronizacionId, CancellationToken cancellationToken = default);

        Task<List<SincronizacionDocs>> GetSincronizacionDocsAsync(int sincronizacionId, TipoComprobante tipoComprobante, CancellationToken cancellationToken = default);

        Task<bool> UpdateDiferencesAsync(int sincronizacionId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Three members take no CancellationToken: this one, HasDocsAsync and
        /// UpdateIdArchivoCargadoAsync.
        /// </summary>
        Task<IEnumerable<SincronizacionDocs>> GetCanceledDocumentsAsync(int sincronizacionId);

        /// <summary>
        /// The nullable result allows for a UUID that matches no document.
        /// </summary>
        Task<SincronizacionDocs?> GetByUuidAsync(string uuid, CancellationToken cancellationToken = default);

        Task<bool> HasDocsAsync(int sincronizacionId);

        Task UpdateIdArchivoCargadoAsync(int sincronizacionId, List<string> uuids, string idArchivoCargado);
    }
}
