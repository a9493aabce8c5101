using Britevex.Analiza.App.Domain.Datalake;

namespace Britevex.Analiza.App.Application.Contabilidad;

public partial class CfdiSyncService
{
    /// <summary>
    /// Parte la página en chunks de <paramref name="batchSize"/> en el orden del Datalake; el último puede ser menor.
    /// </summary>
    private static List<CfdiUuidSyncData[]> PaginarEnChunks(IReadOnlyList<CfdiUuidSyncData> items, int batchSize)
        => items.Chunk(batchSize).ToList();
}
