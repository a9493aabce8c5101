/*
 * Talks to the SACI document service over HTTP: it uploads XML documents one at a time or in
 * batches as multipart posts, queries document lists and UUID-to-GuidDocument maps through the
 * datas endpoint, marks a document as cancelled through the metadata endpoint, and downloads
 * documents as a ZIP. Every URL starts from an endpoint returned by the injected ISaciService.
 * Most request methods first replace the ApplicationType default header on the shared HttpClient,
 * so that header is state the methods share. Upload replies are read as CreateDocumentData lists
 * and count as successful when a guiddoc comes back or the message says the document already
 * exists. Almost every method logs failures and returns false, null or an empty collection instead
 * of throwing; GetDocumentsAsync is the exception.
 */
using Britevex.Analiza.App.Domain.Models;
using Britevex.Analiza.App.Domain.Abstractions;
using System.Net.Http.Json;
using Microsoft.Extensions.Logging;
using System.Net.Http.Headers;
using System.Text.Json;

namespace Britevex.Analiza.App.Application.Interop;

/// <summary>
/// The HttpClient, ISaciService and logger are injected once and kept for the life of the instance.
/// Several methods change the client's DefaultRequestHeaders, so every call on this instance reads
/// and writes the same header collection.
/// </summary>
public class AddDocumentService : IAddDocumentService
{
    private readonly HttpClient _httpClient;
    private readonly ISaciService _saciService;
    private readonly ILogger<AddDocumentService> _logger;

    public AddDocumentService(ILogger<AddDocumentService> logger, HttpClient httpClient, ISaciService saciService)
    {
        _httpClient = httpClient;
        _saciService = saciService;
        _logger = logger;
    }

    /// <summary>
    /// Uploads a single file and returns a tuple whose first element reports success. On a normal
    /// upload the second element is the guiddoc from the reply and the third is guidEmpresa. A
    /// duplicate is resolved through knownGuid or SearchDocumentByUuidAsync. Every failure path
    /// returns (false, null, null).
    /// </summary>
    public async Task<(bool success, string message, string guidDocumento)> CreateDocumentAsync(string guidEmpresa, string filePath, string tipoDocumento = "cfdi", string? knownGuid = null)
    {
        // The trailing slash is trimmed so the path joins with a single '/'. For example, an
        // endpoint ending in "/documentos/" with company g1 and type cfdi becomes
        // ".../documentos/files/g1/cfdi". A null endpoint leaves the URL starting at "/files/".
        var endpoint = _saciService.GetDocumentsEnpoint()?.TrimEnd('/');
        var url = $"{endpoint}/files/{guidEmpresa}/{tipoDocumento}";

        // Configurar header de aplicación
        if (_httpClient.DefaultRequestHeaders.Contains("ApplicationType"))
        {
            _httpClient.DefaultRequestHeaders.Remove("ApplicationType");
        }
        // The header is removed before it is added, which keeps exactly one ApplicationType value.
        // Calling Add on an existing header would append a second value on every later call. The
        // header is set before the file checks, so it stays changed even when the method returns
        // early.
        _httpClient.DefaultRequestHeaders.Add("ApplicationType", "Contabilidad");

        try
        {
            // A missing file is rejected before any request is sent and is reported as (false,
            // null, null), the same result as an HTTP failure.
            if (!File.Exists(filePath))
            {
                _logger.LogError($"El archivo {filePath} no existe en la ruta especificada.");
                return (false, null, null);
            }

            // Leer el contenido del archivo
            byte[] fileBytes = File.ReadAllBytes(filePath);
            // The bytes are used only for this length check. The request body is streamed from a
            // separate FileStream opened below, so a zero-length file is never posted.
            if (fileBytes.Length == 0)
            {
                _logger.LogError("El archivo está vacío y no se puede enviar.");
                return (false, null, null);
            }

            // The using declarations dispose the stream content, the file stream and the multipart
            // content when the method exits, whichever return path is taken.
            using var content = new MultipartFormDataContent();
            using var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            using var fileContent = new StreamContent(fileStream);

            fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/xml");

            // Formato de boundary esperado: \FILENAME\
            var boundary = "\\" + Path.GetFileName(filePath) + "\\";

            // The third argument of Add is the part's file name. It is sent wrapped in
            // backslashes, so "a.xml" is sent as "\a.xml\", under the form field name "file" in
            // quotes.
            content.Add(fileContent, "\"file\"", boundary);

            // A non-success status goes to the else branch, which logs the body and falls through
            // to the final (false, null, null).
            var response = await _httpClient.PostAsync(url, content);

            if (response.IsSuccessStatusCode)
            {
                var responseString = await response.Content.ReadAsStringAsync();

                try
                {
                    // El servicio devuelve: {"data":[{"uuid":"...", "guiddoc":"PASCAL-GUID", "msg":"..."}]}
                    // IMPORTANTE: Guid en SACI es PascalCase (guiddoc), NO camelCase
                    var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                    // Case-insensitive matching lets JSON keys such as "guiddoc" or "GuidDoc" bind
                    // to the same property. Only the first element of the list is used below.
                    var documents = JsonSerializer.Deserialize<List<CreateDocumentData>>(responseString, options);

                    if (documents != null && documents.Count > 0)
                    {
                        var doc = documents[0];

                        // CASO ESPECIAL: Documento duplicado
                        // Si no hay GUID pero el mensaje indica que ya existe, recuperamos el GUID real
                        if (string.IsNullOrEmpty(doc.guiddoc) && !string.IsNullOrEmpty(doc.msg) && doc.msg.Contains("ya existe", StringComparison.OrdinalIgnoreCase))
                        {
                            // When the caller already holds the document GUID (for example from a
                            // batch lookup), it is returned directly and the extra search request
                            // is skipped.
                            if (!string.IsNullOrEmpty(knownGuid))
                            {
                                _logger.LogInformation($"[CREATE_DOC] ⚡ Documento ya existe. Usando GUID conocido (Batch): {knownGuid}");
                                return (true, knownGuid, guidEmpresa);
                            }

                            _logger.LogInformation($"[CREATE_DOC] ⚠️ El documento {doc.uuid} ya existe. Recuperando GUID real (Lento)...");

                            // Reutilizamos la búsqueda por UUID para obtener el GUID real
                            var existingGuid = await SearchDocumentByUuidAsync(guidEmpresa, doc.uuid);

                            // A duplicate still counts as success even when the search returns
                            // nothing, because the server has reported that the document exists.
                            // The GUID slot is null in that case.
                            if (!string.IsNullOrEmpty(existingGuid))
                            {
                                _logger.LogInformation($"[CREATE_DOC] ✅ GUID recuperado: {existingGuid}");
                                return (true, existingGuid, guidEmpresa);
                            }
                            else
                            {
                                _logger.LogWarning("[CREATE_DOC] ⚠️ No se pudo recuperar el GUID del documento existente.");
                                // Retornamos true porque el documento SÍ existe, aunque no tengamos el GUID
                                return (true, null, guidEmpresa);
                            }
                        }

                        // Retornamos el GuidDocument devuelto por el servicio
                        // Este es el GUID que debemos usar para todas las llamadas subsecuentes
                        // (consultar metadatos, activar, subir adjuntos, delete, etc.)
                        return (true, doc.guiddoc, guidEmpresa);
                    }
                    else
                    {
                        // A 2xx reply with an empty or null list is still reported as success,
                        // with no GUID and no company.
                        _logger.LogWarning($"Respuesta exitosa pero sin datos de documento en JSON");
                        return (true, null, null);
                    }
                }
                catch (JsonException jex)
                {
                    // A reply that is not valid JSON is also treated as a successful upload,
                    // because the server already accepted the file with a 2xx status.
                    _logger.LogWarning($"No se pudo parsear respuesta JSON: {jex.Message}. Response: {responseString}");
                    return (true, null, null);
                }
            }
            else
            {
                var errorContent = await response.Content.ReadAsStringAsync();
                _logger.LogError($"Error en la petición: {response.StatusCode}. Detalles: {errorContent}");
            }
        }
        catch (Exception ex)
        {
            // This catch covers file access errors, network errors and HttpRequestException. All
            // of them end in the shared (false, null, null) return below.
            _logger.LogError($"Ocurrió un error: {ex.Message}", ex);
        }

        // This line is reached only after a non-success HTTP status or a caught exception.
        return (false, null, null);
    }

