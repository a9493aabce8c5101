/*
 * Checks that pausing a recurring job removes it from the storage's recurring-job list, and that
 * resuming puts it back with its original cron. The storage is the one the program's host
 * registration sets up. Programados reads the list through JobStorage.Current.
 */
using Britevex.Analiza.App.Application.Contabilidad;
using Britevex.Analiza.App.Application.Extensions;
using Britevex.Analiza.App.Infrastructure.DependencyInjection;
using Britevex.Analiza.Tests.Support;
using Hangfire;
using Hangfire.Storage;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.Tests.Hangfire;

[CollectionDefinition(nameof(SuspendJobClientTests), DisableParallelization = true)]
public class SuspendJobClientCollection;

/// <summary>
/// Pause and resume of a recurring job on Hangfire's storage as the program sets it up (AddBritevexAnalizaHost).
/// Alone in its collection: JobStorage.Current is process-wide.
/// </summary>
[Collection(nameof(SuspendJobClientTests))]
public class SuspendJobClientTests
{
    private static List<RecurringJobDto> Programados()
    {
        // The storage connection is disposable, so it is opened and released on each read.
        using var connection = JobStorage.Current.GetConnection();
        return connection.GetRecurringJobs();
    }

    [Fact]
    public void RecurringJob_Paused_LeavesTheScheduler_AndResumed_ComesBackWithItsCron()
    {
        using var app = new AppContainerFixture();
        using var services = new ServiceCollection().AddLogging().AddBritevexAnalizaHost(app.Configuration).BuildServiceProvider();
        // Resolved only for its side effect: the registered storage must exist before RecurringJob
        // and Programados use the process-wide storage.
        services.GetRequiredService<JobStorage>();
        // Registers the job under the id "PolizaSweep" on the "sync" queue, with the cron string
        // the final assertion expects back.
        RecurringJob.AddOrUpdate<PolizaSweepOrchestrator>("PolizaSweep", "sync", o => o.EjecutarAsync(CancellationToken.None), "0 */2 * * *");
        Assert.Contains(Programados(), j => j.Id == "PolizaSweep");

        SuspendJobClient.MarkAsPause("PolizaSweep");
        // A paused job no longer appears among the recurring jobs.
        Assert.DoesNotContain(Programados(), j => j.Id == "PolizaSweep");

        SuspendJobClient.MarkAsResume("PolizaSweep");
        // After resuming, exactly one job with that id is listed, carrying the same cron.
        Assert.Equal("0 */2 * * *", Assert.Single(Programados(), j => j.Id == "PolizaSweep").Cron);
    }
}
