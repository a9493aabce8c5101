// Stand-in for Telerik's RadNavigationViewItem: a WPF ListBoxItem (Content, IsSelected) that runs its Command
// when it is selected.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls;

public class RadNavigationViewItem : ListBoxItem
{
    public static readonly DependencyProperty CommandProperty =
        DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(RadNavigationViewItem));

    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

    protected override void OnSelected(RoutedEventArgs e)
    {
        base.OnSelected(e);
        Command?.Execute(null);
    }
}
