/*
 * Acts as the shell view model: it holds the state the main window binds to (the current content
 * view, busy flag and message, user, tray icon, companies, version) and sends all navigation
 * through an admin check that shows non-admins the auditor view. The constructor wires the
 * commands, subscribes to the busy bus and to processing-file events, builds the child view models
 * and starts a 60-second timer that probes the companies service and reflects the result in the
 * tray icon. The host must call AddRecurringJobs separately; it registers Hangfire jobs only when
 * scheduler options are enabled. GetStatusLoadFilesJob re-reads scheduler options from the
 * configuration service and turns the next run of the "AutoSynchronization" recurring job into
 * display text.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Input;
using Britevex.Analiza.App.Application.Events;
using Britevex.Analiza.App.Domain;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Enumerations;
using Britevex.Analiza.App.Services;
using Britevex.Analiza.App.Services.Abstractions;
using Britevex.GarbeDor.EvtBus.Abstractions;
using Hangfire;
using Hangfire.Storage;
using System.Windows.Threading;
using Britevex.Analiza.App.Application.Contabilidad;

namespace Britevex.Analiza.App.MVVM.ViewModels;

public partial class MainViewModel : ObservableObject
{
    /// <summary>
    /// Every navigation command replaces this view through RedirectToWithSecurityBrain.
    /// </summary>
    [ObservableProperty] private UserControl _contentView;
    /// <summary>
    /// IsBusy and BusyMessage always change together, through Busy and Unnocupied, driven by
    /// EventViewModelBus.
    /// </summary>
    [ObservableProperty] private bool _isBusy;
    [ObservableProperty] private string _busyMessage = string.Empty;
    [ObservableProperty] private ILoginUser _loginUser;
    [ObservableProperty] private bool _loginSuccess;
    [ObservableProperty] private string _username = string.Empty;    
    [ObservableProperty] private string _useremail = string.Empty;
    /// <summary>
    /// Both are written only by GetStatusLoadFilesJob; NextExecutionFilesJob holds ready-to-show
    /// text, never a parsed date.
    /// </summary>
    [ObservableProperty] private bool _loadFilesJobDisabled;
    [ObservableProperty] private string _nextExecutionFilesJob = string.Empty;
    /// <summary>
    /// The constructor sets this through its backing field, so no change notification is raised for
    /// the initial value.
    /// </summary>
    [ObservableProperty] private ProcessingFilesViewModel _processingFilesStatus;
    [ObservableProperty] private NotifyIconViewModel _notifyIconViewModel;
    [ObservableProperty] private CompaniesViewModel _companiesViewModel;
    [ObservableProperty] private string _applicationVersion = string.Empty;

    private readonly IViewManager _viewManager;
    private readonly ViewModelLocator _locator;
    private readonly IEventBus _eventBus;
    private readonly IConfiguracionesService _configuracionesService;
    private readonly ITokenService _tokenService;
    private readonly ISchedulerOptions _schedulerOptions;
    private readonly ILogger<MainViewModel> _logger;
    private readonly IServiceProvider _serviceProvider;

    private readonly ISynchronizationJob _synchronizationJob;
    private readonly ICompanySynchronizationJob _companySynchronizationJob;
    private readonly IPendingSyncJobsWorker _pendingSyncJobsWorker;
    private readonly IPolizaOutboxDrainer _polizaOutboxDrainer;

    /// <summary>
    /// Kept in a field so the timer stays referenced for the life of the view model and is not
    /// garbage collected.
    /// </summary>
    private System.Threading.Timer _saciStatusTimer;


    #region Commands
    public IRelayCommand ShowDashboard { get; set; }
    public IRelayCommand ShowGestorXml { get; set; }
    public IRelayCommand ShowIndicadores { get; set; }
    public IRelayCommand ShowConexiones { get; set; }
    public IRelayCommand ShowConfiguraciones { get; set; }
    public IRelayCommand ShowSincronizacionAdd { get; set; }
    #endregion

    public MainViewModel(
        IViewManager viewManager,
        ILoginUser loginUser,
        IEventBus eventBus,
        IConfiguracionesService configuracionesService,
        ITokenService tokenService,
        ISchedulerOptions schedulerOptions,
        ILogger<MainViewModel> logger,
        IServiceProvider serviceProvider,
        ISynchronizationJob synchronizationJob,
        ICompanySynchronizationJob companySynchronizationJob,
        IPendingSyncJobsWorker pendingSyncJobsWorker,
        IPolizaOutboxDrainer polizaOutboxDrainer,
        CompaniesViewModel companiesViewModel,
        ViewModelLocator locator,
        Microsoft.Extensions.Configuration.IConfigurationRoot configuracionRoot)
    {
        _viewManager = viewManager;
        _locator = locator;
        _eventBus = eventBus;
        _configuracionesService = configuracionesService;
        _tokenService = tokenService;
        _schedulerOptions = schedulerOptions;
        _logger = logger;
        _serviceProvider = serviceProvider;
        _synchronizationJob = synchronizationJob;
        _companySynchronizationJob = companySynchronizationJob;
        _pendingSyncJobsWorker = pendingSyncJobsWorker;
        _polizaOutboxDrainer = polizaOutboxDrainer;
        // Appended to the version text built at the end of the constructor.
        var appEnvironment = configuracionRoot.GetValue<string>("AnalizaEnvironment");



        #region RelayCommands
        ShowDashboard = new RelayCommand(() =>
        {
            RedirectToWithSecurityBrain(_locator.DashboardViewModel);
        });

        ShowGestorXml = new RelayCommand(() =>
        {
            RedirectToWithSecurityBrain(_locator.GestorXmlViewModel);
        });

        ShowIndicadores = new RelayCommand(() =>
        {
            RedirectToWithSecurityBrain(_locator.IndicadoresViewModel);
        });

        ShowConexiones = new RelayCommand(() =>
        {
            RedirectToWithSecurityBrain(_locator.ConexionesViewModel);
        });

        ShowConfiguraciones = new RelayCommand(() =>
        {
            RedirectToWithSecurityBrain(_locator.ConfiguracionesViewModel);
        });

        ShowSincronizacionAdd = new RelayCommand(() =>
        {
            RedirectToWithSecurityBrain(_locator.SincronizacionAddViewModel);
        });
        #endregion

        LoginUser = loginUser;
        // A weak handler lets the singleton bus avoid keeping this view model alive; the event is
        // matched by the name "BusyChangedHandler".
        WeakEventManager<EventViewModelBus, EventViewModelBusArgs>.AddHandler(EventViewModelBus.Instance, "BusyChangedHandler", BusyChangedHandled);
        
        _eventBus.Subscribe<ProcessingFileEvent>(async (e, a) =>
        {            
            // Only the OnWait status refreshes the next-execution text; every other status is
            // ignored.
            if (((ProcessingFileEventArgs)(object)a).Status == ProcessingFileStatus.OnWait) 
            {
                await GetStatusLoadFilesJob();
            }

            await Task.CompletedTask;
        });

        _processingFilesStatus = new ProcessingFilesViewModel(eventBus, configuracionesService);
        var appName = configuracionRoot.GetValue<string>("ApplicationName");
        var iconId = configuracionRoot.GetValue<string>("IconId");
        _notifyIconViewModel = new NotifyIconViewModel(appName, iconId);
        _companiesViewModel = companiesViewModel;
        ApplicationVersion = $"v{Assembly.GetExecutingAssembly().GetName().Version.ToString()} {appEnvironment}";
         
        // Iniciar monitoreo de SACI en background
        StartSaciStatusMonitor();

    }

    /// <summary>
    /// Always returns true without loading anything.
    /// </summary>
    public async Task<bool> LoadCompaniesAsync()
    {
        // Método deshabilitado: las empresas se obtienen directamente de ADD
        _logger.LogInformation("[LOAD_COMPANIES_ASYNC] ⚠️ Método deshabilitado - empresas se obtienen de ADD directamente");
        
        return true;
    }

    public void AddRecurringJobs()
    {
        // When disabled nothing is registered here, and recurring jobs already in Hangfire storage
        // are not removed by this method.
        if (_schedulerOptions.Enabled)
        {
            AddRecurringJobs(_schedulerOptions);
            _logger.LogInformation("Jobs enabled");
        }
    }

    public void EnqueueRefreshOperation()
    {
        _tokenService.EnqueueRefreshOperation();
    }
    #region Private Methods

    /// <summary>
    /// Centraliza los jobs recurrentes y el arranque inmediato.
    /// El barrido de pólizas del arranque se encadena como continuación
    /// del job <c>critical</c> de empresas.
    /// </summary>
    private void AddRecurringJobs(ISchedulerOptions schedulerOptions)
    {
        // Fixed job ids make AddOrUpdate replace the existing entry on each start instead of
        // adding duplicates; "* * * * *" runs every minute in local time.
        RecurringJob.AddOrUpdate(
            "CompanySynchronization",
            "critical",
            () => _companySynchronizationJob.ExecuteCompaniesSynchronizationAsync(),
            "* * * * *",
            new RecurringJobOptions { TimeZone = TimeZoneInfo.Local });

        RecurringJob.AddOrUpdate(
            "PendingSyncJobsWorker",
            "sync",
            () => _pendingSyncJobsWorker.ExecuteAsync(),
            "* * * * *",
            new RecurringJobOptions { TimeZone = TimeZoneInfo.Local });

        // PolizaOutboxDrainer: cada minuto en la cola "critical".
        RecurringJob.AddOrUpdate<PolizaOutboxDrainer>(
            "PolizaOutboxDrainer",
            "critical",
            drainer => drainer.ExecutePolizaOutboxDrainAsync(CancellationToken.None),
            "* * * * *",
            new RecurringJobOptions { TimeZone = TimeZoneInfo.Local });

        // PolizaSweep: cada 2 horas en la cola "sync".
        RecurringJob.AddOrUpdate<PolizaSweepOrchestrator>(
            "PolizaSweep",
            "sync",
            orchestrator => orchestrator.EjecutarAsync(CancellationToken.None),
            "0 */2 * * *",
            new RecurringJobOptions { TimeZone = TimeZoneInfo.Local });

        RecurringJob.AddOrUpdate(
            Constants.SYNCHRONIZATION_JOB_NAME,
            "sync",
            () => _synchronizationJob.ExecuteAutomaticSynchronizationAsync(),
            schedulerOptions.Cron,
            new RecurringJobOptions { TimeZone = TimeZoneInfo.Local });

        // Arranque inmediato: latido de empresas y, al terminar, el barrido.
        var latidoJobId = BackgroundJob.Enqueue(
        "critical", () => _companySynchronizationJob.ExecuteCompaniesSynchronizationAsync());

        // Encadena el barrido como continuación del job de empresas
        BackgroundJob.ContinueJobWith<PolizaSweepOrchestrator>(latidoJobId,
                "sync",
            orchestrator => orchestrator.EjecutarAsync(CancellationToken.None),
                JobContinuationOptions.OnAnyFinishedState);

        _logger.LogInformation(
            "[JOBS] Arranque encadenado: latido de empresas (job {LatidoId}) → " +
            "barrido de pólizas como continuación.",
            latidoJobId);
    }

    public void RedirectToWithSecurityBrain(ObservableObject viewModel = null)
    {
        // A null request falls back to the XML manager view.
        viewModel ??= _locator.GestorXmlViewModel;
        // Assumes the login user has a selected company; a non-admin always gets the auditor view,
        // whatever view was requested.
        if (_loginUser.SelectedCompany.UserIsAdmin())
        {
            ContentView = _viewManager.GetView(viewModel);
            return;
        }
        ContentView = _viewManager.GetView(_locator.AuditorViewModel);
    }

    public void Busy(string message)
    {
        IsBusy = true;
        BusyMessage = message;
    }

    public void Unnocupied()
    {
        IsBusy = false;
        BusyMessage = string.Empty;
    }


    /// <summary>
    /// Runs on each OnWait processing event; it uses the options from the configuration service,
    /// not the injected _schedulerOptions.
    /// </summary>
    public async Task GetStatusLoadFilesJob()
    {
        var schedulerOptions = await _configuracionesService.GetSchedulerOptionsAsync();

        if (schedulerOptions.Enabled == false)
        {
            LoadFilesJobDisabled = true;
            NextExecutionFilesJob = "La carga programada se encuentra deshabilitada.";
            return;
        }

        LoadFilesJobDisabled = false;
        NextExecutionFilesJob = GetNextExecutionTime();
    }

    private string GetNextExecutionTime()
    {
        try
        {            
            // Looks up the recurring job by the id "AutoSynchronization" in Hangfire storage.
            using var connection = JobStorage.Current.GetConnection();
            var recurring = connection
                .GetRecurringJobs()
                .FirstOrDefault(x => x.Id == "AutoSynchronization");

            // No such job gives a fixed message instead of a time.
            if (recurring is null)
            {
                return "Sincronización automática no configurada.";
            }

            // Hangfire keeps NextExecution in UTC; a null value makes .Value throw, which the
            // catch below turns into the fallback message.
            var fechaLocal = TimeZoneInfo.ConvertTimeFromUtc(recurring.NextExecution.Value, TimeZoneInfo.Local);

            return $"Siguiente sincronización automática: {fechaLocal}";
        }
        catch (Exception)
        {
            return "No se pudo recuperar la siguiente ejecución.";
        }
    }

    #endregion

    /// <summary>
    /// Adapts bus arguments to Busy or Unnocupied so both routes set the same two properties.
    /// </summary>
    private void BusyChangedHandled(object? sender, EventViewModelBusArgs e)
    {
        if (e.IsBusy) Busy(e.Message);
        else Unnocupied();
    }

    /// <summary>
    /// Inicia el monitoreo automático del estado SACI en background
    /// </summary>
    private void StartSaciStatusMonitor()
    {
        _logger.LogInformation("Iniciando monitor de estado SACI en background...");
        
        // A zero due time runs the first check at once during construction, then every 60 seconds
        // on a thread-pool thread; a check slower than 60 seconds can overlap the next one.
        _saciStatusTimer = new System.Threading.Timer(async _ =>
        {
            try
            {
                // Crear scope para obtener servicios scoped
                using var scope = _serviceProvider.CreateScope();
                // A fresh scope per tick lets scoped services be disposed after each check instead
                // of living as long as this view model.
                var addCompaniesService = scope.ServiceProvider.GetRequiredService<IAddCompaniesService>();
                
                // Intentar obtener empresas desde ADD para verificar si SACI responde
                var companies = await addCompaniesService.GetCompaniesAsync();
                // Any non-null result counts as connected, an empty list included; only an
                // exception or null counts as disconnected.
                var isConnected = companies != null;
                
                // Actualizar UI en el hilo principal
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    NotifyIconViewModel.SetSaciStatus(isConnected);
                });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error verificando estado SACI");
                
                // Actualizar UI en el hilo principal
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    NotifyIconViewModel.SetSaciStatus(false);
                });
            }
        }, null, TimeSpan.Zero, TimeSpan.FromSeconds(60)); // Verificar cada 60 segundos
    }
}
