/*
 * Queues the accounting-entry (póliza) batch of a chunk of CFDI UUIDs in the outbox for the drainer.
 */
using Britevex.Analiza.App.Domain.Datalake;
using Britevex.Analiza.App.Domain.Models.Polizas;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IPolizaBatchService
    {
        /// <summary>
        /// Queues the batch of one chunk of datalake CFDIs read by a sweep.
        /// </summary>
        Task<DtoPolizaBatchEncolado> EncolarPolizaBatchAsync(
            IReadOnlyList<CfdiUuidSyncData> chunk,
            string empresaGuid,
            string tenant,
            string license,
            string companyLink,
            TipoPolizaBatch tipo,
            CancellationToken cancellationToken = default);
    }
}
