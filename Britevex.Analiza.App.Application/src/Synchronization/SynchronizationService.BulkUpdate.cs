/*
 * Writes the outcome of cloud uploads back into the local SincronizacionDocs rows.
 * BulkUpdateDifferencesAsync keeps only successful results, loads the matching rows by Id or by
 * UUID, flags them as synced, copies in any document and company GUIDs that came back, and commits
 * everything with one Complete call. MarkDocumentsAsSyncedAsync does the same flagging for the
 * difference rows of one synchronization, chosen by UUID. GetMacAddress reports the address of the
 * first active network adapter that is not loopback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;

namespace Britevex.Analiza.App.Application.Synchronization
{
    /// <summary>
    /// Implementación del servicio de sincronización
    /// </summary>
    public partial class SynchronizationService : ISynchronizationService
    {
        public async Task BulkUpdateDifferencesAsync(List<DtoSyncResult> results)
        {
            // Null, empty or all-failed input returns without touching the database.
            if (results == null || !results.Any()) return;

            var successfulResults = results.Where(r => r.Success).ToList();
            if (!successfulResults.Any()) return;

            _logger.LogInformation($"[BULK_UPDATE] Iniciando actualización masiva de {successfulResults.Count} registros en SQLite...");

            try 
            {
                // 1. Preparar listas de IDs para búsqueda rápida
                var docIdsToUpdate = successfulResults
                    .Where(r => r.Id > 0)
                    .Select(r => r.Id)
                    .Distinct()
                    .ToList();

                // Results with Id 0 are looked up by UUID instead. A negative Id lands in neither
                // list.
                var uuidsToUpdate = successfulResults
                    .Where(r => r.Id == 0)
                    .Select(r => r.Uuid)
                    .Distinct()
                    .ToList();

                // 2. Recuperar los documentos de la base de datos
                var docsById = new List<SincronizacionDocs>();
                // Runs one query per distinct key, so 50 distinct Ids mean 50 reads. Rows that are
                // not found are skipped without a message.
                if (docIdsToUpdate.Any())
                {
                    foreach (var id in docIdsToUpdate)
                    {
                        var d = await _uowAnaliza.SincronizacionDocsRepository.GetByIdAsync(id);
                        if (d != null) docsById.Add(d);
                    }
                }

                var docsByUuid = new List<SincronizacionDocs>();
                if (uuidsToUpdate.Any())
                {
                    foreach (var uuid in uuidsToUpdate)
                    {
                        var d = await _uowAnaliza.SincronizacionDocsRepository.GetByUuidAsync(uuid);
                        if (d != null) docsByUuid.Add(d);
                    }
                }

                int updatedCount = 0;

                // 3. Aplicar cambios en memoria
                foreach (var result in successfulResults)
                {
                    SincronizacionDocs? doc = null;
                    
                    if (result.Id > 0)
                        doc = docsById.FirstOrDefault(d => d.Id == result.Id);
                    
                    // The UUID fallback searches only rows loaded for results with Id 0. A result
                    // with Id > 0 whose row was not found therefore matches only if some Id 0
                    // result has the same UUID.
                    if (doc == null)
                        doc = docsByUuid.FirstOrDefault(d => d.TfdUuid == result.Uuid);

                    if (doc != null)
                    {
                        doc.Sincronizado = true;
                        
                        // An empty GUID in the result never overwrites a stored value.
                        if (!string.IsNullOrEmpty(result.GuidDocument))
                            doc.GuidDocument = result.GuidDocument;

                        if (!string.IsNullOrEmpty(result.GuidCompany))
                            doc.GuidCompany = result.GuidCompany;

                        await _uowAnaliza.SincronizacionDocsRepository.UpdateAsync(doc);
                        updatedCount++;

                        // Writes the stored Vigente value back onto the caller's result object, so
                        // the caller sees it after this call.
                        result.Vigente = doc.Vigente;
                    }
                }

                // 4. Persistencia única
                if (updatedCount > 0)
                {
                    // A single Complete commits all the updates together, and it is skipped when
                    // no row matched.
                    await _uowAnaliza.Complete();
                    _logger.LogInformation($"[BULK_UPDATE] ✅ {updatedCount} registros actualizados exitosamente en BD.");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"[BULK_UPDATE] ❌ Error crítico al guardar lote en BD: {ex.Message}");
                // The error is logged and rethrown, so the caller learns that the batch was not
                // saved.
                throw;
            }
        }

        /// <summary>
        /// Marca como sincronizadas las diferencias de la sincronización con esos UUIDs (ya subidas a la nube)
        /// </summary>
        private async Task MarkDocumentsAsSyncedAsync(int sincronizacionId, List<string> uuids)
        {
            // The set ignores case, so UUIDs still match when the cloud and local casing differ;
            // duplicate UUIDs collapse into one.
            var uuidSet = new HashSet<string>(uuids, StringComparer.OrdinalIgnoreCase);
            // Tracking is enabled so that the Sincronizado changes made below are saved by
            // Complete.
            var diferencias = await _uowAnaliza.SincronizacionDocsRepository.GetAsync(
                d => d.Diferencia && d.SincronizacionDetalle.SincronizacionId == sincronizacionId, disableTracking: false);

            foreach (var doc in diferencias.Where(d => d.TfdUuid != null && uuidSet.Contains(d.TfdUuid)))
            {
                doc.Sincronizado = true;
            }
            // Complete runs even when no row matched.
            await _uowAnaliza.Complete();

            // The logged count is the number of distinct UUIDs received, not the number of rows
            // that changed.
            _logger.LogInformation($"[MARK_SYNCED] {uuidSet.Count} UUIDs marcados como sincronizados (SincronizacionId: {sincronizacionId})");
        }

        private string GetMacAddress()
        {
            try
            {
                // Takes whichever qualifying adapter the OS lists first. PhysicalAddress.ToString
                // gives hex digits without separators.
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(nic => nic.GetPhysicalAddress().ToString())
                    .FirstOrDefault() ?? "UNKNOWN_MAC";
            }
            catch (Exception)
            {
                // A separate marker for enumeration errors tells them apart from the case where no
                // adapter qualifies.
                return "UNKNOWN_MAC_ERROR";
            }
        }
    }
}
