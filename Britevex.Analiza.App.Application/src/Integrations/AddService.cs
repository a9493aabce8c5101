/*
 * Fetches one company's documents for a date range from a document service, as issuer or as
 * receiver, optionally narrowed by TipoComprobante. GetCompany resolves the company whose RFC
 * matches the logged-in user's selected company and caches it in _company, which SetCompany can
 * overwrite. CreateQueryAsync builds a base query with fixed columns plus RFC and date-range
 * conditions. Each public Get method adds its own filters or columns and hands the query to
 * ExecuteQueryWithPaginationAsync, which requests page after page until one comes back short or
 * empty. Emitidos and Recibidos drop cancelled documents after download, while the Cancelados
 * variants ask the service for status Cancelado instead.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Enumerations;
using Britevex.Analiza.App.Domain.Models;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Integrations;

public class AddService : IAddService
{
    private readonly ILoginUser _loginUser;
    private readonly IAddDocumentService _documentService;
    private readonly IAddCompaniesService _addCompaniesService;
    private readonly ISaciService _saciService;
    private readonly ILogger<AddService> _logger;

    /// <summary>
    /// Cached company shared by every call on this instance; once non-null it is returned without
    /// asking the service again, so only SetCompany can replace it.
    /// </summary>
    private DtoAddCompany _company;
    /// <summary>
    /// Sent as RegistrosPorPagina and also used as the pagination cut-off: a page holding fewer
    /// rows than this is treated as the last one.
    /// </summary>
    private int ROWS_PER_PAGE = 50000;

    public AddService(
        ILoginUser loginUser,
        ISaciService saciService,
        IAddCompaniesService addCompaniesService,
        IAddDocumentService documentService,
        ILogger<AddService> logger
    )
    {
        _loginUser = loginUser;
        _documentService = documentService;
        _addCompaniesService = addCompaniesService;
        _saciService = saciService;
        _logger = logger;
    }

    /// <summary>
    /// When the list is null or no RFC matches, _company stays null and the next call queries the
    /// service again.
    /// </summary>
    public async Task<DtoAddCompany> GetCompany()
    {
        if (_company != null)
        {
            return _company;
        }

        var companies = await _addCompaniesService.GetCompaniesAsync();
        // With duplicate RFCs the first match wins; the null-conditional keeps a null list from
        // throwing and yields null.
        _company = companies
            ?.FirstOrDefault(c => c.Rfc == _loginUser.SelectedCompany.Rfc);

        return _company;
    }

    // Método auxiliar para crear el query base
    private async Task<(AddDocumentQuery Query, DtoAddCompany Company)> CreateQueryAsync(
        DateTime start,
        DateTime end,
        string? tipoComprobante = null,
        bool emisor = true
    )
    {
        var company = await GetCompany();
        // Callers check the returned company and turn null into an empty DocsResponse, so the
        // blank query is never sent.
        if (company == null)
            return (new AddDocumentQuery(), null);

        _logger.LogInformation($"[CREATE_QUERY] Empresa: {company.Name}, RFC: {company.Rfc}, GUID: {company.CompanyGuid}");
        _logger.LogInformation($"[CREATE_QUERY] Período: {start:dd-MM-yyyy} a {end:dd-MM-yyyy}");
        _logger.LogInformation($"[CREATE_QUERY] Emisor: {emisor}, TipoComprobante: {tipoComprobante ?? "NULL"}");

        // Chooses which side of the document the company's RFC must match: issuer when emisor is
        // true, receiver otherwise.
        string campoRfc = emisor ? "RFCEmisor" : "RFCReceptor";

        // Starts with two conditions, RFC equality and a Fecha range whose bounds are written
        // day-month-year with two-digit day and month, so any time of day on start and end is
        // dropped.
        var query = new AddDocumentQuery
        {
            Columnas = new List<string>
            {
                "GuidDocument",
                "RFCEmisor",
                "RFCReceptor",
                "Folio",
                "Fecha",
                "Serie",
                "Total",
                "Moneda",
                "Version",
                "UUID",
                "NombreReceptor",
                "NombreEmisor",
                "MetadataEstatusApp",
                "TipoComprobante"
            },
            Queryset = new List<AddQueryCondition>
            {
                new AddQueryCondition
                {
                    Campo = campoRfc,
                    Valores = new List<string> { company.Rfc },
                    Operacion = (int)AddOperation.Equal,
                    Incluir = 0
                },
                new AddQueryCondition
                {
                    Campo = "Fecha",
                    Valores = new List<string>
                    {
                        start.ToString("dd-MM-yyyy"),
                        end.ToString("dd-MM-yyyy")
                    },
                    Operacion = (int)AddOperation.Range,
                    Incluir = 0
                }
            },
            Pagina = 1,
            RegistrosPorPagina = ROWS_PER_PAGE,
            TipoDocumento = "document"
        };
        _logger.LogInformation($"[CREATE_QUERY] Query creado con {query.Queryset.Count} condiciones");

        // Agregar filtro de tipo de comprobante si se proporciona
        if (tipoComprobante != null)
        {
            // Only a null tipoComprobante skips this filter; an empty string is still added as an
            // equality condition.
            query.Queryset.Add(new AddQueryCondition
            {
                Campo = "TipoComprobante",
                Valores = new List<string> { tipoComprobante },
                Operacion = (int)AddOperation.Equal,
                Incluir = 0
            });

            _logger.LogInformation("[CREATE_QUERY] Filtro TipoComprobante agregado: " + tipoComprobante);
        }

        // The company is returned with the query so callers can pass its CompanyGuid to the
        // paginated fetch.
        return (query, company);
    }

    // Método auxiliar para ejecutar query y iterar páginas
    private async Task<List<AddDocument>> ExecuteQueryWithPaginationAsync(
        string companyGuid,
        AddDocumentQuery query,
        string logContext
    )
    {
        var allDocs = new List<AddDocument>();
        var hasMore = true;
        // Reset so the fetch always starts at the first page even if this query object was paged
        // before.
        query.Pagina = 1;

        _logger.LogInformation($"[{logContext}] ➡️ Iniciando descarga masiva paginada (Guid: {companyGuid})");

        while (hasMore)
        {
            if (query.Pagina > 1)
            {
                _logger.LogInformation($"[{logContext}] Consultando página {query.Pagina}...");
            }

            var docsResponse = await _documentService.GetDocumentsAsync(
                companyGuid,
                query
            );

            // A null or empty page ends the loop; whatever was gathered so far is returned.
            if (docsResponse.Documents != null && docsResponse.Documents.Any())
            {
                allDocs.AddRange(docsResponse.Documents);

                // Example with 50000 per page: 120000 matching rows arrive as 50000, 50000 and
                // 20000, and the short third page stops the loop. With exactly 100000 a third
                // request returns nothing and the else branch stops it.
                if (docsResponse.Documents.Count < ROWS_PER_PAGE)
                {
                    hasMore = false;
                }
                else
                {
                    // Pagina is advanced on the caller's query object, so after the call it holds
                    // the last page requested.
                    query.Pagina++;
                }
            }
            else
            {
                hasMore = false;
            }
        }

        _logger.LogInformation($"[{logContext}] ✅ Total recuperado: {allDocs.Count} documentos");
        return allDocs;
    }

    public async Task<DocsResponse> GetEmitidosAsync(DateTime start, DateTime end, string? tipoComprobante = null)
    {
        // Crear query base
        var (query, company) = await CreateQueryAsync(start, end, tipoComprobante, emisor: true);
        if (company == null)
            return new DocsResponse();

        // CreateQueryAsync already lists this column, so the check normally adds nothing; it keeps
        // the status field that the cancelled filter below reads in the request.
        if (!query.Columnas.Contains("MetadataEstatusApp"))
            query.Columnas.Add("MetadataEstatusApp");

        // Ejecutar con paginación
        var docs = await ExecuteQueryWithPaginationAsync(company.CompanyGuid, query, "GET_EMITIDOS");
        // No documents yields a default DocsResponse rather than one wrapping an empty list.
        if (!docs.Any())
            return new DocsResponse();

        // Filtrar cancelados (se recuperan con GetCancelados*)
        var filteredDocs = docs.Where(doc => doc.MetadataEstatusApp != "Cancelado").ToList();

        // Only an exact, case-sensitive "Cancelado" status is dropped; null or other statuses
        // stay. TotalRecords counts the documents kept, not the rows downloaded, and the flag is
        // true here but false in the Cancelados methods.
        return new DocsResponse(
            new AddDocumentResponse { Documents = filteredDocs, TotalRecords = filteredDocs.Count },
            true
        );
    }

    /// <summary>
    /// Same steps as GetEmitidosAsync with the RFC matched on the receiver side; here
    /// tipoComprobante has no default value.
    /// </summary>
    public async Task<DocsResponse> GetRecibidosAsync(DateTime start, DateTime end, string? tipoComprobante)
    {

        // Crear query base
        var (query, company) = await CreateQueryAsync(start, end, tipoComprobante, emisor: false);
        if (company == null)
            return new DocsResponse();

        if (!query.Columnas.Contains("MetadataEstatusApp"))
            query.Columnas.Add("MetadataEstatusApp");

        // Ejecutar con paginación
        var docs = await ExecuteQueryWithPaginationAsync(company.CompanyGuid, query, "GET_RECIBIDOS");
        if (!docs.Any())
            return new DocsResponse();

        // Filtrar cancelados
        var filteredDocs = docs.Where(doc => doc.MetadataEstatusApp != "Cancelado").ToList();

        return new DocsResponse(
            new AddDocumentResponse { Documents = filteredDocs, TotalRecords = filteredDocs.Count },
            true
        );
    }

    public Task<bool> SaciExist()
    {
        // Reads the configuration synchronously and wraps the result in a completed task.
        return Task.FromResult(_saciService.GetSaciServerConfig().SaciExists);
    }

    /// <summary>
    /// Lists all companies from the service without touching the cached _company; a null list from
    /// the service is passed on as null.
    /// </summary>
    public async Task<List<DtoAddCompany>> GetCompanies()
    {
        var getCompaniesRecords = await _addCompaniesService.GetCompaniesAsync();
        if (getCompaniesRecords == null)
            return null;

        return getCompaniesRecords.ToList();
    }

    public void SetCompany(DtoAddCompany company)
    {
        // Replaces the cache used by every later query; passing null makes the next GetCompany
        // look the company up again.
        _company = company;
    }

    // ============================================================
    // MÉTODOS: Documentos Cancelados
    // ============================================================

    /// <summary>
    /// Obtiene documentos CANCELADOS del usuario (como EMISOR).
    /// </summary>
    public async Task<DocsResponse> GetCanceladosEmitidosAsync(DateTime start, DateTime end, string tipoComprobante)
    {
        // Crear query base
        var (query, company) = await CreateQueryAsync(start, end, tipoComprobante, emisor: true);
        // After this guard an equality condition on MetadataEstatusApp is appended without setting
        // Incluir, and CancelDate is added to the requested columns.
        if (company == null)
            return new DocsResponse();

        // Agregar filtro: MetadataEstatusApp = "Cancelado"
        query.Queryset.Add(new AddQueryCondition
        {
            Campo = "MetadataEstatusApp",
            Valores = new List<string> { "Cancelado" },
            Operacion = (int)AddOperation.Equal
        });

        // Agregar columnas adicionales para cancelados
        if (!query.Columnas.Contains("CancelDate"))
            query.Columnas.Add("CancelDate");

        // Ejecutar con paginación
        var docs = await ExecuteQueryWithPaginationAsync(company.CompanyGuid, query, "GET_CANCELADOS_EMITIDOS");
        // The downloaded documents are returned as they are, with no status filtering here, and
        // the response flag is false.
        if (!docs.Any())
            return new DocsResponse();

        // Retornar todos (ya están filtrados por MetadataEstatusApp=Cancelado)
        return new DocsResponse(
            new AddDocumentResponse { Documents = docs, TotalRecords = docs.Count },
            false
        );
    }

    /// <summary>
    /// Obtiene documentos CANCELADOS del usuario (como RECEPTOR).
    /// </summary>
    public async Task<DocsResponse> GetCanceladosRecibidosAsync(DateTime start, DateTime end, string tipoComprobante)
    {
        // Crear query base
        var (query, company) = await CreateQueryAsync(start, end, tipoComprobante, emisor: false);
        // Mirrors GetCanceladosEmitidosAsync with the RFC matched on the receiver side.
        if (company == null)
            return new DocsResponse();

        // Agregar filtro: MetadataEstatusApp = "Cancelado"
        query.Queryset.Add(new AddQueryCondition
        {
            Campo = "MetadataEstatusApp",
            Valores = new List<string> { "Cancelado" },
            Operacion = (int)AddOperation.Equal
        });

        // Agregar columnas adicionales para cancelados
        if (!query.Columnas.Contains("CancelDate"))
            query.Columnas.Add("CancelDate");

        // Ejecutar con paginación
        var docs = await ExecuteQueryWithPaginationAsync(company.CompanyGuid, query, "GET_CANCELADOS_RECIBIDOS");
        // An empty result again gives a default DocsResponse; otherwise every downloaded document
        // is returned with the flag false.
        if (!docs.Any())
            return new DocsResponse();

        // Retornar todos (ya están filtrados por MetadataEstatusApp=Cancelado)
        return new DocsResponse(
            new AddDocumentResponse { Documents = docs, TotalRecords = docs.Count },
            false
        );
    }
}
