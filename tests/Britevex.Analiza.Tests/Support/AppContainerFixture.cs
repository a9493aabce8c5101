using System.Net;
using System.Net.Sockets;
using Britevex.Analiza.App.Application.Auth;
using Britevex.Analiza.App.Infrastructure.DependencyInjection;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.Tests.Support;

/// <summary>
/// The container as the App builds it (the shell's appsettings.json through AddBritevexAnaliza), with only the
/// SQLite file moved to a temp path; the database is migrated. Outside servers: the stand-in on 127.0.0.1:9080.
/// </summary>
public sealed class AppContainerFixture : IDisposable
{
    public string DatabasePath { get; } = Path.Combine(Path.GetTempPath(), $"britevex-tests-{Guid.NewGuid():N}.sqlite");
    public IConfigurationRoot Configuration { get; }
    public ServiceProvider Services { get; }

    public AppContainerFixture()
    {
        Configuration = new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json", optional: false)
            .AddInMemoryCollection(new Dictionary<string, string> { ["DbOptions:AnalizaDatabaseName"] = DatabasePath })
            .Build();

        var services = new ServiceCollection();
        services.AddLogging().AddBritevexAnaliza(Configuration);
        Services = services.BuildServiceProvider();
        Services.MigrateBritevexAnaliza();
    }

    /// <summary>Points the sign-in's loopback listener (RedirectUrl) at a free port.</summary>
    public void RedirectToFreePort()
    {
        var puerto = new TcpListener(IPAddress.Loopback, 0);
        puerto.Start();
        Configuration[$"AuthConfig:{Configuration["AnalizaEnvironment"]}:RedirectUrl"] = $"http://127.0.0.1:{((IPEndPoint)puerto.LocalEndpoint).Port}/";
        puerto.Stop();
    }

    /// <summary>The browser of a sign-in: follows the authorize address to the provider's redirect, then calls the loopback listener.</summary>
    public static void PlayBrowser(LoginUser usuario) => usuario.OpenBrowser = uri => Task.Run(async () =>
    {
        using var navegador = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        var redireccion = (await navegador.GetAsync(uri)).Headers.Location;
        for (var intento = 0; ; intento++)
        {
            try { await navegador.GetAsync(redireccion); return; }
            catch (HttpRequestException) when (intento < 50) { await Task.Delay(100); }
        }
    });

    public void Dispose()
    {
        Services.Dispose();
        SqliteConnection.ClearAllPools();
        File.Delete(DatabasePath);
    }
}
