/*
 * Keeps a dictionary from each view model type to the Window or UserControl type that displays it;
 * the constructor fills it once, and ViewManager and WindowManager read it to choose what to
 * create. Lookups match the exact runtime type, so a subclass of a registered view model finds no
 * view.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Britevex.Analiza.App.MVVM.ViewModels;
using Britevex.Analiza.App.MVVM.Views;

namespace Britevex.Analiza.App.Services;

public class WindowMapper
{
    private readonly Dictionary<Type, Type> _mappings = new();
    public WindowMapper()
    {
        RegisterWindow<MainViewModel, MainWindow>();
        RegisterView<DashboardViewModel, DashboardView>();
        RegisterView<GestorXmlViewModel, GestorXmlView>();
        RegisterView<IndicadoresViewModel, IndicadoresView>();
        RegisterView<ConfiguracionesViewModel, ConfiguracionesView>();
        RegisterView<ConexionesViewModel, ConexionesView>();
        RegisterView<SincronizacionAddViewModel, SincronizacionAddView>();
        RegisterView<AuditorViewModel, AuditorView>();
    }

    /// <summary>
    /// Registering the same view model twice keeps only the later type, because the indexer
    /// overwrites the earlier entry.
    /// </summary>
    public void RegisterWindow<TViewModel, TWindow>()
        where TViewModel : ObservableObject
        where TWindow : System.Windows.Window
    {
        _mappings[typeof(TViewModel)] = typeof(TWindow);
    }

    public void RegisterView<TViewModel, TControl>()
        where TViewModel : ObservableObject
        where TControl : System.Windows.Controls.UserControl
    {
        _mappings[typeof(TViewModel)] = typeof(TControl);
    }

    /// <summary>
    /// Yields null rather than throwing for an unmapped type, which callers treat as nothing to
    /// show.
    /// </summary>
    public Type? GetWindowTypeForViewModel(Type viewModelType)
    {
        _mappings.TryGetValue(viewModelType, out var windowType);
        return windowType;
    }
}
