/*
 * Builds the accounting-entry (póliza) batch of a set of CFDI UUIDs and sends it straight to the
 * API or leaves it in the outbox for the drainer.
 */
using Britevex.Analiza.App.Domain.Datalake;
using Britevex.Analiza.App.Domain.Models.Polizas;

namespace Britevex.Analiza.App.Domain.Abstractions
{
    public interface IPolizaBatchService
    {
        Task<List<DtoPolizaBatchItem>> BuildBatchAsync(
            string empresaGuid,
            IEnumerable<string> uuids,
            CancellationToken cancellationToken = default);

        Task<HttpResponseMessage> SendBatchAsync(
            string empresaGuid,
            List<string> uuids,
            string tenant,
            string license,
            string companyLink,
            bool hasMore = true,
            CancellationToken cancellationToken = default);

        Task<DtoPolizaBatchEncolado> BuildAndEnqueueAsync(
            string empresaGuid,
            List<string> uuids,
            string tenant,
            string license,
            string companyLink,
            bool hasMore,
            CancellationToken cancellationToken = default);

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
