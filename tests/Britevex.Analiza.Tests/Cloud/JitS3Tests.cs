/*
 * Checks the just-in-time download flow end to end against the fixture's services. Three CFDI XMLs
 * are uploaded as a zip, and a download session is opened for their UUIDs plus one that was never
 * uploaded. The session is read in two batches of up to three. The presigned URLs from those
 * batches are fetched through the S3 downloader, and each file's content must equal the uploaded
 * XML. Two failure codes of the stream download are also asserted.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.Tests.Support;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.Tests.Cloud;

public class JitS3Tests : IClassFixture<AppContainerFixture>
{
    private readonly AppContainerFixture _fixture;

    public JitS3Tests(AppContainerFixture fixture) => _fixture = fixture;

    [Fact]
    public async Task JitSession_ServesTheAskedUuidsInBatches_AndS3WritesTheirXml()
    {
        using var scope = _fixture.Services.CreateScope();
        // The API clients are resolved from this scope, so the scope's LoginUser must carry the
        // signed-in identity before the first call.
        SignedIn.As(scope.ServiceProvider);
        var rfc = Cfdis.NewRfc();
        var xmls = Enumerable.Range(1, 3).Select(_ => Cfdis.NewUuid())
            .ToDictionary(u => u, u => Cfdis.Xml(u, rfc, "XAXX010101000", new DateTime(2024, 5, 2)));
        using (var response = await scope.ServiceProvider.GetRequiredService<IBritevexAnalizaApiClient>()
            .UploadCfdiZipStreamAsync(new MemoryStream(Cfdis.Zip(xmls.Select(x => (x.Key, x.Value)))), "jit.zip", rfc, Cfdis.License))
            Assert.True(response.IsSuccessStatusCode);
        var missing = Cfdis.NewUuid();   // asked for, but the datalake holds no XML of it
        // The order matters: the items of both batches must come back in exactly this order, with
        // the missing UUID last.
        var asked = xmls.Keys.Append(missing).ToList();

        var jit = scope.ServiceProvider.GetRequiredService<IDownloadJitClient>();
        var jobId = Guid.NewGuid().ToString();
        var init = await jit.InitDownloadSessionAsync(jobId, new DownloadInitRequest { Uuids = asked }, rfc, Cfdis.License);
        // The second argument is the cursor: 0 for the first page, then the previous batch's
        // LastId. With four UUIDs and a batch size of 3, the first batch holds 3 items and HasMore
        // is true, and the second holds the remaining 1.
        var first = await jit.GetNextBatchAsync(init.RequestId, 0, 3, rfc, Cfdis.License);
        var second = await jit.GetNextBatchAsync(init.RequestId, first.LastId, 3, rfc, Cfdis.License);
        Assert.True(first.HasMore);
        Assert.False(second.HasMore);
        Assert.Equal(3, first.Items.Count);
        var items = first.Items.Concat(second.Items).ToList();
        Assert.Equal(asked, items.Select(i => i.Uuid));
        Assert.Equal("COMPLETED", Assert.Single(await jit.GetPendingSessionsAsync(jobId, rfc, Cfdis.License)).Status);
        // A job id that never started a session yields an empty list, not an error.
        Assert.Empty(await jit.GetPendingSessionsAsync(Guid.NewGuid().ToString(), rfc, Cfdis.License));

        var s3 = scope.ServiceProvider.GetRequiredService<IS3Downloader>();
        foreach (var item in items.Where(i => i.Uuid != missing))
        {
            var (ok, path) = await s3.DownloadFromPresignedUrlAsync(new DtoSynchronizationDifference { Uuid = item.Uuid, PresignedUrl = item.Url });
            Assert.True(ok, path);
            Assert.Equal(xmls[item.Uuid], await File.ReadAllTextAsync(path));
            File.Delete(path);
        }
        // Because items follow the asked order, items[^1] is the missing UUID's own URL. It is
        // properly signed, but no object exists behind it.
        var noXml = await s3.DownloadStreamAsync(new DtoSynchronizationDifference { Uuid = missing, PresignedUrl = items[^1].Url });
        Assert.Equal((false, "S3_NOT_FOUND"), (noXml.success, noXml.errorCode));
        // Prepending a 0 to the signature keeps the URL well formed but makes its signature no
        // longer match, so the store refuses the request.
        var tampered = await s3.DownloadStreamAsync(new DtoSynchronizationDifference { Uuid = items[0].Uuid, PresignedUrl = items[0].Url.Replace("X-Amz-Signature=", "X-Amz-Signature=0") });
        Assert.Equal((false, "S3_ACCESS_DENIED"), (tampered.success, tampered.errorCode));
    }
}
