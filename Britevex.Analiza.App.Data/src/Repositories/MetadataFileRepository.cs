/*
 * Gives MetadataFile the generic repository operations over the shared context, without adding
 * queries.
 */
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Data.Repositories;

public class MetadataFileRepository : RepositoryAnalizaBase<MetadataFile>, IMetadataFileRepository
{
    public MetadataFileRepository(BritevexAnalizaDbContext context)
        : base(context)
    {
    }
}
