/*
 * Supplies the folder-selection view model, and every read of the property builds a new, separate
 * instance.
 */
using System.ComponentModel;
using System.Windows;

namespace Britevex.Analiza.App.Controls.ViewModels;

public class SelectDirectoryViewModelProvider 
{
    public SelectDirectoryViewModel SelectDirectoryViewModel 
    {
        get 
        {
            DependencyObject obj = new DependencyObject();
            bool isInDesignMode = DesignerProperties.GetIsInDesignMode(obj);

            return new SelectDirectoryViewModel();
        }
    }
};
