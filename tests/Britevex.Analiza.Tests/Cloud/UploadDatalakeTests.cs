/*
 * Uploads CFDIs through both upload routes the app uses, then reads them back. The zip-stream
 * upload carries 5,001 emitted invoices, and the multipart upload carries one received invoice and
 * one that is later cancelled. The uploaded files are then listed one per page through the remote
 * files service. The datalake client is queried for totals and for paged lists by direction,
 * vigencia, tipo de comprobante and date range. A second test shows that the datalake client
 * requires the company RFC before it will query.
 */
using System.Net.Http.Headers;
using Britevex.Analiza.App.Application.Files;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Models;
using Britevex.Analiza.Tests.Support;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.Tests.Cloud;

public class UploadDatalakeTests : IClassFixture<AppContainerFixture>
{
    private readonly AppContainerFixture _fixture;

    public UploadDatalakeTests(AppContainerFixture fixture) => _fixture = fixture;

    [Fact]
    public async Task UploadedZips_AreListedAndReadBackFromTheDatalakeInPages()
    {
        using var scope = _fixture.Services.CreateScope();
        SignedIn.As(scope.ServiceProvider);
        var api = scope.ServiceProvider.GetRequiredService<IBritevexAnalizaApiClient>();
        var rfc = Cfdis.NewRfc();
        var fecha = new DateTime(2024, 3, 10, 12, 0, 0);

        // 5 001 emitidos (more than one datalake page of 5 000) through the zip-stream upload...
        var emitidos = Enumerable.Range(0, 5001).Select(_ => Cfdis.NewUuid()).ToList();
        var big = $"{Guid.NewGuid():N}_001.zip";
        using (var response = await api.UploadCfdiZipStreamAsync(new MemoryStream(Cfdis.Zip(emitidos.Select(u => (u, Cfdis.Xml(u, rfc, "XAXX010101000", fecha))))), big, rfc, Cfdis.License, "job-1"))
            Assert.True(response.IsSuccessStatusCode);

        // ...and one recibido and one that the SAT cancels, through the multipart upload the file pipeline sends
        var (recibido, cancelado) = (Cfdis.NewUuid(), Cfdis.NewUuid());
        var small = $"{Guid.NewGuid():N}.zip";
        var zip = new ByteArrayContent(Cfdis.Zip([(recibido, Cfdis.Xml(recibido, "EKU9003173C9", rfc, fecha)), (cancelado, Cfdis.Xml(cancelado, rfc, "XAXX010101000", fecha))]));
        zip.Headers.ContentType = new MediaTypeHeaderValue("application/zip");
        using (var content = new MultipartFormDataContent { { new StringContent("1"), "fileIndexes" }, { zip, "files", small } })
        using (var response = await api.UploadCfdiAsync(rfc, Cfdis.License, content))
            Assert.True(response.IsSuccessStatusCode);
        // Marks the second multipart CFDI as cancelled in the local datalake. From then on it
        // should appear only in the cancelled query.
        using (var http = new HttpClient())
            (await http.PostAsync($"http://127.0.0.1:9080/test/datalake/{cancelado}/cancel", null)).EnsureSuccessStatusCode();

        // Files list, one per page
        var remote = scope.ServiceProvider.GetServices<IFilesUploadedService>().OfType<FilesUploadedRemoteService>().Single();
        var pages = new List<string>();
        // Page size 1 over two pages means each page must hold exactly one successful CFDI file.
        // Together, sorted by nombre, the two pages must equal both zip names in sorted order.
        for (int page = 0; page < 2; page++)
        {
            var files = await remote.GetFilesAsync(new GetCfdiFilesParams { TenantId = rfc, LicenseId = Cfdis.License, PageIndex = page, PageSize = 1, Sort = "nombre" });
            pages.Add(Assert.Single(files, f => f.Success && f.EstandarArchivo == "CFDI").Nombre);
        }
        Assert.Equal(new[] { big, small }.Order(), pages);

        // Datalake: totals and the paged queries by direction and vigencia
        var datalake = scope.ServiceProvider.GetRequiredService<IBritevexDatalakeApiClient>();
        // Both setters must run before any query; the second test shows that the client throws
        // without the RFC.
        datalake.SetDatalakeCompanyRfc(rfc);
        datalake.SetDatalakeLicenseId(Cfdis.License);
        // 5,003 = 5,001 emitidos + 1 recibido + 1 cancelado, so the cancelled CFDI still counts in
        // the total.
        Assert.Equal(5003, await datalake.GetComprobantesTotalesAsync());
        var (inicio, fin) = (new DateTime(2024, 3, 1), new DateTime(2024, 3, 31));
        // 5,001 documents exceed one datalake page of 5,000, yet Documents holds all of them, so
        // this result spans more than one page.
        var vigentes = await datalake.GetEmitidosXTipoComprobanteAsync(inicio, fin, "I");
        // The cancelled CFDI is also an ingreso emitted by this RFC in March, but it is absent
        // here because it is no longer vigente.
        Assert.Equal(emitidos.Order(), vigentes.Documents.Select(d => d.TfdUuid).Order());
        Assert.Equal(recibido, Assert.Single((await datalake.GetRecibidosXTipoComprobanteAsync(inicio, fin, "I")).Documents).TfdUuid);
        Assert.Equal(cancelado, Assert.Single((await datalake.GetCanceladosXTipoComprobanteAsync(inicio, fin, "I")).Documents).TfdUuid);
        // The next month and tipo E both return empty lists, showing that the date range and tipo
        // filters apply.
        Assert.Empty((await datalake.GetEmitidosXTipoComprobanteAsync(inicio.AddMonths(1), fin.AddMonths(1), "I")).Documents);
        Assert.Empty((await datalake.GetEmitidosXTipoComprobanteAsync(inicio, fin, "E")).Documents);
    }

    [Fact]
    public async Task Datalake_RefusesToQueryWithoutTheCompanyRfc()
    {
        using var scope = _fixture.Services.CreateScope();
        SignedIn.As(scope.ServiceProvider);
        var datalake = scope.ServiceProvider.GetRequiredService<IBritevexDatalakeApiClient>();
        // This scope signs in without a company and never calls SetDatalakeCompanyRfc.
        await Assert.ThrowsAsync<InvalidOperationException>(() => datalake.GetComprobantesTotalesAsync());
    }
}
