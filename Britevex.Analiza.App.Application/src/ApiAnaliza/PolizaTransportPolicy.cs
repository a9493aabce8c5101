using Microsoft.Extensions.Logging;
using Polly;
using Polly.CircuitBreaker;
using Polly.Extensions.Http;
using Polly.Timeout;
using System.Net.Http;

namespace Britevex.Analiza.App.Application.ApiAnaliza;

/// <summary>
/// Pipeline de Polly aislado para el envśo de pólizas a la API Analiza CLOUD.
/// </summary>
/// <remarks>
/// Cada proceso de exportaciśn/importaciśn tiene SLAs distintos. No acoplar la
/// resiliencia genśrica de login/descarga con las operaciones de exportaciśn financiera.
///
/// Orden de ejecuciśn (Wrap, outer-to-inner):
///   Retry (3 reintentos, backoff exponencial 1s -> 2s -> 4s)
///     -> CircuitBreaker (5 fallos, 30 s break)
///       -> Timeout (100 s)
/// </remarks>
public interface IPolizaTransportPolicy
{
    IAsyncPolicy<HttpResponseMessage> Pipeline { get; }
}

public class PolizaTransportPolicy : IPolizaTransportPolicy
{
    public IAsyncPolicy<HttpResponseMessage> Pipeline { get; }

    public PolizaTransportPolicy(ILogger<PolizaTransportPolicy> logger)
    {
        // 1. REINTENTOS (Retry Policy)
        // Configuración: 3 reintentos exponenciales (2^(attempt-1)) para fallas de infraestructura.
        var retryPolicy = HttpPolicyExtensions
            .HandleTransientHttpError()
            .OrResult(r =>
                r.StatusCode == System.Net.HttpStatusCode.BadGateway ||
                r.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable ||
                r.StatusCode == System.Net.HttpStatusCode.GatewayTimeout)
            .Or<TimeoutRejectedException>()
            .WaitAndRetryAsync(
                retryCount: 3,
                sleepDurationProvider: attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt - 1)),
                onRetry: (outcome, delay, attempt, ctx) =>
                {
                    logger.LogWarning(
                        "[POLIZA_TRANSPORT_RETRY] BatchId {BatchId}: intento {Attempt}/{Max} en {Seconds}s. Causa: {Reason}",
                        Bid(ctx), attempt, 3, delay.TotalSeconds,
                        outcome.Exception?.Message ?? outcome.Result?.StatusCode.ToString());
                }
            );

        // 2. CIRCUIT BREAKER
        // Configuración: 5 fallos, 30s de corte.
        var circuitBreakerPolicy = HttpPolicyExtensions
            .HandleTransientHttpError()
            .OrResult(r =>
                r.StatusCode == System.Net.HttpStatusCode.BadGateway ||
                r.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable ||
                r.StatusCode == System.Net.HttpStatusCode.GatewayTimeout)
            .Or<TimeoutRejectedException>()
            .CircuitBreakerAsync(
                handledEventsAllowedBeforeBreaking: 5,
                durationOfBreak: TimeSpan.FromSeconds(30),
                onBreak: (outcome, span, ctx) =>
                {
                    logger.LogError(
                        "[POLIZA_CIRCUIT_BREAKER] BatchId {BatchId}: abierto {Seconds}s. API de pólizas no disponible. Causa: {Reason}",
                        Bid(ctx), span.TotalSeconds,
                        outcome.Exception?.Message ?? outcome.Result?.StatusCode.ToString());
                },
                onReset: ctx => logger.LogInformation(
                    "[POLIZA_CIRCUIT_BREAKER] BatchId {BatchId}: cerrado. API de pólizas disponible nuevamente.",
                    Bid(ctx)),
                onHalfOpen: () => logger.LogInformation(
                    "[POLIZA_CIRCUIT_BREAKER] Half-open. Probando disponibilidad.")
            );

        // 3. TIMEOUT (Timeout Policy por pipeline)
        // Configuración: 100s, estrategia pesimista.
        var timeoutPolicy = Policy.TimeoutAsync<HttpResponseMessage>(
            TimeSpan.FromSeconds(100),
            TimeoutStrategy.Pessimistic);

        // Composición (Policy.WrapAsync): las políticas se envuelven de afuera
        // hacia adentro (primera = externa).
        Pipeline = Policy.WrapAsync(retryPolicy, circuitBreakerPolicy, timeoutPolicy);
    }

    private static string Bid(Polly.Context ctx)
    {
        return ctx.TryGetValue("BatchId", out var b) && b is not null
            ? b.ToString()!
            : "?";
    }
}
