/*
 * Pushes company records to the Analiza API and turns a single synchronization difference into an
 * ADD document result, as two members of the partial SynchronizationService.
 * SynchronizeCompaniesAsync normalizes each RFC in place on the caller's objects. It wraps the
 * list with a MAC address into one camelCase JSON body, posts it through the API client, logs the
 * reply in detail and reduces everything to a bool. ProcessAddFileWithoutSavingAsync reads the
 * shared _dtoAddcompany field when the difference has no company GUID, writing the value back into
 * the difference. It then either trusts a known document GUID or downloads the file from S3 and
 * creates the document through the document service.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Microsoft.Extensions.Logging;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.Json;

namespace Britevex.Analiza.App.Application.Synchronization;

public partial class SynchronizationService : ISynchronizationService
{
    /// <summary>
    /// Returns false for a null or empty list, for any non-success HTTP status, and when an
    /// HttpRequestException or TaskCanceledException is caught. Any other exception, including one
    /// from GetMacAddress or serialization, reaches the caller. A true result only reflects the
    /// status code, not the Success flag in the response body.
    /// </summary>
    public async Task<bool> SynchronizeCompaniesAsync(List<DtoAddCompany> companies)
    {
        _logger.LogInformation("[SYNC_SERVICE] ===== INICIANDO ENVÍO A API ANALIZA =====");

        try
        {
            // ⭐ Validar datos de entrada
            _logger.LogInformation("[SYNC_SERVICE] Validando datos de entrada...");
            // The null-conditional keeps this log line from throwing before the null check below
            // runs; a null list logs a count of 0.
            _logger.LogInformation($"[SYNC_SERVICE] Total empresas a sincronizar: {companies?.Count ?? 0}");

            if (companies == null || !companies.Any())
            {
                _logger.LogWarning("[SYNC_SERVICE] ⚠️ Lista de empresas vacía o null");
                return false;
            }

            // ⭐ Sanitizar RFCs de empresas (trim, eliminar espacios y guiones)
            foreach (var company in companies)
            {
                var originalRfc = company.Rfc;
                if (!string.IsNullOrEmpty(company.Rfc))
                {
                    // Trim runs first, then every hyphen and plain space is removed anywhere in
                    // the value, e.g. " ABC-010203 XY9 " becomes "ABC010203XY9". Tabs or other
                    // whitespace inside the value are left as they are. The change is made on the
                    // caller's DtoAddCompany instances, so it persists after the call.
                    company.Rfc = company.Rfc.Trim().Replace("-", "").Replace(" ", "");
                    if (originalRfc != company.Rfc)
                    {
                        _logger.LogWarning($"[SYNC_SERVICE] ⚠️ RFC sanitizado: '{originalRfc}' → '{company.Rfc}' ({company.Name})");
                    }
                }
            }
            _logger.LogInformation("[SYNC_SERVICE] ✅ RFCs sanitizados");

            // ⭐ Construir payload JSON con macAddress en el nivel raíz
            _logger.LogInformation("[SYNC_SERVICE] Construyendo payload JSON...");
            // The MAC address sits at the root of the payload next to the companies array, not
            // inside each company. With default serializer settings a null value is still written
            // as "macAddress": null.
            var macAddress = GetMacAddress();  // ⭐ Primero obtener el macAddress

            // The camelCase policy applies both to the anonymous wrapper and to the DtoAddCompany
            // properties, so a property such as Rfc is sent as "rfc". Indented output only adds
            // whitespace to the body and to its logged length.
            var jsonContent = JsonSerializer.Serialize(new
            {
                companies = companies,
                macAddress = macAddress
            }, new JsonSerializerOptions
            {
                WriteIndented = true,
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase
            });
            _logger.LogInformation("[SYNC_SERVICE] ✅ Payload JSON creado");

            // ⭐ LOGS DETALLADOS DEL PAYLOAD
            _logger.LogInformation($"[SYNC_SERVICE] Tamaño del payload: {jsonContent.Length} caracteres");
            _logger.LogInformation($"[SYNC_SERVICE] macAddress enviado: {macAddress ?? "NULL"}");
            _logger.LogInformation("[SYNC_SERVICE] ----- PAYLOAD COMPLETO (primeros 2000 caracteres) -----");
            // Only the log is truncated, never the request: a 5000-character payload logs its
            // first 2000 characters followed by "...".
            _logger.LogInformation("[SYNC_SERVICE] " + (jsonContent.Length > 2000 ? jsonContent.Substring(0, 2000) + "..." : jsonContent));
            _logger.LogInformation("[SYNC_SERVICE] ----- FIN PAYLOAD -----");

            // The UTF-8 encoding and the application/json media type together set the Content-Type
            // header the API receives.
            var stringContent = new StringContent(jsonContent, Encoding.UTF8, "application/json");

            _logger.LogInformation("[SYNC_SERVICE] Iniciando request...");
            var response = await _britevexAnalizaApiClient.CompaniesSynchronizationAsync(stringContent);
            _logger.LogInformation("[SYNC_SERVICE] ✅ Response recibida");

            // ⭐ LOGS DETALLADOS DE LA RESPUESTA
            _logger.LogInformation("[SYNC_SERVICE] ========== RESPUESTA DEL API ANALIZA ==========");
            _logger.LogInformation($"[SYNC_SERVICE] Status Code: {(int)response.StatusCode} ({response.StatusCode})");
            _logger.LogInformation($"[SYNC_SERVICE] Reason Phrase: {response.ReasonPhrase ?? "NULL"}");
            _logger.LogInformation($"[SYNC_SERVICE] Is Success: {response.IsSuccessStatusCode}");

            // ⭐ Mostrar headers de respuesta
            _logger.LogInformation("[SYNC_SERVICE] ----- Headers de Respuesta -----");
            foreach (var header in response.Headers)
            {
                _logger.LogInformation($"[SYNC_SERVICE]   {header.Key}: {string.Join(", ", header.Value)}");
            }

            // Content headers such as Content-Type and Content-Length live in a separate
            // collection from the response headers, so both loops are needed to log everything.
            foreach (var header in response.Content.Headers)
            {
                _logger.LogInformation($"[SYNC_SERVICE]   {header.Key}: {string.Join(", ", header.Value)}");
            }

            // ⭐ Leer y mostrar contenido de respuesta
            var responseContent = await response.Content.ReadAsStringAsync();
            _logger.LogInformation("[SYNC_SERVICE] ----- Response Body -----");
            _logger.LogInformation($"[SYNC_SERVICE] Content Length: {responseContent?.Length ?? 0} caracteres");

            // An empty body only produces warnings; the outcome is still decided by the status
            // code check further down.
            if (string.IsNullOrWhiteSpace(responseContent))
            {
                _logger.LogWarning("[SYNC_SERVICE] ⚠️ API devolvió respuesta vacía");
                _logger.LogWarning("[SYNC_SERVICE] Esto puede indicar un problema en el API");
            }
            else
            {
                _logger.LogInformation("[SYNC_SERVICE] ========== CONTENIDO COMPLETO DE RESPUESTA ==========");
                _logger.LogInformation("[SYNC_SERVICE] " + responseContent);
                _logger.LogInformation("[SYNC_SERVICE] ====================================================");

                // ⭐ Intentar parsear como JSON para mostrar campos relevantes
                try
                {
                    // This parse is used only for logging, and property names match
                    // case-insensitively. A body that is not JSON throws JsonException, which is
                    // caught below so the method can still go on to the status check. A body of
                    // literal null deserializes to null and skips the details block.
                    var parsedResponse = JsonSerializer.Deserialize<CompaniesSyncResponse>(
                        responseContent,
                        new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    if (parsedResponse != null)
                    {
                        _logger.LogInformation("[SYNC_SERVICE] ========== DETALLES DE SINCRONIZACIÓN ==========");
                        _logger.LogInformation($"[SYNC_SERVICE] ✅ Success: {parsedResponse.Success}");
                        _logger.LogInformation($"[SYNC_SERVICE] 📝 Message: {parsedResponse.Message}");
                        _logger.LogInformation($"[SYNC_SERVICE] 📊 Total recibidas: {parsedResponse.TotalReceived}");
                        _logger.LogInformation($"[SYNC_SERVICE] ➕ Empresas nuevas: {parsedResponse.NewCompanies}");
                        _logger.LogInformation($"[SYNC_SERVICE] 🔄 Empresas actualizadas: {parsedResponse.UpdatedCompanies}");
                        _logger.LogInformation($"[SYNC_SERVICE] 🕐 Timestamp sincronización: {parsedResponse.SyncTimestamp}");
                        _logger.LogInformation("[SYNC_SERVICE] ===============================================");
                    }
                }
                catch (JsonException jsonEx)
                {
                    _logger.LogWarning($"[SYNC_SERVICE] ⚠️ No se pudo parsear respuesta como JSON: {jsonEx.Message}");
                    _logger.LogWarning("[SYNC_SERVICE] Response body será tratado como texto plano");
                }
            }

            // The status is checked only after the body has been read and logged, so error
            // responses keep their body in the log. Every non-success code returns false, whether
            // or not the switch has a specific message for it.
            if (!response.IsSuccessStatusCode)
            {
                _logger.LogError("[SYNC_SERVICE] ══════════════════════════════════════");
                _logger.LogError("[SYNC_SERVICE] ❌ ERROR EN RESPUESTA DE API");
                _logger.LogError($"[SYNC_SERVICE] Status Code: {(int)response.StatusCode} ({response.StatusCode})");
                _logger.LogError($"[SYNC_SERVICE] Reason: {response.ReasonPhrase ?? "NULL"}");
                _logger.LogError("[SYNC_SERVICE] ══════════════════════════════════════");
                _logger.LogError("[SYNC_SERVICE] Content: " + (responseContent ?? "NULL"));

                // Mensajes específicos por código de error
                switch (response.StatusCode)
                {
                    case System.Net.HttpStatusCode.Unauthorized:
                        _logger.LogError("[SYNC_SERVICE] ❌ 401 Unauthorized - Token inválido o expirado");
                        break;
                    case System.Net.HttpStatusCode.Forbidden:
                        _logger.LogError("[SYNC_SERVICE] ❌ 403 Forbidden - Sin permisos para este endpoint");
                        break;
                    case System.Net.HttpStatusCode.NotFound:
                        _logger.LogError("[SYNC_SERVICE] ❌ 404 Not Found - Endpoint no existe");
                        _logger.LogError("[SYNC_SERVICE] Verifica que el endpoint sea correcto: api/v1/Add/companies-synchronization");
                        break;
                    case System.Net.HttpStatusCode.BadRequest:
                        _logger.LogError("[SYNC_SERVICE] ❌ 400 Bad Request - Payload inválido");
                        break;
                    case System.Net.HttpStatusCode.InternalServerError:
                        _logger.LogError("[SYNC_SERVICE] ❌ 500 Internal Server Error - Error en servidor");
                        break;
                    case System.Net.HttpStatusCode.PaymentRequired: // 402
                        break;
                }

                return false;
            }

            _logger.LogInformation("[SYNC_SERVICE] ===== SINCRONIZACIÓN EXITOSA =====");
            _logger.LogInformation($"[SYNC_SERVICE] ✅ {companies.Count} empresas sincronizadas correctamente");
            return true;
        }
        catch (HttpRequestException httpEx)
        {
            _logger.LogError("[SYNC_SERVICE] ══════════════════════════════════════");
            _logger.LogError("[SYNC_SERVICE] ===== ERROR DE CONEXIÓN HTTP =====");
            _logger.LogError("[SYNC_SERVICE] ══════════════════════════════════════");
            _logger.LogError(httpEx, $"[SYNC_SERVICE] ❌ HttpRequestException: {httpEx.Message}");
            _logger.LogError($"[SYNC_SERVICE] ❌ Stack Trace: {httpEx.StackTrace}");

            if (httpEx.InnerException != null)
            {
                _logger.LogError($"[SYNC_SERVICE] ❌ Inner Exception: {httpEx.InnerException.Message}");
            }

            _logger.LogError("[SYNC_SERVICE] Posibles causas:");
            _logger.LogError("[SYNC_SERVICE]   - API Analiza no está corriendo");
            _logger.LogError("[SYNC_SERVICE]   - Puerto incorrecto en configuración");
            _logger.LogError("[SYNC_SERVICE]   - Problema de red/firewall");
            _logger.LogError("[SYNC_SERVICE]   - DNS no resuelve el hostname");

            return false;
        }
        catch (TaskCanceledException timeoutEx)
        {
            _logger.LogError("[SYNC_SERVICE] ══════════════════════════════════════");
            _logger.LogError("[SYNC_SERVICE] ===== TIMEOUT DE LLAMADA HTTP =====");
            _logger.LogError("[SYNC_SERVICE] ══════════════════════════════════════");
            _logger.LogError(timeoutEx, $"[SYNC_SERVICE] ❌ TaskCanceledException: {timeoutEx.Message}");
            _logger.LogError("[SYNC_SERVICE] La llamada HTTP excedió el tiempo de espera configurado");
            _logger.LogError("[SYNC_SERVICE] Posibles causas:");
            _logger.LogError("[SYNC_SERVICE]   - API Analiza está tardando mucho en responder");
            _logger.LogError("[SYNC_SERVICE]   - Problemas de rendimiento en el servidor");
            _logger.LogError("[SYNC_SERVICE]   - Red lenta o inestable");

            return false;
        }
    }

    /// <summary>
    /// A non-empty knownGuid means the document already exists, so no download and no creation
    /// happen and that GUID is returned as a success. Otherwise the file is fetched from S3 and
    /// created through the document service. Every return path yields a non-null result carrying
    /// the difference's Id and Uuid. Exceptions thrown by the downloader or the document service
    /// are not caught here.
    /// </summary>
    public async Task<DtoSyncResult?> ProcessAddFileWithoutSavingAsync(DtoSynchronizationDifference difference, string? knownGuid = null)
    {
        bool alreadyExists = !string.IsNullOrEmpty(knownGuid);

        // When the difference lacks a company GUID, the one from _dtoAddcompany is written into
        // the difference itself, so the caller sees it afterwards. If that field is also null, the
        // method stops before any download.
        if (string.IsNullOrEmpty(difference.GuidEmpresa))
        {
            if (_dtoAddcompany != null)
            {
                difference.GuidEmpresa = _dtoAddcompany.CompanyGuid;
            }
            else
            {
                return new DtoSyncResult { Id = difference.Id, Uuid = difference.Uuid, Success = false, ErrorMessage = "No se pudo obtener GUID Empresa ADD" };
            }
        }

        string path = "";
        bool downloaded = false;

        // Marking the file as downloaded sends the known-document case into the success branch
        // without touching S3; path stays an empty string in that case.
        if (alreadyExists)
        {
            downloaded = true;
        }
        else
        {
            // 1. Descargar de S3
            (downloaded, path) = await _s3Downloader.DownloadFromPresignedUrlAsync(difference);
        }
        
        if (downloaded)
        {
            // The null-forgiving operator holds because alreadyExists was computed as knownGuid
            // being non-empty.
            if (alreadyExists)
            {
                return new DtoSyncResult
                {
                    Id = difference.Id,
                    Uuid = difference.Uuid,
                    Success = true,
                    GuidDocument = knownGuid!,
                    GuidCompany = difference.GuidEmpresa,
                    Vigente = true
                };
            }

            // 2. Procesar Documento (Insertion)
            var (success, guidDocument, guidCompany) =
                await _addDocumentService.CreateDocumentAsync(difference.GuidEmpresa, path, "cfdi", knownGuid);

            // At this point knownGuid is always null or empty, since the known-GUID case has
            // already returned. The document is created with the "cfdi" type, and the company GUID
            // reported comes from the service, not from the difference.
            if (success)
            {
                return new DtoSyncResult
                {
                    Id = difference.Id,
                    Uuid = difference.Uuid,
                    Success = true,
                    GuidDocument = guidDocument,
                    GuidCompany = guidCompany,
                    Vigente = true
                };
            }
            // Separate messages tell a failed creation in ADD apart from a failed S3 download,
            // which is reported by the final return.
            return new DtoSyncResult { Id = difference.Id, Uuid = difference.Uuid, Success = false, ErrorMessage = "Fallo al crear en ADD" };
        }

        return new DtoSyncResult { Id = difference.Id, Uuid = difference.Uuid, Success = false, ErrorMessage = "Error descarga S3" };
    }

}
