/*
 * Wraps each Analiza API operation as one call that builds an address, an optional body and
 * optional tenant and license values, then passes them to the private SendAsync. SendAsync
 * attaches the signed-in user's id_token from ILoginUser at send time and forwards the request to
 * the typed HttpClient. Most addresses come from IApiAnalizaOptions, falling back to a Constants
 * value when the option is null; the sync-job, linked-companies and zip-upload addresses are
 * fixed. Query strings are assembled by WithQuery, which CfdiUuidSyncClient also calls. Responses
 * are returned unread, so callers check their status and dispose them.
 */
using Britevex.Analiza.App.Application.Extensions;
using Britevex.Analiza.App.Domain;
using Britevex.Analiza.App.Domain.Abstractions;
using Microsoft.Extensions.Logging;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace Britevex.Analiza.App.Application.ApiAnaliza;

/// <summary>
/// Cliente HTTP de la API de Analiza (HttpClient tipado sobre ApiAnalizaOptions.ApiUrlBase).
/// Cada petición lleva el Bearer id_token y, cuando se conocen, X-Tenant y X-License en Base64.
/// </summary>
public class BritevexAnalizaApiClient : IBritevexAnalizaApiClient
{
    private readonly HttpClient _client;
    private readonly ILoginUser _loginUser;
    private readonly IApiAnalizaOptions _options;
    private readonly ILogger<BritevexAnalizaApiClient> _logger;

    public BritevexAnalizaApiClient(HttpClient client, ILoginUser loginUser, IApiAnalizaOptions options, ILogger<BritevexAnalizaApiClient> logger)
    {
        _client = client;
        _loginUser = loginUser;
        _options = options;
        _logger = logger;
    }

    /// <summary>
    /// The token is read on every call rather than at construction, so a newer identity set on the
    /// login user is used by the next request. With no identity or an empty token, the request goes
    /// out without an Authorization header. Tenant and license headers are skipped when null or
    /// empty, so the companies, global-indicator and job-lookup calls carry only the bearer token.
    /// </summary>
    private Task<HttpResponseMessage> SendAsync(HttpMethod method, string uri, HttpContent? content = null, string? tenantId = null, string? licenseId = null)
    {
        var request = new HttpRequestMessage(method, uri) { Content = content };

        var token = _loginUser.IdentidadBritevex?.IdToken;
        if (!string.IsNullOrEmpty(token))
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        if (!string.IsNullOrEmpty(tenantId))
            request.Headers.TryAddWithoutValidation("X-Tenant", tenantId.ToBase64Encode());
        if (!string.IsNullOrEmpty(licenseId))
            request.Headers.TryAddWithoutValidation("X-License", licenseId.ToBase64Encode());

        // Logs the full relative address at Information level, query string included.
        _logger.LogInformation("[API_ANALIZA] {Method} {Uri}", method, uri);
        return _client.SendAsync(request);
    }

    /// <summary>
    /// Drops pairs whose value is null or empty and escapes both key and value. For "api/x" with
    /// a="1", b=null and c="a b", the result is "api/x?a=1&amp;c=a%20b". When no pair is left, the
    /// uri comes back without a '?'.
    /// </summary>
    internal static string WithQuery(string uri, IEnumerable<KeyValuePair<string, string?>> parameters)
    {
        var query = string.Join("&", parameters.Where(p => !string.IsNullOrEmpty(p.Value))
            .Select(p => $"{Uri.EscapeDataString(p.Key)}={Uri.EscapeDataString(p.Value!)}"));
        return query.Length == 0 ? uri : $"{uri}?{query}";
    }

    /// <summary>
    /// pageIndex and pageSize are always sent, because an int never formats to an empty string; an
    /// empty search, date, documentType or sort is left out. For example, page 2 of 50 with only
    /// sort "fecha" gives "?pageIndex=2&amp;pageSize=50&amp;sort=fecha".
    /// </summary>
    private static string FilesQuery(string uri, int pageIndex, int pageSize, string search, string date, string documentType, string sort) =>
        WithQuery(uri, new Dictionary<string, string?>
        {
            ["pageIndex"] = pageIndex.ToString(),
            ["pageSize"] = pageSize.ToString(),
            ["search"] = search,
            ["date"] = date,
            ["documentType"] = documentType,
            ["sort"] = sort
        });

