/*
 * Carries the cancellations recorded locally for one synchronization over to ADD and returns
 * counters that describe the outcome. It loads the canceled documents and fetches, in one call, a
 * UUID-to-document-GUID map for the company over a date window. For each document it then picks
 * the document and company GUIDs, preferring the ones stored in the local row over the map.
 * Documents with no GUID from either source are skipped, and each update is isolated, so a failure
 * only affects its own counter. Before returning, it logs a summary and compares the processed
 * count with the expected total.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Synchronization;

public partial class SynchronizationService : ISynchronizationService
{
    /// <summary>
    /// Actualiza el estado de cancelación en ADD para documentos cancelados
    /// Procesa en lote para mejorar el rendimiento
    /// </summary>
    public async Task<DtoCancelStatusResult> UpdateCancelStatusAsync(
        int sincronizacionId,
        string guidEmpresa,
        string rfcEmpresa,
        DateTime? startDate = null,
        DateTime? endDate = null)
    {
        // The same result object is returned on every path, including the guards and the outer
        // catch, so callers get whatever counts were reached; exceptions are caught rather than
        // rethrown.
        var result = new DtoCancelStatusResult();
        
        try
        {
            // Validar GUID de empresa ADD antes de procesar
            if (string.IsNullOrEmpty(guidEmpresa) || guidEmpresa == "No Disponible")
            {
                _logger.LogWarning("No se puede actualizar el estado de cancelación porque el GUID de la empresa ADD no es válido: '{GuidEmpresa}'", guidEmpresa);
                return result;
            }
            
            // Obtener documentos cancelados
            var canceledDocs = await _uowAnaliza.SincronizacionDocsRepository.GetCanceledDocumentsAsync(sincronizacionId);
            // A null repository result is treated as an empty list.
            var canceledDocsList = canceledDocs?.ToList() ?? new List<SincronizacionDocs>();
            
            if (!canceledDocsList.Any())
            {
                _logger.LogInformation("No se encontraron documentos cancelados para actualizar");
                return result;
            }
            
            result.TotalExpected = canceledDocsList.Count;
            _logger.LogInformation("Se encontraron {Count} documentos cancelados para actualizar", canceledDocsList.Count);
            
            // Obtener todos los documentos de ADD en una sola consulta
            _logger.LogInformation("[BATCH_CANCEL] Obteniendo mapa UUID → GuidDocument de ADD...");
            _logger.LogInformation("[BATCH_CANCEL] RFC Empresa: {Rfc}", rfcEmpresa);
            
            // With no dates given, the window runs from 60 days before today up to today. The
            // dates bound only the map query, so documents that have both GUIDs stored in the
            // database do not depend on it.
            var fechaInicio = startDate ?? DateTime.Today.AddDays(-60);
            var fechaFin = endDate ?? DateTime.Today;
            
            // Fetches the map for all documents in one call instead of one ADD lookup per
            // document.
            var uuidToGuidMap = await _addDocumentService.GetAllDocumentGuidsAsync(
                guidEmpresa, rfcEmpresa, fechaInicio, fechaFin);
            
            _logger.LogInformation("[BATCH_CANCEL] ✅ Mapa obtenido: {Count} documentos disponibles", uuidToGuidMap.Count);
            
            // Actualizar cada documento
            foreach (var doc in canceledDocsList)
            {
                // A missing UUID counts as Failed, not as WithoutGuid.
                if (string.IsNullOrEmpty(doc.TfdUuid))
                {
                    _logger.LogWarning("Se encontró un documento cancelado sin UUID, no se puede actualizar en ADD");
                    result.Failed++;
                    continue;
                }
                
                try
                {
                    // Determinar GUID a usar (de BD, de mapa, o GuidEmpresa como fallback)
                    string? documentGuid = null;
                    // Defaults to the caller's company GUID and is replaced only when the row
                    // supplies both of its own GUIDs.
                    string empresaGuid = guidEmpresa;
                    
                    // 1. OPCIÓN PREFERIDA: Usar GUIDs de BD si están disponibles
                    if (!string.IsNullOrEmpty(doc.GuidDocument) && !string.IsNullOrEmpty(doc.GuidCompany))
                    {
                        documentGuid = doc.GuidDocument;
                        empresaGuid = doc.GuidCompany;
                        result.WithGuidFromDb++;
                        _logger.LogInformation("[GUID_BD] Usando GUID de BD: {DocGuid}", documentGuid);
                    }
                    // 2. OPCIÓN DE RESPALDO: Buscar en mapa de ADD
                    else if (uuidToGuidMap.TryGetValue(doc.TfdUuid, out var guidFromMap))
                    {
                        documentGuid = guidFromMap;
                        result.WithGuidFromMap++;
                        _logger.LogInformation("[GUID_MAPA] ✅ GUID encontrado en mapa: {Uuid} → {Guid}", doc.TfdUuid, guidFromMap);
                    }
                    else
                    {
                        // Counted apart from failures because no update was attempted.
                        result.WithoutGuid++;
                        continue; // Omitir documentos sin GUID
                    }
                    
                    // Llamar al método específico que acepta un documentGuid directo
                    var updated = await _addDocumentService.UpdateDocumentCancelStatusAsync(
                        empresaGuid,
                        doc.TfdUuid,
                        doc.Fecha, // Mantener la misma fecha de actualización
                        documentGuid // PASAR EL GUID ENCONTRADO DIRECTAMENTE
                    );
                    
                    // A false return counts as Failed, the same as an exception.
                    if (updated)
                    {
                        result.Successful++;
                        _logger.LogInformation("✅ Documento {Uuid} marcado como cancelado exitosamente", doc.TfdUuid);
                    }
                    else
                    {
                        result.Failed++;
                        _logger.LogWarning("❌ No se pudo marcar como cancelado el documento {Uuid}", doc.TfdUuid);
                    }
                }
                catch (Exception ex)
                {
                    result.Failed++;
                    _logger.LogError(ex, "Error al actualizar el estado de cancelación del documento {Uuid}: {Error}", 
                        doc.TfdUuid, ex.Message);
                    // Continuar con los demás documentos
                }
            }
            
            // VALIDACIÓN FINAL: Verificar que los números coincidan
            _logger.LogInformation("[BATCH_CANCEL] ==========================================");
            _logger.LogInformation("[BATCH_CANCEL] ✅ CHECKPOINT - VALIDACIÓN CANCELADOS");
            _logger.LogInformation("[BATCH_CANCEL] ==========================================");
            _logger.LogInformation("[BATCH_CANCEL] 📊 CONTEOS:");
            _logger.LogInformation($"[BATCH_CANCEL]   Esperados: {result.TotalExpected}");
            _logger.LogInformation($"[BATCH_CANCEL]   ✅ Exitosos: {result.Successful}");
            _logger.LogInformation($"[BATCH_CANCEL]   ❌ Fallidos: {result.Failed}");
            _logger.LogInformation($"[BATCH_CANCEL]   ℹ\uFE0F Sin GUID: {result.WithoutGuid}");
            _logger.LogInformation($"[BATCH_CANCEL] ==========================================");
            _logger.LogInformation("[BATCH_CANCEL] 📁 FUENTE DE GUIDs:");
            _logger.LogInformation($"[BATCH_CANCEL]   Con GUID en BD: {result.WithGuidFromDb}");
            _logger.LogInformation($"[BATCH_CANCEL]   Con GUID en mapa: {result.WithGuidFromMap}");
            _logger.LogInformation($"[BATCH_CANCEL] ==========================================");
            
            // Validar que los números coincidan
            _logger.LogInformation("[BATCH_CANCEL] 🔍 VALIDACIÓN:");
            // Each document increments exactly one of Successful, Failed or WithoutGuid. Take 10
            // documents: 1 without a UUID (Failed), 6 updated, 1 rejected (Failed) and 2 without a
            // GUID, which gives 6 + 2 + 2 = 10. WithGuidFromDb plus WithGuidFromMap counts only
            // the attempted updates, which is 7 here.
            var totalProcesados = result.Successful + result.Failed + result.WithoutGuid;
            if (totalProcesados == result.TotalExpected)
            {
                _logger.LogInformation($"[BATCH_CANCEL]   ✅ VALIDACIÓN EXITOSA: Los números coinciden");
                _logger.LogInformation($"[BATCH_CANCEL]      Total: {totalProcesados} = {result.TotalExpected} esperados");
            }
            else
            {
                _logger.LogError($"[BATCH_CANCEL]   ❌ VALIDACIÓN FALLIDA: Los números NO coinciden");
                _logger.LogError($"[BATCH_CANCEL]      Total procesados: {totalProcesados}");
                _logger.LogError($"[BATCH_CANCEL]      Esperados: {result.TotalExpected}");
            }
            _logger.LogInformation($"[BATCH_CANCEL] ==========================================");
            
            return result;
        }
        catch (Exception ex)
        {
            // An error outside the per-document loop, such as one from the map query, ends
            // processing, and the counts reached so far are returned.
            _logger.LogError(ex, "Error al actualizar el estado de cancelación de los documentos: {Message}", ex.Message);
            return result;
        }
    }
}
