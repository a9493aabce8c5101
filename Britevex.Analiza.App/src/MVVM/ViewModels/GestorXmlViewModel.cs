/*
 * Fetches the recently uploaded invoice files and the summary of the last upload, and publishes
 * them as bindable properties. OnLoad replaces the file list, wraps it in a new pageable view,
 * then reads the summary to set the title and the visibility of two sections. The constructor
 * loads nothing itself; it subscribes OnLoad to the end-of-processing event, so each finished file
 * reloads everything.
 */
using Britevex.GarbeDor.EvtBus.Abstractions;
using CommunityToolkit.Mvvm.ComponentModel;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Application.Events;
using Telerik.Windows.Data;
using System.Collections;
using System.Windows;

namespace Britevex.Analiza.App.MVVM.ViewModels;

public partial class GestorXmlViewModel : ObservableObject
{
    [ObservableProperty]
    public List<LastFilesUploaded> _lastFilesUpload;
    [ObservableProperty]
    public ProcessingFilesViewModel _processingFilesStatus;
    [ObservableProperty]
    public QueryableCollectionView _pagedFilteredFiles;
    [ObservableProperty]
    public LastUploadExecutionSummary _lastUploadExecutionSummary;
    [ObservableProperty]
    public string _titleResultLastUploadExecutionSummary;
    [ObservableProperty]
    public Visibility _errorComunVisibility;
    [ObservableProperty]
    public Visibility _lastUploadVisibility;

    private readonly IGetLastFilesUploaded _getLastFilesUploaded;
    private readonly IGetLastUploadExecutionSummary _getLastUploadExecutionSummary;

    public GestorXmlViewModel(
        IEventBus eventBus,
        IGetLastFilesUploaded getLastFilesUploaded,
        IGetLastUploadExecutionSummary getLastUploadExecutionSummary,
        IConfiguracionesService configuracionesService
        )
    {
        // Assigned to the backing field directly, so no change notification is raised; it shares
        // this model's event bus and configuration service.
        _processingFilesStatus = new ProcessingFilesViewModel(eventBus, configuracionesService);
        _getLastFilesUploaded = getLastFilesUploaded;
        _getLastUploadExecutionSummary = getLastUploadExecutionSummary;
        // Every EndProcessingFileEvent reruns the full OnLoad, replacing the list, view and
        // summary rather than patching them.
        eventBus.Subscribe<EndProcessingFileEvent>(async (e, a) =>
        {
            await OnLoad();
            await Task.CompletedTask;
        });
    }

    public async Task OnLoad()
    {
        LastFilesUpload = await _getLastFilesUploaded.ExecuteAsync();
        // A new view is built on every load, so the screen binds to the freshly fetched list
        // instead of the previous one.
        PagedFilteredFiles = new QueryableCollectionView((IEnumerable)LastFilesUpload);
        LastUploadExecutionSummary = await _getLastUploadExecutionSummary.ExecuteAsync();
        // A null summary means no upload has run yet, so the title says so and both summary
        // sections are hidden.
        if (LastUploadExecutionSummary == null)
        {
            TitleResultLastUploadExecutionSummary = "No se han cargado archivos";
            ErrorComunVisibility = Visibility.Collapsed;
            LastUploadVisibility = Visibility.Collapsed;
        }
        else
        {
            // The timestamp is written as day/month/year with 24-hour time, to the minute.
            TitleResultLastUploadExecutionSummary = $"Resumen de la última carga de archivos: {LastUploadExecutionSummary.FechaCarga:dd/MM/yyyy HH:mm}";
            // Null and empty ErrorComun both collapse the common-error block; only text in it
            // shows the block.
            ErrorComunVisibility = string.IsNullOrEmpty(LastUploadExecutionSummary.ErrorComun) ? Visibility.Collapsed : Visibility.Visible;
            LastUploadVisibility = Visibility.Visible;
        }
    }

}
