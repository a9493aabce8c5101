/*
 * Code-behind for the settings screen that drives its ConfiguracionesViewModel directly: on load
 * it marks the view model busy, loads the settings on a BackgroundWorker, then clears the busy
 * state and re-evaluates commands. Changing the list selection marks unsaved changes, and toggling
 * a checkbox re-evaluates commands.
 */
using Britevex.Analiza.App.MVVM.ViewModels;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Britevex.Analiza.App.MVVM.Views
{
    /// <summary>
    /// Interaction logic for ConfiguracionesView.xaml
    /// </summary>
    public partial class ConfiguracionesView : UserControl
    {
        private readonly Window mainWindow;
        public ConfiguracionesView()
        {
            InitializeComponent();
            // Captured when the view is built and later handed to the pending-folder picker.
            mainWindow = System.Windows.Application.Current.MainWindow;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // ViewManager sets the DataContext when it builds this view, so it is already a
            // ConfiguracionesViewModel by the time Loaded fires.
            var viewModel = this.DataContext as ConfiguracionesViewModel;

            BackgroundWorker workerConfiguraciones = new BackgroundWorker();

            // Busy is called on the UI thread before the worker starts, so the message appears at
            // once.
            viewModel!.Busy("Cargando configuraciones...");

            workerConfiguraciones.DoWork += (s, _) =>
            {
                viewModel!.LoadConfiguraciones().GetAwaiter().GetResult();
            };
            workerConfiguraciones.RunWorkerCompleted += (s, _) =>
            {
                viewModel!.Unnocupied();
                viewModel!.EvaluateCommands();
            };
            workerConfiguraciones.RunWorkerAsync();

            FDirPendientes.MainWindow = mainWindow;
        }

        private void listBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var viewModel = this.DataContext as ConfiguracionesViewModel;
            if(viewModel is not null)
            {
                // Only a selection change sets HasChanges; checkbox toggles just refresh command
                // state.
                viewModel.HasChanges = true;
                viewModel.EvaluateCommands();
            }
        }

        private void CheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as ConfiguracionesViewModel;
            if (viewModel is not null)
            {
                viewModel.EvaluateCommands();
            }
        }
    }
}
