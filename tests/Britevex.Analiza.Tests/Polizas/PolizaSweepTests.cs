/*
 * Tests PolizaSweepOrchestrator on a company linked through StandInPolizas. Each test loads CFDIs
 * into the datalake and some into the ADD, runs one sweep in a signed-in scope, and then reads the
 * company's outbox rows, ordered by id, together with its Emitidos and Recibidos sync cursors
 * (EstadoAsync). The first test checks chunking, póliza attachment and cursor advance. The second
 * checks that an unreadable ADD reference holds the whole batch back.
 */
using System.Text.Json;
using Britevex.Analiza.App.Application.Contabilidad;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Datalake;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.Tests.Cloud;
using Britevex.Analiza.Tests.Support;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.Tests.Polizas;

/// <summary>The PolizaSweep job over a company linked for pólizas: datalake CFDIs of 2021, some in the ADD, one with a póliza.</summary>
public class PolizaSweepTests : IClassFixture<AppContainerFixture>
{
    private readonly AppContainerFixture _fixture;

    public PolizaSweepTests(AppContainerFixture fixture) => _fixture = fixture;

    private async Task SweepAsync()
    {
        using var scope = _fixture.Services.CreateScope();
        SignedIn.As(scope.ServiceProvider);
        await scope.ServiceProvider.GetRequiredService<PolizaSweepOrchestrator>().EjecutarAsync(CancellationToken.None);
    }

    private async Task<(List<PolizaOutbox> Filas, CfdiSyncCursor? Emitidos, CfdiSyncCursor? Recibidos)> EstadoAsync(string empresa)
    {
        using var scope = _fixture.Services.CreateScope();
        var unitOfWork = scope.ServiceProvider.GetRequiredService<IUnitOfWorkAnaliza>();
        // Ordering by id gives the rows in the order the sweep queued them, which the index-based
        // assertions rely on.
        var filas = await unitOfWork.PolizaOutboxRepository.GetAsync(o => o.EmpresaGuid == empresa, q => q.OrderBy(o => o.Id));
        return (filas.ToList(),
            await unitOfWork.CfdiSyncCursorRepository.GetByEmpresaDireccionAsync(empresa, CfdiSyncDirection.Emitidos),
            await unitOfWork.CfdiSyncCursorRepository.GetByEmpresaDireccionAsync(empresa, CfdiSyncDirection.Recibidos));
    }

