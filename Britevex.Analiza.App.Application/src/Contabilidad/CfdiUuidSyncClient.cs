/*
 * Fetches one page of Datalake CFDI UUID records for a company and a direction. It builds a query
 * from the sync window, snapshot and cursor values, sends it with the signed-in user's id_token
 * and deserializes the items. Because it reuses BritevexAnalizaApiClient.WithQuery, null dates and
 * cursors are left out of the address rather than sent empty. A non-success status throws, and a
 * body without items yields an empty list.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Britevex.Analiza.App.Application.ApiAnaliza;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Config;
using Britevex.Analiza.App.Domain.Datalake;

namespace Britevex.Analiza.App.Application.Contabilidad;

/// <summary>
/// REST del Datalake para el barrido de <c>tfdUuid</c>: GET <c>BaseUrl + Endpoint</c>, una página desde el cursor
/// (<c>cursorFecha</c>/<c>cursorUuid</c>) en adelante.
/// </summary>
public class CfdiUuidSyncClient : ICfdiUuidSyncClient
{
    private sealed class Pagina
    {
        public List<CfdiUuidSyncData> Items { get; set; } = new();
    }

    private readonly HttpClient _client;
    private readonly CfdiUuidSyncOptions _options;
    private readonly ILoginUser _loginUser;

    public CfdiUuidSyncClient(HttpClient client, CfdiUuidSyncOptions options, ILoginUser loginUser)
    {
        _client = client;
        _options = options;
        _loginUser = loginUser;
    }

    public async Task<IReadOnlyList<CfdiUuidSyncData>> GetPageAsync(
        string rfc,
        string licenseId,
        string syncCompanyId,
        DateTime fechaVinculacion,
        DateTime? syncDate,
        CfdiSyncDirection direction,
        int limit,
        DateTime? snapshotTs,
        DateTime? cursorFecha,
        string? cursorUuid,
        CancellationToken cancellationToken = default)
    {
        // Dates use the round-trip "o" format, which keeps fractional seconds and adds Z or an
        // offset according to the DateTime kind. On a first page, cursorFecha and cursorUuid are
        // null, so both are left out of the query.
        var parametros = new Dictionary<string, string?>
        {
            ["rfc"] = rfc,
            ["licenseId"] = licenseId,
            ["syncCompanyId"] = syncCompanyId,
            ["fechaVinculacion"] = fechaVinculacion.ToString("o"),
            ["syncDate"] = syncDate?.ToString("o"),
            ["direction"] = direction.ToQueryParam(),
            ["limit"] = limit.ToString(),
            ["snapshotTs"] = snapshotTs?.ToString("o"),
            ["cursorFecha"] = cursorFecha?.ToString("o"),
            ["cursorUuid"] = cursorUuid
        };

        // Trailing slashes are trimmed from BaseUrl before Endpoint is appended, so a base ending
        // in '/' and an endpoint starting with '/' join with a single slash.
        using var request = new HttpRequestMessage(HttpMethod.Get, BritevexAnalizaApiClient.WithQuery($"{_options.BaseUrl.TrimEnd('/')}{_options.Endpoint}", parametros));
        var token = _loginUser.IdentidadBritevex?.IdToken;
        if (!string.IsNullOrEmpty(token))
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

        using var response = await _client.SendAsync(request, cancellationToken);
        // A failed status throws HttpRequestException instead of returning an empty page, so the
        // caller cannot take a failure for the end of the data.
        response.EnsureSuccessStatusCode();
        var pagina = await response.Content.ReadFromJsonAsync<Pagina>(cancellationToken);
        // If Items deserializes to null, or the body itself is null, an empty list is returned.
        return pagina?.Items ?? new List<CfdiUuidSyncData>();
    }
}
