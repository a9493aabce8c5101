using System.Net.Http.Headers;
using System.Text;
using Britevex.Analiza.App.Domain.Abstractions;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.Extensions.Http;
using Polly.Timeout;
using Britevex.Analiza.App.Application.Extensions;

namespace Britevex.Analiza.App.Application.ApiAnaliza;

/// <summary>
/// Cliente HTTP para el envśo de lotes de pólizas a la API de Analiza CLOUD.
/// </summary>
/// <remarks>
/// NO reinventa la resiliencia — todos los reintentos, circuit-breaker y timeout
/// se delegan a <see cref="IPolizaTransportPolicy"/> vśa inyección de dependencias.
///
/// Añade el header <c>X-Batch-Id</c> para correlacionar cada lote enviado.
/// </remarks>
public interface IPolizaApiClient
{
    Task<HttpResponseMessage> SendPolizasBatchAsync(
        string tenantId,
        string licenseId,
        string companyLinkId,
        string jsonPayload,
        string batchId,
        CancellationToken cancellationToken = default);
}

public class PolizaApiClient : IPolizaApiClient
{
    private readonly HttpClient _client;
    private readonly ILoginUser _loginUser;
    private readonly IPolizaTransportPolicy _policy;
    private readonly ILogger<PolizaApiClient> _logger;

    public PolizaApiClient(
        HttpClient client,
        ILoginUser loginUser,
        IPolizaTransportPolicy policy,
        ILogger<PolizaApiClient> logger)
    {
        _client = client;
        _loginUser = loginUser;
        _policy = policy;
        _logger = logger;
    }

    /// <summary>
    /// Envía el JSON de pólizas a la API Analiza CLOUD con headers completos,
    /// envolviendo el POST en el <see cref="IPolizaTransportPolicy.Pipeline"/> de Polly.
    /// </summary>
    public async Task<HttpResponseMessage> SendPolizasBatchAsync(
        string tenantId,
        string licenseId,
        string companyLinkId,
        string jsonPayload,
        string batchId,
        CancellationToken cancellationToken = default)
    {
        // Consumir el token validado desde la inyección de dependencias
        var token = _loginUser.IdentidadBritevex?.IdToken;

        if (string.IsNullOrEmpty(token))
        {
            _logger.LogWarning(
                "[POLIZA_API] BatchId {BatchId}: token no disponible; el POST fallará por autenticación.",
                batchId);
        }

        var ctx = new Polly.Context { { "BatchId", batchId } };

        return await _policy.Pipeline.ExecuteAsync(async (_, ct) =>
        {
            // Crear la petición nueva en cada intento para evitar HttpRequestMessage reutilizado.
            var request = new HttpRequestMessage(HttpMethod.Post, "/api/v1/polizas")
            {
                Content = new StringContent(jsonPayload, Encoding.UTF8, "application/json")
            };

            // Bearer token JWT.
            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            // Identidad Tenant/Licencia en Base64.
            request.Headers.TryAddWithoutValidation("X-Tenant", tenantId.ToBase64Encode());
            request.Headers.TryAddWithoutValidation("X-License", licenseId.ToBase64Encode());

            // CompanyLinkId opcional.
            if (!string.IsNullOrWhiteSpace(companyLinkId))
            {
                request.Headers.TryAddWithoutValidation("X-CompanyLink", companyLinkId);
            }

            // X-Batch-Id para correlacionar el lote.
            if (!string.IsNullOrWhiteSpace(batchId))
            {
                request.Headers.TryAddWithoutValidation("X-Batch-Id", batchId);
            }

            return await _client.SendAsync(request, ct);
        }, ctx, cancellationToken);
    }
}
