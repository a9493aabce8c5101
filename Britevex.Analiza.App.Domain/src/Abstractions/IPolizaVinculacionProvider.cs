using Britevex.Analiza.App.Domain.Models.Polizas;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    /// <summary>
    /// The link of an ADD company with its sync-side company and provider.
    /// </summary>
    public interface IPolizaVinculacionProvider
    {
        Task<DtoPolizaVinculacion> GetAsync(string empresaGuid, CancellationToken cancellationToken = default);
    }
}
