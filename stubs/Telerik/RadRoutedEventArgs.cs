// Stand-in for Telerik's Telerik.Windows.RadRoutedEventArgs: a WPF RoutedEventArgs.
using System.Windows;

namespace Telerik.Windows;

public class RadRoutedEventArgs : RoutedEventArgs
{
    public RadRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
    {
    }
}
