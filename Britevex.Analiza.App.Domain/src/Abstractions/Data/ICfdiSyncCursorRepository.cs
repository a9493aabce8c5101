using Britevex.Analiza.App.Domain.Datalake;
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Domain.Abstractions.Data
{
    public interface ICfdiSyncCursorRepository : IAsyncRepository<CfdiSyncCursor>
    {
        /// <summary>
        /// The one cursor of a company in a direction, or null when none was stored yet.
        /// </summary>
        Task<CfdiSyncCursor?> GetByEmpresaDireccionAsync(string empresaGuid, CfdiSyncDirection direccion);
    }
}
