/*
 * Repository contract for SincronizacionDetalle that adds one call taking a whole list of details,
 * with optional cancellation.
 */
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Domain.Abstractions.Data
{
    public interface ISincronizacionDetalleRepository : IAsyncRepository<SincronizacionDetalle>
    {
        Task AddBatchWithYieldAsync(List<SincronizacionDetalle> detalles, CancellationToken cancellationToken = default);
    }
}
