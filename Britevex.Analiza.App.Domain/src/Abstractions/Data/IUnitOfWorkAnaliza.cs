/*
 * One database context shared by the typed repositories; Complete saves the changes of all of them
 * and returns the affected row count, or -1 when saving failed.
 */
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Domain.Abstractions.Data
{
    public interface IUnitOfWorkAnaliza : IDisposable
    {
        ISesionRepository SesionRepository { get; }
        IMetadataFileRepository MetadataFileRepository { get; }
        IIntegrationFileRepository IntegrationFileRepository { get; }
        ISincronizacionRepository SincronizacionRepository { get; }
        ISincronizacionDocsRepository SincronizacionDocsRepository { get; }
        ISincronizacionDetalleRepository SincronizacionDetalleRepository { get; }
        ISincronizacionSummaryRepository SincronizacionSummaryRepository { get; }
        ILastFilesUploadedRepository LastFilesUploadedRepository { get; }
        ILastUploadExecutionSummaryRepository LastUploadExecutionSummaryRepository { get; }
        IPolizaOutboxRepository PolizaOutboxRepository { get; }
        ICfdiSyncCursorRepository CfdiSyncCursorRepository { get; }

        Task<int> Complete();

        IAsyncRepository<TEntity> Repository<TEntity>() where TEntity : EntityBase;
    }
}
