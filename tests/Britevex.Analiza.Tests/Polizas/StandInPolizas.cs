/*
 * Holds HTTP helpers for the pólizas tests, all sent through one HttpClient to the local service.
 * Each instance has its own company: Empresa, Rfc and ProviderId are random and fixed for the
 * instance's lifetime. Each setup or failure call is therefore scoped to that company or RFC, and
 * tests sharing a fixture do not see each other's data. Every helper throws through
 * EnsureSuccessStatusCode or the JSON reader if the service answers with an error.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using Britevex.Analiza.Tests.Cloud;

namespace Britevex.Analiza.Tests.Polizas;

/// <summary>Sets up a company linked for pólizas on the stand-in: its datalake CFDIs, its ADD documents and their pólizas.</summary>
public sealed class StandInPolizas : IDisposable
{
    /// <summary>
    /// Base path of the ADD document endpoints that ToAddAsync posts to.
    /// </summary>
    private const string Documentos = "saci/storageRestServices/addapi/documentos";
    private readonly HttpClient _http = new() { BaseAddress = new Uri("http://127.0.0.1:9080/") };

    /// <summary>
    /// An upper-case GUID, used as the ADD company id in every URL and in the link.
    /// </summary>
    public string Empresa { get; } = Guid.NewGuid().ToString().ToUpperInvariant();
    public string Rfc { get; } = Cfdis.NewRfc();
    /// <summary>
    /// "PROV-" followed by the first eight hex characters of a GUID.
    /// </summary>
    public string ProviderId { get; } = "PROV-" + Guid.NewGuid().ToString("N")[..8];
    public string Nombre => "Pólizas " + Rfc;

    /// <summary>
    /// Links the company for pólizas under the shared test license, with a link date of 1 Jan 2021.
    /// </summary>
    public async Task LinkAsync() =>
        (await _http.PostAsJsonAsync("test/polizas/companies-linked", new
        {
            licenseId = Cfdis.License, providerId = ProviderId, tenant = Rfc, addCompanyGuid = Empresa,
            companyName = Nombre, linkedDate = new DateTime(2021, 1, 1)
        })).EnsureSuccessStatusCode();

    public async Task ToDatalakeAsync(IEnumerable<(string Uuid, string Xml)> cfdis)
    {
        // The CFDIs go up as one zip in a multipart "file" field under a random file name.
        using var request = new HttpRequestMessage(HttpMethod.Post, "api/Cfdi/upload-zip-stream")
        {
            Content = new MultipartFormDataContent { { new ByteArrayContent(Cfdis.Zip(cfdis)), "file", $"{Guid.NewGuid():N}.zip" } }
        };
        // The tenant header carries the RFC as Base64 of its UTF-8 bytes.
        request.Headers.Add("X-Tenant", Convert.ToBase64String(Encoding.UTF8.GetBytes(Rfc)));
        (await _http.SendAsync(request)).EnsureSuccessStatusCode();
    }

    /// <summary>Creates the CFDI in the company's ADD; returns its GuidDocument.</summary>
    public async Task<string> ToAddAsync(string uuid, string xml)
    {
        var file = new ByteArrayContent(Encoding.UTF8.GetBytes(xml));
        file.Headers.ContentType = new MediaTypeHeaderValue("application/xml");
        using var content = new MultipartFormDataContent { { file, "file", uuid + ".xml" } };
        var response = await _http.PostAsync($"{Documentos}/files/{Empresa}/cfdi", content);
        response.EnsureSuccessStatusCode();
        // Only the first entry of the returned list is read. Its property binds to Guiddoc because
        // web JSON defaults match names without regard to case.
        return (await response.Content.ReadFromJsonAsync<List<Created>>())![0].Guiddoc;
    }

    /// <summary>Attaches a póliza to an ADD document; returns the póliza's GUID (the reference's guidrelacionado).</summary>
    public async Task<string> AttachPolizaAsync(string guidDocument, DateTime fecha)
    {
        var response = await _http.PostAsJsonAsync($"test/add/{Empresa}/{guidDocument}/polizas", new { fecha, comment = "Póliza de prueba" });
        response.EnsureSuccessStatusCode();
        // Throws KeyNotFoundException if the answer lacks guidrelacionado.
        return (await response.Content.ReadFromJsonAsync<Dictionary<string, string>>())!["guidrelacionado"];
    }

    /// <summary>
    /// Makes reading the accounting references of that ADD document fail.
    /// </summary>
    public async Task FailReferenciasAsync(string guidDocument) =>
        (await _http.PostAsync($"test/add/{Empresa}/{guidDocument}/referencias/fail", null)).EnsureSuccessStatusCode();

    /// <summary>
    /// Makes the next count pólizas POSTs for this RFC answer with the given status.
    /// </summary>
    public async Task FailPolizasAsync(int status, int count) =>
        (await _http.PostAsync($"test/polizas/fail?status={status}&count={count}&tenant={Rfc}", null)).EnsureSuccessStatusCode();

    /// <summary>
    /// Lists the pólizas requests the service recorded for one batch id.
    /// </summary>
    public Task<List<Received>> ReceivedAsync(string batchId) => _http.GetFromJsonAsync<List<Received>>($"test/polizas?batchId={batchId}")!;

    public record Created(string Guiddoc, string Uuid);
    /// <summary>
    /// Body is kept as a JsonElement, so callers can compare it structurally with the stored
    /// payload.
    /// </summary>
    public record Received(string BatchId, string Tenant, string License, string CompanyLink, string Authorization, System.Text.Json.JsonElement Body);

    public void Dispose() => _http.Dispose();
}
