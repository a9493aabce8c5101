/*
 * Contract that records each company's póliza discovery batches, with their input UUIDs, queued
 * flag and more-pending flag, and later reports them for that company.
 */
using Britevex.Analiza.App.Domain.Models.Polizas;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IPolizaCoberturaTracker
    {
        void RegistrarLote(string empresaGuid, IReadOnlyList<string> uuidsEntrada, DtoPolizaDescubrimiento lote, bool encolado, bool hasMore);

        Task ReportarAsync(string empresaGuid, string? nombreEmpresa = null, CancellationToken cancellationToken = default);
    }
}
