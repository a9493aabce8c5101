/*
 * Seeds one synchronization with detail rows from two systems, DATALAKE and ADD, and checks the
 * summary view and the docs repository against SQLite. Each Detalle stamps its documents with its
 * system, tipo and vigencia and fills the matching count column. One test reads per-system counts
 * and differences from the summary view. The other marks UUIDs present on only one side and checks
 * the reads that follow those marks.
 */
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Enumerations;

namespace Britevex.Analiza.Tests.Data;

public class SincronizacionTests
{
    /// <summary>
    /// The count column for the given tipo equals the number of docs, and the other two stay 0.
    /// Each doc gets Sistema, TipoComprobante and Vigente copied from the detail, so a doc always
    /// agrees with its detail.
    /// </summary>
    private static SincronizacionDetalle Detalle(Sincronizacion sync, string sistema, bool emitido, bool vigente, string tipo, params SincronizacionDocs[] docs) => new()
    {
        Sincronizacion = sync,
        Sistema = sistema,
        EsEmitido = emitido,
        EsVigente = vigente,
        Ingresos = tipo == "I" ? docs.Length : 0,
        Egresos = tipo == "E" ? docs.Length : 0,
        Pagos = tipo == "P" ? docs.Length : 0,
        CreateAt = DateTime.Now,
        SincronizacionDocs = docs.Select(d => { d.Sistema = sistema; d.TipoComprobante = tipo; d.Vigente = vigente; return d; }).ToList()
    };

    /// <summary>
    /// Passing a guidDocument also sets GuidCompany to G-ADD; only the ADD docs do so, and the
    /// DATALAKE docs keep both null.
    /// </summary>
    private static SincronizacionDocs Doc(string uuid, string noCertificado = "00001", string guidDocument = null) => new()
    {
        TfdUuid = uuid, Fecha = new DateTime(2025, 3, 5), Total = 116.5m, RfcEmisor = "AAA010101AAA", RazonSocialEmisor = "Emisor",
        RfcReceptor = "BBB010101BBB", RazonSocialReceptor = "Receptor", NoCertificado = noCertificado,
        GuidDocument = guidDocument, GuidCompany = guidDocument == null ? null : "G-ADD", IdArchivoCargado = Guid.Empty.ToString()
    };

    /// <summary>
    /// DATALAKE: 3 ingresos emitidos (U1..U3) and 1 egreso recibido cancelado (U9, metadata only);
    /// ADD: ingresos U1 and u2 (lower case), the same U9, and a pago U5 the datalake lacks.
    /// </summary>
    private static async Task<int> SeedAsync(TestDb db)
    {
        using var uow = db.NewUnitOfWork();
        var sync = new Sincronizacion
        {
            CompanyGuid = "C-1", IdentidadBritevex = "id", LicenseId = "L-1", Tenant = "AAA010101AAA",
            Start = new DateTime(2025, 3, 1), End = new DateTime(2025, 3, 31), Month = 3, Year = 2025, CreateAt = DateTime.Now
        };
        // The details reference the Sincronizacion and their docs, so one call stores the whole
        // graph, after which sync.Id is assigned.
        await uow.SincronizacionDetalleRepository.AddBatchWithYieldAsync(new List<SincronizacionDetalle>
        {
            Detalle(sync, "DATALAKE", true, true, "I", Doc("U1"), Doc("U2"), Doc("U3", noCertificado: null)),
            Detalle(sync, "DATALAKE", false, false, "E", Doc("U9", noCertificado: "METADATA-ONLY")),
            Detalle(sync, "ADD", true, true, "I", Doc("U1", guidDocument: "D1"), Doc("u2", guidDocument: "D2")),
            Detalle(sync, "ADD", false, false, "E", Doc("U9", guidDocument: "D9")),
            Detalle(sync, "ADD", true, true, "P", Doc("U5", guidDocument: "D5")),
        });
        return sync.Id;
    }