    [Fact]
    public async Task Sweep_QueuesOneOutboxRowPerChunk_AdvancesTheCursor_AndQueuesNothingWhenNothingIsNew()
    {
        using var standIn = new StandInPolizas();
        await standIn.LinkAsync();
        // 150 issued CFDIs one hour apart from 1 Feb 2021, so the last one is dated 1 Feb + 149 h,
        // 7 Feb 05:00.
        var emitidos = Enumerable.Range(0, 150).Select(i => (Uuid: Cfdis.NewUuid(), Fecha: new DateTime(2021, 2, 1).AddHours(i))).ToList();
        var (recibido, fechaRecibido) = (Cfdis.NewUuid(), new DateTime(2021, 7, 15, 9, 0, 0));
        // The received CFDI has the company's RFC as receiver and comes last in xmls.
        var xmls = emitidos.Select(e => (e.Uuid, Xml: Cfdis.Xml(e.Uuid, standIn.Rfc, "XAXX010101000", e.Fecha)))
            .Append((Uuid: recibido, Xml: Cfdis.Xml(recibido, "EKU9003173C9", standIn.Rfc, fechaRecibido))).ToList();
        await standIn.ToDatalakeAsync(xmls);
        // In the ADD: the first emitido with a póliza, the 121st without one
        var conPoliza = await standIn.ToAddAsync(xmls[0].Uuid, xmls[0].Xml);
        // Index 120 falls in the second chunk of 100 (indices 100 to 149). It is in the ADD but
        // has no póliza.
        await standIn.ToAddAsync(xmls[120].Uuid, xmls[120].Xml);
        var guidPoliza = await standIn.AttachPolizaAsync(conPoliza, new DateTime(2021, 2, 28));

        await SweepAsync();

        var (filas, cursorEmitidos, cursorRecibidos) = await EstadoAsync(standIn.Empresa);
        // 150 issued CFDIs split into rows of 100 and 50, followed by one row for the single
        // received CFDI.
        Assert.Equal([100, 50, 1], filas.Select(f => f.TotalUuids));
        Assert.All(filas, f =>
        {
            Assert.Equal(PolizaOutboxStatus.Pending, f.Status);
            Assert.Equal((standIn.Rfc, Cfdis.License, standIn.ProviderId), (f.Tenant, f.License, f.CompanyLink));
        });
        // Only the first row counts a póliza. Being in the ADD without one, as xmls[120] is,
        // counts zero.
        Assert.Equal([1, 0, 0], filas.Select(f => f.TotalPolizas));

        var payload = JsonDocument.Parse(filas[0].Payload).RootElement;
        Assert.Equal(standIn.Empresa, payload.GetProperty("addCompanyGuid").GetString());
        Assert.Equal(standIn.ProviderId, payload.GetProperty("providerId").GetString());
        Assert.True(payload.GetProperty("hasMore").GetBoolean());
        Assert.Equal(Cfdis.License, payload.GetProperty("syncCompany").GetProperty("id").GetString());
        Assert.Equal(standIn.Nombre, payload.GetProperty("syncCompany").GetProperty("name").GetString());
        var items = payload.GetProperty("items").EnumerateArray().ToList();
        // The first payload lists the first 100 issued UUIDs in date order.
        Assert.Equal(emitidos.Take(100).Select(e => e.Uuid), items.Select(i => i.GetProperty("uuid").GetString()));
        var poliza = Assert.Single(items[0].GetProperty("polizas").EnumerateArray());
        // The item's póliza carries the GUID that AttachPolizaAsync returned.
        Assert.Equal(guidPoliza, poliza.GetProperty("guidrelacionado").GetString());
        Assert.All(items.Skip(1), i => Assert.Empty(i.GetProperty("polizas").EnumerateArray()));
        Assert.Equal(recibido, JsonDocument.Parse(filas[2].Payload).RootElement.GetProperty("items")[0].GetProperty("uuid").GetString());

        // Each cursor ends at the date of the last CFDI swept in its direction: 7 Feb 05:00 for
        // issued and 15 Jul 09:00 for received.
        Assert.Equal(emitidos[^1].Fecha, cursorEmitidos!.ClFecha);
        Assert.Equal(fechaRecibido, cursorRecibidos!.ClFecha);

        // Nothing new in the datalake: nothing queued, the cursors stay
        await SweepAsync();
        var segunda = await EstadoAsync(standIn.Empresa);
        // Same row ids as before, so the second sweep queued no new rows.
        Assert.Equal(filas.Select(f => f.Id), segunda.Filas.Select(f => f.Id));
        Assert.Equal(emitidos[^1].Fecha, segunda.Emitidos!.ClFecha);
    }

    [Fact]
    public async Task Sweep_KeepsABatchWithAnIndeterminateUuidOutOfTheOutbox_AndTheCursorWhereItWas()
    {
        using var standIn = new StandInPolizas();
        await standIn.LinkAsync();
        // Three issued CFDIs dated 1, 2 and 3 March 2021.
        var xmls = Enumerable.Range(1, 3).Select(dia => (Uuid: Cfdis.NewUuid(), Dia: dia))
            .Select(c => (c.Uuid, Xml: Cfdis.Xml(c.Uuid, standIn.Rfc, "XAXX010101000", new DateTime(2021, 3, c.Dia)))).ToList();
        await standIn.ToDatalakeAsync(xmls);
        var enAdd = new List<string>();
        // The first two go into the ADD, each with a póliza dated 31 March. The third stays only
        // in the datalake.
        foreach (var (uuid, xml) in xmls.Take(2))
        {
            enAdd.Add(await standIn.ToAddAsync(uuid, xml));
            await standIn.AttachPolizaAsync(enAdd[^1], new DateTime(2021, 3, 31));
        }
        // The second one's accounting references can't be read from the ADD
        await standIn.FailReferenciasAsync(enAdd[1]);

        await SweepAsync();

        var (filas, cursorEmitidos, _) = await EstadoAsync(standIn.Empresa);
        // One unreadable reference keeps all three CFDIs out of the outbox, not only the failing
        // one.
        Assert.Empty(filas);
        // The Emitidos cursor exists, but its date is still null, so the next sweep starts from
        // the beginning again.
        Assert.Null(cursorEmitidos!.ClFecha);
    }
}