    /// <summary>
    /// Fetches one page of documents for a company using the filters, columns and paging in query.
    /// Unlike most methods here, an HTTP error is thrown to the caller rather than swallowed.
    /// </summary>
    public async Task<AddDocumentResponse?> GetDocumentsAsync(string guidEmpresa, AddDocumentQuery query)
    {
        if (this._httpClient.DefaultRequestHeaders.Contains("ApplicationType"))
        {
            _httpClient.DefaultRequestHeaders.Remove("ApplicationType");
        }

        _httpClient.DefaultRequestHeaders.Add("ApplicationType", "Contabilidad");

        var queryparams = BuildQueryParams(query);
        // The endpoint is not trimmed and "datas/" has no leading slash, so the endpoint must
        // already end with '/' for the path to join correctly.
        var url = $"{_saciService.GetDocumentsEnpoint()}" + $"datas/{guidEmpresa}" + queryparams;

        _logger.LogInformation($"[GET_DOCS] URL completa: {url}");

        var response = await this._httpClient.GetAsync(url);
        _logger.LogInformation($"[GET_DOCS] Response Status: {response.StatusCode}");

        if (!response.IsSuccessStatusCode)
        {
            var errorContent = await response.Content.ReadAsStringAsync();
            _logger.LogError($"[GET_DOCS] ❌ Error {response.StatusCode}: {errorContent}");
            // EnsureSuccessStatusCode throws HttpRequestException after the error body has been
            // logged. Nothing in this method catches it.
            response.EnsureSuccessStatusCode();
        }

        // A 204 reply has no body to parse, so an empty AddDocumentResponse is returned rather
        // than null.
        if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
        {
            _logger.LogWarning($"[GET_DOCS] ⚠️ NoContent - no se encontraron documentos");
            return new AddDocumentResponse();
        }

        // ReadFromJsonAsync uses the web serializer defaults, which match property names
        // case-insensitively. The result can be null if the body is the JSON literal null.
        AddDocumentResponse? result = await response.Content.ReadFromJsonAsync<AddDocumentResponse>();

        _logger.LogInformation($"[GET_DOCS] ✅ Documentos obtenidos: {result?.Documents?.Count ?? 0}");

        if (result?.Documents != null)
        {
            foreach (var doc in result.Documents)
            {
                // Each returned document is stamped with the company GUID used for the query,
                // because that value is set here rather than read from the reply.
                doc.GuidCompany = guidEmpresa;
            }
        }
        return result;
    }

