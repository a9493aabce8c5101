/*
 * Runs the data-gathering step of a synchronization for a date range. It creates a Sincronizacion
 * record or reuses one, collects per-type counts and document lists from Datalake and ADD, and
 * stores them as SincronizacionDetalle rows. A run tied to a portal jobId that already has
 * documents returns early, so a resumed job does not insert the same details twice. Datalake is
 * pointed at the run's tenant RFC before it is queried. After saving, the run is read back only to
 * log what was stored.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Synchronization;

public partial class SynchronizationService : ISynchronizationService
{
    /// <summary>
    /// Returns null when no Sincronizacion could be created. Otherwise it returns the entity from
    /// CreateSyncAsync, whether new or reused.
    /// </summary>
    public async Task<Sincronizacion?> SynchronizeAsync(DateTime start, DateTime end, bool esAutomatica = false, string? datalakeRfc = null, string? jobId = null, bool dbOnly = false)
    {
        _logger.LogInformation("[SYNCHRONIZE] Iniciando SynchronizeAsync para período {Start:dd/MM/yyyy} - {End:dd/MM/yyyy}", start, end);
        // The selected company is passed to the ADD service before CreateSyncAsync, which asks
        // that service for the company.
        if (_dtoAddcompany != null)
        {
            _addService.SetCompany(_dtoAddcompany);
            _logger.LogInformation("[SYNCHRONIZE] Empresa ADD configurada: " + _dtoAddcompany.Rfc + " - GUID: " + _dtoAddcompany.CompanyGuid);
        }
        var sincronizacion = await CreateSyncAsync(start, end, esAutomatica, datalakeRfc, jobId);
        if (sincronizacion is null)
        {
            _logger.LogError("[SYNCHRONIZE] Error: No se pudo crear la sincronización");
            return null;
        }
        _logger.LogInformation("[SYNCHRONIZE] Sincronización creada - ID: {Id}", sincronizacion.Id);
        if (!string.IsNullOrEmpty(jobId))
        {
            _logger.LogInformation("[SYNCHRONIZE] Asociada con JobId del Portal: " + jobId);
            // CreateSyncAsync may return a run that already exists for this jobId. If that run has
            // any docs, nothing is fetched or inserted again.
            var hasDocsAlready = await _uowAnaliza.SincronizacionDocsRepository.HasDocsAsync(sincronizacion.Id);
            if (hasDocsAlready)
            {
                _logger.LogInformation("[SYNCHRONIZE] ⚡ La sincronización {SyncId} (Job {JobId}) ya tiene documentos cargados. Omitiendo carga inicial para evitar duplicados (Resume Mode).", sincronizacion.Id, jobId);
                return sincronizacion;
            }
        }
        // Datalake queries use the run's Tenant, which is the job RFC or the ADD company's RFC. An
        // empty Tenant leaves the client's current RFC in place.
        if (!string.IsNullOrEmpty(sincronizacion.Tenant)) _britevexDatalakeApiClient.SetDatalakeCompanyRfc(sincronizacion.Tenant);
        _logger.LogInformation("[SYNCHRONIZE] Obteniendo documentos de Datalake y ADD...");
        _logger.LogInformation("[SYNC_ADD_CHECK] ========== CONSULTANDO DATALAKE Y ADD PARA CONCILIACIÓN ==========");
        // Eight queries cover both systems. Each system is asked for issued and received
        // documents, in both current and cancelled versions, and each query passes its EsEmitido
        // and EsVigente flags to every detail it produces.
        var docsDatalake = await GetDocsAsync(start, end, sincronizacion, (tipo) => _britevexDatalakeApiClient.GetEmitidosXTipoComprobanteAsync(start, end, tipo), "DATALAKE", esEmitido: true, esVigente: true);
        var docsDatalakeRecibidos = await GetDocsAsync(start, end, sincronizacion, (tipo) => _britevexDatalakeApiClient.GetRecibidosXTipoComprobanteAsync(start, end, tipo), "DATALAKE", esEmitido: false, esVigente: true);
        _logger.LogInformation("[SYNC_DATALAKE_CANCELADOS] Consultando CANCELADOS EMITIDOS del Datalake...");
        var docsDatalakeCanceladosEmitidos = await GetDocsAsync(start, end, sincronizacion, (tipo) => _britevexDatalakeApiClient.GetCanceladosXTipoComprobanteAsync(start, end, tipo, true), "DATALAKE", esEmitido: true, esVigente: false);
        _logger.LogInformation("[SYNC_DATALAKE_CANCELADOS] ✅ CANCELADOS EMITIDOS DATALAKE obtenidos: {Count} detalles", docsDatalakeCanceladosEmitidos.Count);
        _logger.LogInformation("[SYNC_DATALAKE_CANCELADOS]    - Ingresos: {Ingresos}, Egresos: {Egresos}, Pagos: {Pagos}, Nóminas: {Nominas}", docsDatalakeCanceladosEmitidos.Sum(d => d.Ingresos), docsDatalakeCanceladosEmitidos.Sum(d => d.Egresos), docsDatalakeCanceladosEmitidos.Sum(d => d.Pagos), docsDatalakeCanceladosEmitidos.Sum(d => d.Nominas));
        _logger.LogInformation("[SYNC_DATALAKE_CANCELADOS] Consultando CANCELADOS RECIBIDOS del Datalake...");
        var docsDatalakeCanceladosRecibidos = await GetDocsAsync(start, end, sincronizacion, (tipo) => _britevexDatalakeApiClient.GetCanceladosXTipoComprobanteAsync(start, end, tipo, false), "DATALAKE", esEmitido: false, esVigente: false);
        _logger.LogInformation("[SYNC_DATALAKE_CANCELADOS] ✅ CANCELADOS RECIBIDOS DATALAKE obtenidos: {Count} detalles", docsDatalakeCanceladosRecibidos.Count);
        _logger.LogInformation("[SYNC_DATALAKE_CANCELADOS]    - Ingresos: {Ingresos}, Egresos: {Egresos}, Pagos: {Pagos}, Nóminas: {Nominas}", docsDatalakeCanceladosRecibidos.Sum(d => d.Ingresos), docsDatalakeCanceladosRecibidos.Sum(d => d.Egresos), docsDatalakeCanceladosRecibidos.Sum(d => d.Pagos), docsDatalakeCanceladosRecibidos.Sum(d => d.Nominas));
        _logger.LogInformation("[SYNC_ADD_CHECK] 1/4 - Consultando EMITIDOS de ADD...");
        var docsAddEmitidos = await GetDocsAsync(start, end, sincronizacion, (tipo) => _addService.GetEmitidosAsync(start, end, tipo), "ADD", esEmitido: true, esVigente: true);
        _logger.LogInformation("[SYNC_ADD_CHECK] ✅ EMITIDOS ADD obtenidos: {Count} documentos", docsAddEmitidos.Count);
        _logger.LogInformation("[SYNC_ADD_CHECK] 2/4 - Consultando RECIBIDOS de ADD...");
        var docsAddRecibidos = await GetDocsAsync(start, end, sincronizacion, (tipo) => _addService.GetRecibidosAsync(start, end, tipo), "ADD", esEmitido: false, esVigente: true);
        _logger.LogInformation("[SYNC_ADD_CHECK] ✅ RECIBIDOS ADD obtenidos: {Count} documentos", docsAddRecibidos.Count);
        _logger.LogInformation("[SYNC_ADD_CHECK] 3/4 - Consultando CANCELADOS EMITIDOS de ADD...");
        var docsAddCanceladosEmitidos = await GetDocsAsync(start, end, sincronizacion, (tipo) => _addService.GetCanceladosEmitidosAsync(start, end, tipo), "ADD", esEmitido: true, esVigente: false);
        _logger.LogInformation("[SYNC_ADD_CHECK] ✅ CANCELADOS EMITIDOS ADD obtenidos: {Count} documentos", docsAddCanceladosEmitidos.Count);
        _logger.LogInformation("[SYNC_ADD_CHECK] 4/4 - Consultando CANCELADOS RECIBIDOS de ADD...");
        var docsAddCanceladosRecibidos = await GetDocsAsync(start, end, sincronizacion, (tipo) => _addService.GetCanceladosRecibidosAsync(start, end, tipo), "ADD", esEmitido: false, esVigente: false);
        _logger.LogInformation("[SYNC_ADD_CHECK] ✅ CANCELADOS RECIBIDOS ADD obtenidos: {Count} documentos", docsAddCanceladosRecibidos.Count);
        // These totals count SincronizacionDetalle entries, at most four per query (one per
        // comprobante type with a response). They are not document counts; for example, eight full
        // queries give 32 entries.
        int totaldatalake = docsDatalake.Count + docsDatalakeRecibidos.Count + docsDatalakeCanceladosEmitidos.Count + docsDatalakeCanceladosRecibidos.Count;
        int totalAdd = docsAddEmitidos.Count + docsAddRecibidos.Count + docsAddCanceladosEmitidos.Count + docsAddCanceladosRecibidos.Count;
        _logger.LogInformation("[SYNC_TOTALS] DATALAKE: {TotalDatalake} documentos (Emitidos: {DatalakeEmitidos}, Recibidos: {DatalakeRecibidos}, Cancelados Emitidos: {DatalakeCanEmit}, Cancelados Recibidos: {DatalakeCanRec})", totaldatalake, docsDatalake.Count, docsDatalakeRecibidos.Count, docsDatalakeCanceladosEmitidos.Count, docsDatalakeCanceladosRecibidos.Count);
        _logger.LogInformation("[SYNC_TOTALS] ADD: {TotalAdd} documentos (Emitidos: {AddEmitidos}, Recibidos: {AddRecibidos}, Cancelados Emitidos: {AddCanEmit}, Cancelados Recibidos: {AddCanRec})", totalAdd, docsAddEmitidos.Count, docsAddRecibidos.Count, docsAddCanceladosEmitidos.Count, docsAddCanceladosRecibidos.Count);
        // The lists are merged into one collection so the whole run can be inserted in a single
        // batch call; the merge order has no effect on the counts.
        var docs = new List<SincronizacionDetalle>();
        docs.AddRange(docsDatalake);
        docs.AddRange(docsAddEmitidos);
        docs.AddRange(docsDatalakeRecibidos);
        docs.AddRange(docsAddRecibidos);
        docs.AddRange(docsDatalakeCanceladosEmitidos);
        docs.AddRange(docsDatalakeCanceladosRecibidos);
        docs.AddRange(docsAddCanceladosEmitidos);
        docs.AddRange(docsAddCanceladosRecibidos);
        var canceladosForLog = docs.Where(d => !d.EsVigente).ToList();
        _logger.LogInformation("[SYNC_SAVE] Total detalles a guardar: {TotalDetalles}", docs.Count);
        _logger.LogInformation("[SYNC_SAVE] Detalles de CANCELADOS: {TotalCancelados}", canceladosForLog.Count);
        _logger.LogInformation("[SYNC_SAVE]    - Cancelados Emitidos (EsEmitido=true, EsVigente=false): {CanEmitidosEmitidos}", canceladosForLog.Count(d => d.EsEmitido == true));
        _logger.LogInformation("[SYNC_SAVE]    - Cancelados Recibidos (EsEmitido=false, EsVigente=false): {CanRecibidosEmitidos}", canceladosForLog.Count(d => d.EsEmitido == false));
        _logger.LogInformation("[SYNC_SAVE]    - Total Ingresos cancelados: {TotalIngresos}", canceladosForLog.Sum(d => d.Ingresos));
        _logger.LogInformation("[SYNC_SAVE]    - Total Egresos cancelados: {TotalEgresos}", canceladosForLog.Sum(d => d.Egresos));
        _logger.LogInformation("[SYNC_SAVE]    - Total Pagos cancelados: {TotalPagos}", canceladosForLog.Sum(d => d.Pagos));
        _logger.LogInformation("[SYNC_SAVE]    - Total Nóminas cancelados: {TotalNominas}", canceladosForLog.Sum(d => d.Nominas));
        _logger.LogInformation("[SYNC_SAVE] ⚡ Usando inserción por lotes con yielding para evitar bloqueos SQLite...");
        // Each detail already references the Sincronizacion object; the id is also set explicitly
        // before the batch insert.
        foreach (var doc in docs)
        {
            doc.SincronizacionId = sincronizacion.Id;
        }
        // The batch insert yields between batches, as the log above notes, to avoid blocking
        // SQLite.
        await _uowAnaliza.SincronizacionDetalleRepository.AddBatchWithYieldAsync(docs);
        _logger.LogInformation("[SYNCHRONIZE] Sincronización guardada exitosamente - ID: {Id}", sincronizacion.Id);
        // The run is read back only to log stored and cancelled counts; a null result leads to
        // zero counts in the logs.
        var savedSync = await _uowAnaliza.SincronizacionRepository.GetByIdAsync(sincronizacion.Id);
        var savedDocs = savedSync?.SincronizacionDetalles?.Where(d => !d.EsVigente).ToList() ?? new List<SincronizacionDetalle>();
        _logger.LogInformation("[SYNC_VERIFY] Detalles guardados en BD: {TotalDetallesSaved}", savedSync?.SincronizacionDetalles?.Count ?? 0);
        _logger.LogInformation("[SYNC_VERIFY] Cancelados guardados en BD: {TotalCanceladosSaved}", savedDocs.Count);
        _logger.LogInformation("[SYNC_VERIFY]    - Ingresos cancelados: {IngresosCan}", savedDocs.Sum(d => d.Ingresos));
        // The returned object is the one from CreateSyncAsync, not the reloaded savedSync.
        return sincronizacion;
    }
}
