/*
 * Reports the discrepancies found by a synchronization run to the Analiza API, then applies each
 * returned difference to ADD and records the outcome in the local database.
 * SendSynchronizationAsync builds the request from a SincronizacionSummary. It posts the request
 * and returns the parsed response, which carries UUIDs and presigned URLs; any failure yields
 * null. UpdateAddFileAsync takes one DtoSynchronizationDifference, downloads the CFDI from its
 * presigned URL, creates the document in ADD and flags the matching SincronizacionDocs row as
 * synchronized. Both methods fall back to the company stored by SetAddCompany when no company GUID
 * is supplied, so that call should come first.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Enumerations;
using Britevex.Analiza.App.Domain.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Britevex.Analiza.App.Application.Synchronization;

public partial class SynchronizationService : ISynchronizationService
{
    /// <summary>
    /// Envía el resumen de discrepancias al API de Analiza.
    /// Construye el request combinando datos de ADD y Datalake.
    /// </summary>
    /// <param name="summary">El resumen de discrepancias que se va a enviar.</param>
        public async Task<AddSynchronizationResponse?> SendSynchronizationAsync(SincronizacionSummary summary, string? tenantRfc = null, string? licenseId = null)
    {
        // The first log lines record the Datalake and ADD counts from the summary as they arrive,
        // before any GUID is resolved or the request is built.
        _logger.LogInformation($"[SEND_SYNC] Iniciando SendSynchronizationAsync para sincronización ID: {summary.SincronizacionId}");
        _logger.LogInformation($"[SEND_SYNC] Docs Analiza Datalake - Ingresos: {summary.DatalakeIngresosEmitidos}, Egresos: {summary.DatalakeEgresosEmitidos}, Pagos: {summary.DatalakePagosEmitidos}, Nominas: {summary.DatalakeNominasEmitidos}");
        _logger.LogInformation($"[SEND_SYNC] Docs ADD - Ingresos: {summary.AddIngresosEmitidos}, Egresos: {summary.AddEgresosEmitidos}, Pagos: {summary.AddPagosEmitidos}, Nominas: {summary.AddNominasEmitidos}");
        _logger.LogInformation($"[SEND_SYNC] Total diferencias: {summary.TotalDiferencias}");
            // The summary's ADD company GUID is preferred; an empty value or the literal "No
            // Disponible" falls back to the company chosen through SetAddCompany, if any.
            string? guid = summary.AddCompanyGuid;

            if (string.IsNullOrEmpty(guid) || guid == "No Disponible")
            {
                if(_dtoAddcompany != null)
                {
                    guid = _dtoAddcompany.CompanyGuid;
                }
            }

            // ToRequest sets its own CompanyGuid; the resolved guid below replaces it only when it
            // parses.
            var requestObj = summary.ToRequest();

            // Logging detallado del request
            _logger.LogInformation($"[SEND_SYNC] Request object creado - CompanyGuid: {requestObj.CompanyGuid}");
            _logger.LogInformation($"[SEND_SYNC] Request details - Year: {requestObj.Year}, Month: {requestObj.Month}");
            _logger.LogInformation($"[SEND_SYNC] UUIDs faltantes en ADD: {requestObj.UuidsFaltantesAdd?.Count ?? 0}");
            _logger.LogInformation($"[SEND_SYNC] Documentos Datalake - Ingresos: {requestObj.EmitidosIngresosDlk}, Egresos: {requestObj.EmitidosEgresosDlk}, Pagos: {requestObj.EmitidosPagosDlk}, Nominas: {requestObj.EmitidosNominasDlk}");
            _logger.LogInformation($"[SEND_SYNC] Documentos ADD - Ingresos: {requestObj.EmitidosIngresosAdd}, Egresos: {requestObj.EmitidosEgresosAdd}, Pagos: {requestObj.EmitidosPagosAdd}, Nominas: {requestObj.EmitidosNominasAdd}");

            if (requestObj.UuidsFaltantesAdd?.Count > 0)
            {
                _logger.LogInformation($"[SEND_SYNC] Primeros 3 UUIDs faltantes: {string.Join(", ", requestObj.UuidsFaltantesAdd.Take(3))}");
            }

            // Determinar GUID a usar - priorizar ADD seleccionada.
            if (!string.IsNullOrEmpty(guid))
            {
                // An unparsable guid is only logged as a warning, and the request keeps the
                // CompanyGuid that ToRequest produced.
                if (Guid.TryParse(guid, out var parsedGuid))
                {
                    requestObj.CompanyGuid = parsedGuid;
                    _logger.LogInformation($"GUID de empresa ADD asignado correctamente: {guid}");
                }
                else
                {
                    _logger.LogWarning($"GUID de empresa ADD inválido '{guid}', usando GUID por defecto del summary");
                }
            }

        // The body is indented JSON in UTF-8. tenantRfc and licenseId go to the client unchanged,
        // so null values are passed through as null.
        StringContent requestContent = new StringContent(JsonSerializer.Serialize(requestObj, new JsonSerializerOptions { WriteIndented = true }), Encoding.UTF8, "application/json");
        string rfcToUse = tenantRfc;
        string licenseIdToUse = licenseId;
        _logger.LogInformation("[SEND_SYNC] Configuración para API: RFC: " + rfcToUse);
        _logger.LogInformation($"[SEND_SYNC] Enviando a API Analiza - RFC: {rfcToUse}, LicenseId: {licenseIdToUse}");

        // This call is not wrapped in a try, so a network or client exception reaches the caller
        // instead of becoming a null result.
        HttpResponseMessage response = await _britevexAnalizaApiClient.AddSynchronizationAsync(rfcToUse, licenseIdToUse, requestContent);

            // Procesar respuesta
            var responseContent = await response.Content.ReadAsStringAsync();
            _logger.LogInformation($"[SEND_SYNC] Status Code: {response.StatusCode}");

            // Validar que el contenido no esté vacío
            if (string.IsNullOrWhiteSpace(responseContent))
            {
                // The empty-body check runs before the status check, so an error status with no
                // body is logged as an empty response.
                _logger.LogError("[SEND_SYNC] ❌ PROBLEMA CRÍTICO: API Analiza devolvió respuesta vacía o nula");
                return null;
            }

            // A non-success status with a body logs that body and returns null without trying to
            // parse it.
            if (!response.IsSuccessStatusCode)
            {
                _logger.LogError($"[SEND_SYNC] ❌ Error en respuesta de API Analiza: {response.StatusCode} - {response.ReasonPhrase}");
                _logger.LogError($"[SEND_SYNC] Response body: {responseContent}");
                return null;
            }

            // Deserializar respuesta con manejo de casos None/null
            AddSynchronizationResponse? responseObj = null;
            try
            {
                // Property names are matched case-insensitively. A body that is the JSON literal
                // null deserializes to a null object, and the following checks handle that.
                responseObj = System.Text.Json.JsonSerializer.Deserialize<AddSynchronizationResponse>(responseContent, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                _logger.LogInformation("[SEND_SYNC] Resultado - CompanyGuid: " + responseObj?.CompanyGuid);
                _logger.LogInformation($"[SEND_SYNC] Resultado - UUIDs Count: {responseObj?.Uuids?.Count ?? 0}");
                _logger.LogInformation($"[SEND_SYNC] Resultado - Presigneds Count: {responseObj?.Presigneds?.Count ?? 0}");

                // These checks only log. A missing or empty Presigneds list does not change the
                // return value, and an empty list is flagged only when the request carried missing
                // UUIDs.
                if (responseObj?.Presigneds == null)
                {
                    _logger.LogError("[SEND_SYNC] PROBLEMA CRÍTICO: Presigneds es NULL en la respuesta del API");
                }
                else if (responseObj.Presigneds.Count == 0)
                {
                    if ((requestObj.UuidsFaltantesAdd?.Count ?? 0) > 0)
                    {
                        _logger.LogWarning("[SEND_SYNC] Se enviaron UUIDs faltantes pero no se recibieron URLs presignadas.");
                    }
                }
            }
            catch (JsonException ex)
            {
                _logger.LogError(ex, "[SEND_SYNC] ❌ Error al deserializar respuesta JSON: " + ex.Message);
                // Only the first 500 characters are logged; a 1200-character body is cut to
                // characters 0 to 499, and a 40-character body is logged whole.
                _logger.LogError("[SEND_SYNC] Response content problemático (primeros 500 chars): " + responseContent?.Substring(0, Math.Min(500, responseContent.Length)));
                _logger.LogError("[SEND_SYNC] Stack trace: " + ex.StackTrace);
            }

            _logger.LogInformation("[SEND_SYNC] ========== FIN RESPUESTA DEL API ==========");
            // After a JsonException, responseObj is still null, so a body that cannot be parsed is
            // also returned as null.
            return responseObj;
    }

    /// <summary>
    /// The first element of the result is success. The second is the Vigente value of the database
    /// row after the update. Every failure path returns (false, false).
    /// </summary>
    public async Task<(bool, bool)> UpdateAddFileAsync(DtoSynchronizationDifference difference, string? knownGuid = null)
    {
        _logger.LogInformation("[UPDATE_ADD] Iniciando UpdateAddFileAsync para UUID: " + difference.Uuid);
        _logger.LogInformation($"[UPDATE_ADD] Documento - ID: {difference.Id}, GUID Empresa: {difference.GuidEmpresa}");
        // A non-empty knownGuid means the document already exists in ADD. The download and the
        // creation are skipped, and only the database row is updated.
        bool alreadyExists = !string.IsNullOrEmpty(knownGuid);
        if (alreadyExists)
        {
            _logger.LogInformation($"[UPDATE_ADD] ⚡ Optimización: Documento ya existe en ADD (GUID: {knownGuid}). Saltando descarga e inserción.");
        }
        // 1. Asegurar que tenemos el GUID de la empresa en el ADD
        if (string.IsNullOrEmpty(difference.GuidEmpresa))
        {
            // The company GUID is written back onto the difference, so the caller's object carries
            // the fallback value afterwards.
            if (_dtoAddcompany != null)
            {
                difference.GuidEmpresa = _dtoAddcompany.CompanyGuid;
                _logger.LogInformation("[UPDATE_ADD] Usando GUID de empresa ADD seleccionada: " + difference.GuidEmpresa);
            }
            else
            {
                _logger.LogError("[UPDATE_ADD] No se pudo obtener el GUID de la empresa ADD para actualizar el archivo");
                return (false, false);
            }
        }
        else
        {
            _logger.LogInformation("[UPDATE_ADD] GUID de empresa ADD ya disponible: " + difference.GuidEmpresa);
        }

        string pathFile = "";
        bool downloadSuccess = false;

        if (alreadyExists)
        {
            // Marking the skipped download as successful lets the existing-document path reach the
            // metadata update below.
            downloadSuccess = true; // Consideramos éxito para continuar flujo de update metadata
        }
        else
        {
            // 2. Descargar el CFDI desde la URL prefirmada
            _logger.LogInformation("[UPDATE_ADD] Iniciando descarga desde URL presignada para UUID: " + difference.Uuid);
            (downloadSuccess, pathFile) = await _s3Downloader.DownloadFromPresignedUrlAsync(difference);
        }

        if (downloadSuccess)
        {
            if (!alreadyExists) _logger.LogInformation("[UPDATE_ADD] Descarga exitosa, archivo guardado en: " + pathFile);

            // **VALIDACIÓN ADICIONAL**: Buscar en SincronizacionDocs
            SincronizacionDocs? sincDoc = null;

            // The row is looked up by Id only when Id is positive. If that finds nothing, or Id is
            // 0, the UUID is tried.
            if (difference.Id > 0)
            {
                sincDoc = await _uowAnaliza.SincronizacionDocsRepository.GetByIdAsync(difference.Id);
            }

            // **FALLBACK**: Si no hay ID, buscar por UUID
            if (sincDoc == null && !string.IsNullOrEmpty(difference.Uuid))
            {
                if (!alreadyExists) _logger.LogInformation($"[UPDATE_ADD] ID no proporcionado o no encontrado ({difference.Id}). Buscando por UUID: {difference.Uuid}");
                sincDoc = await _uowAnaliza.SincronizacionDocsRepository.GetByUuidAsync(difference.Uuid);

                if (sincDoc != null)
                {
                    // A row found by UUID writes its Id back into the difference, so the caller
                    // sees the recovered Id.
                    difference.Id = sincDoc.Id;
                    if (!alreadyExists) _logger.LogInformation($"[UPDATE_ADD] Documento encontrado por UUID. ID recuperado: {sincDoc.Id}");
                }
            }

            // Obtener el estado VIGENTE del documento desde SincronizacionDocs
            var vigente = sincDoc?.Vigente ?? true; // Default a true si no hay registro

            string? guidDocument;
            string? guidCompany;

            bool createSuccess;

            // On the existing-document path, knownGuid becomes the document GUID and the
            // difference's company GUID is stored as the company.
            if (alreadyExists)
            {
                createSuccess = true;
                guidDocument = knownGuid;
                guidCompany = difference.GuidEmpresa;
            }
            else
            {
                // The vigente value logged here defaults to true when no row was found. It only
                // feeds this log; the returned value is read from the row later.
                _logger.LogInformation("[UPDATE_ADD] ========================================");
                _logger.LogInformation("[UPDATE_ADD] UUID: " + difference.Uuid);
                _logger.LogInformation("[UPDATE_ADD] Tipo: " + (difference.EsEmitido ? "EMITIDO" : "RECIBIDO"));
                _logger.LogInformation("[UPDATE_ADD] Estado: " + (vigente ? "VIGENTE" : "CANCELADO"));
                _logger.LogInformation("[UPDATE_ADD] Endpoint: cfdi (SACI clasifica automáticamente)");
                _logger.LogInformation("[UPDATE_ADD] GUID Empresa: " + difference.GuidEmpresa);
                _logger.LogInformation("[UPDATE_ADD] ========================================");

                // 3. Crear el documento en el ADD
                // createSuccess, guidDocument, guidCompany
                (createSuccess, guidDocument, guidCompany) = await _addDocumentService.CreateDocumentAsync(difference.GuidEmpresa, pathFile, "cfdi", knownGuid);
            }

            if (createSuccess)
            {
                if (!alreadyExists) _logger.LogInformation("[UPDATE_ADD] Documento creado exitosamente en ADD para UUID: " + difference.Uuid);

                // 4. Marcar como sincronizado en la BD
                
                // Asegurar que tenemos la entidad (si venía del if inicial, ya la tenemos)
                if (sincDoc == null && difference.Id > 0)
                {
                    // This second lookup by Id runs only when the row is still missing and Id is
                    // positive.
                    sincDoc = await _uowAnaliza.SincronizacionDocsRepository.GetByIdAsync(difference.Id);
                }

                if (sincDoc != null)
                {
                    // GuidDocument and GuidCompany are overwritten only with non-empty values, so
                    // an empty result from ADD keeps what the row already held.
                    sincDoc.Sincronizado = true;
                    if (!string.IsNullOrEmpty(guidDocument))
                    {
                        sincDoc.GuidDocument = guidDocument;
                        if (!alreadyExists) _logger.LogInformation("[UPDATE_ADD] ✅ GuidDocument guardado en BD: " + guidDocument);
                    }
                    if (!string.IsNullOrEmpty(guidCompany))
                    {
                        sincDoc.GuidCompany = guidCompany;
                        if (!alreadyExists) _logger.LogInformation("[UPDATE_ADD] ✅ GuidCompany guardado en BD: " + guidCompany);
                    }

                    // Vigente is read after the GUID fields are set and before saving. It becomes
                    // the second element of the result.
                    bool vigenteActual = sincDoc.Vigente;
                    await _uowAnaliza.SincronizacionDocsRepository.UpdateAsync(sincDoc);
                    // UpdateAsync alone is followed by Complete; the changes are persisted once
                    // Complete has run.
                    await _uowAnaliza.Complete();

                    if (!alreadyExists) _logger.LogInformation("[UPDATE_ADD] Documento marcado como sincronizado en BD para UUID: " + difference.Uuid);
                    return (true, vigenteActual);
                }
                else
                {
                    // When no row exists, the document may already have been created in ADD, yet
                    // the method still falls through to (false, false).
                    _logger.LogError($"[UPDATE_ADD] No se encontró el documento en BD para marcar como sincronizado - ID: {difference.Id}");
                }
            }
            else
            {
                _logger.LogError("[UPDATE_ADD] ❌ FALLO AL CREAR DOCUMENTO EN ADD");
                _logger.LogError("[UPDATE_ADD]    UUID: " + difference.Uuid);
                _logger.LogError("[UPDATE_ADD]    Tipo: " + (difference.EsEmitido ? "EMITIDO" : "RECIBIDO"));
                _logger.LogError("[UPDATE_ADD]    Endpoint: cfdi");
                _logger.LogError("[UPDATE_ADD]    GUID Empresa: " + difference.GuidEmpresa);
                _logger.LogError("[UPDATE_ADD] ❌ Verificar logs HTTP para detalles del error");
            }
        }
        else
        {
            _logger.LogError("[UPDATE_ADD] Error al descargar el archivo " + difference.Uuid + " desde la URL pre-firmada: " + difference.PresignedUrl);
        }

        // This line is reached by a failed download, a failed creation or a missing row.
        return (false, false);
    }

    public async Task<List<SincronizacionDocs>?> GetSincronizacionDocsAsync(int sincronizacionId, TipoComprobante tipoComprobante)
    {
        // This call forwards straight to the repository, filtered by sync id and comprobante type,
        // and adds no logic of its own.
        return await _uowAnaliza.SincronizacionDocsRepository.GetSincronizacionDocsAsync(sincronizacionId, tipoComprobante);
    }

    public bool ExistsAdd()
    {
        // Reports whether the ADD document service (SACI) is available, as returned by SaciExists.
        return _addDocumentService.SaciExists();
    }

    public async Task<List<DtoAddCompany>> GetCompanies()
    {
        // Lists the ADD companies that SetAddCompany can choose from.
        return await _addService.GetCompanies();
    }

    public void SetAddCompany(DtoAddCompany company)
    {
       // Stores the company that SynchronizeAsync, SendSynchronizationAsync and UpdateAddFileAsync
       // use. It stays in effect until it is set again.
       _dtoAddcompany = company;
    }
}
