/*
 * Provides Sesion rows with the inherited generic repository operations on the shared context,
 * with no extra members.
 */
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Data.Repositories;

public class SesionRepository : RepositoryAnalizaBase<Sesion>, ISesionRepository
{
    public SesionRepository(BritevexAnalizaDbContext context)
        : base(context)
    {
    }
}
