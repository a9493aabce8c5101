using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace Britevex.Analiza.App.Data.Repositories;

public class PolizaOutboxRepository : RepositoryAnalizaBase<PolizaOutbox>, IPolizaOutboxRepository
{
    public PolizaOutboxRepository(BritevexAnalizaDbContext context)
        : base(context)
    {
    }

    /// <summary>
    /// Pending rows whose NextAttemptAt has come, oldest first, tracked so the drainer's status
    /// changes are saved by Complete.
    /// </summary>
    public async Task<List<PolizaOutbox>> GetClaimablePendingAsync(DateTime now, int take)
    {
        return await _context.PolizaOutbox
            .Where(o => o.Status == PolizaOutboxStatus.Pending && (o.NextAttemptAt == null || o.NextAttemptAt <= now))
            .OrderBy(o => o.Id)
            .Take(take)
            .ToListAsync();
    }
}
