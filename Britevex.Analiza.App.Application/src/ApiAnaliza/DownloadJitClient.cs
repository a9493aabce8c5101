using Britevex.Analiza.App.Application.Extensions;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.CircuitBreaker;
using Polly.Extensions.Http;
using Polly.Retry;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace Britevex.Analiza.App.Application.ApiAnaliza;

/// <summary>
/// Cliente HTTP para coordinar la descarga paginada simśtrica con la API de Analiza.
/// Incluye polśticas de resiliencia (Polly) para Failover y Backoff exponencial.
/// </summary>
public class DownloadJitClient : IDownloadJitClient
{
    private readonly HttpClient _client;
    private readonly ILoginUser _loginUser;
    private readonly ILogger<DownloadJitClient> _logger;
    private readonly AsyncPolicy<HttpResponseMessage> _resiliencePolicy;

    public DownloadJitClient(HttpClient client, ILoginUser loginUser, ILogger<DownloadJitClient> logger)
    {
        _client = client;
        _loginUser = loginUser;
        _logger = logger;
        _resiliencePolicy = CreateResiliencePolicy();
    }

    private AsyncPolicy<HttpResponseMessage> CreateResiliencePolicy()
    {
        // 1. Polśtica de Reintento con Backoff Exponencial (2s, 4s, 8s, 16s, 32s)
        var retryPolicy = HttpPolicyExtensions
            .HandleTransientHttpError()
            .OrResult(r => r.StatusCode == System.Net.HttpStatusCode.TooManyRequests)
            .WaitAndRetryAsync(
                retryCount: 5,
                sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)),
                onRetry: (outcome, timeSpan, retryCount, context) =>
                {
                    _logger.LogWarning("[JIT_API] Reintento {RetryCount}/5 tras {Seconds}s. Razón: {StatusCode}",
                        retryCount, timeSpan.TotalSeconds, outcome.Result?.StatusCode);
                });

        // 2. Polśtica de Circuit Breaker (3 fallos -> 30s abierto)
        var circuitBreakerPolicy = HttpPolicyExtensions
            .HandleTransientHttpError()
            .CircuitBreakerAsync(
                handledEventsAllowedBeforeBreaking: 3,
                durationOfBreak: TimeSpan.FromSeconds(30),
                onBreak: (outcome, timespan) =>
                {
                    _logger.LogError("[JIT_API] Circuito ABIERTO por {Seconds}s", timespan.TotalSeconds);
                },
                onReset: () =>
                {
                    _logger.LogInformation("[JIT_API] Circuito CERRADO");
                },
                onHalfOpen: () =>
                {
                    _logger.LogInformation("[JIT_API] Circuito HALF-OPEN");
                });

        return Policy.WrapAsync(retryPolicy, circuitBreakerPolicy);
    }

    /// <summary>
    /// Configura los headers de autenticación.
    /// NOTA: Se asume que _client es un HttpClient Scoped con Lifetime corto o Factory.
    /// Si es Singleton y se configura concurrentemente, se corromperán los headers.
    /// </summary>
    private void SetHeaders(string rfc, string licenseId)
    {
        // 1. Token Bearer (desde LoginUser centralizado)
        var token = _loginUser.IdentidadBritevex?.IdToken;
        if (!string.IsNullOrEmpty(token))
        {
            _client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", token);
        }

        // 2. Limpiar headers anteriores (X-Tenant y X-License)
        _client.DefaultRequestHeaders.Remove("X-Tenant");
        _client.DefaultRequestHeaders.Remove("X-License");

        // 3. Headers de Identidad (Base64 si no son vacśos)
        if (!string.IsNullOrEmpty(rfc))
        {
            _client.DefaultRequestHeaders.Add("X-Tenant", rfc.ToBase64Encode());
        }

        if (!string.IsNullOrEmpty(licenseId))
        {
            _client.DefaultRequestHeaders.Add("X-License", licenseId.ToBase64Encode());
        }
    }

    /// <summary>
    /// Inicializa una sesiśn de descarga en la API.
    /// </summary>
    public async Task<DownloadInitResponse> InitDownloadSessionAsync(string jobId, DownloadInitRequest request, string rfc, string licenseId)
    {
        SetHeaders(rfc, licenseId);

        var response = await ExecuteWithPolicyAsync(() =>
            _client.PostAsJsonAsync($"/api/v1/download/init/{jobId}", request));

        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<DownloadInitResponse>();
    }

    /// <summary>
    /// Solicita el siguiente lote de documentos usando paginaciśn simśtrica.
    /// </summary>
    public async Task<DownloadBatchResponse> GetNextBatchAsync(string requestId, long lastId, int pageSize, string rfc, string licenseId)
    {
        SetHeaders(rfc, licenseId);
        var query = $"requestId={requestId}&lastId={lastId}&pageSize={pageSize}";

        var response = await ExecuteWithPolicyAsync(() =>
            _client.GetAsync($"/api/v1/download/next-batch?{query}"));

        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<DownloadBatchResponse>();
    }

    /// <summary>
    /// Obtiene todas las sesiones pendientes para un trabajo específico.
    /// </summary>
    /// <param name="jobId">Identificador del trabajo.</param>
    /// <param name="rfc">RFC del tenant.</param>
    /// <param name="licenseId">Identificador de la licencia.</param>
    /// <returns>Lista de sesiones pendientes o vacía si no hay pendientes.</returns>
    public async Task<List<DownloadPendingResponse>> GetPendingSessionsAsync(string jobId, string rfc, string licenseId)
    {
        SetHeaders(rfc, licenseId);

        // Consumimos el Endpoint de Pending
        var response = await ExecuteWithPolicyAsync(() =>
            _client.GetAsync($"/api/v1/Download/Pending/{jobId}"));

        // Si es NotFound, simplemente no hay pendientes (no es error crśtico)
        if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
            return new List<DownloadPendingResponse>();

        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<List<DownloadPendingResponse>>();
    }

    /// <summary>
    /// Ejecuta cualquier acciśn HTTP envuelta en la polśtica de resiliencia.
    /// </summary>
    private async Task<HttpResponseMessage> ExecuteWithPolicyAsync(Func<Task<HttpResponseMessage>> action)
    {
        var result = await _resiliencePolicy.ExecuteAndCaptureAsync(action);

        if (result.Outcome == OutcomeType.Failure)
        {
            _logger.LogError(result.FinalException, "[JIT_API] Error crítico tras reintentos");
            if (result.FinalException is null)
                return result.FinalHandledResult;
            throw result.FinalException;
        }

        return result.Result;
    }
}
