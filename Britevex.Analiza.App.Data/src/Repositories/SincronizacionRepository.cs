/*
 * Repository for Sincronizacion entities whose behaviour is all inherited from
 * RepositoryAnalizaBase.
 */
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Data.Repositories;

public class SincronizacionRepository : RepositoryAnalizaBase<Sincronizacion>, ISincronizacionRepository
{
    /// <summary>
    /// The context is passed unchanged to the base constructor.
    /// </summary>
    public SincronizacionRepository(BritevexAnalizaDbContext context)
        : base(context)
    {
    }
}
