/*
 * Connects the synchronization view to its SincronizacionAddViewModel. On load it subscribes to
 * sync results, runs Init on a thread-pool thread, then makes the Sincronizar button re-check
 * whether it can run. Results appear as error or information message boxes, and the two combo
 * boxes either reload documents or refresh the command state while the view model is not busy.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Britevex.Analiza.App.MVVM.ViewModels;

namespace Britevex.Analiza.App.MVVM.Views;

public partial class SincronizacionAddView : UserControl
{
    public SincronizacionAddView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Running Init in Task.Run keeps the UI responsive. NotifyCanExecuteChanged afterwards makes
    /// the bound button re-query CanExecute with the data Init loaded.
    /// </summary>
    private async void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        if (DataContext is SincronizacionAddViewModel viewModel)
        {
            viewModel.OnExecuteSyncronizationResult -= this.ViewModel_OnExecuteSyncronizationResult;
            viewModel.OnExecuteSyncronizationResult += this.ViewModel_OnExecuteSyncronizationResult;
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

    private void ViewModel_OnExecuteSyncronizationResult(object? sender, SynchronizationResultEventArgs e)
    {
        // IsError chooses the title and icon; the message text is always Result.ToString().
        if (e.IsError)
        {
            MessageBox.Show(e.Result.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        else
        {
            MessageBox.Show(e.Result!.ToString(), "Información", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }

    private async void RadComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // No fetch starts while the view model reports IsBusy.
        if (DataContext is SincronizacionAddViewModel viewModel && !viewModel.IsBusy)
        {
            await viewModel.GetSincronizationDocs();
        }
    }

    private void cboEmpresasAdd_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var viewModel = this.DataContext as SincronizacionAddViewModel;
        if (!viewModel.IsBusy)
        {
            viewModel.ExecuteSincronizacion.NotifyCanExecuteChanged();
        }
    }
}
