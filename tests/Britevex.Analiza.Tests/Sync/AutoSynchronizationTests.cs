/*
 * Runs the automatic synchronization job end to end for each named ADD company, for today's date.
 * One CFDI is placed only in the datalake and one only in ADD. After the job runs, the test checks
 * the newest local Sincronizacion and its document rows. It also checks that the datalake-only
 * CFDI now appears among ADD's emitidos.
 */
using Britevex.Analiza.App.Data;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.Tests.Cloud;
using Britevex.Analiza.Tests.Support;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using static Britevex.Analiza.Tests.Sync.SyncSetup;

namespace Britevex.Analiza.Tests.Sync;

/// <summary>The "AutoSynchronization" job on the ADD company with the selected company's RFC, over the current month, against the stand-in.</summary>
public class AutoSynchronizationTests : IClassFixture<AppContainerFixture>
{
    private readonly AppContainerFixture _app;

    public AutoSynchronizationTests(AppContainerFixture app) => _app = app;

    [Theory]
    [InlineData("Ferretera - v1.1")]
    [InlineData("Empresa Uno de Prueba")]
    public async Task AutoSynchronization_ConciliatesTheMonth_AndCreatesTheDatalakeOnlyCfdisInAdd(string nombre)
    {
        var usuario = await SignInAsync(_app);
        using var scope = _app.Services.CreateScope();
        var empresa = (await scope.ServiceProvider.GetRequiredService<IAddCompaniesService>().GetCompaniesAsync()).Single(c => c.Name == nombre);
        // Setting the selected company's RFC and the signed-in license is how this test aims the
        // automatic run at the company.
        usuario.SelectedCompany = new DtoCompany { Rfc = empresa.Rfc, LicenseId = usuario.IdentidadBritevex.LicenseId };
        var hoy = DateTime.Today;
        var (dlk, soloAdd) = (Cfdis.NewUuid(), Cfdis.NewUuid());
        await EnDatalakeAsync(scope.ServiceProvider, empresa, hoy, [dlk], []);
        await EnAddAsync(scope.ServiceProvider, empresa, hoy, soloAdd);

        await scope.ServiceProvider.GetRequiredService<ISynchronizationJob>().ExecuteAutomaticSynchronizationAsync();

        var db = scope.ServiceProvider.GetRequiredService<BritevexAnalizaDbContext>();
        // Rows are ordered by Id and the last one is taken, so the run from this test is expected
        // to be the newest.
        var sincronizacion = await db.Sincronizaciones.AsNoTracking().OrderBy(s => s.Id).LastAsync();
        Assert.Equal((empresa.CompanyGuid, hoy.Month, hoy.Year, true), (sincronizacion.CompanyGuid, sincronizacion.Month, sincronizacion.Year, sincronizacion.EsAutomatica));
        var filas = await db.SincronizacionDocs.AsNoTracking().Where(d => d.SincronizacionDetalle.SincronizacionId == sincronizacion.Id).ToListAsync();
        // UUIDs are compared without regard to case. The datalake-only CFDI must appear exactly
        // once, marked as synchronized and carrying an ADD GUID.
        var bajado = Assert.Single(filas, f => string.Equals(f.TfdUuid, dlk, StringComparison.OrdinalIgnoreCase));
        Assert.True(bajado.Sistema == "DATALAKE" && bajado.Sincronizado && !string.IsNullOrEmpty(bajado.GuidDocument));
        var faltante = Assert.Single(filas, f => string.Equals(f.TfdUuid, soloAdd, StringComparison.OrdinalIgnoreCase));
        // The ADD-only CFDI is recorded as a difference. Nothing here checks whether it was
        // uploaded.
        Assert.True(faltante.Sistema == "ADD" && faltante.Diferencia);
        var add = scope.ServiceProvider.GetRequiredService<IAddService>();
        add.SetCompany(empresa);
        // The last check reads ADD itself, not the local rows.
        Assert.Contains(dlk, (await add.GetEmitidosAsync(hoy, hoy, null)).Documents.Select(d => d.TfdUuid));
    }
}

