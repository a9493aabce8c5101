/*
 * Contract that queues a company's póliza batch envelope, with its tenant, license and company
 * link, and returns the stored PolizaOutbox row.
 */
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Models.Polizas;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IPolizaOutboxService
    {
        Task<PolizaOutbox> EnqueueAsync(
            string empresaGuid,
            DtoPolizaBatchEnvelope envelope,
            string tenant,
            string license,
            string companyLink,
            CancellationToken cancellationToken = default);
    }
}
