/*
 * Settings screen: the scheduler switch, the XML en Línea switch with its companies (read from XML en Línea,
 * marked as last saved) and the scan folders. Any change enables the save, which writes the scheduler options
 * back through IConfiguracionesService. Busy and Unnocupied go through EventViewModelBus like the other screens.
 */
using Britevex.Analiza.App.Controls.Commands;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Config;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Input;

namespace Britevex.Analiza.App.MVVM.ViewModels;

public partial class ConfiguracionesViewModel : ObservableObject
{
    private readonly IConfiguracionesService _configuracionesService;
    private readonly IXmlEnLineaService _xmlEnLineaService;
    /// <summary>
    /// Stays null until LoadConfiguraciones runs. SaveConfiguracionesAsync writes into this object,
    /// so a load must come before any save.
    /// </summary>
    private SchedulerOptions _schedulerOptions;

    [ObservableProperty] private bool _isBusy;
    [ObservableProperty] private bool _hasChanges;
    [ObservableProperty] private bool _enabled;
    [ObservableProperty] private bool _enabledScanXmlEnLinea;
    [ObservableProperty] private string _scanPathInput;
    [ObservableProperty] private string _scanPathProcessing;
    [ObservableProperty] private string _scanPathOutput;
    [ObservableProperty] private CompaniesXmlEnLinea _companiesXmlEnLinea;

    public ICommand SaveConfiguraciones { get; }

    public ConfiguracionesViewModel(IConfiguracionesService configuracionesService, IXmlEnLineaService xmlEnLineaService)
    {
        _configuracionesService = configuracionesService;
        _xmlEnLineaService = xmlEnLineaService;
        // The save is offered only while something has changed and no save is running.
        SaveConfiguraciones = new FRelayCommand(async _ => await SaveConfiguracionesAsync(), _ => HasChanges && !IsBusy);
    }

    public async Task LoadConfiguraciones()
    {
        _schedulerOptions = await _configuracionesService.GetSchedulerOptionsAsync();
        // This flag is always refreshed from the service on load, never taken from the stored
        // options.
        _schedulerOptions.ExistsXmlEnLinea = _xmlEnLineaService.ExistsXmlEnLinea();
        // Without XML en Línea an empty list is used, so the loop below does nothing.
        var companies = _schedulerOptions.ExistsXmlEnLinea ? await _xmlEnLineaService.GetCompaniesXmlEnLineaAsync() : new CompaniesXmlEnLinea([]);
        foreach (var company in companies)
        {
            // A company is marked only when a selected saved entry matches both its RFC and its
            // LicenseId. A null saved list makes the ?. result null, and null == true is false, so
            // nothing is selected.
            company.IsSelected = _schedulerOptions.CompaniesXmlEnLinea?.Any(x => x.IsSelected && x.RFC == company.RFC && x.LicenseId == company.LicenseId) == true;
            // Changing any property of a company, its selection included, marks the screen as
            // changed.
            company.PropertyChanged += (_, _) => HasChanges = true;
        }

        Enabled = _schedulerOptions.Enabled;
        EnabledScanXmlEnLinea = _schedulerOptions.EnabledScanXmlEnLinea;
        ScanPathInput = _schedulerOptions.ScanPathInput;
        ScanPathProcessing = _schedulerOptions.ScanPathProcessing;
        ScanPathOutput = _schedulerOptions.ScanPathOutput;
        CompaniesXmlEnLinea = companies;
        // Each assignment above fires an On…Changed hook that sets HasChanges to true. Resetting
        // it last means freshly loaded values do not count as changes.
        HasChanges = false;
    }

    public void EvaluateCommands()
    {
        // Tells WPF to query CanExecute again on commands that listen to CommandManager.
        CommandManager.InvalidateRequerySuggested();
    }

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
    /// Any edit marks a change, with no comparison against the loaded values. Setting a value back
    /// to what it was still counts as a change.
    /// </summary>
    partial void OnEnabledChanged(bool value) => HasChanges = true;
    partial void OnEnabledScanXmlEnLineaChanged(bool value) => HasChanges = true;
    partial void OnScanPathInputChanged(string value) => HasChanges = true;
    partial void OnScanPathProcessingChanged(string value) => HasChanges = true;
    partial void OnScanPathOutputChanged(string value) => HasChanges = true;

    private async Task SaveConfiguracionesAsync()
    {
        Busy("Guardando configuraciones...");
        _schedulerOptions.Enabled = Enabled;
        _schedulerOptions.EnabledScanXmlEnLinea = EnabledScanXmlEnLinea;
        _schedulerOptions.ScanPathInput = ScanPathInput;
        _schedulerOptions.ScanPathProcessing = ScanPathProcessing;
        _schedulerOptions.ScanPathOutput = ScanPathOutput;
        _schedulerOptions.CompaniesXmlEnLinea = CompaniesXmlEnLinea;
        // HasChanges is cleared only when the service reports success. After a failed save it
        // stays true, so the save stays available for another try.
        HasChanges = !await _configuracionesService.SaveSchedulerOptionsAsync(_schedulerOptions);
        Unnocupied();
        // This comes after Unnocupied so the command re-check sees IsBusy as false.
        EvaluateCommands();
    }
}
