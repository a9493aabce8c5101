/*
 * Gives IntegrationFile the generic repository's reads and writes on the shared context, with no
 * queries of its own.
 */
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Data.Repositories;

public class IntegrationFileRepository : RepositoryAnalizaBase<IntegrationFile>, IIntegrationFileRepository
{
    public IntegrationFileRepository(BritevexAnalizaDbContext context)
        : base(context)
    {
    }
}
