/*
 * Opens a top-level window for a view model, using the same view-model-to-type mapping as
 * ViewManager and resolving the window from the DI container.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Britevex.Analiza.App.Services.Abstractions;
using System.Windows;

namespace Britevex.Analiza.App.Services;

public class WindowManager : IWindowManager
{
    private readonly WindowMapper _windowMapper;
    private readonly IServiceProvider _provider;

    public WindowManager(WindowMapper windowMapper, IServiceProvider provider)
    {
        _windowMapper = windowMapper;
        _provider = provider;
    }

    public void CloseWindow() { }

    /// <summary>
    /// A view model with no mapping is ignored and nothing is shown, while a mapped type must
    /// resolve to a Window.
    /// </summary>
    public void ShowWindow(ObservableObject viewModel)
    {
        var windowType = _windowMapper.GetWindowTypeForViewModel(viewModel.GetType());

        if (windowType != null)
        {
            var window = _provider.GetService(windowType) as Window;
            // The DataContext is set before Show so bindings find the view model when the window
            // first renders.
            window!.DataContext = viewModel;
            window.Show();

            window!.Closed += (sender, args) =>
            {
               this.CloseWindow();
            };
        }
    }
}
