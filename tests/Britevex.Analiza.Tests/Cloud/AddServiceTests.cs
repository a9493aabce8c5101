/*
 * Creates two CFDIs for the first company through IAddDocumentService, one issued by it and one
 * received by it on a random 2019 day, then checks that IAddService returns each only from the
 * matching issued or received query. After the issued one is cancelled it must leave the plain
 * issued query and appear in the cancelled-issued one. SignedIn.As is called with the company's
 * RFC before IAddService is resolved, and GetCompany is then expected to return that company.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.Tests.Support;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.Tests.Cloud;

public class AddServiceTests : IClassFixture<AppContainerFixture>, IDisposable
{
    private readonly IServiceScope _scope;
    private readonly string _dir = Directory.CreateTempSubdirectory("add-service-").FullName;

    public AddServiceTests(AppContainerFixture fixture) => _scope = fixture.Services.CreateScope();

    public void Dispose()
    {
        _scope.Dispose();
        Directory.Delete(_dir, true);
    }

    [Fact]
    public async Task Queries_ReturnTheDocumentsCreatedInAdd_ByDirectionAndCancellation()
    {
        var companies = await _scope.ServiceProvider.GetRequiredService<IAddCompaniesService>().GetCompaniesAsync();
        var company = companies[0];
        SignedIn.As(_scope.ServiceProvider, company.Rfc);
        var documents = _scope.ServiceProvider.GetRequiredService<IAddDocumentService>();
        // Next(0, 365) gives 0 to 364, so any day from 1 Jan to 31 Dec 2019; start and end are
        // that same day.
        var fecha = new DateTime(2019, 1, 1).AddDays(Random.Shared.Next(0, 365));
        var (emitido, recibido) = (Cfdis.NewUuid(), Cfdis.NewUuid());
        // The issued CFDI has the company as emitter, the received one has it as receiver; both
        // are of type I.
        foreach (var (uuid, xml) in new[] { (emitido, Cfdis.Xml(emitido, company.Rfc, "XAXX010101000", fecha)), (recibido, Cfdis.Xml(recibido, "AAA010101AAA", company.Rfc, fecha)) })
        {
            var path = Path.Combine(_dir, uuid + ".xml");
            await File.WriteAllTextAsync(path, xml);
            Assert.True((await documents.CreateDocumentAsync(company.CompanyGuid, path)).success);
        }

        var add = _scope.ServiceProvider.GetRequiredService<IAddService>();
        Assert.Equal(company.CompanyGuid, (await add.GetCompany()).CompanyGuid);
        var (start, end) = (fecha.Date, fecha.Date);
        Assert.Contains(emitido, Uuids(await add.GetEmitidosAsync(start, end, "I")));
        Assert.DoesNotContain(recibido, Uuids(await add.GetEmitidosAsync(start, end, "I")));
        Assert.Contains(recibido, Uuids(await add.GetRecibidosAsync(start, end, "I")));
        Assert.DoesNotContain(emitido, Uuids(await add.GetEmitidosAsync(start, end, "E")));

        Assert.True(await documents.UpdateDocumentCancelStatusAsync(company.CompanyGuid, emitido, fecha));
        // Once cancelled, the issued document leaves the plain issued query and appears once among
        // cancelled issued ones with Vigente false; the received one, never cancelled, must not
        // appear among cancelled received ones.
        Assert.DoesNotContain(emitido, Uuids(await add.GetEmitidosAsync(start, end, "I")));
        var cancelado = Assert.Single((await add.GetCanceladosEmitidosAsync(start, end, "I")).Documents, d => d.TfdUuid == emitido);
        Assert.False(cancelado.Vigente);
        Assert.DoesNotContain(recibido, Uuids(await add.GetCanceladosRecibidosAsync(start, end, "I")));
    }

    /// <summary>
    /// Reduces each returned document to TfdUuid, which the assertions compare with the UUIDs
    /// passed to Cfdis.Xml.
    /// </summary>
    private static IEnumerable<string?> Uuids(App.Domain.Models.DocsResponse docs) => docs.Documents.Select(d => d.TfdUuid);
}
