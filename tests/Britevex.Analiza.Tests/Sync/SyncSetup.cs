using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Britevex.Analiza.App.Application.Auth;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.Tests.Cloud;
using Britevex.Analiza.Tests.Support;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.Tests.Sync;

/// <summary>
/// Sign-in, CFDIs in ADD and in the datalake, and sync jobs at the stand-in for the synchronization tests.
/// Each test works on its own day of 2023 (a random base per run) of the first ADD company.
/// </summary>
public static class SyncSetup
{
    public const string StandIn = "http://127.0.0.1:9080/";
    private static readonly DateTime Base = new DateTime(2023, 1, 1).AddDays(Random.Shared.Next(0, 360));

    public static DateTime Dia(int n) => new DateTime(2023, 1, 1).AddDays(((Base - new DateTime(2023, 1, 1)).Days + n) % 365);

    /// <summary>The program's own sign-in (code flow on a free loopback port); the test plays the browser.</summary>
    public static async Task<LoginUser> SignInAsync(AppContainerFixture app)
    {
        app.RedirectToFreePort();
        var usuario = app.Services.GetRequiredService<LoginUser>();
        if (usuario.IdentidadBritevex != null)
            return usuario;
        AppContainerFixture.PlayBrowser(usuario);
        Assert.True(usuario.GetUserCode());
        Assert.True(await usuario.GetIdentity(usuario.UserCode));
        return usuario;
    }

    public static async Task<DtoAddCompany> EmpresaAsync(IServiceProvider services) =>
        (await services.GetRequiredService<IAddCompaniesService>().GetCompaniesAsync()).First();

    public static string Xml(string uuid, DtoAddCompany empresa, DateTime dia) =>
        Cfdis.Xml(uuid, empresa.Rfc, "XAXX010101000", dia.AddHours(12));

    /// <summary>Emitidos of the company that only the datalake holds (uploaded through the cloud); the cancelled ones the SAT cancels.</summary>
    public static async Task EnDatalakeAsync(IServiceProvider services, DtoAddCompany empresa, DateTime dia, string[] vigentes, string[] cancelados)
    {
        var zip = Cfdis.Zip(vigentes.Concat(cancelados).Select(u => (u, Xml(u, empresa, dia))));
        using (var response = await services.GetRequiredService<IBritevexAnalizaApiClient>()
            .UploadCfdiZipStreamAsync(new MemoryStream(zip), $"{Guid.NewGuid():N}.zip", empresa.Rfc, Cfdis.License))
            Assert.True(response.IsSuccessStatusCode);
        using var http = new HttpClient();
        foreach (var uuid in cancelados)
            (await http.PostAsync($"{StandIn}test/datalake/{uuid}/cancel", null)).EnsureSuccessStatusCode();
    }

    /// <summary>An emitido of the company put into ADD; its ADD GUID.</summary>
    public static async Task<string> EnAddAsync(IServiceProvider services, DtoAddCompany empresa, DateTime dia, string uuid)
    {
        var path = Path.Combine(Path.GetTempPath(), $"{uuid}.xml");
        await File.WriteAllTextAsync(path, Xml(uuid, empresa, dia));
        var (ok, guid, _) = await services.GetRequiredService<IAddDocumentService>().CreateDocumentAsync(empresa.CompanyGuid, path);
        Assert.True(ok);
        return guid;
    }

    public static async Task<Guid> CrearJobAsync(string companyGuid, string rfc, string licenseId, DateTime dia, string status = "CREATED")
    {
        using var http = new HttpClient();
        var response = await http.PostAsJsonAsync($"{StandIn}test/sync-jobs", new
        {
            companyName = "Empresa del job", addCompanyGuid = companyGuid, rfc, licenseId, startDate = dia, endDate = dia, status
        });
        return (await response.Content.ReadFromJsonAsync<JsonObject>())["jobId"].GetValue<Guid>();
    }

    public static async Task<JsonObject> JobAsync(IServiceProvider services, Guid jobId)
    {
        using var response = await services.GetRequiredService<IBritevexAnalizaApiClient>().GetSyncJobByIdAsync(jobId);
        return await response.Content.ReadFromJsonAsync<JsonObject>();
    }
}
