/*
 * Reads and writes CfdiSyncCursor rows on the shared context, and adds one lookup that finds a
 * company's cursor for a single sync direction.
 */
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Datalake;
using Britevex.Analiza.App.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace Britevex.Analiza.App.Data.Repositories;

public class CfdiSyncCursorRepository : RepositoryAnalizaBase<CfdiSyncCursor>, ICfdiSyncCursorRepository
{
    public CfdiSyncCursorRepository(BritevexAnalizaDbContext context)
        : base(context)
    {
    }

    public async Task<CfdiSyncCursor?> GetByEmpresaDireccionAsync(string empresaGuid, CfdiSyncDirection direccion)
    {
        // Returns null when no row has both the company and the direction; no order is applied.
        return await _context.CfdiSyncCursor
            .FirstOrDefaultAsync(c => c.EmpresaGuid == empresaGuid && c.Direccion == direccion);
    }
}