    [Fact]
    public async Task SummaryView_CountsEachSystemAndTheirDifference()
    {
        using var db = new TestDb();
        var id = await SeedAsync(db);
        using var uow = db.NewUnitOfWork();

        var summary = await uow.SincronizacionSummaryRepository.GetByIdAsync(id);

        // DATALAKE holds U1, U2 and U3 (3) and ADD holds U1 and u2 (2), so the difference is 3 − 2
        // = 1. For egresos cancelled and received, U9 is on both sides, which gives 0.
        Assert.Equal((3, 2, 1), (summary.DatalakeIngresosEmitidos, summary.AddIngresosEmitidos, summary.DifIngresosEmitidos));
        Assert.Equal((1, 1, 0), (summary.DatalakeEgresosCanceladosRecibidos, summary.AddEgresosCanceladosRecibidos, summary.DifEgresosCanceladosRecibidos));
        // Only ADD has the pago U5, and the difference is still 1, so Dif is the absolute
        // difference.
        Assert.Equal((0, 1, 1), (summary.DatalakePagosEmitidos, summary.AddPagosEmitidos, summary.DifPagosEmitidos));
        Assert.Equal((0, 0, 0), (summary.DatalakeIngresosRecibidos, summary.AddIngresosRecibidos, summary.DifIngresosRecibidos));
        Assert.Equal((3, 2025), (summary.Month, summary.Year));
    }

    [Fact]
    public async Task UpdateDiferences_MarksUuidsMissingOnTheOtherSide_AndReadsFollowTheMarks()
    {
        using var db = new TestDb();
        var id = await SeedAsync(db);
        using var uow = db.NewUnitOfWork();
        var repo = uow.SincronizacionDocsRepository;

        // Nothing is marked before UpdateDiferencesAsync runs, so this is empty even though the
        // two sides differ.
        Assert.Empty(await repo.GetDiferencesAsync(id));
        Assert.True(await repo.UpdateDiferencesAsync(id));

        var diferencias = await repo.GetDiferencesAsync(id);
        // U3 exists only in DATALAKE and U5 only in ADD. ADD's u2 matches DATALAKE's U2, so
        // marking ignores letter case.
        Assert.Equal(new[] { "U3", "U5" }, diferencias.Select(d => d.TfdUuid).OrderBy(u => u));
        var proyeccion = await repo.GetDiferencesProjectionAsync(id);
        // U3 is the DATALAKE doc seeded without a NoCertificado, and it comes back MetadataOnly;
        // U5 has one and does not.
        Assert.True(proyeccion.Single(p => p.TfdUuid == "U3").MetadataOnly);
        Assert.False(proyeccion.Single(p => p.TfdUuid == "U5").MetadataOnly);

        // All 8 seeded docs from both systems: 3 + 1 + 2 + 1 + 1.
        Assert.Equal(8, (await repo.GetSincronizacionDocsAsync(id, TipoComprobante.Todos)).Count);
        Assert.All(await repo.GetSincronizacionDocsAsync(id, TipoComprobante.Egreso), d => Assert.Equal("U9", d.TfdUuid));

        // U9 is held by both systems but comes back once. The returned row is the DATALAKE one,
        // carrying the GuidDocument and GuidCompany of the ADD row.
        var cancelado = Assert.Single(await repo.GetCanceledDocumentsAsync(id));
        Assert.Equal(("U9", "DATALAKE", "D9", "G-ADD"), (cancelado.TfdUuid, cancelado.Sistema, cancelado.GuidDocument, cancelado.GuidCompany));

        // The update stamps matching rows of both systems: U1 on each side, but U2 only in
        // DATALAKE, because ADD holds u2. This gives U1, U1, U2.
        await repo.UpdateIdArchivoCargadoAsync(id, new List<string> { "U1", "U2" }, "F-1");
        using var context = db.NewContext();
        Assert.Equal(new[] { "U1", "U1", "U2" }, context.SincronizacionDocs.Where(d => d.IdArchivoCargado == "F-1").Select(d => d.TfdUuid).OrderBy(u => u).ToArray());
        Assert.True(await repo.HasDocsAsync(id));
        // id + 1 names no seeded synchronization, so it has no docs.
        Assert.False(await repo.HasDocsAsync(id + 1));
    }
}