    #region Anexo 24
    /// <summary>
    /// The Anexo 24 and CFDI groups share one shape. Upload posts the multipart form, the list call
    /// applies FilesQuery to the files address, and the by-id call appends the escaped id as a path
    /// segment to that same address.
    /// </summary>
    public Task<HttpResponseMessage> UploadAnexo24Async(string tenantId, string licenseId, MultipartFormDataContent content) =>
        SendAsync(HttpMethod.Post, _options.Anexo24UploadOperation ?? Constants.ANEXO24_UPLOAD_OPERATION_URI, content, tenantId, licenseId);

    public Task<HttpResponseMessage> GetAnexo24FilesAsync(string tenantId, string licenseId, int pageIndex, int pageSize, string search, string date, string documentType, string sort) =>
        SendAsync(HttpMethod.Get, FilesQuery(_options.Anexo24FilesOperation ?? Constants.ANEXO24_FILES_OPERATION_URI, pageIndex, pageSize, search, date, documentType, sort), null, tenantId, licenseId);

    /// <summary>
    /// Escaping keeps an id with '/' or '?' inside one segment; for example, "a/b" becomes
    /// ".../a%2Fb".
    /// </summary>
    public Task<HttpResponseMessage> GetAnexo24FileByIdAsync(string tenantId, string licenseId, string fileId) =>
        SendAsync(HttpMethod.Get, $"{_options.Anexo24FilesOperation ?? Constants.ANEXO24_FILES_OPERATION_URI}/{Uri.EscapeDataString(fileId)}", null, tenantId, licenseId);
    #endregion

    #region Cfdi
    public Task<HttpResponseMessage> UploadCfdiAsync(string tenantId, string licenseId, MultipartFormDataContent content) =>
        SendAsync(HttpMethod.Post, _options.CfdiUploadOperation ?? Constants.CFDI_UPLOAD_OPERATION_URI, content, tenantId, licenseId);

    public Task<HttpResponseMessage> GetCfdiFilesAsync(string tenantId, string licenseId, int pageIndex, int pageSize, string search, string date, string documentType, string sort) =>
        SendAsync(HttpMethod.Get, FilesQuery(_options.CfdiFilesOperation ?? Constants.CFDI_FILES_OPERATION_URI, pageIndex, pageSize, search, date, documentType, sort), null, tenantId, licenseId);

    public Task<HttpResponseMessage> GetCfdiFileByIdAsync(string tenantId, string licenseId, string fileId) =>
        SendAsync(HttpMethod.Get, $"{_options.CfdiFilesOperation ?? Constants.CFDI_FILES_OPERATION_URI}/{Uri.EscapeDataString(fileId)}", null, tenantId, licenseId);
    #endregion

    #region Indicadores
    /// <summary>
    /// Global indicators are requested without tenant or license headers. The ! only silences the
    /// string versus string? mismatch, and WithQuery still drops empty values.
    /// </summary>
    public Task<HttpResponseMessage> GetGlobalIndicatorsAsync(Dictionary<string, string> requestParams) =>
        SendAsync(HttpMethod.Get, WithQuery(_options.GetGlobalIndicatorOperation ?? Constants.GET_GLOBAL_INDICATOR_OPERATION_URI, requestParams!));

    public Task<HttpResponseMessage> GetPersonalIndicatorsAsync(string tenantId, string licenseId, Dictionary<string, string> requestParams) =>
        SendAsync(HttpMethod.Get, WithQuery(_options.GetPersonalIndicatorOperation ?? Constants.GET_PERSONAL_INDICATOR_OPERATION_URI, requestParams!), null, tenantId, licenseId);

    public Task<HttpResponseMessage> CreatePersonalIndicatorAsync(string tenantId, string licenseId, StringContent content) =>
        SendAsync(HttpMethod.Post, _options.CreatePersonalIndicatorOperation ?? Constants.CREATE_PERSONAL_INDICATOR_OPERATION_URI, content, tenantId, licenseId);
    #endregion

    #region Companies
    public Task<HttpResponseMessage> GetCompaniesAsync() =>
        SendAsync(HttpMethod.Get, _options.GetCompaniesOperation ?? Constants.GET_COMPANIES_OPERATION_URI);

    /// <summary>
    /// Uses the fixed constant address, unlike the option-backed GetCompaniesAsync.
    /// PolizaSweepOrchestrator reads this list to choose the companies it sweeps.
    /// </summary>
    public Task<HttpResponseMessage> GetCompaniesLinkedAsync() =>
        SendAsync(HttpMethod.Get, Constants.POLIZAS_COMPANIES_LINKED_URI);
    #endregion

