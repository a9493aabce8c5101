/*
 * Reads accounting-entry data for a company from the SACI documents REST API. Every /datas query
 * goes through DatasAsync, which builds the URL from a column list, a queryset filter, page and
 * page size, and reads the JSON into DtoSaciCfdiResult. The public methods differ only in filter
 * and paging: chunked UUID lookups, a capped paged scan of accounted CFDIs, and one-row queries
 * that read just TotalItems as a count. References of one document come from a separate
 * /referencias call that uses the same JSON options.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using Britevex.Analiza.App.Domain;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Models.Polizas;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Interop;

/// <summary>
/// Lecturas de pólizas en el ADD sobre el REST de documentos de SACI: <c>/datas</c> (CFDIs con
/// <c>tipodoc=document</c>, pólizas con <c>tipodoc=other</c>) y <c>/referencias</c> de un documento.
/// </summary>
public class AddPolizaService : IAddPolizaService
{
    /// <summary>
    /// Queryset filter for rows whose IsAsoContabilidad column equals '1'; shared by the paged
    /// listing and by the count of accounted CFDIs.
    /// </summary>
    private const string CONTABILIZADOS = "[{'C':'IsAsoContabilidad','V':['1'],'O':0}]";

    /// <summary>
    /// Property names match regardless of case, and numbers sent as JSON strings are accepted, so a
    /// field sent as "3" still fills an int property.
    /// </summary>
    private static readonly JsonSerializerOptions _jsonOptions = new()
    {
        PropertyNameCaseInsensitive = true,
        NumberHandling = JsonNumberHandling.AllowReadingFromString
    };

    private readonly HttpClient _httpClient;
    private readonly ISaciService _saciService;
    private readonly ILogger<AddPolizaService> _logger;

    public AddPolizaService(ILogger<AddPolizaService> logger, HttpClient httpClient, ISaciService saciService)
    {
        _httpClient = httpClient;
        _saciService = saciService;
        _logger = logger;
        // The header goes into the injected HttpClient's default headers, so every request this
        // client sends carries it.
        _httpClient.DefaultRequestHeaders.Add("ApplicationType", "Contabilidad");
    }

    /// <summary>
    /// Trailing slashes are trimmed so the appended '/datas' and '/referencias' paths do not
    /// produce a double slash; a null endpoint stays null.
    /// </summary>
    private string Endpoint => _saciService.GetDocumentsEnpoint()?.TrimEnd('/');

    private async Task<DtoSaciCfdiResult> DatasAsync(string empresaGuid, string columnas, string querySet, int pag, int rpp, string tipodoc, CancellationToken cancellationToken)
    {
        // Every caller starts at page 1, and rpp is the number of rows asked for per page.
        var url = $"{Endpoint}/datas/{empresaGuid}?columnas={columnas}&queryset={querySet}&pag={pag}&rpp={rpp}&tipodoc={tipodoc}";
        using var response = await _httpClient.GetAsync(url, cancellationToken);
        response.EnsureSuccessStatusCode();
        // EnsureSuccessStatusCode throws on any non-2xx status first; a 204 then returns an empty
        // result instead of parsing an empty body, and a null JSON body is replaced the same way.
        if (response.StatusCode == HttpStatusCode.NoContent)
            return new DtoSaciCfdiResult();
        return await response.Content.ReadFromJsonAsync<DtoSaciCfdiResult>(_jsonOptions, cancellationToken) ?? new DtoSaciCfdiResult();
    }

    public async Task<string?> GetDocumentGuidByUuidAsync(string empresaGuid, string uuid, CancellationToken cancellationToken = default)
    {
        var documentos = await GetDocumentGuidsByUuidsAsync(empresaGuid, new[] { uuid }, cancellationToken);
        // The lookup ignores case because the dictionary built below uses OrdinalIgnoreCase; a
        // UUID that SACI does not return yields null.
        return documentos.TryGetValue(uuid, out var info) ? info.GuidDocument : null;
    }

    public async Task<Dictionary<string, DtoSaciDocInfo>> GetDocumentGuidsByUuidsAsync(
        string empresaGuid,
        IReadOnlyCollection<string> uuids,
        CancellationToken cancellationToken = default)
    {
        var resultado = new Dictionary<string, DtoSaciDocInfo>(StringComparer.OrdinalIgnoreCase);
        // Duplicates that differ only in case are removed before chunking, so each UUID is asked
        // for once; with a chunk size of, say, 50, 120 UUIDs become three requests of 50, 50 and
        // 20.
        foreach (var lote in uuids.Distinct(StringComparer.OrdinalIgnoreCase).Chunk(Constants.POLIZA_ADD_DATAS_CHUNK_SIZE))
        {
            // Builds a filter such as [{'C':'UUID','V':['a','b'],'O':0}] with every UUID of the
            // chunk single-quoted; rpp equals the chunk length, so a single page can hold every
            // match.
            var querySet = "[{'C':'UUID','V':[" + string.Join(",", lote.Select(u => $"'{u}'")) + "],'O':0}]";
            var datas = await DatasAsync(empresaGuid, "GuidDocument,UUID,IsAsoContabilidad", querySet, 1, lote.Length, "document", cancellationToken);
            // Rows without a UUID are skipped, and a later row with the same UUID overwrites an
            // earlier one. TienePoliza is true when IsAsoContabilidad is above zero, and a null
            // document guid is stored as an empty string.
            foreach (var cfdi in datas.Data.Where(d => !string.IsNullOrEmpty(d.Uuid)))
                resultado[cfdi.Uuid] = new DtoSaciDocInfo { TienePoliza = cfdi.IsAsoContabilidad > 0, GuidDocument = cfdi.Guiddocument ?? string.Empty };
            // The found count includes any rows skipped above for a blank UUID.
            _logger.LogInformation("[POLIZA_SERVICE] /datas lote: {Encontrados} de {Pedidos} UUIDs existen en SACI (empresa {Empresa}).", datas.Data.Count, lote.Length, empresaGuid);
        }
        return resultado;
    }

    public async Task<List<DtoSaciDocReferenciado>> GetReferenciasContabilidadAsync(
        string empresaGuid,
        string guidDocument,
        CancellationToken cancellationToken = default)
    {
        using var response = await _httpClient.GetAsync($"{Endpoint}/referencias/{empresaGuid}/{guidDocument}", cancellationToken);
        response.EnsureSuccessStatusCode();
        if (response.StatusCode == HttpStatusCode.NoContent)
            return new List<DtoSaciDocReferenciado>();
        return await response.Content.ReadFromJsonAsync<List<DtoSaciDocReferenciado>>(_jsonOptions, cancellationToken) ?? new List<DtoSaciDocReferenciado>();
    }

    public async Task<Dictionary<string, string>> ListarCfdisConPolizaAsync(string empresaGuid, CancellationToken cancellationToken = default)
    {
        var resultado = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        // At most POLIZA_ADD_CON_POLIZA_MAX_PAGES pages are read; matches beyond that cap are not
        // listed.
        for (int pag = 1; pag <= Constants.POLIZA_ADD_CON_POLIZA_MAX_PAGES; pag++)
        {
            var datas = await DatasAsync(empresaGuid, "GuidDocument,UUID", CONTABILIZADOS, pag, Constants.POLIZA_ADD_CON_POLIZA_PAGE_SIZE, "document", cancellationToken);
            // Only rows that carry both a UUID and a document guid are kept.
            foreach (var cfdi in datas.Data.Where(d => !string.IsNullOrEmpty(d.Uuid) && !string.IsNullOrEmpty(d.Guiddocument)))
                resultado[cfdi.Uuid] = cfdi.Guiddocument;
            // A page shorter than the page size is taken as the last; with a page size of 100, a
            // page of 37 rows ends the loop, while a full page of 100 requests the next one even
            // if it turns out empty.
            if (datas.Data.Count < Constants.POLIZA_ADD_CON_POLIZA_PAGE_SIZE)
                break;
        }
        return resultado;
    }

    /// <summary>
    /// Counts 'other' documents whose CancelRegister and Type columns are both '0'.
    /// </summary>
    public Task<int> ContarPolizasActivasAsync(string empresaGuid, CancellationToken cancellationToken = default) =>
        ContarAsync(empresaGuid, "[{'C':'CancelRegister','V':['0'],'O':0},{'C':'Type','V':['0'],'O':0}]", "other", cancellationToken);

    public Task<int> ContarCfdisContabilizadosAsync(string empresaGuid, CancellationToken cancellationToken = default) =>
        ContarAsync(empresaGuid, CONTABILIZADOS, "document", cancellationToken);

    /// <summary>
    /// Requests one row of one column and returns only TotalItems, the match count reported by the
    /// service. Any failure other than cancellation is logged as a warning and counted as 0, so a 0
    /// can mean either no matches or an error.
    /// </summary>
    private async Task<int> ContarAsync(string empresaGuid, string querySet, string tipodoc, CancellationToken cancellationToken)
    {
        try
        {
            return (await DatasAsync(empresaGuid, "GuidDocument", querySet, 1, 1, tipodoc, cancellationToken)).TotalItems;
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            _logger.LogWarning(ex, "[POLIZA_SERVICE] No se pudo contar en el ADD de la empresa {Empresa} ({TipoDoc}).", empresaGuid, tipodoc);
            return 0;
        }
    }
}
