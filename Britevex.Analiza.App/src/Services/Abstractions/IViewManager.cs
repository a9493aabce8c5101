/*
 * Builds the screen (UserControl) that shows a view model.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Controls;

namespace Britevex.Analiza.App.Services.Abstractions
{
    public interface IViewManager
    {
        UserControl? GetView(ObservableObject viewModel);
    }
}
