/*
 * Builds a fresh container whose cloud API base URL points at a local HttpListener, then calls the
 * póliza client and the JIT client against it. The listener answers every request with 503 and
 * counts requests per path. The póliza client retries and finally returns the last 503 response as
 * its result. The JIT client's circuit breaker opens and surfaces a BrokenCircuitException. The
 * per-path counts pin down how many attempts each policy makes.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using Britevex.Analiza.App.Application.ApiAnaliza;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Infrastructure.DependencyInjection;
using Britevex.Analiza.Tests.Support;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Polly.CircuitBreaker;

namespace Britevex.Analiza.Tests.Cloud;

/// <summary>The cloud API base pointed at a local listener that always answers 503 and counts the calls.</summary>
public class TransportPolicyTests : IClassFixture<AppContainerFixture>
{
    private readonly AppContainerFixture _fixture;

    public TransportPolicyTests(AppContainerFixture fixture) => _fixture = fixture;

    [Fact]
    public async Task PolizaAndJitClients_RetryA503_ThenGiveUp()
    {
        // Binding to port 0 lets the OS pick a free port. The port is read and the probe released
        // so that HttpListener can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var calls = new ConcurrentDictionary<string, int>();
        // The loop handles one request at a time until the listener is disposed at the end of the
        // test. Counts are keyed by path, so each client's attempts are tallied separately.
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                calls.AddOrUpdate(context.Request.Url!.AbsolutePath, 1, (_, n) => n + 1);
                context.Response.StatusCode = 503;
                context.Response.Close();
            }
        });

        // The override is layered over the fixture configuration, so every other setting is kept
        // and only the API base URL changes.
        var configuration = new ConfigurationBuilder().AddConfiguration(_fixture.Configuration)
            .AddInMemoryCollection(new Dictionary<string, string?> { ["ApiAnalizaOptions:ApiUrlBase"] = $"http://127.0.0.1:{port}/" }).Build();
        using var services = new ServiceCollection().AddLogging().AddBritevexAnaliza(configuration).BuildServiceProvider();

        // Both calls start before either is awaited, so they run side by side against the same
        // listener.
        var poliza = services.GetRequiredService<IPolizaApiClient>().SendPolizasBatchAsync("EKU9003173C9", Cfdis.License, "", "{}", "lote-1");
        var jit = Assert.ThrowsAnyAsync<BrokenCircuitException>(() =>
            services.GetRequiredService<IDownloadJitClient>().GetPendingSessionsAsync("job-1", "EKU9003173C9", Cfdis.License));

        Assert.Equal(HttpStatusCode.ServiceUnavailable, (await poliza).StatusCode);
        await jit;
        Assert.Equal(1 + 3, calls["/api/v1/polizas"]);                // 3 retries, then the last 503 is returned
        Assert.Equal(3, calls["/api/v1/Download/Pending/job-1"]);     // the breaker opens after 3 and stops the retries
    }
}
