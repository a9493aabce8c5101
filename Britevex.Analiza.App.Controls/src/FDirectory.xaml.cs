/*
 * Folder picker: the button opens the system folder dialog over MainWindow; a chosen folder goes
 * through SelectDirectoryViewModel's select command and out through SelectedDirPath, a cancel
 * through its cancel command.
 */
using System.Windows;
using System.Windows.Controls;
using Britevex.Analiza.App.Controls.ViewModels;
using Microsoft.Win32;

namespace Britevex.Analiza.App.Controls;

public partial class FDirectory : UserControl
{
    public static readonly DependencyProperty SelectedDirPathProperty =
        DependencyProperty.Register(nameof(SelectedDirPath), typeof(string), typeof(FDirectory),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((FDirectory)d).ViewModel.SelectedDirPath = (string)e.NewValue));

    public string SelectedDirPath { get => (string)GetValue(SelectedDirPathProperty); set => SetValue(SelectedDirPathProperty, value); }

    /// <summary>Owner of the folder dialog.</summary>
    public Window MainWindow { get; set; }

    private SelectDirectoryViewModel ViewModel => (SelectDirectoryViewModel)LayoutRoot.DataContext;

    public FDirectory()
    {
        InitializeComponent();
        ViewModel.SelectedDirectoryEvent += (_, _) => SetCurrentValue(SelectedDirPathProperty, ViewModel.SelectedDirPath);
    }

    private void Examinar_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new OpenFolderDialog { InitialDirectory = ViewModel.SelectedDirPath };
        bool? elegido = MainWindow is null ? dialog.ShowDialog() : dialog.ShowDialog(MainWindow);
        if (elegido == true)
        {
            ViewModel.PreselectedDirPath = dialog.FolderName;
            ViewModel.SelectDirectoryCommand.Execute(null);
        }
        else
        {
            ViewModel.CancelSelectDirectoryCommand.Execute(null);
        }
    }
}
