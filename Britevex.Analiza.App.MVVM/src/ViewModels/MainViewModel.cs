/*
 * Coordinates the main window. Navigation commands go through RedirectToWithSecurityBrain, which
 * shows the requested view only to an admin of the selected company and shows the auditor view to
 * everyone else. Busy state arrives from the shared EventViewModelBus and is applied through Busy
 * and Unnocupied. A Hangfire recurring job with id ScannerFiles is registered from the scheduler
 * options. GetStatusLoadFilesJob rereads those options and the job storage to publish the job's
 * next run, and processing-file events in OnWait status trigger that refresh. LoadCompaniesAsync
 * fills LoginUser.SelectedCompany, which the redirect reads for its admin check.
 */
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Services;
using Britevex.Analiza.App.Services.Abstractions;
using Britevex.GarbeDor.EvtBus.Abstractions;
using Hangfire;
using Hangfire.Storage;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.MVVM.ViewModels;

public partial class MainViewModel : ObservableObject
{
    private readonly IViewManager _viewManager;
    private readonly ViewModelLocator _locator;
    private readonly IEventBus _eventBus;
    private readonly IConfiguracionesService _configuracionesService;
    private readonly ITokenService _tokenService;
    private readonly ISchedulerOptions _schedulerOptions;
    private readonly ILogger<MainViewModel> _logger;
    private readonly IServiceProvider _serviceProvider;

    public IRelayCommand ShowDashboard { get; set; } = default!;
    public IRelayCommand ShowGestorXml { get; set; } = default!;
    public IRelayCommand ShowIndicadores { get; set; } = default!;
    public IRelayCommand ShowConexiones { get; set; } = default!;
    public IRelayCommand ShowConfiguraciones { get; set; } = default!;
    public IRelayCommand ShowSincronizacionAdd { get; set; } = default!;

    [ObservableProperty] private UserControl _contentView = default!;
    [ObservableProperty] private bool _isBusy;
    [ObservableProperty] private string _busyMessage = string.Empty;
    [ObservableProperty] private ILoginUser _loginUser;
    [ObservableProperty] private bool _loginSuccess;
    [ObservableProperty] private string _username = string.Empty;
    [ObservableProperty] private string _useremail = string.Empty;
    [ObservableProperty] private bool _loadFilesJobDisabled;
    [ObservableProperty] private string _nextExecutionFilesJob = string.Empty;
    [ObservableProperty] private ProcessingFilesViewModel _processingFilesStatus;
    [ObservableProperty] private NotifyIconViewModel _notifyIconViewModel;
    [ObservableProperty] private CompaniesViewModel _companiesViewModel;
    [ObservableProperty] private string _applicationVersion = string.Empty;

    public MainViewModel(
        IViewManager viewManager,
        ILoginUser loginUser,
        IEventBus eventBus,
        IConfiguracionesService configuracionesService,
        ITokenService tokenService,
        ISchedulerOptions schedulerOptions,
        ILogger<MainViewModel> logger,
        CompaniesViewModel companiesViewModel,
        ViewModelLocator locator,
        IConfigurationRoot configuracionRoot)
    {
        _viewManager = viewManager;
        _locator = locator;
        _eventBus = eventBus;
        _configuracionesService = configuracionesService;
        _tokenService = tokenService;
        _schedulerOptions = schedulerOptions;
        _logger = logger;

        // Variables de entorno de la configuración de la aplicación
        var applicationName = configuracionRoot.GetValue<string>("ApplicationName");
        var iconId = configuracionRoot.GetValue<string>("IconId");
        var environment = configuracionRoot.GetValue<string>("AnalizaEnvironment");

        // Every menu command goes through the admin check.
        ShowDashboard = new RelayCommand(() => RedirectToWithSecurityBrain(_locator.DashboardViewModel));
        ShowGestorXml = new RelayCommand(() => RedirectToWithSecurityBrain(_locator.GestorXmlViewModel));
        ShowIndicadores = new RelayCommand(() => RedirectToWithSecurityBrain(_locator.IndicadoresViewModel));
        ShowConexiones = new RelayCommand(() => RedirectToWithSecurityBrain(_locator.ConexionesViewModel));
        ShowConfiguraciones = new RelayCommand(() => RedirectToWithSecurityBrain(_locator.ConfiguracionesViewModel));
        ShowSincronizacionAdd = new RelayCommand(() => RedirectToWithSecurityBrain(_locator.SincronizacionAddViewModel));

        LoginUser = loginUser;

        // The weak handler lets the shared bus instance raise busy changes without keeping this
        // view model alive through its subscription.
        WeakEventManager<EventViewModelBus, EventViewModelBusArgs>.AddHandler(EventViewModelBus.Instance, "BusyChangedHandler", BusyChangedHandled);

        // Only the OnWait status refreshes the scheduled-load text, so the shown next run is
        // recomputed when processing returns to waiting; other statuses are ignored.
        _eventBus.Subscribe<Application.Events.ProcessingFileEvent>(async (e, a) =>
        {
            if (((Application.Events.ProcessingFileEventArgs)a).Status == Domain.Enumerations.ProcessingFileStatus.OnWait)
            {
                await GetStatusLoadFilesJob();
            }

            await Task.CompletedTask;
        });

        ProcessingFilesStatus = new ProcessingFilesViewModel(eventBus, configuracionesService);
        NotifyIconViewModel = new NotifyIconViewModel(applicationName, iconId);
        CompaniesViewModel = companiesViewModel;
        ApplicationVersion = $"v{System.Reflection.Assembly.GetExecutingAssembly().GetName().Version} {environment}";
    }