    #region Sincronización
    public Task<HttpResponseMessage> AddSynchronizationAsync(string tenantId, string licenseId, StringContent content) =>
        SendAsync(HttpMethod.Post, _options.AddSynchronizationOperation ?? Constants.ADD_SYNCHRONIZATION_OPERATION_URI, content, tenantId, licenseId);

    public Task<HttpResponseMessage> CompaniesSynchronizationAsync(StringContent content) =>
        SendAsync(HttpMethod.Post, Constants.COMPANIES_SYNCHRONIZATION_OPERATION_URI, content);

    /// <summary>
    /// JsonContent.Create serializes with web defaults, so a null list is sent as an
    /// availableAddCompanyIds property set to null rather than being omitted.
    /// </summary>
    public Task<HttpResponseMessage> GetPendingSyncJobsAsync(List<string>? availableAddCompanyIds = null) =>
        SendAsync(HttpMethod.Post, Constants.SYNC_JOBS_GET_PENDING_URI, JsonContent.Create(new { availableAddCompanyIds }));

    /// <summary>
    /// Job endpoints append the Guid in its default hyphenated form as the last path segment, and
    /// the tenant RFC travels in X-Tenant.
    /// </summary>
    public Task<HttpResponseMessage> AddDifferencesToJobAsync(Guid jobId, StringContent content, string tenantRfc, string licenseId) =>
        SendAsync(HttpMethod.Post, $"{Constants.SYNC_JOBS_ADD_DIFFERENCES_URI}/{jobId}", content, tenantRfc, licenseId);

    /// <summary>
    /// The status, progress, add-statistics and summary calls use PATCH on their own fixed
    /// addresses, each with the same tenant and license headers.
    /// </summary>
    public Task<HttpResponseMessage> UpdateJobStatusAsync(Guid jobId, StringContent content, string tenantRfc, string licenseId) =>
        SendAsync(HttpMethod.Patch, $"{Constants.SYNC_JOBS_UPDATE_STATUS_URI}/{jobId}", content, tenantRfc, licenseId);

    public Task<HttpResponseMessage> UpdateDifferencesProgressAsync(Guid jobId, StringContent content, string tenantRfc, string licenseId) =>
        SendAsync(HttpMethod.Patch, $"{Constants.SYNC_JOBS_UPDATE_PROGRESS_URI}/{jobId}", content, tenantRfc, licenseId);

    public Task<HttpResponseMessage> UpdateAddStatisticsAsync(Guid jobId, StringContent content, string tenantRfc, string licenseId) =>
        SendAsync(HttpMethod.Patch, $"{Constants.SYNC_JOBS_UPDATE_ADD_STATS_URI}/{jobId}", content, tenantRfc, licenseId);

    /// <summary>
    /// Job lookup sends neither a tenant nor a license header.
    /// </summary>
    public Task<HttpResponseMessage> GetSyncJobByIdAsync(Guid jobId) =>
        SendAsync(HttpMethod.Get, $"{Constants.SYNC_JOBS_GET_BY_ID_URI}/{jobId}");

    public Task<HttpResponseMessage> SendSummaryVerificationAsync(Guid jobId, StringContent content, string tenantRfc, string licenseId) =>
        SendAsync(HttpMethod.Patch, $"{Constants.SYNC_JOBS_SUMMARY_VERIFICATION_URI}/{jobId}", content, tenantRfc, licenseId);

    /// <summary>
    /// StreamContent reads zipStream from its current position while the request is sent, so the
    /// stream must stay open until the returned task completes. The form part is named "file", uses
    /// the given file name and has an application/zip type.
    /// </summary>
    public Task<HttpResponseMessage> UploadCfdiZipStreamAsync(Stream zipStream, string fileName, string tenantRfc, string licenseId, string? jobId = null)
    {
        var file = new StreamContent(zipStream);
        file.Headers.ContentType = new MediaTypeHeaderValue("application/zip");
        var content = new MultipartFormDataContent { { file, "file", fileName } };
        // A null or empty jobId leaves the plain relative address; otherwise "?jobId=" and the
        // escaped id are appended. The relative address resolves against the HttpClient's base
        // address.
        return SendAsync(HttpMethod.Post, WithQuery("api/Cfdi/upload-zip-stream", new Dictionary<string, string?> { ["jobId"] = jobId }), content, tenantRfc, licenseId);
    }
    #endregion
}
