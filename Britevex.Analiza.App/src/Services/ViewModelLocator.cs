/*
 * Exposes each view model as a property that resolves it from the DI container on every read, so
 * XAML can bind to a view model by property name.
 */
using Britevex.Analiza.App.MVVM.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.App.Services;

public class ViewModelLocator
{
    private readonly IServiceProvider _provider;

    public ViewModelLocator(IServiceProvider provider)
    {
        _provider = provider;
    }

    /// <summary>
    /// GetRequiredService throws when the type is not registered, so every view model listed here
    /// must be added to the container at startup, and whether a read returns a shared or a new
    /// instance depends on that registration's lifetime.
    /// </summary>
    public MainViewModel MainViewModel =>
        _provider.GetRequiredService<MainViewModel>();

    public DashboardViewModel DashboardViewModel =>
        _provider.GetRequiredService<DashboardViewModel>();

    public GestorXmlViewModel GestorXmlViewModel =>
        _provider.GetRequiredService<GestorXmlViewModel>();

    public IndicadoresViewModel IndicadoresViewModel =>
           _provider.GetRequiredService<IndicadoresViewModel>();

    public ConexionesViewModel ConexionesViewModel =>
        _provider.GetRequiredService<ConexionesViewModel>();

    public ConfiguracionesViewModel ConfiguracionesViewModel =>
       _provider.GetRequiredService<ConfiguracionesViewModel>();

    public SincronizacionAddViewModel SincronizacionAddViewModel =>
      _provider.GetRequiredService<SincronizacionAddViewModel>();

    public AuditorViewModel AuditorViewModel =>
      _provider.GetRequiredService<AuditorViewModel>();
}