    /// <summary>
    /// Posts every existing file in filePaths as one multipart request and maps each element of the
    /// reply to a BatchDocumentResult. Missing files are skipped without a log entry. No existing
    /// files, an HTTP failure, unparsable JSON or an exception all produce an empty list.
    /// </summary>
    public async Task<List<BatchDocumentResult>> CreateDocumentsBatchAsync(string guidEmpresa, List<string> filePaths, string tipoDocumento = "cfdi")
    {
        var endpoint = _saciService.GetDocumentsEnpoint()?.TrimEnd('/');
        var url = $"{endpoint}/files/{guidEmpresa}/{tipoDocumento}";

        // Configurar header de aplicación
        if (_httpClient.DefaultRequestHeaders.Contains("ApplicationType"))
        {
            _httpClient.DefaultRequestHeaders.Remove("ApplicationType");
        }
        _httpClient.DefaultRequestHeaders.Add("ApplicationType", "Contabilidad");

        try
        {
            using var content = new MultipartFormDataContent();
            var fileStreams = new List<FileStream>();

            // Agregar todos los archivos
            foreach (var filePath in filePaths)
            {
                // A missing path is dropped silently, so the result list can have fewer entries
                // than filePaths and gives no sign of which files were left out.
                if (!File.Exists(filePath))
                {
                    continue;
                }

                // Each opened stream is tracked so the finally block below can dispose it after
                // the request, whatever the outcome.
                var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                fileStreams.Add(fileStream);

                var fileContent = new StreamContent(fileStream);
                fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/xml");

                var boundary = "\\" + Path.GetFileName(filePath) + "\\";
                content.Add(fileContent, "\"file\"", boundary);
            }

            // When no file exists, no request is sent. This returns before the finally block's try
            // is entered, and fileStreams is empty at this point.
            if (fileStreams.Count == 0)
            {
                return new List<BatchDocumentResult>();
            }

            try
            {
                // All files go in a single POST, so one network failure or non-success status
                // fails the whole batch.
                var response = await _httpClient.PostAsync(url, content);

                if (response.IsSuccessStatusCode)
                {
                    try
                    {
                        using var responseStream = await response.Content.ReadAsStreamAsync();
                        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                        var results = await JsonSerializer.DeserializeAsync<List<CreateDocumentData>>(responseStream, options);

                        if (results != null && results.Count > 0)
                        {
                            var batchResults = results.Select(doc =>
                            {
                                // Documento duplicado = éxito (ya existe en el sistema)
                                bool isDuplicate = string.IsNullOrEmpty(doc.guiddoc) &&
                                                  doc.msg?.Contains("ya existe", StringComparison.OrdinalIgnoreCase) == true;

                                // The mapping works like this. A guiddoc of "G1" gives
                                // Success=true with no error. An empty guiddoc with msg "Documento
                                // ya existe" gives Success=true, GuidDocument null and
                                // ErrorMessage set to that msg. An empty guiddoc with any other
                                // msg gives Success=false with that msg.
                                return new BatchDocumentResult
                                {
                                    Uuid = doc.uuid ?? string.Empty,
                                    GuidDocument = doc.guiddoc, // null si está duplicado
                                    Success = !string.IsNullOrEmpty(doc.guiddoc) || isDuplicate,
                                    ErrorMessage = string.IsNullOrEmpty(doc.guiddoc) && !string.IsNullOrEmpty(doc.msg) ? doc.msg : null
                                };
                            }).ToList();

                            return batchResults;
                        }
                        else
                        {
                            return new List<BatchDocumentResult>();
                        }
                    }
                    catch (JsonException)
                    {
                        return new List<BatchDocumentResult>();
                    }
                }

                // A non-success status is not logged here and returns the same empty list as an
                // empty reply.
                return new List<BatchDocumentResult>();
            }
            finally
            {
                // Limpiar streams
                foreach (var stream in fileStreams)
                {
                    // The file streams are disposed even when the post or the parsing throws.
                    // Disposing the multipart content also disposes the nested parts.
                    stream.Dispose();
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception, including failures opening a file while the parts are built, ends the
            // whole batch with an empty list.
            _logger.LogError(ex, $"[BATCH_CREATE] Error crítico: {ex.Message}");
        }

        return new List<BatchDocumentResult>();
    }

    /// <summary>
    /// Nuevo: Crear documentos en lote desde Streams o bytes en memoria (sin archivos físicos)
    /// </summary>
    public async Task<List<BatchDocumentResult>> CreateDocumentsBatchAsync(string guidEmpresa, List<(string fileName, Stream content)> documents, string tipoDocumento = "cfdi")
    {
        // This overload builds the same URL and ApplicationType header as the file-path version
        // but takes caller-supplied streams. Disposing the multipart content at the end of the
        // method also disposes each StreamContent and the stream it wraps, so the caller's streams
        // cannot be reused afterwards.
        var endpoint = _saciService.GetDocumentsEnpoint()?.TrimEnd('/');
        var url = $"{endpoint}/files/{guidEmpresa}/{tipoDocumento}";

        // Configurar header de aplicación
        if (_httpClient.DefaultRequestHeaders.Contains("ApplicationType"))
        {
            _httpClient.DefaultRequestHeaders.Remove("ApplicationType");
        }
        _httpClient.DefaultRequestHeaders.Add("ApplicationType", "Contabilidad");

        try
        {
            using var content = new MultipartFormDataContent();

            // Agregar todos los streams
            foreach (var (fileName, stream) in documents)
            {
                if (stream == null) continue;

                var streamContent = new StreamContent(stream);

                streamContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/xml");

                // Asegurar que el nombre del archivo se envíe como lo espera el backend: \FILENAME\
                var boundary = "\\" + Path.GetFileName(fileName) + "\\";
                // A null stream is skipped. Only the file name part of fileName is kept, so
                // "dir/a.xml" is sent as "\a.xml\".
                content.Add(streamContent, "\"file\"", boundary);
            }

            // Count() enumerates the parts already added. When every stream was null, no request
            // is made.
            if (content.Count() == 0)
            {
                return new List<BatchDocumentResult>();
            }

            // Any stream position the caller left is where StreamContent starts reading. Unlike
            // the file-path overload, this one has no finally block of its own.
            var response = await _httpClient.PostAsync(url, content);

            if (response.IsSuccessStatusCode)
            {
                try
                {
                    using var responseStream = await response.Content.ReadAsStreamAsync();
                    var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                    var results = await JsonSerializer.DeserializeAsync<List<CreateDocumentData>>(responseStream, options);

                    if (results != null && results.Count > 0)
                    {
                        var batchResults = results.Select(doc =>
                        {
                            // Documento duplicado = éxito (ya existe en el sistema)
                            bool isDuplicate = string.IsNullOrEmpty(doc.guiddoc) &&
                                              doc.msg?.Contains("ya existe", StringComparison.OrdinalIgnoreCase) == true;

                            // The result mapping is identical to the file-path overload: a
                            // duplicate message counts as success with a null GuidDocument and the
                            // message kept as ErrorMessage.
                            return new BatchDocumentResult
                            {
                                Uuid = doc.uuid ?? string.Empty,
                                GuidDocument = doc.guiddoc,
                                Success = !string.IsNullOrEmpty(doc.guiddoc) || isDuplicate,
                                ErrorMessage = string.IsNullOrEmpty(doc.guiddoc) && !string.IsNullOrEmpty(doc.msg) ? doc.msg : null
                            };
                        }).ToList();

                        return batchResults;
                    }
                    else
                    {
                        return new List<BatchDocumentResult>();
                    }
                }
                catch (JsonException)
                {
                    // A non-success status skips this block and falls through to the final empty
                    // list without being logged.
                    return new List<BatchDocumentResult>();
                }
            }
        }
        catch (Exception ex)
        {
            // Exceptions from the post or from reading a stream are logged with this tag and end
            // in an empty list.
            _logger.LogError(ex, $"[BATCH_CREATE_STREAM] Error crítico: {ex.Message}");
        }

        return new List<BatchDocumentResult>();
    }

    /// <summary>
    /// Nuevo: Crear lote desde Fileb 64 Bytes en memoria
    /// </summary>
    public async Task<List<BatchDocumentResult>> CreateDocumentsBatchAsync(string guidEmpresa, List<(string fileName, byte[] content)> documents, string tipoDocumento = "cfdi")
    {
        // This overload sends byte arrays already in memory and otherwise follows the stream
        // overload, including the duplicate-as-success mapping of the reply.
        var endpoint = _saciService.GetDocumentsEnpoint()?.TrimEnd('/');
        var url = $"{endpoint}/files/{guidEmpresa}/{tipoDocumento}";

        // Configurar header de aplicación
        if (_httpClient.DefaultRequestHeaders.Contains("ApplicationType"))
        {
            _httpClient.DefaultRequestHeaders.Remove("ApplicationType");
        }
        _httpClient.DefaultRequestHeaders.Add("ApplicationType", "Contabilidad");

        try
        {
            using var content = new MultipartFormDataContent();

            // A null or empty document list returns before any request. This check runs after the
            // multipart content has been created, and the using disposes that content.
            if (documents == null || documents.Count == 0)
            {
                return new List<BatchDocumentResult>();
            }

            foreach (var (fileName, fileBytes) in documents)
            {
                // Mantener el contenido en memoria usando ByteArrayContent
                var byteContent = new ByteArrayContent(fileBytes);
                // ByteArrayContent keeps the bytes in memory. A null array throws
                // ArgumentNullException here, which the outer catch turns into an empty list.
                byteContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/xml");

                // Unlike the other overloads, fileName is not passed through Path.GetFileName, so
                // any directory part is sent inside the backslashes as given.
                var boundary = "\\" + fileName + "\\";
                content.Add(byteContent, "\"file\"", boundary);
            }

            // Every byte array in the list is sent in this single POST.
            var response = await _httpClient.PostAsync(url, content);

            if (response.IsSuccessStatusCode)
            {
                try
                {
                    using var responseStream = await response.Content.ReadAsStreamAsync();
                    var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                    var results = await JsonSerializer.DeserializeAsync<List<CreateDocumentData>>(responseStream, options);

                    if (results != null && results.Count > 0)
                    {
                        var batchResults = results.Select(doc =>
                        {
                            // Documento duplicado = éxito (ya existe en el sistema)
                            bool isDuplicate = string.IsNullOrEmpty(doc.guiddoc) &&
                                              doc.msg?.Contains("ya existe", StringComparison.OrdinalIgnoreCase) == true;

                            // Uuid falls back to an empty string when the reply omits it, so the
                            // caller can match results by Uuid without a null check.
                            return new BatchDocumentResult
                            {
                                Uuid = doc.uuid ?? string.Empty,
                                GuidDocument = doc.guiddoc,
                                Success = !string.IsNullOrEmpty(doc.guiddoc) || isDuplicate,
                                ErrorMessage = string.IsNullOrEmpty(doc.guiddoc) && !string.IsNullOrEmpty(doc.msg) ? doc.msg : null
                            };
                        }).ToList();

                        return batchResults;
                    }
                    else
                    {
                        return new List<BatchDocumentResult>();
                    }
                }
                catch (JsonException)
                {
                    return new List<BatchDocumentResult>();
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged with the BATCH_CREATE_MEM tag, which tells this overload apart
            // from the file and stream versions in the log.
            _logger.LogError(ex, $"[BATCH_CREATE_MEM] Error crítico: {ex.Message}");
        }

        return new List<BatchDocumentResult>();
    }

    /// <summary>
    /// Reads SaciExists from the server configuration returned by ISaciService. There is no null
    /// check on that configuration.
    /// </summary>
    public bool SaciExists()
    {
        var config = _saciService.GetSaciServerConfig();

        return config.SaciExists;
    }

    /// <summary>
    /// Builds the query string for GetDocumentsAsync from the columns list, the serialized
    /// Queryset, the page, the records per page and the document type.
    /// </summary>
    private string BuildQueryParams(AddDocumentQuery query)
    {
        //Haciendo una cadena de los campos que queremos como respuesta del servicio separandolos por coma
        var columns = string.Join(",", query.Columnas);

        //Haciendo una cadena para los filtros que soa  hacer en el servicio
        var queryset = JsonSerializer.Serialize(query.Queryset);

        //Las comillas dobles deben ser sustituidas por comillas simples par que funcione en el servicio
        queryset = queryset.Replace("\"", "'");

        //Los campos a leer del queryset deben estar de la sigiente forma:
        //Campo -> C
        //Valores -> V
        //Operacion -> O
        //Incluir -> I

        //Por eso tenemos que actualizar la cadena que generamos.

        queryset = queryset.Replace("Campo", "C");
        // Together with the replacement above, this shortens the property names. For example,
        // {"Campo":"Fecha","Valores":["x"],"Operacion":2} becomes {'C':'Fecha','V':['x'],'O':2}
        // once the quotes are swapped and all four renames have run. Each Replace acts on the
        // whole string, not only on property names.
        queryset = queryset.Replace("Valores", "V");
        queryset = queryset.Replace("Operacion", "O");
        queryset = queryset.Replace("Incluir", "I");

        _logger.LogInformation($"[BUILD_QUERY] Condiciones: {queryset}");

        // Only columnas and queryset are URL-escaped. Pagina, RegistrosPorPagina and TipoDocumento
        // are inserted as their plain string forms.
        var queryparam = $"?columnas={Uri.EscapeDataString(columns)}&queryset={Uri.EscapeDataString(queryset)}&pag={query.Pagina}&rpp={query.RegistrosPorPagina}&tipodoc={query.TipoDocumento}";

        return queryparam;
    }

    /// <summary>
    /// Obtiene el mapa de documentos (UUID -> GuidDocument) consultando el rango de fechas indicado
    /// Este método se usa UNA SOLA VEZ para cargar todos los GUIDs, evitando consultas individuales por cada XML
    /// </summary>
    public async Task<Dictionary<string, string>> GetAllDocumentGuidsAsync(string guidEmpresa, string rfcEmpresa, DateTime startDate, DateTime endDate)
    {
        // Builds a UUID-to-GuidDocument map for one company and date range using two queries, one
        // for documents where the RFC is the issuer and one where it is the receiver. Each query
        // can fail without failing the method, and only an outer exception returns an empty map.
        try
        {
            // Añadir un buffer de seguridad de 7 días para asegurarnos de traer el documento
            // aunque exista discrepancia de fecha con el XML o la Póliza.
            // Esto asegura que si vinculamos el XML, tengamos su GUID recién importado.
            var bufferStartDate = startDate.AddDays(-7);
            // The range is widened by 7 days on each side, so a range of one month is queried as
            // that month plus 14 days.
            var bufferEndDate = endDate.AddDays(7);

            var endpoint = _saciService.GetDocumentsEnpoint()?.TrimEnd('/');
            // Only these two columns are requested, which is enough to build the map and keeps
            // each reply small.
            var columnas = "GuidDocument,UUID";

            // Traer todo el rango en 2 llamadas:
            // Documentos Emitidos (RFC en RFC_Emisor)
            // Documentos Recibidos (RFC en RFC_Receptor)
            // NO filtramos por UUIDs específicos

            DocumentSearchResponse? searchResponseEmitidos = null;
            DocumentSearchResponse? searchResponseRecibidos = null;

            // The dates are formatted as day-month-year with dashes inside the queryset filter.
            // The same strings are used for both queries.
            var startStr = bufferStartDate.ToString("dd-MM-yyyy");
            var endStr = bufferEndDate.ToString("dd-MM-yyyy");
            // Operación 2 = "Entre" en SACI (inclusivo de ambos extremos)
            var dateFilter = $",{{'C':'Fecha','V':['{startStr}','{endStr}'],'O':2}}";

            _logger.LogInformation($"[BATCH_GUID] Filtrando por fecha (con buffer +/- 7 días): {startStr} - {endStr}");

            // 1. Documentos Emitidos (Filtro conjunto: RFC + Fecha)
            var querySetEmitidos = $"[{{'C':'RFCEmisor','V':['{rfcEmpresa}'],'O':0}}{dateFilter}]";
            // The dateFilter string begins with a comma, so it becomes the second condition in the
            // JSON-like array after the RFC condition. The single page with rpp=100000 is meant to
            // return the whole range at once. This queryset is inserted without URL escaping.
            var urlEmitidos = $"{endpoint}/datas/{guidEmpresa}?columnas={columnas}&queryset={querySetEmitidos}&pag=1&rpp=100000&tipodoc=document";

            _logger.LogInformation($"[BATCH_GUID] Paso 1/2: Obteniendo documentos EMITIDOS (RFCEmisor={rfcEmpresa})...");

            try
            {
                // Unlike most methods here, this one does not set the ApplicationType header
                // itself, so the request carries whatever value an earlier call left on the
                // client.
                var responseEmitidos = await _httpClient.GetAsync(urlEmitidos);
                if (responseEmitidos.IsSuccessStatusCode)
                {
                    // ⚡ Check for empty/0 body - server may return 200 OK with no content when no docs found
                    var contentLength = responseEmitidos.Content.Headers.ContentLength;
                    // ContentLength is null when the server sends no length, for example with
                    // chunked encoding. Only an explicit zero is skipped; a null length falls
                    // through to reading the body.
                    if (contentLength == 0)
                    {
                        _logger.LogWarning($"[BATCH_GUID] ⚠️ Respuesta vacía (Content-Length: 0) al obtener documentos emitidos");
                    }
                    else
                    {
                        var responseContent = await responseEmitidos.Content.ReadAsStringAsync();
                        if (!string.IsNullOrWhiteSpace(responseContent))
                        {
                            // A JSON error here throws into the catch below, which logs it and
                            // leaves searchResponseEmitidos null. The received-documents query
                            // still runs afterwards.
                            searchResponseEmitidos = System.Text.Json.JsonSerializer.Deserialize<DocumentSearchResponse>(responseContent,
                                new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                            _logger.LogInformation($"[BATCH_GUID] ✅ Documentos emitidos obtenidos: {searchResponseEmitidos?.data?.Count ?? 0}");
                        }
                    }
                }
                else
                {
                    _logger.LogWarning($"[BATCH_GUID] ⚠️ Error {responseEmitidos.StatusCode} al obtener documentos emitidos");
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning($"[BATCH_GUID] ⚠️ Excepción al obtener emitidos (ignorado): {ex.Message}");
            }

            // 2. Documentos Recibidos (Filtro conjunto: RFC + Fecha)
            var querySetRecibidos = $"[{{'C':'RFCReceptor','V':['{rfcEmpresa}'],'O':0}}{dateFilter}]";
            // This query differs from the issued-documents query only in filtering on RFCReceptor.
            // It shares the same date filter and page size.
            var urlRecibidos = $"{endpoint}/datas/{guidEmpresa}?columnas={columnas}&queryset={querySetRecibidos}&pag=1&rpp=100000&tipodoc=document";

            _logger.LogInformation($"[BATCH_GUID] Paso 2/2: Obteniendo documentos RECIBIDOS (RFCReceptor={rfcEmpresa})...");

            try
            {
                // Its try/catch is independent of the first one, so the map can be built from just
                // one side when the other request fails.
                var responseRecibidos = await _httpClient.GetAsync(urlRecibidos);
                if (responseRecibidos.IsSuccessStatusCode)
                {
                    // ⚡ Check for empty/0 body - server may return 200 OK with no content when no docs found
                    var contentLength = responseRecibidos.Content.Headers.ContentLength;
                    if (contentLength == 0)
                    {
                        _logger.LogWarning($"[BATCH_GUID] ⚠️ Respuesta vacía (Content-Length: 0) al obtener documentos recibidos");
                    }
                    else
                    {
                        var responseContent = await responseRecibidos.Content.ReadAsStringAsync();
                        if (!string.IsNullOrWhiteSpace(responseContent))
                        {
                            searchResponseRecibidos = System.Text.Json.JsonSerializer.Deserialize<DocumentSearchResponse>(responseContent,
                                new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                            _logger.LogInformation($"[BATCH_GUID] ✅ Documentos recibidos obtenidos: {searchResponseRecibidos?.data?.Count ?? 0}");
                        }
                    }
                }
                else
                {
                    _logger.LogWarning($"[BATCH_GUID] ⚠️ Error {responseRecibidos.StatusCode} al obtener documentos recibidos");
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning($"[BATCH_GUID] ⚠️ Excepción al obtener recibidos (ignorado): {ex.Message}");
            }

            // 3. Combinar todos los documentos
            var allDocuments = new List<DocumentData>();
            // Issued documents are added before received ones, so on a repeated UUID the received
            // entry overwrites the issued one in the map below.
            if (searchResponseEmitidos?.data != null) allDocuments.AddRange(searchResponseEmitidos.data);
            if (searchResponseRecibidos?.data != null) allDocuments.AddRange(searchResponseRecibidos.data);

            _logger.LogInformation($"[BATCH_GUID] 📊 Total documentos combinados: {allDocuments.Count}");

            // Crear diccionario UUID -> GuidDocument
            // Usamos StringComparer.OrdinalIgnoreCase para asegurar búsqueda case-insensitive
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // An entry missing either the uuid or the guiddocument is skipped, so result.Count can
            // be smaller than allDocuments.Count.
            foreach (var doc in allDocuments)
            {
                // The map ignores case, so a UUID looked up in lower case still finds an entry
                // stored in upper case.
                if (!string.IsNullOrEmpty(doc.uuid) && !string.IsNullOrEmpty(doc.guiddocument))
                {
                    // Si hay duplicados, sobreescribimos con el último
                    result[doc.uuid] = doc.guiddocument;
                }
            }

            _logger.LogInformation($"[BATCH_GUID] ✅ Mapeados {result.Count} documentos en memoria (de {allDocuments.Count} totales)");

            return result;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, $"[BATCH_GUID] Error al obtener mapa de documentos: {ex.Message}");
            // A failure outside the two inner try blocks returns an empty map with the same
            // case-insensitive comparer, so callers never get null.
            return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Looks up one document's GuidDocument by its UUID. It returns null when the request fails,
    /// when nothing matches or when an exception is thrown, and it never throws.
    /// CreateDocumentAsync and UpdateDocumentCancelStatusAsync rely on this.
    /// </summary>
    public async Task<string?> SearchDocumentByUuidAsync(string guidEmpresa, string uuid)
    {
        try
        {
            _logger.LogInformation($"Buscando documento en ADD por UUID: {uuid}");

            var endpoint = _saciService.GetDocumentsEnpoint()?.TrimEnd('/');
            var columnas = "GuidDocument,UUID";
            // The UUID is inserted between single quotes in the queryset without escaping, and the
            // URL is built without escaping either.
            var querySet = "[{'C':'UUID','V':['" + uuid + "'],'O':0}]";

            _logger.LogInformation($"URL de búsqueda: {endpoint}/datas/{guidEmpresa}?columnas={columnas}&queryset={querySet}&pag=1&rpp=1&tipodoc=document");

            // Usar pag=1 y rpp=1 para devolver solo el primer resultado y evitar duplicados
            // Asegurar que el header ApplicationType esté presente (Fix para 403)
            if (_httpClient.DefaultRequestHeaders.Contains("ApplicationType"))
            {
                _httpClient.DefaultRequestHeaders.Remove("ApplicationType");
            }
            _httpClient.DefaultRequestHeaders.Add("ApplicationType", "Contabilidad");

            var url = $"{endpoint}/datas/{guidEmpresa}?columnas={columnas}&queryset={querySet}&pag=1&rpp=1&tipodoc=document";
            // The logged URL above is the same string as this one, apart from the header being set
            // between the log and the request.
            var response = await _httpClient.GetAsync(url);

            if (!response.IsSuccessStatusCode)
            {
                _logger.LogWarning($"Error al buscar documento por UUID: {response.StatusCode}");
                return null; // 🔥 Retornar NULL para indicar que NO se encontró
            }

            // A 2xx reply with an empty body makes ReadFromJsonAsync throw. The catch below turns
            // that into null.
            var result = await response.Content.ReadFromJsonAsync<DocumentSearchResponse>();

            if (result?.data != null && result.data.Count > 0)
            {
                // Because rpp=1 was requested, the first row is the only one expected. Its
                // guiddocument can itself be null or empty.
                var guidDocument = result.data[0].guiddocument;
                _logger.LogInformation($"✅ Documento encontrado - UUID: {uuid}, GuidDocument: {guidDocument}");
                return guidDocument;
            }

            _logger.LogWarning($"Documento no encontrado en ADD con UUID: {uuid}");
            return null; // 🔥 Retornar NULL para indicar que NO se encontró
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, $"Error al buscar documento por UUID {uuid}: {ex.Message}");
            return null; // 🔥 Retornar NULL en caso de error
        }
    }

    /// <summary>
    /// Looks up many UUIDs at once and returns a case-insensitive map from UUID to GuidDocument. A
    /// batch that fails is logged and skipped, so the map can be partial. Null or empty input
    /// returns an empty map without any request.
    /// </summary>
    public async Task<Dictionary<string, string>> SearchDocumentsByUuidsAsync(string guidEmpresa, List<string> uuids)
    {
        var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // Distinct uses ordinal, case-sensitive comparison, so the same UUID in two different
        // cases is still queried twice.
        if (uuids == null || !uuids.Any())
            return result;

        // Dividir en lotes de 50 para no ser muy pesados en la consulta HTTP
        var batches = uuids.Distinct().Chunk(50).ToList();

        // Procesar lotes en paralelo (Max 5 simultáneos)
        var parallelOptions = new ParallelOptions { MaxDegreeOfParallelism = 5 };

        // Usamos una colección concurrente para recolectar resultados
        var resultsBag = new System.Collections.Concurrent.ConcurrentBag<KeyValuePair<string, string>>();

        // Chunk(50) splits the list into batches; for example, 120 UUIDs give batches of 50, 50
        // and 20. At most 5 batches are in flight at once. The lambda catches its own exceptions,
        // so one failed batch does not cancel the others.
        await Parallel.ForEachAsync(batches, parallelOptions, async (batchUuids, ct) =>
        {
            try
            {
                var endpoint = _saciService.GetDocumentsEnpoint()?.TrimEnd('/');
                var columnas = "GuidDocument,UUID";

                // Sintaxis SACI para IN: 'UUID': ['uuid1', 'uuid2', ...]
                // Aseguramos que vayan comillas simples '...'
                var uuidsQuoted = string.Join(",", batchUuids.Select(u => $"'{u.ToLower()}'")); // Usar minúsculas para consistencia
                // All UUIDs in the batch go into one 'V' array with operation 0. Each one is
                // lower-cased and wrapped in single quotes, for example ['a1','b2'].
                var querySet = "[{'C':'UUID','V':[" + uuidsQuoted + "],'O':0}]";

                // rpp equals the batch size, so a full reply fits on the single page requested.
                var url = $"{endpoint}/datas/{guidEmpresa}?columnas={columnas}&queryset={querySet}&pag=1&rpp={batchUuids.Length}&tipodoc=document";

                using var request = new HttpRequestMessage(HttpMethod.Get, url);
                // The header is set on each request instead of on DefaultRequestHeaders, because
                // batches run concurrently and changing the shared default headers from several
                // threads at once is not supported.
                request.Headers.Add("ApplicationType", "Contabilidad");

                // The cancellation token from Parallel.ForEachAsync is passed through. A
                // non-success status is ignored without logging, and the batch simply adds
                // nothing.
                var response = await _httpClient.SendAsync(request, ct);

                if (response.IsSuccessStatusCode)
                {
                    var data = await response.Content.ReadFromJsonAsync<DocumentSearchResponse>(ct);
                    if (data?.data != null)
                    {
                        foreach (var doc in data.data)
                        {
                            if (!string.IsNullOrEmpty(doc.uuid) && !string.IsNullOrEmpty(doc.guiddocument))
                            {
                                resultsBag.Add(new KeyValuePair<string, string>(doc.uuid, doc.guiddocument));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a JSON failure on one batch, is logged and swallowed,
                // so the other batches still contribute their results.
                _logger.LogError(ex, $"Error buscando lote de UUIDs: {ex.Message}");
            }
        });

        // Consolidar resultados
        foreach (var item in resultsBag)
        {
            // Rows are copied from the bag into the case-insensitive map. The bag's enumeration
            // order is unspecified, so when the same UUID appears twice, which GuidDocument is
            // kept is not fixed.
            result[item.Key] = item.Value;
        }

        return result;
    }

    /// <summary>
    /// Actualiza el estado de un documento específico a "Cancelado" basado en su UUID
    /// </summary>
    public async Task<bool> UpdateDocumentCancelStatusAsync(string guidEmpresa, string uuid, DateTime? fechaCancelacion = null, string? guidDocumento = null)
    {
        // Marks a document as cancelled by writing three metadata fields with a PUT. It returns
        // true only on a 2xx reply and false on a missing company, a failed lookup, an error
        // status or an exception.
        try
        {
            // Validar parámetros
            var cancelDate = fechaCancelacion?.ToString("yyyy-MM-ddTHH:mm:ss.fff") ?? DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff");

            // The cancel date is formatted with milliseconds, like "yyyy-MM-ddTHH:mm:ss.fff". When
            // no date is given, local DateTime.Now is used, and this happens before the parameters
            // are checked.
            if (string.IsNullOrEmpty(guidEmpresa))
            {
                _logger.LogError($"No se puede actualizar el estado de cancelación: GUID de empresa no proporcionado");
                return false;
            }

            // Si no se proporcionó el GuidDocument, buscarlo por UUID en ADD
            if (string.IsNullOrEmpty(guidDocumento))
            {
                _logger.LogInformation($"No se proporcionó GUID del documento, buscando en ADD por UUID: {uuid}");
                // Without a GuidDocument the metadata URL cannot be built, so the document is
                // looked up by UUID. A null result here ends the method with false.
                guidDocumento = await SearchDocumentByUuidAsync(guidEmpresa, uuid);

                if (string.IsNullOrEmpty(guidDocumento))
                {
                    _logger.LogError($"No se pudo encontrar el documento en ADD con UUID: {uuid}");
                    return false;
                }

                _logger.LogInformation($"✅ GuidDocument encontrado mediante búsqueda: {guidDocumento}");
            }

            _logger.LogInformation($"Actualizando estado de cancelación para documento - UUID: {uuid}, GuidEmpresa: {guidEmpresa}, GuidDocumento: {guidDocumento}");

            // Construir URL para PUT - usar el endpoint de metadatos desde configuración
            var url = $"{_saciService.GetMetadataEndpoint()}/{guidEmpresa}/{guidDocumento}";

            _logger.LogInformation($"URL de actualización: {url}");

            var updateData = new
            {
                data = new[]{
                    new {
                        // The metadata PUT body has three fields: the app status set to
                        // "Cancelado", the cancel date, and CancelStatus set to an empty string.
                        campo = "MetadataEstatusApp",
                        valor = "Cancelado"
                    },
                    new {
                        campo = "CancelDate",
                        valor = cancelDate
                    },
                    new {
                        campo = "CancelStatus",
                        valor = ""
                    }
                }
            };

            // Indentation only makes the logged body easier to read. The server receives the same
            // fields either way.
            var jsonOptions = new JsonSerializerOptions { WriteIndented = true };
            var jsonString = JsonSerializer.Serialize(updateData, jsonOptions);

            _logger.LogInformation($"Cuerpo de la solicitud PUT para actualizar metadatos: {jsonString}");

            // Crear el contenido del mensaje
            var content = new StringContent(jsonString, System.Text.Encoding.UTF8, "application/json");

            // Configurar header de aplicación
            if (_httpClient.DefaultRequestHeaders.Contains("ApplicationType"))
            {
                _httpClient.DefaultRequestHeaders.Remove("ApplicationType");
            }
            _httpClient.DefaultRequestHeaders.Add("ApplicationType", "Contabilidad");

            // Enviar la solicitud PUT
            var updateResponse = await _httpClient.PutAsync(url, content);

            // Any non-2xx reply returns false after its body is logged. Only a 2xx reply confirms
            // the cancellation.
            if (updateResponse.IsSuccessStatusCode)
            {
                _logger.LogInformation($"Documento con UUID {uuid} marcado como cancelado exitosamente");
                return true;
            }
            else
            {
                var errorContent = await updateResponse.Content.ReadAsStringAsync();
                _logger.LogError($"Error al marcar como cancelado el documento con UUID {uuid}. Respuesta: {updateResponse.StatusCode}, Contenido: {errorContent}");
                return false;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, $"Excepción al marcar como cancelado el documento con UUID {uuid}: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Descarga múltiples documentos SACI en formato ZIP
    /// Endpoint: GET /exporta/zip/{guidEmpresa}?guids={guid1},{guid2},...
    /// </summary>
    /// <param name="guidEmpresa">Guid de la empresa</param>
    /// <param name="guidDocuments">Lista de Guids de documentos (máximo 100)</param>
    /// <returns>Stream con el contenido ZIP o null si hay error</returns>
    public async Task<Stream?> DownloadDocumentsZipAsync(string guidEmpresa, List<string> guidDocuments)
    {
        // Returns the ZIP as a stream that the caller must read and dispose. Every failure path
        // returns null, including validation, HTTP errors, timeouts and other exceptions.
        try
        {
            // Validar parámetros
            if (string.IsNullOrEmpty(guidEmpresa))
            {
                _logger.LogError($"[UPLOAD_SYNC] GuidEmpresa no puede ser nulo o vacío");
                return null;
            }

            if (guidDocuments == null || !guidDocuments.Any())
            {
                _logger.LogError($"[UPLOAD_SYNC] La lista de GUIDs de documentos está vacía");
                return null;
            }

            // The request is capped at 100 GUIDs. With 130 GUIDs, the first 100 are downloaded and
            // the remaining 30 are dropped, with only a log warning to show it.
            if (guidDocuments.Count > 100)
            {
                _logger.LogWarning($"[UPLOAD_SYNC] Se recibieron {guidDocuments.Count} documentos, pero el máximo es 100. Se truncará la lista.");
                guidDocuments = guidDocuments.Take(100).ToList();
            }

            // Construir el endpoint base de SACI (sin /documentos)
            var baseEndpoint = _saciService.GetDocumentsEnpoint()?.TrimEnd('/') ?? "";
            // Remover la ruta /documentos si está presente
            var saciBaseEndpoint = baseEndpoint.Replace("/documentos", "");

            // The URL is derived from the documents endpoint: every "/documentos" in it is
            // removed, and "/exporta/zip" is appended to the rest.
            _logger.LogInformation($"[UPLOAD_SYNC] BaseEndpoint SACI (desde GetDocumentsEnpoint): {saciBaseEndpoint}");

            // Construir la URL completa
            // Formato: /exporta/zip/{guidEmpresa}?guids={guid1},{guid2},...
            var guidsParameter = string.Join(",", guidDocuments);
            // The GUIDs are joined with commas into a single query parameter, without URL
            // escaping.
            var url = $"{saciBaseEndpoint}/exporta/zip/{guidEmpresa}?guids={guidsParameter}";

            _logger.LogInformation($"[UPLOAD_SYNC] Descargando ZIP de {guidDocuments.Count} documentos desde SACI");
            _logger.LogInformation($"[UPLOAD_SYNC] GuidEmpresa: {guidEmpresa}");
            _logger.LogInformation($"[UPLOAD_SYNC] GuidDocuments: [{string.Join(", ", guidDocuments.Take(5))}]{(guidDocuments.Count > 5 ? "..." : "")}");
            _logger.LogInformation($"[UPLOAD_SYNC] Endpoint completo: {url}");

            // Configurar headers
            if (_httpClient.DefaultRequestHeaders.Contains("ApplicationType"))
            {
                _httpClient.DefaultRequestHeaders.Remove("ApplicationType");
            }
            _httpClient.DefaultRequestHeaders.Add("ApplicationType", "Contabilidad");

            // Asegurar que el Accept header es correcto para ZIP
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            // Accept and output are set on this request only, while ApplicationType is still set
            // on the shared default headers just above.
            request.Headers.Add("Accept", "application/zip");

            // Agregar header 'output'
            request.Headers.Add("output", "documentos.zip");

            // Realizar la solicitud GET
            var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);

            // ResponseHeadersRead lets SendAsync complete once the headers arrive, so the ZIP body
            // has not been read yet. ContentLength can be null if the server sends no length.
            if (response.IsSuccessStatusCode)
            {
                var contentLength = response.Content.Headers.ContentLength;
                _logger.LogInformation($"[UPLOAD_SYNC] ✅ ZIP descargado exitosamente. Tamaño: {contentLength?.ToString() ?? "desconocido"} bytes");
                // The response is not disposed here, because the returned stream reads straight
                // from its body.
                return await response.Content.ReadAsStreamAsync();
            }
            else
            {
                var errorContent = await response.Content.ReadAsStringAsync();
                _logger.LogError($"[UPLOAD_SYNC] ❌ Error al descargar ZIP del SACI. Status: {response.StatusCode}, Detalle: {errorContent}");
                return null;
            }
        }
        catch (HttpRequestException hex)
        {
            // This is reached when the connection fails or when the server closes the connection
            // before the response headers arrive.
            _logger.LogError(hex, $"[UPLOAD_SYNC] ❌ Error de conexión al descargar ZIP del SACI: {hex.Message}");
            return null;
        }
        catch (TaskCanceledException tcex)
        {
            // HttpClient reports a timeout as TaskCanceledException, so this catch separates a
            // timeout from other failures in the log.
            _logger.LogError(tcex, $"[UPLOAD_SYNC] ❌ Timeout al descargar ZIP del SACI: {tcex.Message}");
            return null;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, $"[UPLOAD_SYNC] ❌ Error inesperado al descargar ZIP del SACI: {ex.Message}");
            return null;
        }
    }
}
