/*
 * Runs the pending-sync worker, the company synchronization job and the manual reconciliation
 * service through the fixture's container against the local test server. CFDIs are seeded in ADD
 * and the datalake through SyncSetup. Each test uses its own day from Dia, fresh UUIDs and its own
 * job. It then checks the job as the server reports it, the local SincronizacionDocs rows and what
 * ADD holds. WorkerAsync runs one worker pass, and FilasAsync and EnAddVivoAsync read back the
 * outcome.
 */
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Britevex.Analiza.App.Data;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.Tests.Cloud;
using Britevex.Analiza.Tests.Support;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using static Britevex.Analiza.Tests.Sync.SyncSetup;

namespace Britevex.Analiza.Tests.Sync;

/// <summary>
/// The synchronization jobs through the container as the App builds it, against the stand-in server.
/// One class, so the worker runs never overlap.
/// </summary>
public class SynchronizationTests : IClassFixture<AppContainerFixture>
{
    private readonly AppContainerFixture _app;

    public SynchronizationTests(AppContainerFixture app) => _app = app;

    /// <summary>
    /// Each pass gets its own scope, so scoped services are not shared between passes or with the
    /// test's own scope.
    /// </summary>
    private async Task WorkerAsync()
    {
        using var scope = _app.Services.CreateScope();
        await scope.ServiceProvider.GetRequiredService<IPendingSyncJobsWorker>().ExecuteAsync();
    }

    private async Task<List<SincronizacionDocs>> FilasAsync(Func<Sincronizacion, bool> sincronizacion)
    {
        using var scope = _app.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<BritevexAnalizaDbContext>();
        // The filter is a delegate, so it runs in memory over every Sincronizacion loaded. Last()
        // takes the final match in the order the query returns and throws if nothing matches.
        var id = db.Sincronizaciones.AsNoTracking().AsEnumerable().Where(sincronizacion).Select(s => s.Id).Last();
        // Include loads SincronizacionDetalle along with each row.
        return await db.SincronizacionDocs.AsNoTracking().Include(d => d.SincronizacionDetalle)
            .Where(d => d.SincronizacionDetalle.SincronizacionId == id).ToListAsync();
    }

    // ADD as it stands: "vigentes | cancelados" emitidos of the day
    private static async Task<string> EnAddVivoAsync(IServiceProvider services, DtoAddCompany empresa, DateTime dia)
    {
        // SetCompany changes the company of the IAddService instance from the caller's scope for
        // its later calls.
        var add = services.GetRequiredService<IAddService>();
        add.SetCompany(empresa);
        // Produces, for example, "A,B | C": the vigentes sorted and comma-joined, then the
        // cancelled ones in the order ADD returns them.
        return string.Join(",", (await add.GetEmitidosAsync(dia, dia, null)).Documents.Select(d => d.TfdUuid).Order())
            + " | " + string.Join(",", (await add.GetCanceladosEmitidosAsync(dia, dia, null)).Documents.Select(d => d.TfdUuid));
    }

    [Fact]
    public async Task CompanySynchronization_SendsTheAddCompaniesToTheCloud()
    {
        await SignInAsync(_app);
        // The server's record is first overwritten with an empty list and the marker "antes", so
        // the check below shows the job sent a new payload.
        using var http = new HttpClient();
        (await http.PostAsJsonAsync($"{StandIn}api/v1/Add/companies-synchronization", new { companies = Array.Empty<object>(), macAddress = "antes" })).EnsureSuccessStatusCode();
        using var scope = _app.Services.CreateScope();

        await scope.ServiceProvider.GetRequiredService<ICompanySynchronizationJob>().ExecuteCompaniesSynchronizationAsync();

        var recibido = await http.GetFromJsonAsync<JsonObject>($"{StandIn}test/companies-synchronization");
        Assert.NotEqual("antes", (string)recibido["macAddress"]);
        // Keys are compared ignoring case.
        var enviadas = recibido["companies"].AsArray().ToDictionary(c => (string)c["companyGuid"], c => (string)c["rfc"], StringComparer.OrdinalIgnoreCase);
        // Every ADD company must appear with its own RFC. Extra entries would not fail the test.
        foreach (var empresa in await scope.ServiceProvider.GetRequiredService<IAddCompaniesService>().GetCompaniesAsync())
            Assert.Equal(empresa.Rfc, enviadas[empresa.CompanyGuid]);
    }

