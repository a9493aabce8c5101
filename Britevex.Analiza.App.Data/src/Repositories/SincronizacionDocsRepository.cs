/*
 * Reads and updates SincronizacionDocs rows, each linked through a SincronizacionDetalle to one
 * sincronización run and to a source system, "DATALAKE" or "ADD". UpdateDiferencesAsync compares
 * the two systems of a run by uppercased TfdUuid and marks rows missing on the other side with
 * Diferencia = 1 and Sincronizado = 0. GetDiferencesAsync and GetDiferencesProjectionAsync only
 * read rows that already carry that mark, so they reflect the last update run.
 * GetCanceledDocumentsAsync pairs canceled DATALAKE rows with the ADD row of the same UUID, and
 * UpdateIdArchivoCargadoAsync stamps matched rows with an uploaded file id. Every method works
 * through the shared _context from the base class and the injected logger.
 */
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Enumerations;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Data.Repositories
{
    /// <summary>
    /// Most reads use AsNoTracking, so the entities they return are detached and edits to them are
    /// not saved. UpdateIdArchivoCargadoAsync is the exception: it loads tracked rows so that
    /// SaveChangesAsync can write them.
    /// </summary>
    public class SincronizacionDocsRepository : RepositoryAnalizaBase<SincronizacionDocs>, ISincronizacionDocsRepository
    {
        /// <summary>
        /// Used only for diagnostic output. No method's return value depends on what is logged.
        /// </summary>
        private readonly Microsoft.Extensions.Logging.ILogger<SincronizacionDocsRepository> _logger;

        public SincronizacionDocsRepository(
            BritevexAnalizaDbContext context, 
            Microsoft.Extensions.Logging.ILogger<SincronizacionDocsRepository> logger) : base(context)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns full entities with SincronizacionDetalle loaded, limited to rows of this run
        /// already marked Diferencia = true. All the counts below are computed in memory over that
        /// list, so they add work proportional to the number of marked rows.
        /// </summary>
        public async Task<List<SincronizacionDocs>> GetDiferencesAsync(int sincronizacionId, CancellationToken cancellationToken)
        {
            var result = await _context.SincronizacionDocs
                .AsNoTracking()
                .Include(d => d.SincronizacionDetalle)
                .Where(d => d.Diferencia == true && d.SincronizacionDetalle.SincronizacionId == sincronizacionId)
                .ToListAsync(cancellationToken);
            
            // Logging de diagnóstico
            var totalDiferencias = result?.Count ?? 0;
            // Uses IsNullOrEmpty, while the metadata-only checks use IsNullOrWhiteSpace. A
            // DATALAKE row whose NoCertificado is "  " is therefore counted both here and in
            // metadataOnly.
            var conNoCertificado = result?.Count(d => !string.IsNullOrEmpty(d.NoCertificado)) ?? 0;
            // A row counts as metadata-only when its detalle's Sistema is "DATALAKE" and
            // NoCertificado is null, blank, or the literal "METADATA-ONLY". The same rule is
            // repeated in UpdateDiferencesAsync.
            var metadataOnly = result?.Count(d => d.SincronizacionDetalle.Sistema == "DATALAKE" && 
                (string.IsNullOrWhiteSpace(d.NoCertificado) || d.NoCertificado == "METADATA-ONLY")) ?? 0;
            var canceled = result?.Count(d => !d.Vigente) ?? 0;
            // Counts the rows that pass both the metadata-only test and the canceled test. The
            // result can never exceed metadataOnly or canceled.
            var canceledMetadataOnly = result?.Count(d => 
                d.SincronizacionDetalle.Sistema == "DATALAKE" && !d.Vigente &&
                (string.IsNullOrWhiteSpace(d.NoCertificado) || d.NoCertificado == "METADATA-ONLY")) ?? 0;
            
            _logger.LogInformation("[GET_DIFERENCIAS] ========== DIFERENCIAS DESDE BD ==========");
            _logger.LogInformation($"[GET_DIFERENCIAS] SincronizacionId: {sincronizacionId}");
            _logger.LogInformation($"[GET_DIFERENCIAS] Total diferencias: {totalDiferencias}");
            _logger.LogInformation($"[GET_DIFERENCIAS] Con NoCertificado (no null/empty): {conNoCertificado}");
            _logger.LogInformation($"[GET_DIFERENCIAS] METADATA-ONLY: {metadataOnly}");
            _logger.LogInformation($"[GET_DIFERENCIAS] Cancelados (Vigente=false): {canceled}");
            _logger.LogInformation($"[GET_DIFERENCIAS] Cancelados METADATA-ONLY: {canceledMetadataOnly}");
            
            // Lists at most three sample rows, picked with the same predicate as metadataOnly and
            // in the order the query returned them.
            if (metadataOnly > 0)
            {
                _logger.LogInformation("[GET_DIFERENCIAS] 🔍 Primeros 3 METADATA-ONLY:");
                foreach (var doc in result.Where(d => d.SincronizacionDetalle.Sistema == "DATALAKE" && 
                    (string.IsNullOrWhiteSpace(d.NoCertificado) || d.NoCertificado == "METADATA-ONLY")).Take(3))
                {
                    _logger.LogInformation($"[GET_DIFERENCIAS]   - UUID: {doc.TfdUuid}, Vigente: {doc.Vigente}, Sistema: {doc.SincronizacionDetalle.Sistema}, NoCert: {doc.NoCertificado ?? "NULL"}");
                }
            }
            _logger.LogInformation("[GET_DIFERENCIAS] =============================================");
            
            // Callers always receive a list, which is empty when no marked rows exist.
            return result ?? new List<SincronizacionDocs>();
        }

        /// <summary>
        /// Applies the same filter as GetDiferencesAsync but selects only four values, so no entity
        /// or navigation is materialized. MetadataOnly reads the document's own Sistema rather than
        /// the detalle's, and it tests only null and "", so a whitespace-only NoCertificado gives
        /// false here.
        /// </summary>
        public async Task<List<DtoSimpleDoc>> GetDiferencesProjectionAsync(int sincronizacionId, CancellationToken cancellationToken)
        {
            // OPTIMIZACIÓN: Select de solo campos necesarios con AsNoTracking para lectura EF
            return await _context.SincronizacionDocs
                .AsNoTracking()
                .Where(d => d.Diferencia == true && d.SincronizacionDetalle.SincronizacionId == sincronizacionId)
                .Select(d => new DtoSimpleDoc
                {
                    Id = d.Id,
                    TfdUuid = d.TfdUuid,
                    Vigente = d.Vigente,
                    // Calculamos MetadataOnly en BD para no traer NoCertificado
                    MetadataOnly = d.Sistema == "DATALAKE" && 
                                   (d.NoCertificado == null || d.NoCertificado == "" || d.NoCertificado == "METADATA-ONLY")
                })
                .ToListAsync(cancellationToken);
        }

        public async Task<List<SincronizacionDocs>> GetSincronizacionDocsAsync(int sincronizacionId, TipoComprobante tipoComprobante, CancellationToken cancellationToken)
        {
            // The run id is written into the SQL text as its integer string. For example, 42 turns
            // the condition into "sinc.Id = 42".
            var sql =
                     @"     
           SELECT
                d.*
            FROM
                Sincronizaciones sinc
            JOIN
                SincronizacionDetalles det ON sinc.Id = det.SincronizacionId
            JOIN
                SincronizacionDocs d ON det.Id = d.IdSincronizacionDetalle
            WHERE
                sinc.Id = @IdSincronizacion
        ".Replace($"@IdSincronizacion", $"{sincronizacionId}");

            // Stays empty when no type filter applies, so FromSqlRaw then receives no parameters.
            var parameters = new List<object>();
            if (tipoComprobante != TipoComprobante.Todos)
            {
                // Appended after the WHERE condition so that it combines with AND. {0} is
                // FromSqlRaw's placeholder and is bound to parameters[0].
                sql += " AND d.TipoComprobante = {0}";
                parameters.Add(tipoComprobante.DbValue);
            }

            // FromSqlRaw must return every column the entity maps, which is why the query selects
            // d.*.
            var result = await _context
                .SincronizacionDocs.FromSqlRaw(sql, parameters.ToArray())
                .ToListAsync(cancellationToken);
            
            return result ?? new List<SincronizacionDocs>();
        }

        /// <summary>
        /// Loads Id, UUID, system, NoCertificado and Vigente for the run, builds one UUID index per
        /// system, and marks the rows whose UUID is absent from the other system. It only ever
        /// writes Diferencia = 1, so rows that now match keep any earlier mark. It returns true on
        /// success, including an empty run, and false on any exception.
        /// </summary>
        public async Task<bool> UpdateDiferencesAsync(int sincronizacionId, CancellationToken cancellationToken)
        {
            try
            {
                _logger.LogInformation("[UpdateDiferencesAsync] Buscando diferencias bidireccionales (Estrategia In-Memory)...");

                // 1. Cargar SOLO datos ligeros (sin XMLs)
                var allDocs = await _context.SincronizacionDocs
                    .AsNoTracking()
                    .Include(d => d.SincronizacionDetalle)
                    .Where(d => d.SincronizacionDetalle.SincronizacionId == sincronizacionId)
                    .Select(d => new { d.Id, d.TfdUuid, Sistema = d.SincronizacionDetalle.Sistema, d.NoCertificado, d.Vigente })
                    .ToListAsync(cancellationToken);
                
                // 🔍 DIAGNÓSTICO: Verificar documentos con METADATA-ONLY ANTES de procesar
                var totalDocs = allDocs.Count;
                // These counts cover every document in the run, not only the marked ones, and are
                // used only for logging.
                var conNoCert = allDocs.Count(d => !string.IsNullOrEmpty(d.NoCertificado));
                var metadataOnly = allDocs.Count(d => d.Sistema == "DATALAKE" && 
                    (string.IsNullOrWhiteSpace(d.NoCertificado) || d.NoCertificado == "METADATA-ONLY"));
                var cancelados = allDocs.Count(d => !d.Vigente);
                var canceladosMetadata = allDocs.Count(d => 
                    d.Sistema == "DATALAKE" && !d.Vigente &&
                    (string.IsNullOrWhiteSpace(d.NoCertificado) || d.NoCertificado == "METADATA-ONLY"));
                
                _logger.LogInformation("[DIAGNÓSTICO] ========== ANÁLISIS INICIAL DE DOCUMENTOS ==========");
                _logger.LogInformation($"[DIAGNÓSTICO] Total documentos en sincronización: {totalDocs}");
                _logger.LogInformation($"[DIAGNÓSTICO] Con NoCertificado (no null/empty): {conNoCert}");
                _logger.LogInformation($"[DIAGNÓSTICO] Con METADATA-ONLY: {metadataOnly}");
                _logger.LogInformation($"[DIAGNÓSTICO] Cancelados (Vigente=false): {cancelados}");
                _logger.LogInformation($"[DIAGNÓSTICO] Cancelados con METADATA-ONLY: {canceladosMetadata}");
                
                if (metadataOnly > 0)
                {
                    _logger.LogInformation("[DIAGNÓSTICO] 🔍 Primeros 5 docs con METADATA-ONLY:");
                    foreach (var doc in allDocs.Where(d => d.Sistema == "DATALAKE" && 
                        (string.IsNullOrWhiteSpace(d.NoCertificado) || d.NoCertificado == "METADATA-ONLY")).Take(5))
                    {
                        _logger.LogInformation($"[DIAGNÓSTICO]   - UUID: {doc.TfdUuid}, Vigente: {doc.Vigente}, Sistema: {doc.Sistema}, NoCert: {doc.NoCertificado ?? "NULL"}");
                    }
                }
                _logger.LogInformation("[DIAGNÓSTICO] ========================================================");

                // This check runs after the diagnostics. An empty run therefore logs zero counts
                // first, then returns true without writing anything.
                if (!allDocs.Any())
                {
                    _logger.LogInformation("[UpdateDiferencesAsync] No hay documentos para comparar.");
                    return true;
                }
                
                // Logging adicional de análisis de NoCertificado
                var docsConNoCert = allDocs.Where(d => !string.IsNullOrEmpty(d.NoCertificado)).ToList();
                // These lists only feed the log lines below and repeat the earlier counts, so the
                // computed differences do not depend on them.
                var docsConMetadataOnly = allDocs.Where(d => 
                    d.Sistema == "DATALAKE" && 
                    (string.IsNullOrWhiteSpace(d.NoCertificado) || d.NoCertificado == "METADATA-ONLY")
                ).ToList();
                var docsCancelados = allDocs.Where(d => !d.Vigente).ToList();
                var docsCanceladosConMetadataOnly = allDocs.Where(d => 
                    d.Sistema == "DATALAKE" && !d.Vigente &&
                    (string.IsNullOrWhiteSpace(d.NoCertificado) || d.NoCertificado == "METADATA-ONLY")
                ).ToList();
                
                _logger.LogInformation("[DIAGNÓSTICO] ========== ANÁLISIS DE noCertificado ==========");
                _logger.LogInformation($"[DIAGNÓSTICO] Total documentos: {allDocs.Count}");
                _logger.LogInformation($"[DIAGNÓSTICO] Con noCertificado (no null/empty): {docsConNoCert.Count}");
                _logger.LogInformation($"[DIAGNÓSTICO] Con METADATA-ONLY: {docsConMetadataOnly.Count}");
                _logger.LogInformation($"[DIAGNÓSTICO] Documentos cancelados (Vigente=false): {docsCancelados.Count}");
                _logger.LogInformation($"[DIAGNÓSTICO] Cancelados con METADATA-ONLY: {docsCanceladosConMetadataOnly.Count}");
                // Rows whose Sistema is neither "DATALAKE" nor "ADD" appear in neither count. They
                // also never enter either UUID index, so they are never marked.
                _logger.LogInformation($"[DIAGNÓSTICO] Por sistema - DATALAKE: {allDocs.Count(d => d.Sistema == "DATALAKE")}, ADD: {allDocs.Count(d => d.Sistema == "ADD")}");
                _logger.LogInformation("[DIAGNÓSTICO] ===============================================");

                // 2. Cargar Índices del Otro Sistema (Solo UUIDs)
                // Usamos Dictionary y ante duplicados tomamos el primero
                var addDocs = allDocs
                    .Where(d => d.Sistema == "ADD")
                    .GroupBy(d => d.TfdUuid?.ToUpper() ?? "")
                    .ToDictionary(
                        g => g.Key,
                        g => g.First().Id // Simplemente tomamos el Id, no necesitamos lógica compleja para ADD
                    );

                // Para Datalake también agrupamos por seguridad, aunque traigamos todos para lógica de diferencias
                var datalakeDocs = allDocs
                    .Where(d => d.Sistema == "DATALAKE")
                    .GroupBy(d => d.TfdUuid?.ToUpper() ?? "")
                    .ToDictionary(
                        g => g.Key,
                        g => g.First().Id
                    );

                // 3. Calcular Diferencias (En Memoria)
                
                // A) Documentos en Datalake que NO están en ADD (Faltantes en ADD)
                var idsFaltantesEnAdd = datalakeDocs
                    .Where(kvp => !addDocs.ContainsKey(kvp.Key))
                    .Select(kvp => kvp.Value)
                    .ToList();

                // B) Documentos en ADD que NO están en Datalake (Faltantes en Datalake)
                var idsFaltantesEnDatalake = addDocs
                    .Where(kvp => !datalakeDocs.ContainsKey(kvp.Key))
                    .Select(kvp => kvp.Value)
                    .ToList();

                // ============================================================================
                // Procesamiento de METADATA-ONLY y documentos cancelados
                // ============================================================================
                
                // Documentos cancelados con METADATA-ONLY
                var docsCanceladosMetadataOnly = allDocs
                    .Where(d => 
                        d.Sistema == "DATALAKE" && 
                        !d.Vigente &&
                        (string.IsNullOrWhiteSpace(d.NoCertificado) || d.NoCertificado == "METADATA-ONLY")
                    )
                    .ToList();
                
                // Everything up to the unification step only logs. The ids to mark come solely
                // from the UUID comparison, so a canceled metadata-only DATALAKE row is marked
                // only when ADD lacks its UUID.
                _logger.LogInformation("[METADATA-ONLY] ========== INICIO VALIDACIÓN METADATA-ONLY ==========");
                _logger.LogInformation($"[METADATA-ONLY] Documentos cancelados con METADATA-ONLY encontrados: {docsCanceladosMetadataOnly.Count}");
                _logger.LogInformation($"[METADATA-ONLY] ⚠️ ESTOS DOCUMENTOS SE ENVIARÁN AL PORTAL (metadataOnly: true)");
                _logger.LogInformation($"[METADATA-ONLY] ⚠️ El Portal NO intentará descargarlos (solo tienen metadata, sin XML físico)");

                if (docsCanceladosMetadataOnly.Any())
                {
                    _logger.LogInformation($"[METADATA-ONLY] Primeros 5 UUIDs con METADATA-ONLY:");
                    foreach (var doc in docsCanceladosMetadataOnly.Take(5))
                    {
                        // Builds the key the same way as the indexes: uppercased, with a null UUID
                        // becoming "". For example, "ab-12" finds an ADD key "AB-12".
                        var puedeSubir = addDocs.ContainsKey(doc.TfdUuid?.ToUpper() ?? "");
                        _logger.LogInformation($"[METADATA-ONLY]   - UUID: {doc.TfdUuid}, Id: {doc.Id}, ADD tiene: {puedeSubir}");
                    }
                }

                // Contar y categorizar todos los documentos con METADATA-ONLY
                int soloMetadataCount = 0;
                int metadataConADDCount = 0;

                // Every canceled metadata-only row goes into exactly one of the two counters, so
                // their sum equals docsCanceladosMetadataOnly.Count.
                foreach (var doc in docsCanceladosMetadataOnly)
                {
                    var uuidUpper = doc.TfdUuid?.ToUpper() ?? "";
                    var puedeSubirDesdeADD = addDocs.ContainsKey(uuidUpper);
                    
                    if (!puedeSubirDesdeADD)
                    {
                        soloMetadataCount++;
                        _logger.LogInformation($"[METADATA-ONLY] 📋 INVENTARIO - UUID {doc.TfdUuid}: Solo metadata, sin ADD → Enviar al Portal (metadataOnly: true, sin descarga)");
                    }
                    else
                    {
                        metadataConADDCount++;
                        _logger.LogInformation($"[METADATA-ONLY] ✅ PARA UPLOAD - UUID {doc.TfdUuid}: Datalake solo metadata + ADD SÍ tiene XML → Marcar para subir desde ADD");
                    }
                }

                _logger.LogInformation($"[METADATA-ONLY] ========== RESUMEN METADATA-ONLY ==========");
                _logger.LogInformation($"[METADATA-ONLY] Total procesados: {docsCanceladosMetadataOnly.Count}");
                _logger.LogInformation($"[METADATA-ONLY] 📋 Solo metadata (sin ADD): {soloMetadataCount} → Enviar al Portal para inventario");
                _logger.LogInformation($"[METADATA-ONLY] ✅ Metadata + ADD tiene XML: {metadataConADDCount} → Enviar para upload desde ADD");
                _logger.LogInformation($"[METADATA-ONLY] ⚠️ TOTAL ENVIADOS AL PORTAL: {docsCanceladosMetadataOnly.Count} (todos)");
                _logger.LogInformation($"[METADATA-ONLY] ========== FIN VALIDACIÓN METADATA-ONLY ==========");

                // ============================================================================

                // 3. Unificar
                var idsConDiferencias = idsFaltantesEnAdd.Concat(idsFaltantesEnDatalake).Distinct().ToList();

                // Each index keeps only the first Id of each UUID group. If two DATALAKE rows
                // share a UUID missing from ADD, only one of them is marked, and all rows with a
                // null or empty UUID share the key "". For example, 3 DATALAKE-only UUIDs plus 2
                // ADD-only UUIDs give 5 ids.
                _logger.LogInformation($"[UpdateDiferencesAsync] Diferencias: {idsFaltantesEnAdd.Count} (Falta en ADD) + {idsFaltantesEnDatalake.Count} (Falta en Datalake) = {idsConDiferencias.Count} Total.");

                if (!idsConDiferencias.Any())
                {
                    _logger.LogInformation("[UpdateDiferencesAsync] ✅ No hay diferencias. Todo está sincronizado.");
                }
                else
                {
                    // 4. Actualizar Masivamente con Yield
                    // Dividimos en batches de 500 registros
                    var batches = idsConDiferencias.Chunk(500).ToList();
                    // Chunk(500) splits the list into batches. With 1,234 ids it yields batches of
                    // 500, 500 and 234, ending with totalActualizados = 1,234 and
                    // batchesProcesados = 3.
                    int totalActualizados = 0;
                    int batchesProcesados = 0;

                    _logger.LogInformation($"[UpdateDiferencesAsync] Procesando {batches.Count} batches de ~500 registros cada uno...");

                    foreach (var batch in batches)
                    {
                        // The ids are integers read from the database, joined as, for example,
                        // "7,9,12" to form the IN list. The batch size keeps each statement
                        // bounded.
                        var ids = string.Join(",", batch);
                        var sql = $"UPDATE SincronizacionDocs SET Diferencia = 1, Sincronizado = 0 WHERE Id IN ({ids})";
                        
                        // Each batch runs as its own UPDATE statement. If a later batch throws,
                        // the catch returns false, and this method does not undo the batches
                        // already executed.
                        await _context.Database.ExecuteSqlRawAsync(sql, cancellationToken);
                        
                        totalActualizados += batch.Length;
                        batchesProcesados++;
                        
                        // YIELD: Cada 10 lotes (500*10 = 5000 regs), hacemos una micro-pausa para liberar CPU
                        if (batchesProcesados % 10 == 0)
                        {
                            // The pause happens after batches 10, 20 and so on. Cancelling during
                            // the pause throws, and the catch below turns that into false.
                            await Task.Delay(25, cancellationToken); // Micro-pausa para permitir otros procesos
                            _logger.LogDebug($"[UpdateDiferencesAsync] Yield después de {batchesProcesados} batches ({totalActualizados}/{idsConDiferencias.Count})");
                        }
                    }
                    
                    _logger.LogInformation($"[UpdateDiferencesAsync] ✅ Actualizados {totalActualizados} registros en {batchesProcesados} batches.");
                }

                return true;
            }
            catch (Exception ex)
            {
                // Catches every exception, cancellation included, logs it and returns false.
                // Callers see only the boolean, never the exception.
                _logger.LogError(ex, "[UpdateDiferencesAsync]  Error: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns canceled DATALAKE rows of the run, each with the GuidCompany and GuidDocument of
        /// the ADD row that has the same UUID. The LEFT JOIN keeps rows with no ADD match, and
        /// their two Guid fields stay null. UUIDs are matched as stored, without the uppercasing
        /// used in UpdateDiferencesAsync. If ADD has two rows with one UUID, the DATALAKE row is
        /// returned twice. No cancellation token is observed.
        /// </summary>
        public async Task<IEnumerable<SincronizacionDocs>> GetCanceledDocumentsAsync(int sincronizacionId)
        {
            // Usamos ADO.NET directo
            
            var sql = @"
            SELECT 
                d.Id, d.IdSincronizacionDetalle, d.Sistema, d.Fecha, d.TfdUuid, d.Vigente,
                d.Total, d.RfcEmisor, d.RazonSocialEmisor, d.RfcReceptor, d.RazonSocialReceptor,
                addDoc.GuidCompany, addDoc.GuidDocument
            FROM SincronizacionDocs d
            JOIN SincronizacionDetalles det ON d.IdSincronizacionDetalle = det.Id
            -- JOIN con el documento correspondiente en ADD
            LEFT JOIN (
                SELECT addDoc.TfdUuid, addDoc.GuidCompany, addDoc.GuidDocument
                FROM SincronizacionDocs addDoc
                JOIN SincronizacionDetalles addDet ON addDoc.IdSincronizacionDetalle = addDet.Id
                WHERE addDet.SincronizacionId = @IdSincronizacion
                AND addDoc.Sistema = 'ADD'
            ) addDoc ON d.TfdUuid = addDoc.TfdUuid
            WHERE det.SincronizacionId = @IdSincronizacion
            AND d.Sistema = 'DATALAKE'
            AND d.Vigente = 0
        ".Replace("@IdSincronizacion", $"{sincronizacionId}");

            // This is the DbContext's own connection, so it is closed in the finally rather than
            // disposed.
            var connection = _context.Database.GetDbConnection();
            var docsWithAddInfo = new List<SincronizacionDocs>();
            
            try
            {
                // Opening fails if the connection is already open, so the method expects to start
                // from a closed connection.
                await connection.OpenAsync();
                
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    
                    using (var reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            // Id, IdSincronizacionDetalle, Sistema and Vigente are read without
                            // null checks, so those columns must be non-null. A null Fecha becomes
                            // DateTime.MinValue and a null Total becomes 0. Columns the query does
                            // not select keep their defaults.
                            var doc = new SincronizacionDocs
                            {
                                Id = reader.GetInt32(reader.GetOrdinal("Id")),
                                IdSincronizacionDetalle = reader.GetInt32(reader.GetOrdinal("IdSincronizacionDetalle")),
                                Sistema = reader.GetString(reader.GetOrdinal("Sistema")),
                                Fecha = reader.IsDBNull(reader.GetOrdinal("Fecha")) ? DateTime.MinValue : reader.GetDateTime(reader.GetOrdinal("Fecha")),
                                TfdUuid = reader.IsDBNull(reader.GetOrdinal("TfdUuid")) ? null : reader.GetString(reader.GetOrdinal("TfdUuid")),
                                Vigente = reader.GetBoolean(reader.GetOrdinal("Vigente")),
                                Total = reader.IsDBNull(reader.GetOrdinal("Total")) ? 0 : reader.GetDecimal(reader.GetOrdinal("Total")),
                                RfcEmisor = reader.IsDBNull(reader.GetOrdinal("RfcEmisor")) ? null : reader.GetString(reader.GetOrdinal("RfcEmisor")),
                                RazonSocialEmisor = reader.IsDBNull(reader.GetOrdinal("RazonSocialEmisor")) ? null : reader.GetString(reader.GetOrdinal("RazonSocialEmisor")),
                                RfcReceptor = reader.IsDBNull(reader.GetOrdinal("RfcReceptor")) ? null : reader.GetString(reader.GetOrdinal("RfcReceptor")),
                                RazonSocialReceptor = reader.IsDBNull(reader.GetOrdinal("RazonSocialReceptor")) ? null : reader.GetString(reader.GetOrdinal("RazonSocialReceptor")),
                                // Información ADD
                                GuidCompany = reader.IsDBNull(reader.GetOrdinal("GuidCompany")) ? null : reader.GetString(reader.GetOrdinal("GuidCompany")),
                                GuidDocument = reader.IsDBNull(reader.GetOrdinal("GuidDocument")) ? null : reader.GetString(reader.GetOrdinal("GuidDocument"))
                            };
                            
                            docsWithAddInfo.Add(doc);
                        }
                    }
                }
            }
            finally
            {
                // Runs even when reading throws, so the connection is never left open by this
                // method.
                if (connection.State == System.Data.ConnectionState.Open)
                    connection.Close();
            }

            return docsWithAddInfo;
        }

        /// <summary>
        /// Searches all runs and both systems for an exact TfdUuid match and returns null when none
        /// exists. No ordering is applied, so when several rows share the UUID, which one is
        /// returned is not fixed.
        /// </summary>
        public async Task<SincronizacionDocs?> GetByUuidAsync(string uuid, CancellationToken cancellationToken = default)
        {
            return await _context.SincronizacionDocs
                .AsNoTracking()
                .FirstOrDefaultAsync(d => d.TfdUuid == uuid, cancellationToken);
        }

        /// <summary>
        /// Returns true when the run has at least one document from any system. AnyAsync stops at
        /// the first match instead of counting.
        /// </summary>
        public async Task<bool> HasDocsAsync(int sincronizacionId)
        {
            return await _context.SincronizacionDocs
                .AsNoTracking()
                .Include(d => d.SincronizacionDetalle)
                .AnyAsync(d => d.SincronizacionDetalle.SincronizacionId == sincronizacionId);
        }

        /// <summary>
        /// Sets IdArchivoCargado on every document of the run whose TfdUuid exactly equals one of
        /// the given UUIDs, in either system, and overwrites any earlier value. A null or empty
        /// list returns before any database access. No cancellation token is observed.
        /// </summary>
        public async Task UpdateIdArchivoCargadoAsync(int sincronizacionId, List<string> uuids, string idArchivoCargado)
        {
            if (uuids == null || !uuids.Any())
            {
                _logger.LogWarning("[SYNC_DOCS_REPO] UpdateIdArchivoCargado: Lista de UUIDs vacía");
                return;
            }

            _logger.LogInformation($"[SYNC_DOCS_REPO] Actualizando IdArchivoCargado para {uuids.Count} documentos");
            _logger.LogInformation($"[SYNC_DOCS_REPO] SincronizacionId: {sincronizacionId}");
            _logger.LogInformation($"[SYNC_DOCS_REPO] IdArchivoCargado: {idArchivoCargado}");
            _logger.LogInformation($"[SYNC_DOCS_REPO] 🔍 Ejemplo UUIDs (primeros 3): {string.Join(", ", uuids.Take(3))}");

            // 🔍 DIAGNÓSTICO: Verificar qué UUIDs existen realmente en BD para esta sincronización
            var totalDocsEnSync = await _context.SincronizacionDocs
                .Include(d => d.SincronizacionDetalle)
                .Where(d => d.SincronizacionDetalle.SincronizacionId == sincronizacionId)
                .CountAsync();
            
            // This count and the sample below are for logging only, and add two extra queries
            // before the real lookup.
            _logger.LogInformation($"[SYNC_DOCS_REPO] 🔍 Total documentos con SincronizacionId={sincronizacionId}: {totalDocsEnSync}");

            // Take(3) without an ordering picks arbitrary rows, so the samples can differ between
            // calls.
            var sampleUuidsEnBd = await _context.SincronizacionDocs
                .Include(d => d.SincronizacionDetalle)
                .Where(d => d.SincronizacionDetalle.SincronizacionId == sincronizacionId)
                .Select(d => d.TfdUuid)
                .Take(3)
                .ToListAsync();
            
            _logger.LogInformation($"[SYNC_DOCS_REPO] 🔍 Ejemplo UUIDs en BD (primeros 3): {string.Join(", ", sampleUuidsEnBd)}");

            // Buscar todos los documentos con los UUIDs especificados
            var docs = await _context.SincronizacionDocs
                .Include(d => d.SincronizacionDetalle)
                .Where(d => d.SincronizacionDetalle.SincronizacionId == sincronizacionId && uuids.Contains(d.TfdUuid))
                .ToListAsync();

            // Nothing is saved in this case. One way to get here is UUIDs passed in a different
            // case from the stored ones, because Contains compares the text as given.
            if (!docs.Any())
            {
                _logger.LogWarning("[SYNC_DOCS_REPO] ⚠️ No se encontraron documentos para actualizar");
                _logger.LogWarning($"[SYNC_DOCS_REPO] ⚠️ Posibles causas:");
                _logger.LogWarning($"[SYNC_DOCS_REPO]    - IdSincronizacionDetalle incorrecto (esperado: {sincronizacionId})");
                _logger.LogWarning($"[SYNC_DOCS_REPO]    - UUIDs no coinciden con TfdUuid en BD");
                _logger.LogWarning($"[SYNC_DOCS_REPO]    - Documentos ya fueron actualizados previamente");
                return;
            }

            foreach (var doc in docs)
            {
                doc.IdArchivoCargado = idArchivoCargado;
            }

            // SaveChangesAsync writes every pending change tracked by this context, not only the
            // IdArchivoCargado edits made here.
            await _context.SaveChangesAsync();
            // The count is the number of matched rows, not UUIDs. For example, 3 UUIDs that each
            // exist in DATALAKE and ADD give 6.
            _logger.LogInformation($"[SYNC_DOCS_REPO] ✅ {docs.Count} documentos actualizados con IdArchivoCargado");
        }
    }
}
