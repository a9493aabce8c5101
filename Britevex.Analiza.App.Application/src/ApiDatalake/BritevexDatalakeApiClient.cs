/*
 * Downloads invoice records ("comprobante" nodes) from a GraphQL Datalake service, either as full
 * document lists filtered by date range, type and issuer or receiver RFC, or as count-and-sum
 * totals. Callers must first call SetDatalakeCompanyRfc, and optionally SetDatalakeLicenseId,
 * because every query goes through CreateRequest, which reads those cached fields, throws when the
 * RFC is missing and attaches the bearer token, tenant and license. Query methods build GraphQL
 * text containing an {{AFTER_CLAUSE}} placeholder and hand it to ExecutePaginatedQueryAsync, which
 * fills in a cursor clause for each page and accumulates every node. The list methods swallow
 * exceptions and return an empty DocsResponse, while the totals methods log and rethrow.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GraphQL.Client.Abstractions;
using Britevex.Analiza.App.Domain.Datalake;
using Britevex.Analiza.App.Domain.Models;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Application.Extensions;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace Britevex.Analiza.App.Application.ApiDatalake;

public class BritevexDatalakeApiClient : IBritevexDatalakeApiClient
{
    private readonly IGraphQLClient _client;
    private readonly ILoginUser _loginUser;
    private readonly ILogger<BritevexDatalakeApiClient> _logger;
    private readonly IApiAnalizaOptions _apiOptions;
    
    // Cachear RFC y LicenseId de la empresa desde el Job
    // El LicenseId es critico para que DatalakeAPI use el endpoint correcto
    private string _datalakeRfc;
    private string _datalakeLicenseId;

    // Tamaño de página para consultas paginadas - máximo soportado por DLK
    private const int PAGE_SIZE = 5000;

    public BritevexDatalakeApiClient(
        IGraphQLClient client, 
        ILoginUser loginUser, 
        ILogger<BritevexDatalakeApiClient> logger, 
        IApiAnalizaOptions apiOptions
        )
    {
        _client = client;
        _loginUser = loginUser;
        _logger = logger;
        _apiOptions = apiOptions;
    }

    /// <summary>
    /// Configura el RFC de la empresa que se consultará del Datalake.
    /// DEBE llamarse antes de realizar cualquier descarga.
    /// </summary>
    /// <param name="rfc">RFC de la empresa</param>
    public void SetDatalakeCompanyRfc(string rfc)
    {
        // The value is not validated here; a null or empty RFC only fails later, when
        // CreateRequest runs.
        _datalakeRfc = rfc;
        _logger.LogInformation("[DATALAKE_CLIENT] RFC configurado: " + rfc);
    }

    /// <summary>
    /// Configura el LicenseId de la empresa que se consultará del Datalake.
    /// Este valor proviene de la licencia DLK de la BD del cliente y es CRITICO
    /// para que DatalakeAPI pueda determinar correctamente a que empresa consultar.
    /// </summary>
    /// <param name="licenseId">LicenseId de la empresa</param>
    public void SetDatalakeLicenseId(string licenseId)
    {
        // A null value makes CreateRequest fall back to the logged-in user's LicenseId; an empty
        // string does not, because the fallback uses ?? which tests only for null.
        _datalakeLicenseId = licenseId;
        _logger.LogInformation("[DATALAKE_CLIENT] LicenseId configurado: " + licenseId);
    }

    /// <summary>
    /// Builds one authenticated request per call and reads the token anew each time, so every page
    /// of a paginated download gets its own request object. A missing token is only logged, while a
    /// missing RFC throws InvalidOperationException before any network call is made.
    /// </summary>
    private BritevexDatalakeRequest CreateRequest(string query, object variables = null)
    {
        var idToken = _loginUser.IdentidadBritevex?.IdToken;
        
        // LicenseId: Primero intentar obtener del Job, luego del LoginUser como fallback
        var licenseId = _datalakeLicenseId ?? _loginUser.IdentidadBritevex?.LicenseId;
        var rfc = _datalakeRfc;
        
        _logger.LogInformation("[DATALAKE_REQUEST] ===== CREANDO REQUEST =====");
        _logger.LogInformation($"[DATALAKE_REQUEST] Token disponible: {!string.IsNullOrEmpty(idToken)}");
        _logger.LogInformation($"[DATALAKE_REQUEST] Token length: {idToken?.Length ?? 0}");
        _logger.LogInformation("[DATALAKE_REQUEST] RFC (X-Tenant): " + (rfc ?? "NULL"));
        _logger.LogInformation("[DATALAKE_REQUEST] LicenseId (X-License): " + (licenseId ?? "NULL"));
        _logger.LogInformation("[DATALAKE_REQUEST] LicenseId origen: " + (_datalakeLicenseId != null ? "Job configurado" : "LoginUser fallback"));
        
        if (string.IsNullOrEmpty(idToken))
        {
            _logger.LogWarning("[DATALAKE_REQUEST] ⚠️ TOKEN DE AUTENTICACIÓN NO DISPONIBLE");
        }
        
        // This check comes after the logging, so the log still shows which values were missing
        // when it throws.
        if (string.IsNullOrEmpty(rfc))
        {
            _logger.LogError("[DATALAKE_REQUEST] ❌ RFC NO CONFIGURADO - Debe llamar SetDatalakeCompanyRfc() antes de consultar");
            throw new System.InvalidOperationException("RFC no configurado. Debe llamar SetDatalakeCompanyRfc() antes de realizar consultas al Datalake.");
        }

        // Headers codificados en Base64
        string tenant = rfc?.ToBase64Encode();
        string license = licenseId?.ToBase64Encode();
        
        _logger.LogInformation("[DATALAKE_REQUEST] ===== HEADERS CODIFICADOS =====");
        _logger.LogInformation("[DATALAKE_REQUEST] X-Tenant Base64: " + tenant);
        _logger.LogInformation("[DATALAKE_REQUEST] X-License Base64: " + license);
        // Only a mask is logged for the token; the lines above log its presence and length, not
        // its value.
        _logger.LogInformation("[DATALAKE_REQUEST] Authorization: Bearer " + (string.IsNullOrEmpty(idToken) ? "" : "***"));
        
        // The raw rfc and licenseId are passed on; BritevexDatalakeRequest encodes them when it
        // writes the headers, so the Base64 strings above are used only for logging.
        return BritevexDatalakeRequest.Create(
            query: query,
            authentication: new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", idToken),
            tenant: rfc,
            licenseId: licenseId,
            variables: variables
        );
    }

    /// <summary>
    /// Single non-paginated query that reads only the server's totalCount. CreateRequest runs
    /// outside the try, so a missing-RFC exception propagates without the error log below.
    /// </summary>
    public async Task<int> GetComprobantesTotalesAsync()
    {
        var req = @"
            query GetComprobantesTotales {
                comprobante {
                    totalCount
                }
            }
        ";

        var request = CreateRequest(req);
        try
        {
            var response = await _client.SendQueryAsync<JObject>(request);
            // Reads the JSON path data.comprobante.totalCount; a missing node makes this indexer
            // chain throw, and the catch logs and rethrows it.
            return response.Data["comprobante"]["totalCount"].Value<int>();
        }
        catch (System.Exception ex)
        {
            _logger.LogError(ex, "Error al obtener los comprobantes totales");
            throw;
        }
    }

    /// <summary>
    /// Downloads every PUE node page by page and returns the number of nodes received and the sum
    /// of their Total values, e.g. pages of 5000 and 1200 nodes give (6200, sum of all 6200
    /// totals). The count is the downloaded count, not the server's totalCount.
    /// </summary>
    public async Task<System.Tuple<int, decimal>> GetPueTotalesAsync()
    {
        // A plain verbatim string, not an interpolated one, so {{AFTER_CLAUSE}} stays literal for
        // ExecutePaginatedQueryAsync to replace, and PAGE_SIZE is joined in by concatenation.
        var req = @"
            query GetTotalesPUE {
                comprobante (
                    first: " + PAGE_SIZE + @"
                    {{AFTER_CLAUSE}}
                    where: {
                        and: { metodo_pago: { eq: ""PUE"" }}
                    }
                ) 
                {
                    totalCount
                    pageInfo {
                        hasNextPage
                        endCursor
                    }
                    nodes {
                        tfd_uuid
                        emisor_rfc
                        emisor_nombre
                        receptor_rfc
                        receptor_nombre
                        fecha
                        total
                        tipo_comprobante
                        vigente
                    }
                }
            }
        ";

        try
        {
            // No variables are passed because this query declares none.
            var response = await ExecutePaginatedQueryAsync(req, null, "DATALAKE_PUE");
            decimal total = 0;
            response.ForEach(t =>
            {
                total += t.Total;
            });
            return new System.Tuple<int, decimal>(response.Count, total);
        }
        catch (System.Exception ex)
        {
            _logger.LogError(ex, "Error al obtener los comprobantes totales");
            throw;
        }
    }

    /// <summary>
    /// Consulta paginada genérica que itera hasta obtener todos los resultados.
    /// DLK soporta máximo 5000 registros por página.
    /// </summary>
    /// <param name="queryTemplate">Query GraphQL con placeholder {{AFTER_CLAUSE}}</param>
    /// <param name="variables">Variables para la query</param>
    /// <returns>Lista de todos los resultados de todas las páginas</returns>
    private async Task<List<DlkTotales>> ExecutePaginatedQueryAsync(string queryTemplate, object variables, string logContext)
    {
        var allResults = new List<DlkTotales>();
        string cursor = null;
        int pageNumber = 1;
        int totalCountFromServer = 0;
        
        _logger.LogInformation($"[{logContext}] ⚡ Iniciando consulta PAGINADA (PageSize: {PAGE_SIZE})...");
        
        do
        {
            // Construir cláusula after solo si hay cursor
            var afterClause = cursor != null ? $", after: \"{cursor}\"" : "";
            // The leading comma lets the clause follow the first: argument inside the argument
            // list; the cursor is inlined as a quoted literal rather than sent as a variable.
            var query = queryTemplate.Replace("{{AFTER_CLAUSE}}", afterClause);
            
            var request = CreateRequest(query, variables);
            
            try
            {
                var response = await _client.SendQueryAsync<DlkResponse<DlkTotalesType>>(request);
                
                // A missing data section, for example when the server returns only GraphQL errors,
                // logs each error and aborts the whole download instead of returning the pages
                // already fetched.
                if (response?.Data?.ComprobanteType == null)
                {
                    if (response != null && response.Errors?.Any() == true)
                    {
                        foreach (var error in response.Errors)
                        {
                            _logger.LogError($"[{logContext}] ❌ GraphQL Error: {error.Message}");
                        }
                    }
                    throw new System.InvalidOperationException($"[{logContext}] Respuesta sin datos en página {pageNumber}");
                }
                
                var pageData = response.Data.ComprobanteType;
                
                // En primera página, obtener totalCount del servidor
                if (pageNumber == 1)
                {
                    // totalCount is used only for progress logs and never ends the loop.
                    totalCountFromServer = pageData.TotalCount;
                    _logger.LogInformation($"[{logContext}] 📊 Total documentos a descargar: {totalCountFromServer}");
                }
                
                // A page with no nodes adds nothing but does not stop the loop; only pageInfo
                // decides that.
                if (pageData.Totales?.Any() == true)
                {
                    allResults.AddRange(pageData.Totales);
                    _logger.LogInformation($"[{logContext}] 📄 Página {pageNumber}: {pageData.Totales.Count} docs (Acumulado: {allResults.Count}/{totalCountFromServer})");
                }
                
                // Verificar si hay más páginas usando el endCursor
                // NO salir por conteo - confiar 100% en hasNextPage del servidor
                if (pageData.PageInfo?.HasNextPage == true && !string.IsNullOrEmpty(pageData.PageInfo.EndCursor))
                {
                    cursor = pageData.PageInfo.EndCursor;
                    pageNumber++;
                }
                else
                {
                    // Reached when hasNextPage is false or the endCursor is empty; in both cases
                    // the null cursor ends the loop.
                    cursor = null;
                }
            }
            catch (System.Exception ex)
            {
                // The error is logged with the page number and rethrown, so each caller decides
                // whether to swallow it.
                _logger.LogError(ex, $"[{logContext}] ❌ Error en página {pageNumber}: {ex.Message}");
                throw;
            }
            
        } while (cursor != null);
        
        // pageNumber is incremented only when another page follows, so here it equals the number
        // of pages fetched.
        _logger.LogInformation($"[{logContext}] ✅ Descarga completa: {allResults.Count} documentos en {pageNumber} páginas");
        return allResults;
    }

    /// <summary>
    /// Fetches valid (vigente true) documents of one type issued by the configured RFC within the
    /// date range. Any exception, including a missing RFC, is logged and turned into an empty
    /// DocsResponse, so callers see a failure the same way as no data.
    /// </summary>
    public async Task<DocsResponse> GetEmitidosXTipoComprobanteAsync(System.DateTime start, System.DateTime end, string tipoComprobante)
    {
        // Extends end to the last second of its day: midnight on day D becomes 23:59:59 on day D,
        // so the lte filter covers the whole day. If end already carries a time, the bound moves
        // forward by almost a day from that time.
        end = end.AddDays(1).AddSeconds(-1);
        
        // In this interpolated verbatim string {{ and }} produce single braces, so
        // {{{{AFTER_CLAUSE}}}} yields the literal {{AFTER_CLAUSE}} placeholder that Replace looks
        // for.
        var queryTemplate = $@"
            query GetEmitidosXTipoComprobante($rfc: String!, $fInicio: DateTime!, $fFin: DateTime!, $tipoComprobante: String!) {{
                comprobante (
                    first: {PAGE_SIZE}
                    {{{{AFTER_CLAUSE}}}}
                    where: {{
                        and: [
                           {{vigente: {{eq: true}}}}
                           {{tipo_comprobante: {{eq:$tipoComprobante }}}}
                           {{fecha: {{gte: $fInicio, lte: $fFin}}}}
                           {{emisor_rfc: {{eq: $rfc}}}}      
                        ]
                    }}
                ) 
                {{
                    totalCount
                    pageInfo {{
                        hasNextPage
                        endCursor
                    }}
                    nodes {{
                        tfd_uuid
                        emisor_rfc
                        emisor_nombre
                        receptor_rfc
                        receptor_nombre
                        fecha
                        total
                        tipo_comprobante
                        vigente
                        no_certificado
                    }}
                }}
            }}
        ";

        // Property names must match the $rfc, $fInicio, $fFin and $tipoComprobante declarations;
        // rfc comes from the cached field that CreateRequest requires to be non-empty.
        var variables = new
        {
            rfc = _datalakeRfc,
            fInicio = start,
            fFin = end,
            tipoComprobante = tipoComprobante
        };

        try
        {
            var docs = await ExecutePaginatedQueryAsync(queryTemplate, variables, "DATALAKE_EMITIDOS");
            
            if (!docs.Any())
                return new DocsResponse();
            
            // TotalCount here is the number of downloaded nodes, not the figure the server
            // reported.
            return new DocsResponse(new DlkTotalesType { Totales = docs, TotalCount = docs.Count }, true);
        }
        catch (System.Exception ex)
        {
            _logger.LogError(ex, "[DATALAKE_EMITIDOS] ❌ EXCEPCIÓN: " + ex.Message);
            return new DocsResponse();
        }
    }

    /// <summary>
    /// Same as the issued-document query except that the RFC filter is on receptor_rfc, so it
    /// returns documents received by the configured company.
    /// </summary>
    public async Task<DocsResponse> GetRecibidosXTipoComprobanteAsync(System.DateTime start, System.DateTime end, string tipoComprobante)
    {
        // Same end-of-day extension as in the issued-document query.
        end = end.AddDays(1).AddSeconds(-1);
        
        var queryTemplate = $@"
            query GetRecibidosXTipoComprobante($rfc: String!, $fInicio: DateTime!, $fFin: DateTime!, $tipoComprobante: String!) {{
                comprobante (
                    first: {PAGE_SIZE}
                    {{{{AFTER_CLAUSE}}}}
                    where: {{
                        and: [
                           {{vigente: {{eq: true}}}}
                           {{tipo_comprobante: {{eq:$tipoComprobante }}}}
                           {{fecha: {{gte: $fInicio, lte: $fFin}}}}
                           {{receptor_rfc: {{eq: $rfc}}}}      
                        ]
                    }}
                ) 
                {{
                    totalCount
                    pageInfo {{
                        hasNextPage
                        endCursor
                    }}
                    nodes {{
                        tfd_uuid
                        emisor_rfc
                        emisor_nombre
                        receptor_rfc
                        receptor_nombre
                        fecha
                        total
                        tipo_comprobante
                        vigente
                        no_certificado
                    }}
                }}
            }}
        ";

        // Usar RFC del Job (empresa conectada en TaskPanel), NO del LoginUser
        var variables = new
        {
            rfc = _datalakeRfc,
            fInicio = start,
            fFin = end,
            tipoComprobante = tipoComprobante
        };

        try
        {
            var docs = await ExecutePaginatedQueryAsync(queryTemplate, variables, "DATALAKE_RECIBIDOS");
            
            if (!docs.Any())
                return new DocsResponse();
            
            return new DocsResponse(new DlkTotalesType { Totales = docs, TotalCount = docs.Count }, true);
        }
        catch (System.Exception ex)
        {
            _logger.LogError(ex, "[DATALAKE_RECIBIDOS] ❌ EXCEPCIÓN: " + ex.Message);
            return new DocsResponse();
        }
    }

    /// <summary>
    /// Fetches cancelled (vigente false) documents; emitidos chooses whether the RFC is matched as
    /// issuer or receiver and also picks the log prefix. Unlike the other two list methods, it
    /// passes false as the second DocsResponse argument.
    /// </summary>
    public async Task<DocsResponse> GetCanceladosXTipoComprobanteAsync(System.DateTime start, System.DateTime end, string tipoComprobante, bool emitidos = true)
    {
        end = end.AddDays(1).AddSeconds(-1);

        // The filter text is inserted through interpolation as a value, so its single braces reach
        // the query unchanged while it still refers to the $rfc variable.
        var rfcFilter = emitidos ? "{emisor_rfc: {eq: $rfc}}" : "{receptor_rfc: {eq: $rfc}}";
        var logContext = emitidos ? "DATALAKE_CANCELADOS_EMIT" : "DATALAKE_CANCELADOS_RECIB";

        var queryTemplate = $@"
            query GetCanceladosXTipoComprobante($rfc: String!, $fInicio: DateTime!, $fFin: DateTime!, $tipoComprobante: String!) {{
                comprobante (
                    first: {PAGE_SIZE}
                    {{{{AFTER_CLAUSE}}}}
                    where: {{
                        and: [
                           {{vigente: {{eq: false}}}}
                           {{tipo_comprobante: {{eq: $tipoComprobante}}}}
                           {{fecha: {{gte: $fInicio, lte: $fFin}}}}
                           {rfcFilter}
                        ]
                    }}
                ) 
                {{
                    totalCount
                    pageInfo {{
                        hasNextPage
                        endCursor
                    }}
                    nodes {{
                        tfd_uuid
                        emisor_rfc
                        emisor_nombre
                        receptor_rfc
                        receptor_nombre
                        fecha
                        total
                        tipo_comprobante
                        vigente
                        no_certificado
                    }}
                }}
            }}
        ";

        // Usar RFC del Job (empresa conectada en TaskPanel), NO del LoginUser
        var variables = new
        {
            rfc = _datalakeRfc,
            fInicio = start,
            fFin = end,
            tipoComprobante = tipoComprobante
        };

        try
        {
            var docs = await ExecutePaginatedQueryAsync(queryTemplate, variables, logContext);
            
            if (!docs.Any())
                return new DocsResponse();
            
            return new DocsResponse(new DlkTotalesType { Totales = docs, TotalCount = docs.Count }, false);
        }
        catch (System.Exception ex)
        {
            _logger.LogError(ex, $"[{logContext}] ❌ EXCEPCIÓN: {ex.Message}");
            return new DocsResponse();
        }
    }

    /// <summary>
    /// Counts and sums Total over every node of the given type, with no date or RFC filter in the
    /// query; the result is (downloaded count, sum).
    /// </summary>
    public async Task<System.Tuple<int, decimal>> GetTipoComprobanteTotalesAsync(string tipoCompropante)
    {
        var req = @"
                query GetTotalesTipoComprobante($tipoComprobante: String!) {
                  comprobante (
                    first: " + PAGE_SIZE + @"
                    {{AFTER_CLAUSE}}
                    where: {
                        and: { tipo_comprobante: { eq: $tipoComprobante }}
                    }
                  ) {
                      totalCount
                      pageInfo {
                        hasNextPage
                        endCursor
                      }
                      nodes {
                        tfd_uuid
                        emisor_rfc
                        emisor_nombre
                        receptor_rfc
                        receptor_nombre
                        fecha
                        total
                        tipo_comprobante
                        vigente
                      }
                    }
                }
        ";

        try
        {
            // The anonymous object's property name maps to the query's $tipoComprobante variable.
            var response = await ExecutePaginatedQueryAsync(req, new { tipoComprobante = tipoCompropante }, "DATALAKE_TIPO_TOTALES");
            decimal total = 0;
            response.ForEach(t =>
                {
                    total += t.Total;
                }
            );
            return new System.Tuple<int, decimal>(response.Count, total);
        }
        catch (System.Exception ex)
        {
            _logger.LogError(ex, "Error al obtener los comprobantes totales");
            throw;
        }
    }
}
