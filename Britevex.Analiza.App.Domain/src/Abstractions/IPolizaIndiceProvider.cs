/*
 * Contract that gets one company's PolizaIndice, asynchronously and with optional cancellation.
 */
using Britevex.Analiza.App.Domain.Models.Polizas;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IPolizaIndiceProvider
    {
        Task<PolizaIndice> ObtenerAsync(string empresaGuid, CancellationToken cancellationToken = default);
    }
}
