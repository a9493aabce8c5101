/*
 * Holds a preselected folder path and two commands. Confirming copies that path into the selected
 * path and raises SelectedDirectoryEvent, while cancelling only raises CancelSelectDirectoryEvent.
 * Listeners subscribe to these events to learn the outcome.
 */
using System;
using System.Windows.Input;
using Britevex.Analiza.App.Controls.Commands;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Britevex.Analiza.App.Controls.ViewModels;

public partial class SelectDirectoryViewModel : ObservableObject
{
    /// <summary>
    /// The source generator turns this field into a SelectedDirPath property that raises change
    /// notifications.
    /// </summary>
    [ObservableProperty]
    private string _selectedDirPath;

    [ObservableProperty]
    private string _preselectedDirPath;

    public ICommand SelectDirectoryCommand 
    {
        get 
        {
            // The command is created on first read and then reused, and a value assigned through
            // the setter replaces it.
            if (_selectedDirectoryCommand == null) 
            {
                _selectedDirectoryCommand = new FRelayCommand(SelectDirectory, CanSelectDirectory);
            }

            return _selectedDirectoryCommand;
        }
        set => _selectedDirectoryCommand = value;
    }
    public ICommand CancelSelectDirectoryCommand 
    {
        get 
        {
            if (_cancelSelectDirectoryCommand == null) 
            {
                _cancelSelectDirectoryCommand = new FRelayCommand(CancelSelectDirectory, _ => true);
            }

            return _cancelSelectDirectoryCommand;
        }
        set => _cancelSelectDirectoryCommand = value;
    }

    private bool CanSelectDirectory(object arg) => true;
    
    private void SelectDirectory(object obj) 
    {
        // The path is copied before the event is raised, so handlers already see the new
        // SelectedDirPath.
        SelectedDirPath = PreselectedDirPath;
        OnSelectedDirectory();
    }
    
    private void CancelSelectDirectory(object obj) => OnCancelSelectDirectory();

    private ICommand _selectedDirectoryCommand;
    private ICommand _cancelSelectDirectoryCommand;

    public event EventHandler CancelSelectDirectoryEvent;
    public event EventHandler SelectedDirectoryEvent;  

    private void OnSelectedDirectory()
    {
        SelectedDirectoryEvent?.Invoke(this, EventArgs.Empty);
    }

    private void OnCancelSelectDirectory()
    {
        CancelSelectDirectoryEvent?.Invoke(this, EventArgs.Empty);
    }
};
