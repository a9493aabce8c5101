/*
 * Runs one automatic synchronization pass for the current calendar month and reports every step
 * through the logger. It refreshes the login token, checks that ADD is available and that a
 * company is selected, and finds the ADD company whose RFC matches the selected company. That
 * company is handed to the synchronization service before the later service calls run. The run
 * then synchronizes the first-to-last-day range, updates differences, reloads the summary and
 * sends it. If the response carries presigneds, each derived difference is uploaded one by one. A
 * failed check logs a warning and returns early, and any exception is logged and not rethrown.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Models;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Synchronization
{


    /// <summary>
    /// Keeps no run state in fields; everything a run needs comes from the four injected
    /// collaborators, and the per-document counters live only inside ProcessDifferencesAsync.
    /// </summary>
    public class SynchronizationJob : ISynchronizationJob
    {
        #region Private Fields

        private readonly ILogger<SynchronizationJob> _logger;
        private readonly ISynchronizationService _synchronizationService;
        /// <summary>
        /// Read for the user identity and the selected company. It is read again after
        /// RefreshTokenAsync, so the second token log shows whatever token the object holds once
        /// the refresh has finished.
        /// </summary>
        private readonly ILoginUser _loginUser;
        private readonly ITokenService _tokenService;
        #endregion
        #region Constructor

        /// <summary>
        /// Stores the collaborators exactly as passed, with no validation.
        /// </summary>
        public SynchronizationJob(
            ILogger<SynchronizationJob> logger,
            ISynchronizationService synchronizationService,
            ILoginUser loginUser,
            ITokenService tokenService)
        {
            _logger = logger;
            _synchronizationService = synchronizationService;
            _loginUser = loginUser;
            _tokenService = tokenService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Ejecuta la sincronización mensual automática
        /// </summary>
        public async Task ExecuteAutomaticSynchronizationAsync()
        {
            _logger.LogInformation("[AUTOMATIC_SYNC] ========== INICIANDO SINCRONIZACIÓN AUTOMÁTICA ==========");
            // Uses local time (DateTime.Now), the same clock that later picks the month to
            // synchronize.
            _logger.LogInformation($"[AUTOMATIC_SYNC] Timestamp: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");

            // Wraps the whole run, so an exception from any step ends it with one error log;
            // nothing in this method undoes steps that already completed.
            try
            {
                // ⭐ PASO 1: Verificar y renovar token de autenticación
                _logger.LogInformation("[AUTOMATIC_SYNC] Verificando autenticación del usuario...");
                // If IdentidadBritevex is null, the null-conditional yields null and the log shows
                // the fallback text instead of throwing.
                _logger.LogInformation("[AUTOMATIC_SYNC] Usuario: " + (_loginUser.IdentidadBritevex?.Email ?? "No disponible"));
                // Logs only whether a token is present (true/false), never the token value.
                _logger.LogInformation($"[AUTOMATIC_SYNC] Token disponible: {!string.IsNullOrEmpty(_loginUser.IdentidadBritevex?.IdToken)}");

                // Renovar token para asegurrar vigencia antes de la sincronización
                _logger.LogInformation("[AUTOMATIC_SYNC] Renovando token de autenticación...");
                // Awaited before any ADD call, so every later service call runs after the refresh;
                // if the refresh throws, control jumps straight to the catch.
                await _tokenService.RefreshTokenAsync();

                _logger.LogInformation($"[AUTOMATIC_SYNC] Token renovado exitosamente: {!string.IsNullOrEmpty(_loginUser.IdentidadBritevex?.IdToken)}");

                // PASO 2: Verificar que el sistema ADD esté disponible
                if (!_synchronizationService.ExistsAdd())
                {
                    _logger.LogWarning("[AUTOMATIC_SYNC] Sistema ADD no disponible. Cancelando sincronización.");
                    return;
                }

                // PASO 3: Verificar que hay una empresa seleccionada
                if (_loginUser.SelectedCompany == null)
                {
                    _logger.LogWarning("[AUTOMATIC_SYNC] No hay empresa seleccionada. Cancelando sincronización.");
                    return;
                }

                _logger.LogInformation("[AUTOMATIC_SYNC] ========== CONFIGURACIÓN DE EMPRESA ==========");
                _logger.LogInformation("[AUTOMATIC_SYNC] Empresa: " + (_loginUser.SelectedCompany?.Name ?? "Ninguna"));
                _logger.LogInformation("[AUTOMATIC_SYNC] RFC: " + (_loginUser.SelectedCompany?.Rfc ?? "N/A"));
                _logger.LogInformation("[AUTOMATIC_SYNC] ================================================");

                // PASO 4: Obtener empresa seleccionada en ADD
                _logger.LogInformation("[AUTOMATIC_SYNC] Consultando empresas disponibles en ADD...");
                // The companies returned here are the only candidates for the RFC match below.
                var companies = await _synchronizationService.GetCompanies();

                // A null list and an empty list are handled the same way: warn and stop.
                if (companies == null || !companies.Any())
                {
                    _logger.LogWarning("[AUTOMATIC_SYNC] No se encontraron empresas disponibles en ADD. Cancelando sincronización.");
                    return;
                }

                _logger.LogInformation($"[AUTOMATIC_SYNC] Empresas encontradas en ADD: {companies.Count}");

                // Seleccionar en ADD la empresa que corresponde a la empresa seleccionada por el usuario (por RFC)
                var selectedCompany = companies.FirstOrDefault(c => string.Equals(c.Rfc, _loginUser.SelectedCompany.Rfc, StringComparison.OrdinalIgnoreCase));

                if (selectedCompany == null)
                {
                    _logger.LogWarning("[AUTOMATIC_SYNC] Empresa con RFC '" + _loginUser.SelectedCompany.Rfc + "' no encontrada en ADD");
                    // Lists every ADD company name so a mismatched RFC can be spotted in the log.
                    _logger.LogInformation("[AUTOMATIC_SYNC] Empresas disponibles: " + string.Join(", ", companies.Select(c => c.Name)));
                    return;
                }

                _logger.LogInformation("[AUTOMATIC_SYNC] ========== EMPRESA CONFIGURADA ==========");
                _logger.LogInformation("[AUTOMATIC_SYNC] Nombre: " + selectedCompany.Name);
                _logger.LogInformation("[AUTOMATIC_SYNC] GUID: " + selectedCompany.CompanyGuid);
                _logger.LogInformation("[AUTOMATIC_SYNC] RFC: " + selectedCompany.Rfc);
                _logger.LogInformation("[AUTOMATIC_SYNC] =======================================");

                // PASO 5: Calcular período actual (mes actual)
                _logger.LogInformation("[AUTOMATIC_SYNC] Iniciando proceso de sincronización...");

                // Calcular período del mes actual
                var now = DateTime.Now;
                // The start date is day 1 of the current month at midnight.
                var startDate = new DateTime(now.Year, now.Month, 1);
                // Adds a month and steps back one day to reach the last day of the month, also at
                // midnight. For example, in a leap-year February, AddMonths(1) gives March 1 and
                // AddDays(-1) gives February 29.
                var endDate = startDate.AddMonths(1).AddDays(-1);
                
                _logger.LogInformation($"[AUTOMATIC_SYNC] ========== PERÍODO DE SINCRONIZACIÓN ==========");
                _logger.LogInformation($"[AUTOMATIC_SYNC] Período: {now.Month:D2}/{now.Year}");
                _logger.LogInformation($"[AUTOMATIC_SYNC] Fecha inicio: {startDate:yyyy-MM-dd} ({startDate:dd/MM/yyyy})");
                _logger.LogInformation($"[AUTOMATIC_SYNC] Fecha fin: {endDate:yyyy-MM-dd} ({endDate:dd/MM/yyyy})");
                // The inclusive day count is end minus start plus one: a leap-year February gives
                // 28 + 1 = 29, and a 31-day month gives 30 + 1 = 31.
                _logger.LogInformation($"[AUTOMATIC_SYNC] Días en el período: {(endDate - startDate).Days + 1} días");
                _logger.LogInformation("[AUTOMATIC_SYNC] ============================================");

                // Establecer la empresa seleccionada en el servicio de sincronización
                _logger.LogInformation("[AUTOMATIC_SYNC] Configurando empresa en el servicio de sincronización...");
                // Placed before SynchronizeAsync and the calls after it, so they run with this
                // company already handed to the service.
                _synchronizationService.SetAddCompany(selectedCompany);
                _logger.LogInformation("[AUTOMATIC_SYNC] Empresa configurada: " + selectedCompany.Description);

                // ⭐ PASO 6: Crear sincronización
                var sincronizacion = await _synchronizationService.SynchronizeAsync(startDate, endDate, checkAdd: true);

                if (sincronizacion == null)
                {
                    _logger.LogWarning("[AUTOMATIC_SYNC] No se pudo crear la sincronización. Cancelando.");
                    return;
                }

                _logger.LogInformation($"[AUTOMATIC_SYNC] Sincronización creada exitosamente - ID: {sincronizacion.Id}");

                // ⭐ PASO 7: Obtener resumen de la sincronización
                _logger.LogInformation("[AUTOMATIC_SYNC] Obteniendo resumen de sincronización...");
                // Reads the last summary the service reports rather than one looked up by the new
                // Id. At this point it only gates the run, because the summary that is sent onward
                // is the one reloaded after the update.
                var summary = await _synchronizationService.GetLastSincronizacionSummary();

                if (summary == null)
                {
                    _logger.LogWarning("[AUTOMATIC_SYNC] No se pudo obtener el resumen de sincronización. Cancelando.");
                    return;
                }

                // ⭐ PASO 8: Actualizar diferencias antes de enviar a ADD
                _logger.LogInformation($"[AUTOMATIC_SYNC] Actualizando diferencias para sincronización ID: {sincronizacion.Id}");
                // Uses the Id of the synchronization just created. It runs between the two summary
                // reads, so the reload picks up the updated differences.
                await _synchronizationService.UpdateDiferences(sincronizacion.Id);

                // ⭐ PASO 9: Recargar resumen con diferencias actualizadas
                _logger.LogInformation("[AUTOMATIC_SYNC] Recargando resumen con diferencias actualizadas...");
                summary = await _synchronizationService.GetLastSincronizacionSummary();

                if (summary == null)
                {
                    _logger.LogWarning("[AUTOMATIC_SYNC] No se pudo recargar el resumen actualizado. Cancelando.");
                    return;
                }

                // ⭐ PASO 10: Enviar sincronización a ADD
                _logger.LogInformation("[AUTOMATIC_SYNC] Enviando sincronización al sistema...");
                // The response may be null or carry no presigneds; both cases fall through to the
                // no-differences branch below.
                var addResponded = await _synchronizationService.SendSynchronizationAsync(summary);

                // ⭐ PASO 11: Procesar diferencias (presigneds)
                _logger.LogInformation("[AUTOMATIC_SYNC] ========== RESUMEN DE SINCRONIZACIÓN ==========");
                var totalDiferencias = summary.TotalDiferencias;

                // All three conditions must hold to enter processing. A null response, a null list
                // or an empty list all end in the "no differences" log.
                if (addResponded != null && addResponded.Presigneds != null && addResponded.Presigneds.Any())
                {
                    _logger.LogInformation($"[AUTOMATIC_SYNC] ✅ URLs presignadas obtenidas exitosamente");
                    _logger.LogInformation($"[AUTOMATIC_SYNC] DIFERENCIAS DETECTADAS: {addResponded.Presigneds.Count} documentos pendientes");
                    _logger.LogInformation($"[AUTOMATIC_SYNC] URLs presignadas generadas: {addResponded.Presigneds.Count}");

                    // Mostrar UUIDs para revisión
                    _logger.LogInformation("[AUTOMATIC_SYNC] === DOCUMENTOS A PROCESAR ===");
                    for (int i = 0; i < addResponded.Presigneds.Count; i++)
                    {
                        // Numbers the documents from 1 for the log while indexing the list from 0.
                        _logger.LogInformation($"[AUTOMATIC_SYNC] {i + 1}. UUID: {addResponded.Presigneds[i].Uuid}");
                    }

                    // PASO 12: Actualizar archivos ADD con las diferencias
                    _logger.LogInformation("[AUTOMATIC_SYNC] ========== PROCESANDO DIFERENCIAS ==========");
                    _logger.LogInformation("[AUTOMATIC_SYNC] Iniciando descarga y envío de documentos...");

                    // Passes the reloaded summary together with the ADD response, since the
                    // per-document differences are built from both.
                    await ProcessDifferencesAsync(summary, addResponded);

                    _logger.LogInformation("[AUTOMATIC_SYNC] ✅ Procesamiento de diferencias completado");
                }
                else
                {
                    _logger.LogInformation("[AUTOMATIC_SYNC] ✅ Sincronización completada - No se encontraron diferencias");
                }

                _logger.LogInformation("[AUTOMATIC_SYNC] ========== SINCRONIZACIÓN AUTOMÁTICA FINALIZADA ==========");
                _logger.LogInformation($"[AUTOMATIC_SYNC] Timestamp final: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
            }
            catch (Exception ex)
            {
                // The exception is swallowed, so the caller sees a normal completion; failure is
                // visible only in this error log.
                _logger.LogError(ex, $"[AUTOMATIC_SYNC] Error durante la sincronización automática: {ex.Message}");
                // No propagar la excepción para evitar que falle el cron job completamente
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Procesa las diferencias encontradas durante la sincronización
        /// </summary>
        private async Task ProcessDifferencesAsync(SincronizacionSummary summary, AddSynchronizationResponse response)
        {
            _logger.LogInformation("[AUTOMATIC_SYNC] Iniciando procesamiento de diferencias");
            // Falls back to 0 when the response or its list is null, so this log line cannot
            // throw.
            _logger.LogInformation($"[AUTOMATIC_SYNC] Documentos a procesar: {response?.Presigneds?.Count ?? 0}");

            // Usar diferencias calculadas por el backend
            if (response?.Presigneds != null && response.Presigneds.Any())
            {
                _logger.LogInformation($"[SYNC_JOB] Presigneds disponibles: {response.Presigneds.Count} documentos para procesar");
                
                // The list built here from the summary and the response drives the uploads, so its
                // count can differ from the number of presigneds logged earlier.
                var diffs = DtoSynchronizationDifference.FromSyncronizationDiff(summary, response);
                _logger.LogInformation($"[SYNC_JOB] Diferencias generadas: {diffs?.Count ?? 0} documentos para enviar a ADD");

                if (diffs != null && diffs.Any())
                {
                    _logger.LogInformation($"[SYNC_JOB] Iniciando envío de {diffs.Count} documentos a ADD");

                    // contador counts attempts, exitosos counts successful uploads and fallidos
                    // counts unsuccessful or thrown ones. In each iteration the upload result or
                    // its exception bumps one of the last two.
                    int contador = 0;
                    int exitosos = 0;
                    int fallidos = 0;

                    foreach (var diff in diffs)
                    {
                        contador++;
                        _logger.LogInformation($"[SYNC_JOB] Procesando documento {contador}/{diffs.Count} - UUID: {diff.Uuid}");

                        try
                        {
                            // The try is per document, so one thrown upload is counted as failed
                            // and the loop goes on with the next difference. null is passed as the
                            // second argument.
                            var result = await _synchronizationService.UpdateAddFileAsync(diff, null);
                            
                            // The result is read by its success and vigente members; only success
                            // decides the counting.
                            if (result.success)
                            {
                                exitosos++;
                                _logger.LogInformation($"[SYNC_JOB] Documento {contador} ✅ EXITOSO - Vigente: {result.vigente}");
                            }
                            else
                            {
                                fallidos++;
                                _logger.LogWarning($"[SYNC_JOB] Documento {contador} ❌ FALLIDO");
                            }
                        }
                        catch (Exception ex)
                        {
                            fallidos++;
                            _logger.LogError(ex, $"[SYNC_JOB] Documento {contador} ❌ ERROR: {ex.Message}");
                        }
                    }

                    _logger.LogInformation($"[SYNC_JOB] ========== RESUMEN DE PROCESAMIENTO ==========");
                    _logger.LogInformation($"[SYNC_JOB] Total documentos procesados: {contador}");
                    _logger.LogInformation($"[SYNC_JOB] ✅ Exitosos: {exitosos}");
                    _logger.LogInformation($"[SYNC_JOB] ❌ Fallidos: {fallidos}");
                    _logger.LogInformation($"[SYNC_JOB] Finalizado envío de documentos a ADD");

                    // diffs is non-empty here, so contador is at least 1 and this branch means
                    // every upload succeeded. For example, 5/5 logs full success, 3/5 logs a
                    // partial warning and 0/5 logs an error.
                    if (exitosos == contador)
                    {
                        _logger.LogInformation($"[SYNC_JOB] 🎉 TODOS los documentos se enviaron exitosamente a ADD");
                    }
                    else if (exitosos > 0)
                    {
                        _logger.LogWarning($"[SYNC_JOB] ⚠\uFE0F Sincronización PARCIAL: {exitosos}/{contador} documentos exitosos");
                    }
                    else
                    {
                        _logger.LogError($"[SYNC_JOB] ❌ FALLÓ el envío de TODOS los documentos a ADD");
                    }
                }
                else
                {
                    // Reached when presigneds exist but the list built from them is null or empty,
                    // so nothing is uploaded.
                    _logger.LogWarning("[SYNC_JOB] No se generaron diferencias para enviar a ADD");
                }
            }
            else
            {
                // Reached only if the method is called without usable presigneds.
                _logger.LogWarning("[SYNC_JOB] No hay presigneds en la respuesta para procesar");
            }
        }

        #endregion
    }

}
