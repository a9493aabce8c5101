// Stand-in for Telerik's RadMenuItem: a WPF MenuItem whose Click hands the handler a
// RadRoutedEventArgs.
using System.Windows.Controls;

namespace Telerik.Windows.Controls;

public class RadMenuItem : MenuItem
{
    public new event EventHandler<RadRoutedEventArgs> Click;

    protected override void OnClick()
    {
        base.OnClick();
        Click?.Invoke(this, new RadRoutedEventArgs(MenuItem.ClickEvent, this));
    }
}
