/*
 * Drives the screen that reconciles one company's tax documents for a chosen month, holding the
 * bindable state: the period list, the ADD company selection, the last summary with its
 * differences, and a document view filtered by type. Init checks whether ADD exists, loads and
 * selects a company, then calls Load, which reads the last summary through ISynchronizationService
 * and fills the status text and document list. The command runs ExecuteSincronizacionAsync in the
 * background. That method rebuilds the summary through CreateSynchronization, sends it, and
 * applies returned files through ProcessDifferencesAsync. It then updates cancellation status,
 * resending after each step, and reports a result through OnExecuteSyncronizationResult. Busy and
 * Unnocupied bracket every path so the shared busy indicator is always released.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Enumerations;
using Britevex.Analiza.App.Domain.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telerik.Windows.Data;

namespace Britevex.Analiza.App.MVVM.ViewModels
{
    /// <summary>
    /// Every service call goes through the one injected ISynchronizationService, which also holds
    /// the chosen ADD company through SetAddCompany, so the selection here and the service's copy
    /// must be kept in step.
    /// </summary>
    public partial class SincronizacionAddViewModel : ObservableObject
    {
        private readonly ISynchronizationService _synchronizationService;
        /// <summary>
        /// Besides storing the value, a non-null change copies the company GUID into
        /// _addCompanyGuid and pushes the company to the service, so later calls use that company
        /// without being told again.
        /// </summary>
        public DtoAddCompany SelectedAddCompany
        {
            get => _selectedAddCompany;
            set
            {
                // SetProperty returns true only when the value actually changed, so choosing the
                // same company again does nothing; setting null raises the change but leaves
                // _addCompanyGuid and the service holding the previous company.
                if (SetProperty(ref _selectedAddCompany, value) && _selectedAddCompany != null)
                {
                    _addCompanyGuid = _selectedAddCompany.CompanyGuid;
                    _logger.LogInformation($"GUID de empresa ADD actualizado: {_addCompanyGuid}");

                    // Actualizar el GUID de la empresa ADD en el servicio
                    _synchronizationService.SetAddCompany(_selectedAddCompany);
                }
            }
        }
        /// <summary>
        /// Created once in the constructor and passed to UpdateDiferences; the view model holds no
        /// source for it, so nothing here ever requests cancellation.
        /// </summary>
        private readonly CancellationToken _cancellationToken;
        private readonly Microsoft.Extensions.Logging.ILogger<SincronizacionAddViewModel> _logger;

        [ObservableProperty]
        private List<SincronizacionPeriodo> _periodos;

        /// <summary>
        /// Changing the period also raises a change for PeriodDescription, which is computed from
        /// it and has no backing field of its own.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(PeriodDescription))]
        private SincronizacionPeriodo _selectedPeriodo;

        [ObservableProperty]
        private List<SincronizacionSummary> _sincronizaciones;

        [ObservableProperty]
        private DtoSincronizacionSummaryItem _selectedDiferencia;

        /// <summary>
        /// Per-type difference rows of the current summary, rebuilt by Load on every reload and
        /// never left null.
        /// </summary>
        [ObservableProperty]
        private List<DtoSincronizacionSummaryItem> _listaDiferencias;

        /// <summary>
        /// Null means no summary has been loaded or the last rebuild failed;
        /// ExecuteSincronizacionAsync relies on this to detect a failed create.
        /// </summary>
        [ObservableProperty]
        private SincronizacionSummary _currentSynchronization;

        [ObservableProperty]
        private string _fechaUltimaSincronizacion;

        [ObservableProperty]
        private string _estadoSincronizacion;

        /// <summary>
        /// Replaced with a new view on each GetSincronizationDocs call rather than refilled, so
        /// grid sorting or filtering state held on the old view does not carry over.
        /// </summary>
        [ObservableProperty]
        public QueryableCollectionView _sincronizacionDocs;

        [ObservableProperty]
        public List<TipoComprobante> _tiposComprobantes;

        [ObservableProperty]
        public TipoComprobante _selectedTipoComprobante;

        [ObservableProperty]
        public bool _isBusy;

        /// <summary>
        /// Visible only after Init finds no summary; Load collapses it first, so the order of those
        /// two steps decides what is shown.
        /// </summary>
        [ObservableProperty]
        public Visibility _emptySynchronization;

        [ObservableProperty]
        public Visibility _notExistAddVisibility;

        [ObservableProperty]
        public List<DtoAddCompany> _addCompanies;

        private DtoAddCompany _selectedAddCompany;
        /// <summary>
        /// The GUID used for cancellation updates and as the fallback when the summary's own ADD
        /// GUID is missing; it is set only from a non-null company selection.
        /// </summary>
        private string _addCompanyGuid;

        [ObservableProperty]
        public Visibility _noAddCompaniesRelatedVisibility;

        [ObservableProperty]
        public Visibility _selectAddCompanyVisibility;

        public const string ESTADO_SINCRONIZADO = "Sincronizado";
        public const string ESTADO_CON_DIFERENCIAS = "Con diferencias";
        /// <summary>
        /// Set by Init from ExistsAdd and read by the command's can-execute check together with the
        /// company selection.
        /// </summary>
        private bool _existsAdd;
        /// <summary>
        /// Cleared at the start of every run and set only from a caught exception, so it is empty
        /// for every result except ErrorNoControlado.
        /// </summary>
        private string _errorMessage;
        /// <summary>
        /// Raised once per command run from the background handler with the result, any error
        /// message, and a flag that is true for every result other than Success.
        /// </summary>
        public event EventHandler<SynchronizationResultEventArgs> OnExecuteSyncronizationResult;

        public SincronizacionAddViewModel(ISynchronizationService synchronizationService, Microsoft.Extensions.Logging.ILogger<SincronizacionAddViewModel> logger)
        {
            _synchronizationService = synchronizationService;
            var years = new List<int>();
            // Years run from a fixed first year up to the year after the current one, so a period
            // for next year can already be chosen.
            for (var i = 2024; i <= DateTime.Now.Year + 1; i++)
            {
                years.Add(i);
            }

            var periodos = new List<SincronizacionPeriodo>();

            foreach (var year in years)
            {
                // Adds each month as a period built from its first day; with three years in range
                // this yields 36 periods in date order.
                foreach (var month in new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 })
                {
                    periodos.Add(new SincronizacionPeriodo(new DateTime(year, month, 1)));
                }
            }

            Periodos = periodos;

            // Preselects the period marked as current; if none carries EsActual the selection
            // stays null and PeriodDescription renders empty dates.
            SelectedPeriodo = Periodos.FirstOrDefault(x => x.EsActual);

            TiposComprobantes = new List<TipoComprobante>
                {
                    TipoComprobante.Todos,
                    TipoComprobante.Ingreso,
                    TipoComprobante.Egreso,
                    TipoComprobante.Pago,
                    TipoComprobante.Nomina
                };

            // The async lambda starts the worker and returns at once; the run itself happens
            // inside the worker's handler, so completion is known only through
            // OnExecuteSyncronizationResult.
            ExecuteSincronizacion = new RelayCommand(async () =>
            {
                var bw = new BackgroundWorker();
                bw.DoWork += async (sender, e) =>
                {
                    var result = await ExecuteSincronizacionAsync();

                    OnExecuteSyncronizationResult?.Invoke(this, new SynchronizationResultEventArgs(result, _errorMessage, result != ExecuteSynchronizationResult.Success));
                };

                bw.RunWorkerAsync();

            }, () => _existsAdd && _selectedAddCompany != null);

            _cancellationToken = new CancellationToken();
            _logger = logger;

            NotExistAddVisibility = Visibility.Collapsed;
            EmptySynchronization = Visibility.Collapsed;
            NoAddCompaniesRelatedVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Formats the selected period's start and end as day, abbreviated month and year in the
        /// current culture, for example "Del 01 ... al ..." with the period's own bounds.
        /// </summary>
        public string PeriodDescription =>
            $"Del {SelectedPeriodo?.Inicio:dd MMM yyyy} al {SelectedPeriodo?.Fin:dd MMM yyyy}";

        public IRelayCommand ExecuteSincronizacion { get; set; }

        /// <summary>
        /// Must run before the command is usable, since it sets _existsAdd and the company
        /// selection that the can-execute check reads.
        /// </summary>
        public async Task Init()
        {
            Busy("Buscando información...");

            // Inicializar datos
            _existsAdd = _synchronizationService.ExistsAdd();
            // Without ADD no companies are fetched and only the not-installed notice is shown;
            // Load still runs so any earlier summary is displayed.
            if (_existsAdd)
            {
                NotExistAddVisibility = Visibility.Collapsed;

                // Cargar empresas BriteVex
                AddCompanies = await _synchronizationService.GetCompanies();

                if (AddCompanies != null && AddCompanies.Count > 0)
                {
                    // Seleccionar la primera empresa
                    SelectedAddCompany = AddCompanies.FirstOrDefault();

                    if (SelectedAddCompany != null)
                    {
                        _addCompanyGuid = SelectedAddCompany.CompanyGuid;
                        _logger.LogInformation($"GUID de empresa ADD obtenido: {_addCompanyGuid}");
                    }

                    NoAddCompaniesRelatedVisibility = Visibility.Collapsed;
                    SelectAddCompanyVisibility = Visibility.Visible;
                }
                else
                {
                    // No related companies hides the selector and shows the notice, leaving
                    // SelectedAddCompany null so the command stays disabled.
                    NoAddCompaniesRelatedVisibility = Visibility.Visible;
                    SelectAddCompanyVisibility = Visibility.Collapsed;
                }
            }
            else
            {
                NotExistAddVisibility = Visibility.Visible;
            }

            // Load runs in every branch, and the empty notice is decided only after it, because
            // Load always collapses that notice first.
            await Load();

            // Mostrar mensaje de no sincronización si no hay datos
            if (CurrentSynchronization == null)
            {
                EmptySynchronization = Visibility.Visible;
            }

            Unnocupied();
        }

        /// <summary>
        /// Reads the last saved summary, derives the status text, date and difference rows from it,
        /// and loads its documents; it is also called after every rebuild in CreateSynchronization.
        /// </summary>
        public async Task Load()
        {
            // Usar SynchronizationService para obtener el resumen
            var sincronizacion = await _synchronizationService.GetLastSincronizacionSummary();

            // Convertir SincronizacionSummary a la lista de diferencias
            ListaDiferencias = sincronizacion?.ToList() ?? new SincronizacionSummary().ToList();

            // Ocultar mensaje de no sincronización
            EmptySynchronization = Visibility.Collapsed;

            // When no summary exists CurrentSynchronization is not cleared here, so any previously
            // loaded summary stays current.
            if (sincronizacion != null)
            {
                CurrentSynchronization = sincronizacion;
                DateTime fecha = sincronizacion.CreateAt;
                // Dates are written with Mexican Spanish month names whatever the machine culture;
                // a summary created on the fifth of March shows "5 de marzo del" followed by the
                // year, with the day unpadded.
                var culture = new CultureInfo("es-MX");
                var mesNombre = fecha.ToString("MMMM", culture);
                FechaUltimaSincronizacion = $"{fecha.Day} de {mesNombre} del {fecha.Year}";

                // Exactly zero differences counts as synchronized; any other total shows the
                // with-differences state.
                if (sincronizacion.TotalDiferencias == 0)
                {
                    EstadoSincronizacion = ESTADO_SINCRONIZADO;
                }
                else
                {
                    EstadoSincronizacion = ESTADO_CON_DIFERENCIAS;
                }

                // The filter is reset so the freshly loaded document list covers all types and
                // does not reuse a filter chosen for an earlier summary.
                SelectedTipoComprobante = TipoComprobante.Todos;

                await GetSincronizationDocs();
            }
        }

        /// <summary>
        /// Fetches the current summary's documents for the selected type and wraps them in a new
        /// Telerik view; it does nothing when no summary is loaded.
        /// </summary>
        public async Task GetSincronizationDocs()
        {
            if (CurrentSynchronization == null)
            {
                return;
            }

            // The backing field and CurrentSynchronization are the same value, so the id here
            // belongs to the summary checked just above.
            var docs = await _synchronizationService.GetSincronizacionDocsAsync(
                _currentSynchronization.SincronizacionId,
                SelectedTipoComprobante);

            SincronizacionDocs = new QueryableCollectionView(docs);
        }

        /// <summary>
        /// Runs the full cycle: rebuild the summary, send it, apply returned files, rebuild and
        /// resend, update cancellations, then rebuild and resend once more. Each return maps to an
        /// ExecuteSynchronizationResult, and every exit, including the catch, calls Unnocupied
        /// first so the busy indicator never stays on.
        /// </summary>
        private async Task<ExecuteSynchronizationResult> ExecuteSincronizacionAsync()
        {
            try
            {
                _logger.LogInformation("[EXEC_SYNC] ===== INICIANDO SINCRONIZACIÓN =====");
                _logger.LogInformation($"[EXEC_SYNC] Período seleccionado: {SelectedPeriodo?.Inicio:dd/MM/yyyy} - {SelectedPeriodo?.Fin:dd/MM/yyyy}");
                _logger.LogInformation($"[EXEC_SYNC] Empresa ADD seleccionada: {SelectedAddCompany?.Rfc} - GUID: {_addCompanyGuid}");

                Busy("Sincronizando...");
                _errorMessage = string.Empty;

                // CreateSynchronization reads the period's bounds without a null check, so a
                // missing period has to be rejected here first.
                if (SelectedPeriodo == null)
                {
                    _logger.LogError("[EXEC_SYNC] Error: No hay período seleccionado");
                    Unnocupied();
                    return ExecuteSynchronizationResult.ErrorPeriodoNoSeleccionado;
                }

                // Clearing the summary first lets the check after CreateSynchronization tell a
                // failed rebuild apart from a summary left over from Load, because a failed
                // rebuild does not reset this value.
                CurrentSynchronization = null;

                _logger.LogInformation("[EXEC_SYNC] Paso 1: Creando sincronización...");
                await CreateSynchronization();

                if (CurrentSynchronization == null)
                {
                    _logger.LogError("[EXEC_SYNC] Error: No se pudo crear la sincronización");
                    Unnocupied();
                    return ExecuteSynchronizationResult.ErrorSincronizacionNoCreada;
                }

                _logger.LogInformation($"[EXEC_SYNC] Sincronización creada exitosamente - ID: {CurrentSynchronization.SincronizacionId}");
                _logger.LogInformation($"[EXEC_SYNC] Diferencias encontradas: {CurrentSynchronization.TotalDiferencias}");

                // Enviar sincronización a API Analiza
                _logger.LogInformation("[EXEC_SYNC] Paso 2: Enviando diferencias a API Analiza...");
                Busy("Enviando a BriteVex Anticipa");
                var response = await _synchronizationService.SendSynchronizationAsync(_currentSynchronization);

                // A null response is the only send failure detected here; the later resends are
                // not checked.
                if (response == null)
                {
                    _logger.LogError("[EXEC_SYNC] Error: No se recibió respuesta de API Analiza");
                    Unnocupied();
                    return ExecuteSynchronizationResult.ErrorAlEnviarSincronizacion;
                }

                _logger.LogInformation("[EXEC_SYNC] Respuesta de API Analiza recibida exitosamente");

                // Si no hay diferencias, desbloquear y retornar
                if (response?.Presigneds == null || response.Presigneds.Count == 0)
                {
                    _logger.LogInformation("[EXEC_SYNC] No hay diferencias para sincronizar - proceso completado");
                    Unnocupied();
                    return ExecuteSynchronizationResult.Success;
                }

                _logger.LogInformation($"[EXEC_SYNC] Se encontraron {response.Presigneds.Count} documentos para sincronizar");

                // Procesar las diferencias y enviar a ADD
                _logger.LogInformation("[EXEC_SYNC] Paso 3: Procesando diferencias y enviando a ADD...");
                Busy("Descargando archivos...");
                // Applies the returned files one by one; failures are logged per document and do
                // not stop the run.
                await ProcessDifferencesAsync(response);

                // Actualizar datos locales después de procesar las diferencias
                await CreateSynchronization();

                // Volver a enviar a API Analiza
                Busy("Enviando nuevamente a BriteVex Anticipa");
                response = await _synchronizationService.SendSynchronizationAsync(_currentSynchronization);

                // Actualizar estados de cancelación de documentos
                if (_currentSynchronization != null && !string.IsNullOrEmpty(_addCompanyGuid))
                {
                    Busy("Actualizando estado de documentos cancelados en ADD...");
                    _logger.LogInformation($"Actualizando estado de cancelación de documentos para sincronización {_currentSynchronization.SincronizacionId}");

                    // Llamar al servicio de actualización de cancelación y recibir el resultado detallado
                    var cancelResult = await _synchronizationService.UpdateCancelStatusAsync(
                        _currentSynchronization.SincronizacionId,
                        _addCompanyGuid,
                        SelectedAddCompany?.Rfc ?? string.Empty,
                        null, // fechaInicio
                        null  // fechaFin
                    );

                    // Mostrar resumen detallado
                    _logger.LogInformation($"📊 RESUMEN CANCELADOS:");
                    _logger.LogInformation($"   Esperados: {cancelResult.TotalExpected}");
                    _logger.LogInformation($"   ✅ Exitosos: {cancelResult.Successful}");
                    _logger.LogInformation($"   ❌ Fallidos: {cancelResult.Failed}");
                    _logger.LogInformation($"   ℹ️ Sin GUID: {cancelResult.WithoutGuid}");

                    // The outcome only decides what is logged: all updated, partial when at least
                    // one succeeded, or none; the run still returns Success in each case.
                    if (cancelResult.AllUpdated)
                    {
                        _logger.LogInformation("✅ Estado de cancelación de documentos actualizado correctamente");
                    }
                    else if (cancelResult.Successful > 0)
                    {
                        _logger.LogWarning($"⚠️ Actualización parcial: {cancelResult.Successful}/{cancelResult.TotalExpected} documentos");
                    }
                    else
                    {
                        _logger.LogWarning("❌ No se pudieron actualizar los estados de cancelación de documentos");
                    }
                }

                // Actualizar datos locales después de actualizar las cancelaciones
                await CreateSynchronization();

                // Volver a enviar a API Analiza
                Busy("Enviando nuevamente a BriteVex Anticipa");
                response = await _synchronizationService.SendSynchronizationAsync(_currentSynchronization);
                // Desbloquear al final del proceso
                Unnocupied();
                return ExecuteSynchronizationResult.Success;
            }
            catch (Exception ex)
            {
                // Any exception from the steps above ends here; its message is kept in
                // _errorMessage so the result event can carry it to the screen.
                _logger.LogError(ex, "Error en la sincronización: " + ex.Message);
                _errorMessage = ex.Message;
                Unnocupied();
                return ExecuteSynchronizationResult.ErrorNoControlado;
            }
        }

        /// <summary>
        /// Requires SelectedPeriodo to be non-null. On success CurrentSynchronization holds the new
        /// summary through Load; on failure it returns early, leaving the previous value in place,
        /// after releasing the busy indicator.
        /// </summary>
        private async Task CreateSynchronization()
        {
            _logger.LogInformation("[CREATE_SYNC] Iniciando CreateSynchronization");

            // Actualizar el SelectedAddCompany antes de crear la sincronización
            _logger.LogInformation($"[CREATE_SYNC] Empresa ADD seleccionada: {SelectedAddCompany?.Rfc} - GUID: {SelectedAddCompany?.CompanyGuid}");
            // Re-sends the selected company before every rebuild so the service compares against
            // the company shown, even if it was changed after Init.
            _synchronizationService.SetAddCompany(SelectedAddCompany);

            // Usar el servicio para crear la sincronización
            _logger.LogInformation($"[CREATE_SYNC] Llamando SynchronizeAsync para período {SelectedPeriodo.Inicio:dd/MM/yyyy} - {SelectedPeriodo.Fin:dd/MM/yyyy}");
            // The comparison covers the selected month's start to end and yields the new record
            // whose Id the next calls use.
            var sincronizacion = await _synchronizationService.SynchronizeAsync(SelectedPeriodo.Inicio, SelectedPeriodo.Fin);

            if (sincronizacion == null)
            {
                _logger.LogError("[CREATE_SYNC] Error: SynchronizeAsync retornó null");
                Unnocupied();
                return;
            }

            _logger.LogInformation($"[CREATE_SYNC] Sincronización creada exitosamente - ID: {sincronizacion.Id}");

            // Actualizar diferencias directamente llamando al servicio
            _logger.LogInformation($"[CREATE_SYNC] Actualizando diferencias en BD para sincronización ID: {sincronizacion.Id}");
            // Differences are written for the new record before reloading; Load reads the last
            // summary, so skipping this step would show counts without them.
            var updatedDiferences = await _synchronizationService.UpdateDiferences(sincronizacion.Id, _cancellationToken);

            if (!updatedDiferences)
            {
                _logger.LogError("[CREATE_SYNC] Error: No se pudieron actualizar las diferencias");
                Unnocupied();
                return;
            }

            _logger.LogInformation("[CREATE_SYNC] Diferencias actualizadas exitosamente");

            // Cargar datos de la sincronización actual
            _logger.LogInformation("[CREATE_SYNC] Recargando sincronización...");
            // Load makes the new record the current summary and refreshes the rows, status and
            // documents.
            await Load();

            _logger.LogInformation("[CREATE_SYNC] CreateSynchronization completado exitosamente");
        }

        /// <summary>
        /// Turns the presigned entries into per-document differences through
        /// DtoSynchronizationDifference and passes each one to UpdateAddFileAsync in order. A
        /// response without presigned entries ends the method before any work.
        /// </summary>
        private async Task ProcessDifferencesAsync(AddSynchronizationResponse response)
        {
            _logger.LogInformation("[PROCESS_DIFF] Iniciando ProcessDifferencesAsync");
            _logger.LogInformation($"[PROCESS_DIFF] Response presigneds count: {response?.Presigneds?.Count ?? 0}");

            // Mostrar información de los presigneds recibidos
            if (response?.Presigneds != null && response.Presigneds.Any())
            {
                _logger.LogInformation($"[PROCESS_DIFF] Presigneds disponibles: {response.Presigneds.Count} documentos para procesar");
                // Only the first three entries are logged as samples, to show whether each carries
                // a URL without logging the whole list.
                foreach (var sample in response.Presigneds.Take(3))
                {
                    _logger.LogInformation($"[PROCESS_DIFF] Presigned sample - UUID: {sample.Uuid}, HasURL: {!string.IsNullOrEmpty(sample.Presigned)}");
                }
            }
            else
            {
                _logger.LogWarning("[PROCESS_DIFF] No hay presigneds en la respuesta para procesar");
                return;
            }

            // Asegurarnos de que tenemos el GUID de empresa ADD correcto
            // ReSharper disable once InvertIf
            if (_currentSynchronization != null)
            {
                // Si el GUID de la empresa ADD está vacío o no disponible, usar el del ViewModel
                if (string.IsNullOrEmpty(_currentSynchronization.AddCompanyGuid) ||
                    _currentSynchronization.AddCompanyGuid == "No Disponible")
                {
                    if (!string.IsNullOrEmpty(_addCompanyGuid))
                    {
                        _logger.LogInformation($"[PROCESS_DIFF] Usando GUID de empresa ADD del ViewModel: {_addCompanyGuid}");

                        // Crear una copia de la sincronización con el GUID correcto
                        var syncWithCorrectGuid = new SincronizacionSummary
                        {
                            SincronizacionId = _currentSynchronization.SincronizacionId,
                            CompanyGuid = _currentSynchronization.CompanyGuid,
                            AddCompanyGuid = _addCompanyGuid, // Usar el GUID de la empresa ADD seleccionada
                            Diferences = _currentSynchronization.Diferences,
                            Month = _currentSynchronization.Month,
                            Year = _currentSynchronization.Year,
                            CreateAt = _currentSynchronization.CreateAt,
                            AddIngresosEmitidos = _currentSynchronization.AddIngresosEmitidos,
                            DatalakeIngresosEmitidos = _currentSynchronization.DatalakeIngresosEmitidos,
                            DifIngresosEmitidos = _currentSynchronization.DifIngresosEmitidos,
                            AddEgresosEmitidos = _currentSynchronization.AddEgresosEmitidos,
                            DatalakeEgresosEmitidos = _currentSynchronization.DatalakeEgresosEmitidos,
                            DifEgresosEmitidos = _currentSynchronization.DifEgresosEmitidos,
                            AddPagosEmitidos = _currentSynchronization.AddPagosEmitidos,
                            DatalakePagosEmitidos = _currentSynchronization.DatalakePagosEmitidos,
                            DifPagosEmitidos = _currentSynchronization.DifPagosEmitidos,
                            AddNominasEmitidos = _currentSynchronization.AddNominasEmitidos,
                            DatalakeNominasEmitidos = _currentSynchronization.DatalakeNominasEmitidos,
                            DifNominasEmitidos = _currentSynchronization.DifNominasEmitidos
                        };

                        _logger.LogInformation($"[PROCESS_DIFF] Usando GUID de empresa ADD obtenido directamente: {_addCompanyGuid}");

                        // Convertir el SincronizacionSummary a una lista de DtoSynchronizationDifference
                        // Usando la copia con el GUID correcto y el response con las URLs
                        var diffs = DtoSynchronizationDifference.FromSyncronizationDiff(syncWithCorrectGuid, response);

                        // Log detallado de diferencias generadas
                        _logger.LogInformation($"[PROCESS_DIFF] Diferencias generadas: {diffs?.Count ?? 0} documentos para enviar a ADD");

                        if (diffs != null && diffs.Any())
                        {
                            _logger.LogInformation($"[PROCESS_DIFF] Iniciando envío de {diffs.Count} documentos a ADD");

                            var contador = 0;
                            // Documents are sent one at a time and awaited in order; each result
                            // is only logged, so one failure does not stop the rest.
                            foreach (var diff in diffs)
                            {
                                contador++;
                                _logger.LogInformation($"[PROCESS_DIFF] Procesando documento {contador}/{diffs.Count} - UUID: {diff.Uuid}");

                                var (enviado, plazoVencido) = await _synchronizationService.UpdateAddFileAsync(diff);

                                _logger.LogInformation($"[PROCESS_DIFF] Documento {contador} resultado: {(enviado ? "EXITOSO" : "FALLIDO")} - Vigente: {plazoVencido}");
                            }

                            _logger.LogInformation("[PROCESS_DIFF] Finalizado envío de documentos a ADD");
                        }
                        else
                        {
                            _logger.LogWarning("[PROCESS_DIFF] No se generaron diferencias para enviar a ADD");
                        }

                        // Returning here keeps the same differences from being sent a second time
                        // through the path below.
                        return;
                    }
                }
            }

            // Si llegamos aquí, usamos el GUID del summary o el que esté disponible
            _logger.LogInformation($"[PROCESS_DIFF] Usando GUID de empresa ADD del summary: {_currentSynchronization?.AddCompanyGuid}");
            // Reached when the summary already has an ADD GUID, when no replacement GUID is known,
            // or when no summary is loaded; the current summary is used as is.
            var diffsNormal = DtoSynchronizationDifference.FromSyncronizationDiff(_currentSynchronization, response);

            _logger.LogInformation($"[PROCESS_DIFF] Diferencias generadas (path normal): {diffsNormal?.Count ?? 0} documentos para enviar a ADD");

            if (diffsNormal != null && diffsNormal.Any())
            {
                _logger.LogInformation($"[PROCESS_DIFF] Iniciando envío de {diffsNormal.Count} documentos a ADD (path normal)");

                var contador = 0;
                foreach (var diff in diffsNormal)
                {
                    contador++;
                    _logger.LogInformation($"[PROCESS_DIFF] Procesando documento {contador}/{diffsNormal.Count} - UUID: {diff.Uuid}");

                    var (enviado, plazoVencido) = await _synchronizationService.UpdateAddFileAsync(diff);

                    _logger.LogInformation($"[PROCESS_DIFF] Documento {contador} resultado: {(enviado ? "EXITOSO" : "FALLIDO")} - Vigente: {plazoVencido}");
                }

                _logger.LogInformation("[PROCESS_DIFF] Finalizado envío de documentos a ADD (path normal)");
            }
            else
            {
                _logger.LogWarning("[PROCESS_DIFF] No se generaron diferencias para enviar a ADD (path normal)");
            }
        }

        /// <summary>
        /// Sets the local busy flag and publishes the message on EventViewModelBus so the shared
        /// busy indicator shows it; calls during a run only change the message.
        /// </summary>
        public void Busy(string message)
        {
            IsBusy = true;
            EventViewModelBus.BusyChanged(new EventViewModelBusArgs(true, message));
        }

        /// <summary>
        /// Clears the flag and publishes an empty message; every exit of ExecuteSincronizacionAsync
        /// and the end of Init rely on this to release the indicator.
        /// </summary>
        public void Unnocupied()
        {
            IsBusy = false;
            EventViewModelBus.BusyChanged(new EventViewModelBusArgs(false, string.Empty));
        }
    }
}
