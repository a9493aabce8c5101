using Britevex.Analiza.App.Data;
using Britevex.Analiza.App.Infrastructure.DependencyInjection;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.Tests.Support;

/// <summary>
/// The container as the App builds it (001's appsettings.json through AddBritevexAnaliza), with only the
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

        using var scope = Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<BritevexAnalizaDbContext>().Database.Migrate();
    }

    public void Dispose()
    {
        Services.Dispose();
        SqliteConnection.ClearAllPools();
        File.Delete(DatabasePath);
    }
}
