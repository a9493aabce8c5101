using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Domain.Abstractions.Data
{
    public interface IPolizaOutboxRepository : IAsyncRepository<PolizaOutbox>
    {
        /// <summary>
        /// Pending rows whose next attempt is due at <paramref name="now"/>, at most <paramref name="take"/>.
        /// </summary>
        Task<List<PolizaOutbox>> GetClaimablePendingAsync(DateTime now, int take);
    }
}