    [Fact]
    public async Task SyncJob_Created_ConciliatesLocally_ThenReady_DownloadsIntoAddUploadsFromAddAndCompletes()
    {
        var usuario = await SignInAsync(_app);
        using var scope = _app.Services.CreateScope();
        var empresa = await EmpresaAsync(scope.ServiceProvider);
        var dia = Dia(0);
        var (dlk1, dlk2, cancelado, soloAdd) = (Cfdis.NewUuid(), Cfdis.NewUuid(), Cfdis.NewUuid(), Cfdis.NewUuid());
        await EnDatalakeAsync(scope.ServiceProvider, empresa, dia, [dlk1, dlk2], [cancelado]);
        await EnAddAsync(scope.ServiceProvider, empresa, dia, soloAdd);
        // The job is created at the server with status CREATED for this company, day and license.
        var jobId = await CrearJobAsync(empresa.CompanyGuid, empresa.Rfc, usuario.IdentidadBritevex.LicenseId, dia);

        // CREATED: local conciliation; its differences and totals go to the job, which turns READY
        await WorkerAsync();
        var job = await JobAsync(scope.ServiceProvider, jobId);
        Assert.Equal("READY", (string)job["status"]);
        var diferencias = job["differences"].AsArray().ToDictionary(d => (string)d["uuid"], d => ((string)d["sistema"], (bool)d["vigente"]));
        Assert.Equal(new Dictionary<string, (string, bool)>
        {
            [dlk1] = ("DATALAKE", true), [dlk2] = ("DATALAKE", true), [cancelado] = ("DATALAKE", false), [soloAdd] = ("ADD", true)
        }, diferencias);
        // 4 differences in total: 3 ingresos on the datalake side (dlk1, dlk2 and the cancelled
        // one) and 1 in ADD (soloAdd).
        Assert.Equal((4, 3, 1), ((int)job["summary"]["totalDiferencias"], (int)job["summary"]["datalakeIngresos"], (int)job["summary"]["addIngresos"]));
        // The local rows are found through IdSincronizacionAnaliza, which holds the job id as a
        // string.
        Assert.Equal(4, (await FilasAsync(s => s.IdSincronizacionAnaliza == jobId.ToString())).Count(d => d.Diferencia));

        // READY: the datalake-only XML into ADD (the cancelled one cancelled there; one already put there meanwhile keeps its GUID),
        // the ADD-only one up to the cloud
        var guidPrevio = await EnAddAsync(scope.ServiceProvider, empresa, dia, dlk2);
        // Second pass, with the job now READY.
        await WorkerAsync();
        job = await JobAsync(scope.ServiceProvider, jobId);
        Assert.Equal("COMPLETED", (string)job["status"]);
        var progreso = job["differences"].AsArray().ToDictionary(d => (string)d["uuid"], d => (string)d["status"]);
        // soloAdd stays PENDING at the server, yet its local row is still expected to be
        // Sincronizado below.
        Assert.Equal(new Dictionary<string, string> { [dlk1] = "SUCCESS", [dlk2] = "SUCCESS", [cancelado] = "SUCCESS", [soloAdd] = "PENDING" }, progreso);
        Assert.True((bool)job["summaryVerification"]["coincide"]);

        // ADD now lists dlk1, dlk2 and soloAdd as vigentes and the cancelled one as cancelled,
        // each only once.
        Assert.Equal(string.Join(",", new[] { dlk1, dlk2, soloAdd }.Order()) + " | " + cancelado, await EnAddVivoAsync(scope.ServiceProvider, empresa, dia));
        var filas = (await FilasAsync(s => s.IdSincronizacionAnaliza == jobId.ToString())).Where(d => d.Diferencia).ToList();
        Assert.All(filas, f => Assert.True(f.Sincronizado, f.TfdUuid));
        Assert.All(filas.Where(f => f.Sistema == "DATALAKE"), f => Assert.False(string.IsNullOrEmpty(f.GuidDocument)));
        // dlk2 was put into ADD between the two passes, and its row keeps that existing GUID.
        Assert.Equal(guidPrevio, filas.Single(f => f.TfdUuid == dlk2).GuidDocument, StringComparer.OrdinalIgnoreCase);
        // The uploaded ADD-only row gets a non-empty IdArchivoCargado, the same value reported to
        // the server.
        Assert.NotEqual(Guid.Empty.ToString(), Assert.Single(filas, f => f.Sistema == "ADD").IdArchivoCargado);
        Assert.Equal((string)job["differences"].AsArray().Single(d => (string)d["uuid"] == soloAdd)["idArchivoCargado"], filas.Single(f => f.Sistema == "ADD").IdArchivoCargado);
    }

