/*
 * Runs one created synchronization job from start to finish inside its own DI scope. It finds the
 * company whose CompanyGuid matches the job, then passes that company, and the job's RFC and
 * license, to the scoped sync service and datalake client. It runs SynchronizeAsync over the job's
 * period, recomputes the differences and reloads the stored summary. It then reads the difference
 * rows, maps them to DtoSyncDifference objects and posts them through the Analiza API client in
 * batches of 5000. Each batch carries the same totals built by CalculateDatalakeTotals and
 * CalculateAddTotals. After the last post it calls SendStoredSummaryVerificationAsync, and any
 * exception raised after the services are resolved is logged, not rethrown.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Enums;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Britevex.Analiza.App.Application.Synchronization
{
    /// <summary>
    /// Worker que procesa jobs de sincronización pendientes desde Janis
    /// </summary>
    public partial class PendingSyncJobsWorker : IPendingSyncJobsWorker
    {
      /// <summary>
      /// The calls must run in this order: the company and datalake setters run before
      /// SynchronizeAsync, and SynchronizeAsync must return a record whose Id feeds
      /// UpdateDiferences, the summary read and GetDiferencesAsync. Apart from failures while
      /// resolving services, the returned task completes normally whether the job succeeded or
      /// ended early.
      /// </summary>
      private async Task ProcessCreatedJobAsync(DtoSyncJob job)
    {
        // Crear scope para servicios scoped (como ISynchronizationService)
        using var scope = _serviceProvider.CreateScope();
        
        // Resolver servicios dentro del scope
        var scopedSyncService = scope.ServiceProvider.GetRequiredService<ISynchronizationService>();
        // All four services come from the same scope, so any scoped dependencies they share
        // resolve to the same instances for this job. They are disposed together when the using
        // declaration ends, including on the early returns below.
        var scopedUowAnaliza = scope.ServiceProvider.GetRequiredService<IUnitOfWorkAnaliza>();
        var scopedDatalakeClient = scope.ServiceProvider.GetRequiredService<IBritevexDatalakeApiClient>();
        var scopedApiClient = scope.ServiceProvider.GetRequiredService<IBritevexAnalizaApiClient>();

        // Only code from here on is covered by the catch at the end; an exception while resolving
        // the services above reaches the caller.
        try
        {
            // ⚠️ IMPORTANTE: El Worker corre como servicio de fondo SIN ESTADO (Stateless).
            // No puede usar _session.Company porque nadie le ha dicho qué empresa es.
            // Debemos seleccionar manualmente la empresa basada en los datos del Job.

            // Obtener lista de empresas para buscar el ID interno
            var addCompanies = await scopedSyncService.GetCompanies();
            
            // ⚠️ USAR GUID EN LUGAR DE RFC: El RFC puede ser nulo o estar vacío.
            // El AddCompanyGuid vinculado en Janis es la forma canónica de identificar la empresa.
            var company = addCompanies?.FirstOrDefault(c => c.CompanyGuid == job.CompanyInfo.AddCompanyGuid);

            // This branch covers both a null company list, because the ?. operator yields null,
            // and a list with no matching GUID. The job stops before any synchronization runs.
            if (company == null)
            {
                _logger.LogError($"[JOB_{job.JobId}] Empresa no encontrada en ADD: {job.CompanyInfo.CompanyName}");
                return;
            }
            
            // Inyectar la empresa manualmente al servicio
            scopedSyncService.SetAddCompany(company);     
            // The RFC and license set here come from the job payload, not from the company record
            // found above.
            scopedDatalakeClient.SetDatalakeCompanyRfc(job.CompanyInfo.Rfc);
            scopedDatalakeClient.SetDatalakeLicenseId(job.CompanyInfo.LicenseId);


            // Ejecutar sincronización
            var sincronizacion = await scopedSyncService.SynchronizeAsync(
                job.SyncPeriod.StartDate,
                job.SyncPeriod.EndDate,
                true,
                job.CompanyInfo.Rfc,
                job.JobId.ToString()
            );

            // A null result ends the job with only a log entry; this method posts nothing for the
            // job in that case.
            if (sincronizacion == null)
            {
                _logger.LogError($"[JOB_{job.JobId}] No se pudo crear sincronización");
                return;
            }

            // Actualizar diferencias
            await scopedSyncService.UpdateDiferences(sincronizacion.Id);

            // Obtener resumen - usar el scope
            var summary = await scopedSyncService.GetSincronizacionSummaryByIdAsync(sincronizacion.Id);

            // The summary is read only after UpdateDiferences has finished for the same Id.
            // Without a summary the job ends here and no batch is sent.
            if (summary == null)
            {
                _logger.LogError($"[JOB_{job.JobId}] No se pudo obtener resumen para SincronizacionId: {sincronizacion.Id}");
                return;
            }

            _logger.LogInformation($"[JOB_{job.JobId}] Resumen obtenido correctamente - SincronizacionId: {sincronizacion.Id}, Mes: {summary.Month}, Año: {summary.Year}");
            
            // ========== LOG DETALLADO DE SUMMARY OBTENIDO DE BD ==========
            _logger.LogInformation("[CONCILIACION] ========== SUMMARY DESDE BD (ANTES DE CALCULAR) ==========");
            // Every per-category count of the summary is logged as read, before it is reduced to
            // four totals per side. The raw inputs can then be compared with the totals logged
            // further down.
            _logger.LogInformation($"[CONCILIACION] JobId: {job.JobId}");
            _logger.LogInformation($"[CONCILIACION] Total Diferencias: {summary.TotalDiferencias}");
            _logger.LogInformation($"[CONCILIACION] --- DATALAKE DETALLADO ---");
            _logger.LogInformation($"[CONCILIACION]   Ingresos: E={summary.DatalakeIngresosEmitidos}, R={summary.DatalakeIngresosRecibidos}, CE={summary.DatalakeIngresosCanceladosEmitidos}, CR={summary.DatalakeIngresosCanceladosRecibidos}");
            _logger.LogInformation($"[CONCILIACION]   Egresos: E={summary.DatalakeEgresosEmitidos}, R={summary.DatalakeEgresosRecibidos}, CE={summary.DatalakeEgresosCanceladosEmitidos}, CR={summary.DatalakeEgresosCanceladosRecibidos}");
            _logger.LogInformation($"[CONCILIACION]   Pagos: E={summary.DatalakePagosEmitidos}, R={summary.DatalakePagosRecibidos}, CE={summary.DatalakePagosCanceladosEmitidos}, CR={summary.DatalakePagosCanceladosRecibidos}");
            _logger.LogInformation($"[CONCILIACION]   Nominas: E={summary.DatalakeNominasEmitidos}, R={summary.DatalakeNominasRecibidos}, CE={summary.DatalakeNominasCanceladosEmitidos}, CR={summary.DatalakeNominasCanceladosRecibidos}");
            _logger.LogInformation($"[CONCILIACION] --- ADD DETALLADO ---");
            _logger.LogInformation($"[CONCILIACION]   Ingresos: E={summary.AddIngresosEmitidos}, R={summary.AddIngresosRecibidos}, CE={summary.AddIngresosCanceladosEmitidos}, CR={summary.AddIngresosCanceladosRecibidos}");
            _logger.LogInformation($"[CONCILIACION]   Egresos: E={summary.AddEgresosEmitidos}, R={summary.AddEgresosRecibidos}, CE={summary.AddEgresosCanceladosEmitidos}, CR={summary.AddEgresosCanceladosRecibidos}");
            _logger.LogInformation($"[CONCILIACION]   Pagos: E={summary.AddPagosEmitidos}, R={summary.AddPagosRecibidos}, CE={summary.AddPagosCanceladosEmitidos}, CR={summary.AddPagosCanceladosRecibidos}");
            _logger.LogInformation($"[CONCILIACION]   Nominas: E={summary.AddNominasEmitidos}, R={summary.AddNominasRecibidos}, CE={summary.AddNominasCanceladosEmitidos}, CR={summary.AddNominasCanceladosRecibidos}");
            _logger.LogInformation($"[CONCILIACION] ===========================================================");

            // Obtener registros de diferencias
            var diferenciasDb = await scopedUowAnaliza.SincronizacionDocsRepository
                .GetDiferencesAsync(sincronizacion.Id);
            
            // DEBUG: Verificar qué estamos recuperando de la BD
            var countAdd = diferenciasDb.Count(x => x.Sistema == "ADD");
            // Sistema is compared as an exact string, so any other value or different casing falls
            // into none of these three counts. Rows counted as null are treated as DATALAKE by the
            // mapping below.
            var countDatalake = diferenciasDb.Count(x => x.Sistema == "DATALAKE");
            var countNull = diferenciasDb.Count(x => x.Sistema == null);

            _logger.LogInformation($"[CONCILIACION] ANALISIS DE DIFERENCIAS DETECTADAS:");
            _logger.LogInformation($"[CONCILIACION] Total DB: {diferenciasDb.Count}");
            _logger.LogInformation($"[CONCILIACION] Sistema 'DATALAKE': {countDatalake}");
            _logger.LogInformation($"[CONCILIACION] Sistema 'ADD': {countAdd}");
            _logger.LogInformation($"[CONCILIACION] Sistema NULL en DB (Asignado a DATALAKE): {countNull}");

            // The warning fires only when rows exist but none is tagged ADD; an empty result logs
            // nothing here.
            if (countAdd == 0 && diferenciasDb.Count > 0)
            {
                _logger.LogWarning("[CONCILIACION] ALERTA: No se detectaron diferencias con origen 'ADD'. Verifica si 'SincronizacionDocs.Sistema' se está llenando correctamente.");
            }

            // Calcular totales de Datalake
            var (datalakeIngresosTotales, datalakeEgresosTotales, datalakePagosTotales, datalakeNominasTotales) = 
                CalculateDatalakeTotals(summary);
            
            // Calcular totales de ADD
            var (addIngresosTotales, addEgresosTotales, addPagosTotales, addNominasTotales) = 
                CalculateAddTotals(summary);
            
            // These eight totals are copied into every Summary sent below, in the empty request
            // and in each batch alike.
            _logger.LogInformation($"[CONCILIACION] --- TOTALES CALCULADOS --");
            _logger.LogInformation($"[CONCILIACION]   ADD: I={addIngresosTotales}, E={addEgresosTotales}, P={addPagosTotales}, N={addNominasTotales}");
            _logger.LogInformation($"[CONCILIACION]   DLK: I={datalakeIngresosTotales}, E={datalakeEgresosTotales}, P={datalakePagosTotales}, N={datalakeNominasTotales}");

            // ========== ENVÍO POR LOTES (CHUNKING) ==========
            int batchSize = 5000;
            int totalRegistros = diferenciasDb.Count;
            // Example: 12001 rows give 12001 / 5000 = 2.4002, rounded up to 3 batches. Zero rows
            // give 0 batches, and the loop below would then send nothing.
            int totalLotes = (int)Math.Ceiling((double)totalRegistros / batchSize);
            
            _logger.LogInformation($"[CONCILIACION] Iniciando carga por lotes. Total: {totalRegistros} registros en {totalLotes} lotes.");

            // ✅ CORRECCIÓN CRÍTICA: Si no hay registros, enviamos un lote vacío para que Janis avance a COMPLETED
            if (totalRegistros == 0)
            {
                // El endpoint /add-differences de Janis marca COMPLETED si detecta que NO son summary verification
                var emptyRequest = new DtoAddDifferencesRequest
                {
                    Diferencias = new List<DtoSyncDifference>(),
                    Summary = new DtoSyncSummary 
                    { 
                        TotalDiferencias = 0,
                        DatalakeIngresos = datalakeIngresosTotales,
                        DatalakeEgresos = datalakeEgresosTotales,
                        DatalakePagos = datalakePagosTotales,
                        DatalakeNominas = datalakeNominasTotales,
                        AddIngresos = addIngresosTotales,
                        AddEgresos = addEgresosTotales,
                        AddPagos = addPagosTotales,
                        AddNominas = addNominasTotales
                    }
                };
                
                // This branch makes exactly one call, carrying the full totals with
                // TotalDiferencias 0 and an empty list.
                var json = JsonSerializer.Serialize(emptyRequest);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                
                var response = await scopedApiClient.AddDifferencesToJobAsync(job.JobId, content, job.CompanyInfo.Rfc, job.CompanyInfo.LicenseId);
                
                // A non-success status throws, the catch at the end logs it, and
                // SendStoredSummaryVerificationAsync is not called.
                if (!response.IsSuccessStatusCode)
                    throw new Exception($"Error enviando lote vacío: {response.StatusCode}");
            }
            else
            {
                // i steps through 0, 5000, 10000 and so on; with 12001 rows the batches hold 5000,
                // 5000 and 2001 records. A failed batch throws and stops the remaining ones, while
                // batches already sent are not undone here.
                for (int i = 0; i < totalRegistros; i += batchSize)
                {
                    // loteActual is 1-based: i = 10000 gives 10000 / 5000 + 1 = 3.
                    var loteActual = (i / batchSize) + 1;
                    // Each batch is sliced from the start of diferenciasDb, so batches follow the
                    // order GetDiferencesAsync returned.
                    var loteRegistros = diferenciasDb.Skip(i).Take(batchSize).ToList();
                    
                    _logger.LogInformation($"[CONCILIACION] Enviando Lote {loteActual}/{totalLotes} ({loteRegistros.Count} registros)...");
                    
                    // Mapear lote actual
                    var diferenciasLote = loteRegistros.Select(d => 
                    {
                        // ✅ EXTRAER NoCertificado: Del ADD o del Datalake (ambos se guardan en el mismo campo)
                        // Si es NULL o "METADATA-ONLY", marcar MetadataOnly = true
                        var sistemaOrigen = d.Sistema ?? "DATALAKE";
                        // Example: a row with Sistema null and NoCertificado "" becomes Sistema
                        // "DATALAKE" with MetadataOnly true. An ADD row with an empty
                        // NoCertificado keeps MetadataOnly false, because the flag is set only for
                        // DATALAKE origin.
                        var noCert = d.NoCertificado;
                        var esMetadataOnly = sistemaOrigen == "DATALAKE" && 
                                           (string.IsNullOrWhiteSpace(noCert) || noCert == "METADATA-ONLY");
                        
                        // Serie and Folio are always sent empty, and each Nombre field gets the
                        // same value as its RazonSocial field, with null turned into "".
                        // PresignedUrl and Status start as "pending" and "PENDING" for every row.
                        // IdArchivoCargado is filled only for ADD rows, falling back to the text
                        // of Guid.Empty when null, and is null for every other row.
                        return new DtoSyncDifference
                        {
                            Uuid = d.TfdUuid,
                            TipoComprobante = d.TipoComprobante,
                            Serie = "", 
                            Folio = "", 
                            Fecha = d.Fecha,
                            RfcEmisor = d.RfcEmisor,
                            NombreEmisor = d.RazonSocialEmisor ?? "",
                            RazonSocialEmisor = d.RazonSocialEmisor ?? "",
                            RfcReceptor = d.RfcReceptor,
                            NombreReceptor = d.RazonSocialReceptor ?? "",
                            RazonSocialReceptor = d.RazonSocialReceptor ?? "",
                            Total = d.Total,
                            Vigente = d.Vigente,
                            Sistema = sistemaOrigen,
                            PresignedUrl = "pending", 
                            Status = "PENDING",
                            ErrorMessage = null,
                            IdArchivoCargado = sistemaOrigen == "ADD" ? (d.IdArchivoCargado ?? Guid.Empty.ToString()) : null,
                            // Incluir NoCertificado (viene del ADD, puede ser correcto o incorrecto)
                            NoCertificado = noCert,
                            MetadataOnly = esMetadataOnly
                        };
                    }).ToList();
                    
                    // ========== LOG DE VALIDACIÓN DEL LOTE ==========
                    var sampleLote = diferenciasLote.Take(5).ToList();
                    // The sample takes at most five rows; a batch with fewer rows logs all of
                    // them.
                    _logger.LogInformation($"[CONCILIACION] 📋 Muestra de primeros 5 registros del Lote {loteActual}:");
                    foreach(var s in sampleLote) {
                        var metaOnlyStatus = s.MetadataOnly ? " [⚠️ METADATA-ONLY]" : "";
                        _logger.LogInformation($"[CONCILIACION]   UUID: {s.Uuid}, Sistema: {s.Sistema}, Vigente: {s.Vigente}, MetadataOnly: {s.MetadataOnly}, NoCert: {s.NoCertificado ?? "NULL"}{metaOnlyStatus}");
                    }
                    
                    // Conteo por sistema en este lote
                    var countADD = diferenciasLote.Count(d => d.Sistema == "ADD");
                    // These counts use the mapped Sistema, so rows that were null in the database
                    // appear under DATALAKE here, unlike in the database counts logged earlier.
                    var countDLK = diferenciasLote.Count(d => d.Sistema == "DATALAKE");
                    var countWithUrl = diferenciasLote.Count(d => d.Sistema == "ADD" && !string.IsNullOrEmpty(d.IdArchivoCargado));
                    var countMetaOnly = diferenciasLote.Count(d => d.MetadataOnly);
                    
                    _logger.LogInformation($"[CONCILIACION] 📊 Lote {loteActual}: Total={diferenciasLote.Count}, ADD={countADD} (con IdArchivo={countWithUrl}), DATALAKE={countDLK}, METADATA-ONLY={countMetaOnly}");
                    
                    // Verificar si hay vigentes y cancelados
                    var countVigentes = diferenciasLote.Count(d => d.Vigente == true);
                    var countNoVigentes = diferenciasLote.Count(d => d.Vigente == false);
                    _logger.LogInformation($"[CONCILIACION] 📊 Vigentes vs Cancelados: Vigentes={countVigentes}, Cancelados={countNoVigentes}");
                    
                    // Up to three cancelled rows, meaning Vigente false, are logged with their
                    // type and certificate so cancelled records can be traced batch by batch.
                    if (countNoVigentes > 0)
                    {
                        _logger.LogInformation($"[CONCILIACION] 🔍 Primeros 3 CANCELADOS en el lote:");
                        foreach(var cancelado in diferenciasLote.Where(d => d.Vigente == false).Take(3))
                        {
                            _logger.LogInformation($"[CONCILIACION]   → UUID: {cancelado.Uuid}, Sistema: {cancelado.Sistema}, TipoComp: {cancelado.TipoComprobante}, MetadataOnly: {cancelado.MetadataOnly}, NoCert: {cancelado.NoCertificado ?? "NULL"}");
                        }
                    }
                    
                    // Every batch repeats the same summary, and TotalDiferencias is the count
                    // across all batches, not this batch's size. With 12001 rows, each of the
                    // three requests reports 12001.
                    var request = new DtoAddDifferencesRequest
                    {
                        Diferencias = diferenciasLote,
                        Summary = new DtoSyncSummary
                        {
                            TotalDiferencias = totalRegistros, // Informamos el total real
                            DatalakeIngresos = datalakeIngresosTotales,
                            DatalakeEgresos = datalakeEgresosTotales,
                            DatalakePagos = datalakePagosTotales,
                            DatalakeNominas = datalakeNominasTotales,
                            AddIngresos = addIngresosTotales,
                            AddEgresos = addEgresosTotales,
                            AddPagos = addPagosTotales,
                            AddNominas = addNominasTotales
                        }
                    };

                    // LOG: Ver payload ANTES de enviar
                    var jsonPayload = JsonSerializer.Serialize(request);
                    // The serialized string is kept in jsonPayload so its length can be logged
                    // before the call.
                    var payloadContent = new StringContent(jsonPayload, Encoding.UTF8, "application/json");
                    
                    // Log de los primeros 3 registros que se van a enviar
                    _logger.LogInformation($"[CONCILIACION] 🔍 PAYLOAD ENVIADO - Primeros 3 registros:");
                    // The samples read from request.Diferencias, the list actually being posted.
                    // Each is serialized as an anonymous object, so only these six fields reach
                    // the log, with a null certificate or file id shown as "NULL".
                    foreach(var sample in request.Diferencias.Take(3))
                    {
                        _logger.LogInformation($"[CONCILIACION]   → {JsonSerializer.Serialize(new { 
                            Uuid = sample.Uuid,
                            Sistema = sample.Sistema,
                            Vigente = sample.Vigente,
                            MetadataOnly = sample.MetadataOnly, // ✅ Incluir en log
                            NoCertificado = sample.NoCertificado ?? "NULL",
                            IdArchivoCargado = sample.IdArchivoCargado ?? "NULL"
                        })}");
                    }
                    
                    // Log de cancelados si hay
                    var cancelados = request.Diferencias.Where(d => d.Vigente == false).Take(2).ToList();
                    // Only the first two cancelled rows are logged; when there are none the block
                    // is skipped.
                    if (cancelados.Any())
                    {
                        _logger.LogInformation($"[CONCILIACION] 🔍 CANCELADOS en payload ({cancelados.Count} muestras):");
                        foreach(var cancelado in cancelados)
                        {
                            _logger.LogInformation($"[CONCILIACION]   → {JsonSerializer.Serialize(new { 
                                Uuid = cancelado.Uuid,
                                Sistema = cancelado.Sistema,
                                Vigente = cancelado.Vigente,
                                MetadataOnly = cancelado.MetadataOnly,
                                NoCert = cancelado.NoCertificado ?? "NULL",
                                TipoComprobante = cancelado.TipoComprobante
                            })}");
                        }
                    }
                    
                    _logger.LogInformation($"[CONCILIACION] 📤 Enviando request a Portal: POST /add-differences (Payload size: {jsonPayload.Length} bytes)");
                    
                    // Enviar lote
                    var response = await scopedApiClient.AddDifferencesToJobAsync(job.JobId, payloadContent, job.CompanyInfo.Rfc, job.CompanyInfo.LicenseId);
                    
                    // On a non-success status the response body is read for the log, and the throw
                    // ends the loop. The catch below logs the error again, and the summary
                    // verification call is never made.
                    if (!response.IsSuccessStatusCode)
                    {
                        var errorContent = await response.Content.ReadAsStringAsync();
                        _logger.LogError($"[JOB_{job.JobId}] Error enviando lote {loteActual}: {errorContent}");
                        throw new Exception($"Falló envío de lote {loteActual}: {response.StatusCode}");
                    }
                }
            }

            // This point is reached only after the empty request or every batch has succeeded.
            _logger.LogInformation($"[CONCILIACION] Carga finalizada. Enviando Summary Verification...");

            // ✅ CRÍTICO: Ejecutar PATCH con SummaryDocumentos para que Janis pueda pasar a COMPLETED.
            await SendStoredSummaryVerificationAsync(job, sincronizacion.Id, summary);

        }
        catch (Exception ex)
        {
            // Errors end here: the exception is logged with the job id and not rethrown, so the
            // awaiting caller sees a completed task.
            _logger.LogError(ex, $"[JOB_{job.JobId}] Error: {ex.Message}");
        }
    }

    }
}
