using Britevex.Analiza.App.Application.Contabilidad;
using Britevex.Analiza.App.Application.Files;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Infrastructure.DependencyInjection;
using Britevex.Analiza.Tests.Support;
using Britevex.GarbeDor.EvtBus.Abstractions;
using Hangfire;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Britevex.Analiza.Tests.Startup;

[CollectionDefinition(nameof(StartupTests), DisableParallelization = true)]
public class StartupCollection;

/// <summary>
/// The program's start below the UI as App.xaml.cs does it (AddBritevexAnalizaHost, the migration, the host's
/// Hangfire server), with the stand-in on 127.0.0.1:9080. Alone in its collection: Hangfire's storage is process-wide.
/// </summary>
[Collection(nameof(StartupTests))]
public class StartupTests
{
    [Fact]
    public async Task El_arranque_levanta_Hangfire_y_resuelve_cada_trabajo_y_lo_que_piden_las_pantallas()
    {
        using var app = new AppContainerFixture();
        using var services = new ServiceCollection().AddLogging().AddBritevexAnalizaHost(app.Configuration).BuildServiceProvider();
        services.MigrateBritevexAnaliza();
        var hosted = services.GetServices<IHostedService>().ToList();
        foreach (var servicio in hosted)
            await servicio.StartAsync(CancellationToken.None);
        try
        {
            // The jobs, built as the Hangfire server builds them: by the activator, from the container.
            using (var alcance = JobActivator.Current.BeginScope((JobActivatorContext)null))
            {
                foreach (var trabajo in new[]
                {
                    typeof(ICompanySynchronizationJob), typeof(IPendingSyncJobsWorker), typeof(PolizaSweepOrchestrator),
                    typeof(PolizaOutboxDrainer), typeof(IScannerFilesJob), typeof(ISynchronizationJob), typeof(ITokenService),
                    typeof(ValidationFileService), typeof(UploadFileService), typeof(EndProcessingFileService)
                })
                    Assert.NotNull(alcance.Resolve(trabajo));
            }

            // What MainViewModel, the screens and MainWindow take from the container, and the SACI monitor's scope.
            using (var alcance = services.CreateScope())
            {
                foreach (var servicio in new[]
                {
                    typeof(ILoginUser), typeof(IEventBus), typeof(IConfiguracionesService), typeof(ITokenService),
                    typeof(ISchedulerOptions), typeof(ISynchronizationJob), typeof(ICompanySynchronizationJob),
                    typeof(IPendingSyncJobsWorker), typeof(IPolizaOutboxDrainer), typeof(IConfigurationRoot),
                    typeof(IGetLastFilesUploaded), typeof(IGetLastUploadExecutionSummary), typeof(ISynchronizationService),
                    typeof(IXmlEnLineaService), typeof(IApiAnalizaOptions), typeof(IAddCompaniesService)
                })
                    Assert.NotNull(alcance.ServiceProvider.GetRequiredService(servicio));
            }

            // One server, on the program's queues.
            var monitor = JobStorage.Current.GetMonitoringApi();
            for (var i = 0; i < 50 && monitor.Servers().Count == 0; i++)
                await Task.Delay(100);
            Assert.Equal(["critical", "sync", "default"], Assert.Single(monitor.Servers()).Queues);
        }
        finally
        {
            foreach (var servicio in hosted)
                await servicio.StopAsync(CancellationToken.None);
        }
    }
}
