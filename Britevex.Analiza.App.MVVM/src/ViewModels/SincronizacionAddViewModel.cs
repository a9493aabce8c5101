/*
 * Drives a screen that lists selectable months, picks an ADD company, runs a comparison for the
 * chosen month through ISynchronizationService and shows the latest result with its document grid.
 * Init checks for ADD and loads companies, then calls Load, which reads the newest summary and
 * fills the grid through GetSincronizationDocs. The ExecuteSincronizacion command runs
 * ExecuteSincronizacionAsync on a BackgroundWorker. That method repeats create-then-send cycles:
 * after the first send it downloads the files named in the response, resends, refreshes
 * cancellation status and sends once more. Busy and Unnocupied bracket each step and announce it
 * on EventViewModelBus, and the outcome is raised through OnExecuteSyncronizationResult.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Britevex.Analiza.App.Domain;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Enumerations;
using Britevex.Analiza.App.Domain.Models;
using Microsoft.Extensions.Logging;
using Telerik.Windows.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Britevex.Analiza.App.MVVM.ViewModels
{
    public partial class SincronizacionAddViewModel : ObservableObject
    {
        [ObservableProperty]
        private List<SincronizacionPeriodo> _periodos;

        /// <summary>
        /// Changing the period also raises a change for PeriodDescription, so the bound date-range
        /// text follows the selection.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(PeriodDescription))]
        private SincronizacionPeriodo _selectedPeriodo;

        [ObservableProperty]
        private List<SincronizacionSummary> _sincronizaciones;

        [ObservableProperty]
        private DtoSincronizacionSummaryItem _selectedDiferencia;

        /// <summary>
        /// Filled by Load from the latest summary's ToList. When there is no summary it uses the
        /// ToList of a new SincronizacionSummary instead, so the list is never left null.
        /// </summary>
        [ObservableProperty]
        private List<DtoSincronizacionSummaryItem> _listaDiferencias;

        [ObservableProperty]
        private SincronizacionSummary _currentSynchronization;

        [ObservableProperty]
        private string _fechaUltimaSincronizacion;

        [ObservableProperty]
        private string _estadoSincronizacion;

        /// <summary>
        /// GetSincronizationDocs replaces this whole view on every fetch rather than updating its
        /// contents.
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
        /// Load always collapses this panel. Only Init shows it again, and only when Load found no
        /// summary.
        /// </summary>
        [ObservableProperty]
        public Visibility _emptySynchronization;

        [ObservableProperty]
        public Visibility _notExistAddVisibility;

        [ObservableProperty]
        public List<DtoAddCompany> _addCompanies;

        private DtoAddCompany _selectedAddCompany;
        /// <summary>
        /// The setter acts only when the value really changes and is not null. It caches the
        /// company GUID and hands the company to the service. Setting null keeps the previously
        /// cached GUID.
        /// </summary>
        public DtoAddCompany SelectedAddCompany
        {
            get => _selectedAddCompany;
            set
            {
                if (SetProperty(ref _selectedAddCompany, value))
                {
                    if (_selectedAddCompany != null)
                    {
                        _addCompanyGuid = _selectedAddCompany.CompanyGuid;
                        _logger.LogInformation($"GUID de empresa ADD actualizado: {_addCompanyGuid}");
                        _synchronizationService.SetAddCompany(_selectedAddCompany);
                    }
                }
            }
        }

        /// <summary>
        /// Used to patch a summary that lacks an ADD GUID and to decide whether the cancellation
        /// refresh runs.
        /// </summary>
        private string _addCompanyGuid;

        [ObservableProperty]
        public Visibility _noAddCompaniesRelatedVisibility;

        [ObservableProperty]
        public Visibility _selectAddCompanyVisibility;

        /// <summary>
        /// Load picks between these from TotalDiferencias: zero gives the first, any other value
        /// gives the second.
        /// </summary>
        public const string ESTADO_SINCRONIZADO = "Sincronizado";
        public const string ESTADO_CON_DIFERENCIAS = "Con diferencias";

        private readonly ISynchronizationService _synchronizationService;
        /// <summary>
        /// Built with new CancellationToken(), which can never be signalled, so UpdateDiferences
        /// always runs to completion.
        /// </summary>
        private readonly CancellationToken _cancellationToken;
        private readonly ILogger<SincronizacionAddViewModel> _logger;
        
        /// <summary>
        /// Set once in Init, and read by the command's can-execute check together with the selected
        /// company.
        /// </summary>
        private bool _existsAdd;
        /// <summary>
        /// Cleared at the start of each run. Only an unhandled exception sets it, and it travels
        /// with the result event.
        /// </summary>
        private string _errorMessage;

        /// <summary>
        /// Raised from inside the BackgroundWorker's DoWork handler, so subscribers may be called
        /// off the UI thread.
        /// </summary>
        public event EventHandler<SynchronizationResultEventArgs> OnExecuteSyncronizationResult;
        
        public SincronizacionAddViewModel(ISynchronizationService synchronizationService, ILogger<SincronizacionAddViewModel> logger)
        {
            _synchronizationService = synchronizationService;

            List<int> listYears = new();
            // Years run from 2024 through next year, twelve months each. For example, with the
            // current year 2025 the loop adds 2024, 2025 and 2026, giving 36 periods.
            int year = 2024;
            var periodos = new List<SincronizacionPeriodo>();
            while(year <= DateTime.Now.Year + 1)
            {
                listYears.Add(year);
                year++;
            }

            foreach (int yearP in listYears)
            {
                List<int> listMonths = new List<int>() { 1,2,3,4,5,6,7,8,9,10,11,12};
                foreach(int month in listMonths)
                {
                    // Each period is built from the first day of its month.
                    periodos.Add(new SincronizacionPeriodo(new DateTime(yearP, month, 1)));
                }
            }

            Periodos = periodos;
            // Preselects the period marked EsActual. If none matches, SelectedPeriodo stays null
            // and a run stops with ErrorPeriodoNoSeleccionado.
            SelectedPeriodo = Periodos.FirstOrDefault(x => x.EsActual);
            TiposComprobantes = new()
            {
                TipoComprobante.Todos,
                TipoComprobante.Ingreso, 
                TipoComprobante.Egreso, 
                TipoComprobante.Pago, 
                TipoComprobante.Nomina
            };

            ExecuteSincronizacion = new RelayCommand(async () =>
            {
                BackgroundWorker bwUploadOperation = new BackgroundWorker();

                // Once ExecuteSincronizacionAsync returns, the result is reported with the error
                // flag set for any value other than Success.
                bwUploadOperation.DoWork += async (object sender, DoWorkEventArgs e) =>
                {
                    var result = await ExecuteSincronizacionAsync();
                    OnExecuteSyncronizationResult?.Invoke(
                        this, 
                        new SynchronizationResultEventArgs(result, _errorMessage, result != ExecuteSynchronizationResult.Success));
                };
                bwUploadOperation.RunWorkerAsync();

            }, () =>
            {
                // The command is enabled only when ADD exists and a company is selected, both of
                // which are settled by Init.
                return _existsAdd && _selectedAddCompany != null;
            });

            _cancellationToken = new CancellationToken();
            _logger = logger;

            // All warning panels start collapsed; Init decides which ones to show.
            NotExistAddVisibility = Visibility.Collapsed;
            EmptySynchronization = Visibility.Collapsed;
            NoAddCompaniesRelatedVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Must run before the command can be enabled, because it sets _existsAdd and selects the
        /// company. Its order is: companies first, then Load, then the empty-state check.
        /// </summary>
        public async Task Init()
        {
            Busy("Buscando información...");
                
            _existsAdd = _synchronizationService.ExistsAdd();

            if (_existsAdd)
            {
                NotExistAddVisibility = Visibility.Collapsed;
                AddCompanies = await _synchronizationService.GetCompanies();

                if (AddCompanies != null && AddCompanies.Count > 0)
                {
                    // Assigning through the property also caches the GUID and passes the company
                    // to the service. The lines below repeat the caching.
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
                    NoAddCompaniesRelatedVisibility = Visibility.Visible;
                    SelectAddCompanyVisibility = Visibility.Collapsed;
                }
            }
            else
            {
                NotExistAddVisibility = Visibility.Visible;
            }

            // Load runs even when ADD is missing, so the last stored comparison is still
            // displayed.
            await Load();
            
            // Load has just collapsed the empty panel, so it is shown again only when no summary
            // exists.
            if (CurrentSynchronization == null)
            {
                EmptySynchronization = Visibility.Visible;
            }

            Unnocupied();
        }

        public async Task Load()
        {
            // When nothing is returned, CurrentSynchronization keeps its previous value;
            // ExecuteSincronizacionAsync relies on having cleared it first.
            var lastSincronizacion = await _synchronizationService.GetLastSincronizacionSummary();

            ListaDiferencias = lastSincronizacion?.ToList() ?? new SincronizacionSummary().ToList();
            EmptySynchronization = Visibility.Collapsed;

            if (lastSincronizacion != null)
            {
                CurrentSynchronization = lastSincronizacion;
                var date = lastSincronizacion.CreateAt;
                // Formats with the es-MX month name. For example, a CreateAt of 5 March 2025
                // becomes "5 de marzo del 2025".
                string month = date.ToString("MMMM", new CultureInfo("es-MX"));
                FechaUltimaSincronizacion = $"{date.Day} de {month} del {date.Year}";

                if (lastSincronizacion.TotalDiferencias == 0)
                {
                    EstadoSincronizacion = ESTADO_SINCRONIZADO;
                }
                else
                {
                    EstadoSincronizacion = ESTADO_CON_DIFERENCIAS;
                }

                // Resets the filter before fetching, so after every reload the grid shows all
                // document types.
                SelectedTipoComprobante = TipoComprobante.Todos;
                await GetSincronizationDocs();
            }
        }

        public async Task GetSincronizationDocs()
        {
            // Without a summary there is no id to query, so the grid is left as it is.
            if (CurrentSynchronization == null)
            {
                return;
            }

            var docs = await _synchronizationService.GetSincronizacionDocsAsync(_currentSynchronization.SincronizacionId, SelectedTipoComprobante);
            SincronizacionDocs = new QueryableCollectionView(docs);
        }

        /// <summary>
        /// Each stage calls CreateSynchronization, which reloads CurrentSynchronization, and then
        /// sends it. The first response decides whether files must be downloaded. Every return path
        /// calls Unnocupied first.
        /// </summary>
        private async Task<ExecuteSynchronizationResult> ExecuteSincronizacionAsync()
        {
            try
            {
                Busy("Sincronizando...");
                _errorMessage = string.Empty;

                if (SelectedPeriodo == null)
                {
                    Unnocupied();
                    return ExecuteSynchronizationResult.ErrorPeriodoNoSeleccionado;
                }

                // Clearing this first lets the following null check detect a failed
                // CreateSynchronization, because only a successful Load sets it again.
                CurrentSynchronization = null;
                await CreateSynchronization();

                if (CurrentSynchronization == null)
                {
                    Unnocupied();
                    return ExecuteSynchronizationResult.ErrorSincronizacionNoCreada;
                }

                Busy("Enviando a BriteVex Analiza");
                var response = await _synchronizationService.SendSynchronizationAsync(_currentSynchronization);

                // A null response counts as a send error. A response with no presigned entries
                // means nothing is missing, so the run succeeds after a single send.
                if (response == null)
                {
                    Unnocupied();
                    return ExecuteSynchronizationResult.ErrorAlEnviarSincronizacion;
                }
                else if (response?.Presigneds == null || response.Presigneds.Count == 0)
                {
                    Unnocupied();
                    return ExecuteSynchronizationResult.Success;
                }

                Busy("Descargando archivos...");

                // Downloads the files listed in the response before the comparison is rebuilt.
                await ProcessDifferencesAsync(response);

                // Rebuilds the comparison so the second send reflects the newly downloaded files.
                await CreateSynchronization();

                Busy("Enviando nuevamente a BriteVex Analiza");
                response = await _synchronizationService.SendSynchronizationAsync(_currentSynchronization);

                // The cancellation refresh needs both a summary and a cached company GUID. A false
                // result is only logged, and the run continues.
                if (_currentSynchronization != null && !string.IsNullOrEmpty(_addCompanyGuid))
                {
                    Busy("Actualizando estado de documentos cancelados en ADD...");
                    _logger.LogInformation($"Actualizando estado de cancelación de documentos para sincronización {_currentSynchronization.SincronizacionId}");
                    bool updated = await _synchronizationService.UpdateCancelStatusAsync(_currentSynchronization.SincronizacionId, _addCompanyGuid);
                    if (updated)
                    {
                        _logger.LogInformation("Estado de cancelación de documentos actualizado correctamente");
                    }
                    else
                    {
                        _logger.LogWarning("No se pudieron actualizar todos los estados de cancelación de documentos");
                    }
                }

                // A third rebuild and send picks up the refreshed cancellation status. The
                // responses from this send and the previous one are not checked.
                await CreateSynchronization();

                Busy("Enviando nuevamente a BriteVex Analiza");
                response = await _synchronizationService.SendSynchronizationAsync(_currentSynchronization);

                Unnocupied();
                return ExecuteSynchronizationResult.Success;
            }
            catch(Exception ex)
            {
                // An exception at any step ends the run as ErrorNoControlado, and its message is
                // kept for the result event.
                _logger.LogError(ex, $"Error en la sincronización: {ex.Message}");
                _errorMessage = ex.Message;
                Unnocupied();
                return ExecuteSynchronizationResult.ErrorNoControlado;
            }
        }

        /// <summary>
        /// Re-applies the selected company, asks the service to synchronize the period's Inicio to
        /// Fin range, and updates differences for the returned id. Load then reloads the newest
        /// summary into CurrentSynchronization. If either service step fails, the method returns
        /// quietly and leaves CurrentSynchronization untouched.
        /// </summary>
        private async Task CreateSynchronization()
        {
            _synchronizationService.SetAddCompany(SelectedAddCompany);
            var sincDto = await _synchronizationService.SynchronizeAsync(SelectedPeriodo.Inicio, SelectedPeriodo.Fin, false);

            if (sincDto == null)
            {
                Unnocupied();
                return;
            }

            var result = await _synchronizationService.UpdateDiferences(sincDto.Id, _cancellationToken);
            
            if (!result)
            {
                Unnocupied();
                return;
            }
            
            await Load();
        }

        /// <summary>
        /// When the current summary has an empty ADD GUID or the text "No Disponible", and a GUID
        /// is cached, the differences are built from a copy that carries the cached GUID. Otherwise
        /// they are built from the summary itself. Each difference is then passed to
        /// UpdateAddFileAsync one at a time, in order.
        /// </summary>
        private async Task ProcessDifferencesAsync(AddSynchronizationResponse response)
        {
           
            // Verificar si tenemos información de la empresa ADD
            if (_currentSynchronization != null )
            {
                if (string.IsNullOrEmpty(_currentSynchronization.AddCompanyGuid) || 
                    _currentSynchronization.AddCompanyGuid == "No Disponible")
                {
                    if (!string.IsNullOrEmpty(_addCompanyGuid))
                    {
                        // Crear una copia de la sincronización con el GUID correcto
                        var updatedSync = new SincronizacionSummary
                        {
                            SincronizacionId = _currentSynchronization.SincronizacionId,
                            CompanyGuid = _currentSynchronization.CompanyGuid,
                            AddCompanyGuid = _addCompanyGuid,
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
                        
                        _logger.LogInformation("Usando GUID de empresa ADD obtenido directamente: " + _addCompanyGuid);
                        var diffsWithLocalGuid = DtoSynchronizationDifference.FromSyncronizationDiff(updatedSync, response);
                        foreach (var item in diffsWithLocalGuid)
                        {
                            await _synchronizationService.UpdateAddFileAsync(item);
                        }
                        
                        // Returning here keeps the same differences from being processed a second
                        // time by the code below.
                        return; // Ya procesamos las diferencias, salimos
                    }
                }
            }
            
            // Si llegamos aquí, procesamos normalmente usando _currentSynchronization
            var diffs = DtoSynchronizationDifference.FromSyncronizationDiff(_currentSynchronization, response);
            foreach (var item in diffs)
            {
                await _synchronizationService.UpdateAddFileAsync(item);
            }
        }

        /// <summary>
        /// Sets the local flag and publishes the message so any listener on EventViewModelBus can
        /// show progress.
        /// </summary>
        public void Busy(string message)
        {
            IsBusy = true;
            EventViewModelBus.BusyChanged(new EventViewModelBusArgs(true, message));
        }
        
        public void Unnocupied()
        {
            IsBusy = false;
            EventViewModelBus.BusyChanged(new EventViewModelBusArgs(false, string.Empty));
        }

        /// <summary>
        /// Formats the dates with the current culture, unlike Load's fixed es-MX. A null
        /// SelectedPeriodo leaves both dates empty.
        /// </summary>
        public string PeriodDescription 
        { 
            get
            {
                return $"Del {SelectedPeriodo?.Inicio:dd MMM yyyy} al {SelectedPeriodo?.Fin:dd MMM yyyy}";
            }
        }

        /// <summary>
        /// Assigned once in the constructor, with can-execute tied to _existsAdd and the selected
        /// company.
        /// </summary>
        public IRelayCommand ExecuteSincronizacion { get; set; }
    }
}