    /// <summary>
    /// Returns true only when the load succeeds and at least one company exists, and then the first
    /// company becomes the selected one. A null CompaniesViewModel, a failed load or an empty list
    /// all return false and leave LoginUser unchanged.
    /// </summary>
    public async Task<bool> LoadCompaniesAsync()
    {
        if (CompaniesViewModel != null)
        {
            var success = await CompaniesViewModel.LoadCompanies();
            if (success && CompaniesViewModel.Companies.Count > 0)
            {
                LoginUser.Companies = CompaniesViewModel.Companies;
                LoginUser.SelectedCompany = CompaniesViewModel.Companies[0];
                return success;
            }
        }

        return false;
    }

    /// <summary>
    /// When the scheduler is disabled nothing is registered or updated, and no log line is written.
    /// </summary>
    public void AddRecurringJobs()
    {
        // Job para escanear archivos entrantes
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

    /// <summary>
    /// Maps bus events onto the busy properties; a non-busy event also clears the message.
    /// </summary>
    private void BusyChangedHandled(object? sender, EventViewModelBusArgs e)
    {
        if (e.IsBusy)
            Busy(e.Message);
        else
            Unnocupied();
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
    /// Looks up the ScannerFiles job in the current Hangfire storage and converts its UTC next run
    /// to local time. Any failure falls back to the same message instead of throwing, including a
    /// missing job, storage that has not been initialised, or a job with no next execution.
    /// </summary>
    private string GetNextExecutionTime()
    {
        try
        {
            using var connection = JobStorage.Current.GetConnection();
            var recurringJobs = connection.GetRecurringJobs();
            var job = recurringJobs.FirstOrDefault(x => x.Id == "ScannerFiles");
            if (job is null)
            {
                return "No se pudo recuperar la siguiente ejecución.";
            }

            var nextExecution = TimeZoneInfo.ConvertTimeFromUtc(job.NextExecution!.Value, TimeZoneInfo.Local);
            return $"Siguiente carga programada {nextExecution}";
        }
        catch (Exception)
        {
            return "No se pudo recuperar la siguiente ejecución.";
        }
    }

    /// <summary>
    /// Reads the options from the configuration service rather than from the injected
    /// ISchedulerOptions used at registration. LoadFilesJobDisabled is always the negation of
    /// Enabled.
    /// </summary>
    public async Task GetStatusLoadFilesJob()
    {
        var configuration = await _configuracionesService.GetSchedulerOptionsAsync();
        if (configuration.Enabled)
        {
            LoadFilesJobDisabled = false;
            NextExecutionFilesJob = GetNextExecutionTime();
        }
        else
        {
            LoadFilesJobDisabled = true;
            NextExecutionFilesJob = "La carga programada se encuentra deshabilitada.";
        }
    }

    /// <summary>
    /// AddOrUpdate keyed by ScannerFiles replaces the existing schedule on a repeat call instead of
    /// adding a second job. The id must match the one GetNextExecutionTime searches for.
    /// </summary>
    private void AddRecurringJobs(ISchedulerOptions schedulerOptions)
    {
        // Job para escanear archivos entrantes
        var recurringJobManager = new RecurringJobManager();
        recurringJobManager.AddOrUpdate<IScannerFilesJob>(
                   "ScannerFiles",
                                           job => job.ScanFilesInputPathAsync(),
                                                       schedulerOptions.Cron
                                                               );
    }

    public void RedirectToWithSecurityBrain(ObservableObject viewModel)
    {
        // A null target falls back to the GestorXml view before the admin check runs.
        viewModel ??= _locator.GestorXmlViewModel;

        // Non-admins always land on the auditor view, whatever view was requested.
        var isAdmin = _loginUser.SelectedCompany.UserIsAdmin();
        if (isAdmin)
            ContentView = _viewManager.GetView(viewModel);
        else
            ContentView = _viewManager.GetView(_locator.AuditorViewModel);
    }
}