    [Fact]
    public async Task SyncJob_ReadyForACompanyAddLacks_Fails()
    {
        var usuario = await SignInAsync(_app);
        // A fresh upper-case GUID and a new RFC name a company the local ADD does not have, and
        // the job starts directly as READY.
        var jobId = await CrearJobAsync(Guid.NewGuid().ToString().ToUpperInvariant(), Cfdis.NewRfc(), usuario.IdentidadBritevex.LicenseId, Dia(1), "READY");

        await WorkerAsync();

        using var scope = _app.Services.CreateScope();
        var job = await JobAsync(scope.ServiceProvider, jobId);
        Assert.Equal("FAILED", (string)job["status"]);
        // The reason is matched in part, so this check depends on the worker's Spanish message.
        Assert.Contains("no está disponible en este Desktop", (string)job["reason"]);
    }

    [Fact]
    public async Task ManualReconciliation_CreatesTheDatalakeOnlyCfdisInAdd_CancelsThere_AndMarksTheLocalRows()
    {
        var usuario = await SignInAsync(_app);
        using var scope = _app.Services.CreateScope();
        var empresa = await EmpresaAsync(scope.ServiceProvider);
        var dia = Dia(2);
        var (dlk, cancelado, soloAdd) = (Cfdis.NewUuid(), Cfdis.NewUuid(), Cfdis.NewUuid());
        await EnDatalakeAsync(scope.ServiceProvider, empresa, dia, [dlk], [cancelado]);
        await EnAddAsync(scope.ServiceProvider, empresa, dia, soloAdd);
        var sync = scope.ServiceProvider.GetRequiredService<ISynchronizationService>();
        // The company is set on the service before any of the calls below.
        sync.SetAddCompany(empresa);

        // The manual path chains these steps: conciliation, UpdateDiferences, the summary, sending
        // it to the server, one UpdateAddFileAsync per datalake-only difference, and then the
        // cancel-status update.
        var sincronizacion = await sync.SynchronizeAsync(dia, dia, rfc: empresa.Rfc);
        Assert.True(await sync.UpdateDiferences(sincronizacion.Id));
        var summary = await sync.GetSincronizacionSummaryByIdAsync(sincronizacion.Id);
        var respuesta = await sync.SendSynchronizationAsync(summary, empresa.Rfc, usuario.IdentidadBritevex.LicenseId);
        var porBajar = DtoSynchronizationDifference.FromSyncronizationDiff(summary, respuesta);
        // Only the two datalake-only UUIDs come back to be downloaded. They are upper-cased and
        // sorted before comparison.
        Assert.Equal(new[] { dlk, cancelado }.Order(), porBajar.Select(d => d.Uuid.ToUpperInvariant()).Order());
        foreach (var diferencia in porBajar)
            Assert.True((await sync.UpdateAddFileAsync(diferencia)).success);
        var cancelacion = await sync.UpdateCancelStatusAsync(sincronizacion.Id, empresa.CompanyGuid, empresa.Rfc, dia, dia);

        Assert.True(cancelacion.AllUpdated);
        // ADD now lists dlk and soloAdd as vigentes and the cancelled one as cancelled.
        Assert.Equal(string.Join(",", new[] { dlk, soloAdd }.Order()) + " | " + cancelado, await EnAddVivoAsync(scope.ServiceProvider, empresa, dia));
        var filas = (await FilasAsync(s => s.Id == sincronizacion.Id)).Where(d => d.Sistema == "DATALAKE").ToList();
        Assert.Equal(new[] { dlk, cancelado }.Order(), filas.Select(f => f.TfdUuid).Order());
        Assert.All(filas, f => Assert.True(f.Sincronizado && !string.IsNullOrEmpty(f.GuidDocument), f.TfdUuid));

        // A new run finds only the ADD-only CFDI missing on the other side (this path uploads nothing)
        var otra = await sync.SynchronizeAsync(dia, dia, rfc: empresa.Rfc);
        await sync.UpdateDiferences(otra.Id);
        // The predicate form of Single also fails if dlk or the cancelled one were still counted
        // as differences.
        Assert.Equal(soloAdd, Assert.Single(await FilasAsync(s => s.Id == otra.Id), d => d.Diferencia).TfdUuid);
    }
}
