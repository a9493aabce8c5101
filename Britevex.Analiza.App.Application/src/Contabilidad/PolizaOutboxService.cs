/*
 * Turns a built batch envelope into a new outbox row that the drainer will later send. The
 * envelope is serialized to camelCase JSON and stored with a fresh BatchId and item and policy
 * counts. The row starts as Pending with zero attempts, and is added through the repository.
 * EnqueueAsync does not call Complete itself.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Models.Polizas;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Contabilidad;

/// <summary>
/// Encola lotes de pólizas al Outbox continuo (POLIZAS). El drainer (<see cref="IPolizaOutboxDrainer"/>)
/// los entrega sin bloquear: si el envío falla, la fila queda PENDING y se reintenta con backoff.
/// </summary>
public class PolizaOutboxService : IPolizaOutboxService
{
    private readonly IUnitOfWorkAnaliza _unitOfWork;
    private readonly ILogger<PolizaOutboxService> _logger;

    private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase
    };

    public PolizaOutboxService(IUnitOfWorkAnaliza unitOfWork, ILogger<PolizaOutboxService> logger)
    {
        _unitOfWork = unitOfWork;
        _logger = logger;
    }

    public async Task<PolizaOutbox> EnqueueAsync(
        string empresaGuid,
        DtoPolizaBatchEnvelope envelope,
        string tenant,
        string license,
        string companyLink,
        CancellationToken cancellationToken = default)
    {
        // Cancellation is checked only here. After this point, the add runs without the token.
        cancellationToken.ThrowIfCancellationRequested();

        // These are the same camelCase options that SendBatchAsync uses, so queued and direct
        // payloads serialize alike.
        var json = JsonSerializer.Serialize(envelope, _jsonOptions);
        var totalPolizas = envelope.Items.Sum(i => i.Polizas.Count);
        var now = DateTime.Now;

        // NextAttemptAt equals the creation time, so the row is already due. Attempts starts at 0,
        // so the drainer's first failure makes it 1. TotalUuids counts envelope items only.
        var entry = new PolizaOutbox
        {
            BatchId = Guid.NewGuid().ToString(),
            EmpresaGuid = empresaGuid,
            Tenant = tenant,
            License = license,
            CompanyLink = companyLink,
            Payload = json,
            TotalUuids = envelope.Items.Count,
            TotalPolizas = totalPolizas,
            Status = PolizaOutboxStatus.Pending,
            Attempts = 0,
            NextAttemptAt = now,
            CreatedAt = now
        };

        await _unitOfWork.PolizaOutboxRepository.AddAsync(entry);

        _logger.LogInformation(
            "[POLIZA_OUTBOX] Lote encolado. BatchId: {BatchId}, Empresa: {Empresa}, UUIDs: {Uuids}, Pólizas: {Polizas}, CompanyLink: {Link}",
            entry.BatchId, empresaGuid, entry.TotalUuids, entry.TotalPolizas, companyLink);

        return entry;
    }
}
