/*
 * Opens and closes the top-level window that shows a view model.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Britevex.Analiza.App.Services.Abstractions
{
    public interface IWindowManager
    {
        void CloseWindow();
        void ShowWindow(ObservableObject viewModel);
    }
}
