/*
 * Posts to the SACI security endpoint with an ApplicationType header and reads guidSession from
 * the JSON reply. A non-success status and a reply without that property both return null.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace Britevex.Analiza.App.Application.Interop;

/// <summary>
/// Abre una sesión en el servicio de seguridad SACI y devuelve su guidSession.
/// </summary>
public class AddSecurityService : IAddSecurityService<string>
{
    private readonly HttpClient _httpClient;
    private readonly ISaciService _saciService;
    private readonly ILogger<AddSecurityService> _logger;

    public AddSecurityService(ILogger<AddSecurityService> logger, HttpClient httpClient, ISaciService saciService)
    {
        _httpClient = httpClient;
        _saciService = saciService;
        _logger = logger;
    }

    public async Task<string> GetOnlySessionAsync()
    {
        var url = _saciService.GetSecurityEnpoint();

        using var request = new HttpRequestMessage(HttpMethod.Post, url);
        request.Headers.Add("ApplicationType", "Contabilidad");

        var response = await _httpClient.SendAsync(request);
        // An HTTP error status is logged with the status code and URL instead of thrown, but
        // network errors and an unparseable body still propagate as exceptions.
        if (!response.IsSuccessStatusCode)
        {
            _logger.LogError($"[SACI_SECURITY] Error {response.StatusCode} al obtener la sesión en {url}");
            return null;
        }

        using var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
        // GetString also returns null when guidSession is a JSON null.
        return json.RootElement.TryGetProperty("guidSession", out var guidSession) ? guidSession.GetString() : null;
    }
}
