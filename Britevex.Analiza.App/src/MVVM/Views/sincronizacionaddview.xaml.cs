/*
 * Connects the synchronization view to its SincronizacionAddViewModel on load. It subscribes to
 * the result event, runs Init on a thread-pool thread, then re-evaluates whether
 * ExecuteSincronizacion can run. Results appear as message boxes, and combo box changes refresh
 * documents or command state only while the view model is not busy.
 */
using Britevex.Analiza.App.MVVM.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Britevex.Analiza.App.MVVM.Views;

public partial class SincronizacionAddView : UserControl
{
    public SincronizacionAddView()
    {
        InitializeComponent();
    }

    private async void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        if (DataContext is SincronizacionAddViewModel viewModel)
        {
            viewModel.OnExecuteSyncronizationResult -= ViewModel_OnExecuteSyncronizationResult;
            viewModel.OnExecuteSyncronizationResult += ViewModel_OnExecuteSyncronizationResult;

            // Init runs off the UI thread; the await resumes on the UI thread, where the command
            // state is re-evaluated.
            await Task.Run(async () =>
            {
                await viewModel.Init();
            });

            Dispatcher.Invoke(() =>
            {
                viewModel.ExecuteSincronizacion.NotifyCanExecuteChanged();
            });
        }
    }

    /// <summary>
    /// IsError only chooses the title and icon; both cases show the text of Result.
    /// </summary>
    private void ViewModel_OnExecuteSyncronizationResult(object? sender, SynchronizationResultEventArgs e)
    {
        if (e.IsError)
        {
            System.Windows.MessageBox.Show(e.Result.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
            return;
        }
        System.Windows.MessageBox.Show(e.Result.ToString(), "Información", MessageBoxButton.OK, MessageBoxImage.Information);
    }

    private async void RadComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is SincronizacionAddViewModel viewModel && !viewModel.IsBusy)
        {
            await viewModel.GetSincronizationDocs();
        }
    }

    private void cboEmpresasAdd_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        SincronizacionAddViewModel viewModel = (SincronizacionAddViewModel)DataContext;
        if (!viewModel.IsBusy)
        {
            viewModel.ExecuteSincronizacion.NotifyCanExecuteChanged();
        }
    }
}
