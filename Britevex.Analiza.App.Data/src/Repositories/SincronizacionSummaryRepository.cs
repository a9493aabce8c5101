/*
 * Repository for SincronizacionSummary entities, where the base class supplies every member that
 * ISincronizacionSummaryRepository requires.
 */
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Data.Repositories;

public class SincronizacionSummaryRepository : RepositoryAnalizaBase<SincronizacionSummary>, ISincronizacionSummaryRepository
{
    /// <summary>
    /// The constructor adds no logic of its own and passes the context unchanged to the base.
    /// </summary>
    public SincronizacionSummaryRepository(BritevexAnalizaDbContext context)
        : base(context)
    {
    }
}
