/*
 * Runs the ADD document service end to end on the container from AppContainerFixture: the document
 * tests write a stamped CFDI into a temp folder, create it for the first company GetCompaniesAsync
 * returns, then read it back by UUID or by an RFC and date-range query, and one test marks it
 * cancelled. The fixture's container is shared by the class, while each test instance opens its
 * own service scope and temp directory and drops both in Dispose. A new upper-case GUID per test
 * keeps the UUID unique, so a query can match exactly one document even if earlier runs left
 * others.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Enumerations;
using Britevex.Analiza.App.Domain.Models;
using Britevex.Analiza.Tests.Cloud;
using Britevex.Analiza.Tests.Support;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.Tests.Add;

public class AddDocumentsTests : IClassFixture<AppContainerFixture>, IDisposable
{
    private readonly IServiceScope _scope;
    private readonly IAddDocumentService _documents;
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own folder; Dispose
    /// deletes it recursively.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("add-docs-").FullName;

    public AddDocumentsTests(AppContainerFixture fixture)
    {
        _scope = fixture.Services.CreateScope();
        _documents = _scope.ServiceProvider.GetRequiredService<IAddDocumentService>();
    }

    public void Dispose()
    {
        _scope.Dispose();
        Directory.Delete(_dir, true);
    }

    /// <summary>
    /// Takes the first company returned, so these tests need at least one; with none, indexing
    /// fails.
    /// </summary>
    private async Task<(string Guid, string Rfc)> CompanyAsync()
    {
        var companies = await _scope.ServiceProvider.GetRequiredService<IAddCompaniesService>().GetCompaniesAsync();
        return (companies[0].CompanyGuid, companies[0].Rfc);
    }

    /// <summary>
    /// The file is named after the UUID, so two calls with the same UUID overwrite one file; the
    /// receiver RFC is fixed and the CFDI is stamped by default.
    /// </summary>
    private string WriteCfdi(string uuid, string rfcEmisor, DateTime fecha, decimal total)
    {
        var path = Path.Combine(_dir, uuid + ".xml");
        File.WriteAllText(path, Cfdis.Xml(uuid, rfcEmisor, "XAXX010101000", fecha, total));
        return path;
    }

    /// <summary>
    /// Filters by emitter RFC with Equal and by Fecha with Range, the bounds passed as dd-MM-yyyy
    /// strings: May 2020 gives 01-05-2020 and 31-05-2020. A single page of up to 50000 rows is
    /// read.
    /// </summary>
    private static AddDocumentQuery Query(string rfcEmisor, DateTime desde, DateTime hasta) => new()
    {
        Columnas = ["GuidDocument", "RFCEmisor", "Fecha", "Total", "UUID", "MetadataEstatusApp", "CancelDate", "TipoComprobante"],
        Queryset =
        [
            new AddQueryCondition { Campo = "RFCEmisor", Valores = [rfcEmisor], Operacion = (int)AddOperation.Equal },
            new AddQueryCondition { Campo = "Fecha", Valores = [desde.ToString("dd-MM-yyyy"), hasta.ToString("dd-MM-yyyy")], Operacion = (int)AddOperation.Range }
        ],
        Pagina = 1,
        RegistrosPorPagina = 50000,
        TipoDocumento = "document"
    };

    /// <summary>
    /// Every company must carry a GUID, RFC, name and database name, since the other tests pass
    /// CompanyGuid and Rfc on.
    /// </summary>
    [Fact]
    public async Task Companies_ComeFromSaciSessionAndDigitalStorage()
    {
        var companies = await _scope.ServiceProvider.GetRequiredService<IAddCompaniesService>().GetCompaniesAsync();

        Assert.NotEmpty(companies);
        Assert.All(companies, c =>
        {
            Assert.False(string.IsNullOrEmpty(c.CompanyGuid));
            Assert.False(string.IsNullOrEmpty(c.Rfc));
            Assert.False(string.IsNullOrEmpty(c.Name));
            Assert.False(string.IsNullOrEmpty(c.DatabaseName));
        });
    }

    [Fact]
    public async Task Cfdi_CreatedFoundByUuidAndDateRange_ThenCancelled()
    {
        var (guidEmpresa, rfc) = await CompanyAsync();
        var uuid = Guid.NewGuid().ToString().ToUpperInvariant();
        // A time of day is set so the later equality check shows Fecha returns with hours and
        // minutes, not just the date.
        var fecha = new DateTime(2020, 5, 17, 10, 30, 0);

        var (success, guidDocument, guidCompany) = await _documents.CreateDocumentAsync(guidEmpresa, WriteCfdi(uuid, rfc, fecha, 1160.50m));
        Assert.True(success);
        Assert.False(string.IsNullOrEmpty(guidDocument));
        Assert.Equal(guidEmpresa, guidCompany);

        Assert.Equal(guidDocument, await _documents.SearchDocumentByUuidAsync(guidEmpresa, uuid));

        var mayo = await _documents.GetDocumentsAsync(guidEmpresa, Query(rfc, new DateTime(2020, 5, 1), new DateTime(2020, 5, 31)));
        var doc = Assert.Single(mayo.Documents, d => d.UUID == uuid);
        Assert.Equal(guidDocument, doc.GuidDocument);
        Assert.Equal(fecha, doc.Fecha);
        Assert.Equal(1160.50m, doc.Total);
        Assert.Equal(guidEmpresa, doc.GuidCompany);
        Assert.Null(doc.CancelDate);
        // Documents may be null when nothing matches, hence the empty fallback; the May document
        // must not appear in June.
        var junio = await _documents.GetDocumentsAsync(guidEmpresa, Query(rfc, new DateTime(2020, 6, 1), new DateTime(2020, 6, 30)));
        Assert.DoesNotContain(junio.Documents ?? [], d => d.UUID == uuid);

        // The cancel date falls in June, yet the document is looked for in May again: the range
        // filters on Fecha, the issue date, not the cancel date.
        var fechaCancelacion = new DateTime(2020, 6, 2, 9, 15, 0);
        Assert.True(await _documents.UpdateDocumentCancelStatusAsync(guidEmpresa, uuid, fechaCancelacion));

        mayo = await _documents.GetDocumentsAsync(guidEmpresa, Query(rfc, new DateTime(2020, 5, 1), new DateTime(2020, 5, 31)));
        doc = Assert.Single(mayo.Documents, d => d.UUID == uuid);
        Assert.Equal("Cancelado", doc.MetadataEstatusApp);
        Assert.Equal(fechaCancelacion, doc.CancelDate);
    }

    [Fact]
    public async Task Cfdi_CreatedTwice_ReturnsKnownGuidOrRecoversTheStoredOne()
    {
        var (guidEmpresa, rfc) = await CompanyAsync();
        var uuid = Guid.NewGuid().ToString().ToUpperInvariant();
        var path = WriteCfdi(uuid, rfc, new DateTime(2020, 8, 1, 12, 0, 0), 58m);
        var (_, guidDocument, _) = await _documents.CreateDocumentAsync(guidEmpresa, path);

        var conocido = Guid.NewGuid().ToString();
        // Creating a UUID that is already stored, with a type and a caller-chosen GUID, still
        // succeeds and returns exactly that GUID.
        var (conGuid, guidConocido, _) = await _documents.CreateDocumentAsync(guidEmpresa, path, "cfdi", conocido);
        Assert.True(conGuid);
        Assert.Equal(conocido, guidConocido);

        // Without a GUID, creating the same UUID again succeeds and returns the GUID stored by the
        // first call instead of a new one.
        var (sinGuid, guidRecuperado, _) = await _documents.CreateDocumentAsync(guidEmpresa, path);
        Assert.True(sinGuid);
        Assert.Equal(guidDocument, guidRecuperado);
    }
}
