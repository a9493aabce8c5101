/*
 * What the program starts with below the UI, for the App and the tests alike: the composition root plus
 * Hangfire (in-memory storage, jobs built from the container, one server on the queues critical, sync and
 * default), and the migration of the SQLite database.
 */
using Britevex.Analiza.App.Data;
using Hangfire;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.App.Infrastructure.DependencyInjection;

public static class HostExtensions
{
    public static IServiceCollection AddBritevexAnalizaHost(this IServiceCollection services, IConfiguration configuration) =>
        services.AddBritevexAnaliza(configuration)
            .AddHangfire(hangfire => hangfire.UseInMemoryStorage())
            .AddHangfireServer(options => options.Queues = ["critical", "sync", "default"]);

    public static void MigrateBritevexAnaliza(this IServiceProvider services)
    {
        using var scope = services.CreateScope();
        scope.ServiceProvider.GetRequiredService<BritevexAnalizaDbContext>().Database.Migrate();
    }
}
