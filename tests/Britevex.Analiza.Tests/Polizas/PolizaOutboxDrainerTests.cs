/*
 * Tests PolizaOutboxDrainer on outbox rows queued by IPolizaOutboxService, with the POST sent to
 * the local service wrapped by StandInPolizas. EncolarAsync queues a row. DrenarAsync signs in,
 * optionally edits the stored row, runs one drain, and rereads the row in a new scope. The single
 * test follows one row to Sent and another through a failed attempt to Dead.
 */
using System.Text.Json.Nodes;
using Britevex.Analiza.App.Application.Contabilidad;
using Britevex.Analiza.App.Domain;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Models.Polizas;
using Britevex.Analiza.Tests.Cloud;
using Britevex.Analiza.Tests.Support;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.Tests.Polizas;

/// <summary>The PolizaOutboxDrainer job on rows the outbox service queued, against the stand-in's POST /api/v1/polizas.</summary>
public class PolizaOutboxDrainerTests : IClassFixture<AppContainerFixture>
{
    private readonly AppContainerFixture _fixture;

    public PolizaOutboxDrainerTests(AppContainerFixture fixture) => _fixture = fixture;

    private async Task<PolizaOutbox> EncolarAsync(StandInPolizas standIn)
    {
        using var scope = _fixture.Services.CreateScope();
        // A one-item envelope built from the StandInPolizas company. HasMore is set to true, and
        // nothing in this test depends on it.
        var envelope = new DtoPolizaBatchEnvelope
        {
            AddCompanyGuid = standIn.Empresa, ProviderId = standIn.ProviderId, HasMore = true,
            SyncCompany = new DtoSyncCompany { Id = Cfdis.License, Name = standIn.Nombre },
            Items = [new DtoPolizaBatchItem { Uuid = Cfdis.NewUuid() }]
        };
        return await scope.ServiceProvider.GetRequiredService<IPolizaOutboxService>()
            .EnqueueAsync(standIn.Empresa, envelope, standIn.Rfc, Cfdis.License, standIn.ProviderId);
    }

    /// <summary>
    /// The optional callback edits the stored row and commits it before the drain starts, which
    /// lets a test make a row due or set its attempt count.
    /// </summary>
    private async Task<PolizaOutbox> DrenarAsync(int id, Action<PolizaOutbox>? antes = null)
    {
        using (var scope = _fixture.Services.CreateScope())
        {
            SignedIn.As(scope.ServiceProvider);
            if (antes != null)
            {
                var unitOfWork = scope.ServiceProvider.GetRequiredService<IUnitOfWorkAnaliza>();
                antes(await unitOfWork.PolizaOutboxRepository.GetByIdAsync(id));
                await unitOfWork.Complete();
            }
            await scope.ServiceProvider.GetRequiredService<PolizaOutboxDrainer>().ExecutePolizaOutboxDrainAsync();
        }
        // A separate scope for the reread, so the returned row is read from storage and not taken
        // from the drain's unit of work.
        using var lectura = _fixture.Services.CreateScope();
        return await lectura.ServiceProvider.GetRequiredService<IUnitOfWorkAnaliza>().PolizaOutboxRepository.GetByIdAsync(id);
    }

    [Fact]
    public async Task Drainer_SendsAPendingRow_BacksOffOnA500_AndMarksItDeadAfterTheLastAttempt()
    {
        using var standIn = new StandInPolizas();

        var enviada = await EncolarAsync(standIn);
        var fila = await DrenarAsync(enviada.Id);
        Assert.Equal(PolizaOutboxStatus.Sent, fila.Status);
        Assert.NotNull(fila.SentAt);
        // A sent row reaches the service exactly once under its batch id.
        var recibido = Assert.Single(await standIn.ReceivedAsync(enviada.BatchId));
        // The tenant, license and company link of the queued row arrive as request data, along
        // with a bearer token built from the signed-in ID token.
        Assert.Equal((standIn.Rfc, Cfdis.License, standIn.ProviderId, "Bearer id-token-de-prueba"),
            (recibido.Tenant, recibido.License, recibido.CompanyLink, recibido.Authorization));
        // The JSON comparison is structural, so spacing and key order may differ between the
        // stored payload and the received body.
        Assert.True(JsonNode.DeepEquals(JsonNode.Parse(enviada.Payload), JsonNode.Parse(recibido.Body.GetRawText())));

        // Every try of the POST answers 500: back to Pending, one attempt, the next one a step of the ladder later
        var fallida = await EncolarAsync(standIn);
        // Sets the service to answer 500 for the next four pólizas POSTs made for this company's
        // RFC.
        await standIn.FailPolizasAsync(500, 4);
        // Captured before the drain, so NextAttemptAt can be bounded on both sides by the same
        // backoff step.
        var antes = DateTime.Now;
        fila = await DrenarAsync(fallida.Id);
        Assert.Equal((PolizaOutboxStatus.Pending, 1), (fila.Status, fila.Attempts));
        Assert.StartsWith("HTTP 500", fila.LastError);
        // After one failed attempt, the wait is POLIZA_OUTBOX_BACKOFF_MINUTES[1], measured from a
        // moment inside the drain window.
        Assert.InRange(fila.NextAttemptAt!.Value, antes.AddMinutes(Constants.POLIZA_OUTBOX_BACKOFF_MINUTES[1]), DateTime.Now.AddMinutes(Constants.POLIZA_OUTBOX_BACKOFF_MINUTES[1]));
        Assert.Empty(await standIn.ReceivedAsync(fallida.BatchId));

        // Its last attempt (the 8th) fails too: Dead, no next attempt
        await standIn.FailPolizasAsync(500, 4);
        // Sets the attempts to one below the maximum and the next attempt one minute in the past,
        // so the row is due now and this failure is its last.
        fila = await DrenarAsync(fallida.Id, f => (f.Attempts, f.NextAttemptAt) = (Constants.POLIZA_OUTBOX_MAX_ATTEMPTS - 1, DateTime.Now.AddMinutes(-1)));
        Assert.Equal((PolizaOutboxStatus.Dead, Constants.POLIZA_OUTBOX_MAX_ATTEMPTS), (fila.Status, fila.Attempts));
        Assert.Null(fila.NextAttemptAt);
    }
}
