using Britevex.Analiza.App.Domain.Models.Polizas;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    /// <summary>
    /// Decides which pólizas go with each UUID; Nombre names the mode in the logs.
    /// </summary>
    public interface IPolizaDiscoveryStrategy
    {
        string Nombre { get; }

        Task<DtoPolizaDescubrimiento> DescubrirAsync(string empresaGuid, IReadOnlyList<string> uuids, CancellationToken cancellationToken = default);
    }
}
