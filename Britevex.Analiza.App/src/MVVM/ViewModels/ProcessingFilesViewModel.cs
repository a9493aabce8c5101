/*
 * Exposes the state of scheduled file processing for binding. The constructor sets the starting
 * status from the scheduler options, then subscribes to the event bus so each processing event
 * overwrites status, progress, file and folder. After construction that handler is the only
 * writer, and each assignment raises change notification through the generated properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Enumerations;
using Britevex.GarbeDor.EvtBus.Abstractions;
using Hangfire;
using Hangfire.Storage;
using AppEvents = Britevex.Analiza.App.Application.Events;

namespace Britevex.Analiza.App.MVVM.ViewModels;

public partial class ProcessingFilesViewModel : ObservableObject
{
    #region Ctor

    private readonly IEventBus _eventBus;

    public ProcessingFilesViewModel(IEventBus eventBus, IConfiguracionesService configuracionesService)
    {
        _eventBus = eventBus;

        // Verifica si el programador está habilitado y establece el estado inicial.
        var manager = configuracionesService.GetSchedulerOptionsAsync();
        // Waits on the asynchronous options call so the status is set before the constructor
        // returns: Disabled when the scheduler is off, otherwise OnWait.
        if (!manager.Result.Enabled)
        {

            ProcessingStatus = ProcessingFileStatus.Disabled;
            ProcessingStatusName = ProcessingFileStatus.Disabled.Name;
        }
        else
        {
            ProcessingStatus = ProcessingFileStatus.OnWait;
            ProcessingStatusName = ProcessingFileStatus.OnWait.Name;
        }

        ProgressValue = decimal.Zero;
        CurrentFile = string.Empty;
        CurrentDirectory = string.Empty;


        _eventBus.Subscribe<AppEvents.ProcessingFileEvent>(async (e, a) =>
        {
            var args = (AppEvents.ProcessingFileEventArgs) a;
            var metadataFile = e.MetadataFile;

            ProcessingStatus = args.Status;
            ProcessingStatusName = args.Status.Name;
            ProgressValue = args.Progress;
            CurrentFile = args.Detail;
            CurrentDirectory = args.Message;

            // When the event carries file metadata, its name and path override Detail and Message.
            // For example, a name of "a.xml" with the path "C:\in\a.xml" gives the folder
            // "C:\in\".
            if (metadataFile != null)
            {
                CurrentFile = metadataFile.Name;
                CurrentDirectory = metadataFile.ProcessingPath.EndsWith(metadataFile.Name, StringComparison.Ordinal)
                    ? metadataFile.ProcessingPath.Substring(0, metadataFile.ProcessingPath.Length - metadataFile.Name.Length)
                    : metadataFile.ProcessingPath;
            }

            // The handler does only synchronous work, and this await satisfies the async delegate
            // signature.
            await Task.CompletedTask;
        });
    }
    #endregion

    #region ObservableProperty

    [ObservableProperty]
    public string _processingStatusName = string.Empty;

    [ObservableProperty]
    public ProcessingFileStatus _processingStatus;

    [ObservableProperty]
    public decimal _progressValue;

    [ObservableProperty]
    public string _currentFile = string.Empty;

    [ObservableProperty]
    public string _currentDirectory = string.Empty;

    #endregion

    #region Methods

    private DateTime? GetNextExecutionTime()
    {
        try
        {
            using var connection = JobStorage.Current.GetConnection();
            var recurringJobs = connection.GetRecurringJobs();
            return DateTime.Now;
        }
        catch (Exception)
        {
            return null;
        }
    }

    #endregion
}
